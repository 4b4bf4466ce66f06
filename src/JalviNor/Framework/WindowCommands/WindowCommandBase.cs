using System;
using Microsoft.WindowsCE.Forms;
using System.Collections;
using System.Reflection;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using DorvoTia.Properties.values;
using JalviNor.Forms.Functionality;
using JalviNor.Forms.Common;
using JalviNor.Utils.Cryptography;
using System.Windows.Forms;
using DorvoTia.Framework.Commands;
using JalviNor.Framework.Payment;
using JalviNor.Watchers;
using Message = Microsoft.WindowsCE.Forms.Message;

namespace JalviNor.Framework.WindowCommands
{
    public abstract class WindowCommandBase
    {
        private const string Tag = "WindowCommandBase ";
        private static Hashtable commandKeyTypeMapping = null;

        private WindowCommand _Command;
        private Message msg;
        private static object _Sync = new object();

        public void Execute()
        {
            Logger.Log("EXEC: Begin execution of window command: ", _Command.ToString());
            ExecuteImplementation();
        }

        protected abstract void ExecuteImplementation();

        public Message Msg
        {
            get { return msg; }
            set { msg = value; }
        }

        protected static void GetCommandKeyTypeMappings(Type baseType)
        {
            lock (_Sync)
            {
                Hashtable mapping = new Hashtable();
                Assembly asm = Assembly.GetExecutingAssembly();

                foreach (Type tp in asm.GetTypes())
                    if (tp.IsSubclassOf(baseType))
                    {
                        WindowCommandKey[] attrs = (WindowCommandKey[])tp.GetCustomAttributes(typeof(WindowCommandKey), false);
                        if (attrs.Length > 0)
                            mapping.Add(attrs[0].Key, tp);
                    }
                commandKeyTypeMapping = mapping;
            }
        }

        public static WindowCommandBase Get(WindowCommand message, Message msg)
        {
            if (commandKeyTypeMapping == null)
                GetCommandKeyTypeMappings(typeof(WindowCommandBase));

            Logger.Log(Tag, "get " + message);
            WindowCommandBase commandBase = null;

            Type type = (Type)commandKeyTypeMapping[message];
            if (type != null)
                commandBase = (WindowCommandBase)Activator.CreateInstance(type);

            if (commandBase != null)
                commandBase.Msg = msg;
            if (commandBase != null)
                commandBase._Command = message;
            return commandBase;
        }

    }
}
