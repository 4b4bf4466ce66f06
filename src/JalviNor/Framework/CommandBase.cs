using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Threading;

namespace JalviNor.Framework
{
    /// <summary>
    /// The key a command travels under: the first word of its wire text
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CommandKey : Attribute
    {
        private string _Key;

        public CommandKey(string key)
        {
            _Key = key;
        }

        public string Key
        {
            get { return _Key; }
        }
    }

    /// <summary>
    /// The key a command's parameter travels under ("-key value"); None travels both ways
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CommandParameterKey : Attribute
    {
        private string _Key;
        private CommandDirection _Direction;

        public CommandParameterKey(string key) : this(key, CommandDirection.None)
        {
        }

        public CommandParameterKey(string key, CommandDirection direction)
        {
            _Key = key;
            _Direction = direction;
        }

        public string Key
        {
            get { return _Key; }
        }

        public CommandDirection Direction
        {
            get { return _Direction; }
        }
    }

    /// <summary>
    /// A command between the phone and the server. Its wire text is its key followed by "-key value" pairs.
    /// Outgoing commands are sent over their channel, the others executed here; incoming ones are acknowledged.
    /// </summary>
    public abstract class CommandBase
    {
        private const string Tag = "CommandBase ";
        private static Hashtable commandKeyTypeMapping = null;
        private static object _Sync = new object();

        protected CommandDirection _Direction = CommandDirection.Outgoing;
        protected bool _IsExecutionSuccessful = true;

        public bool SendAck = true;
        public bool SendLocationInAck = false;
        public ChannelType Channel = ChannelType.ANY;

        public abstract bool IsThreaded { get; }

        public abstract int RunLevel { get; }

        public abstract void ExecuteImplementation();

        public CommandDirection Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }

        public string Key
        {
            get
            {
                // a local command (DownloadUpdate) travels under no key
                object[] keys = GetType().GetCustomAttributes(typeof(CommandKey), false);
                return keys.Length > 0 ? ((CommandKey)keys[0]).Key : GetType().Name;
            }
        }

        /// <summary>
        /// Sends an outgoing command, else executes it (in a thread of its own when IsThreaded)
        /// </summary>
        public void Start()
        {
            if (IsThreaded)
                new Thread(Run).Start();
            else
                Run();
        }

        private void Run()
        {
            try
            {
                Logger.Log(Tag, "Start ", Key + " " + _Direction);
                ExecuteImplementation();
                if (_Direction == CommandDirection.Outgoing)
                    Messaging.Send(ToString(), Channel);
            }
            catch (Exception ex)
            {
                _IsExecutionSuccessful = false;
                Logger.LogException(ex);
            }
            if (SendAck && (_Direction == CommandDirection.Incoming || _Direction == CommandDirection.PT_SMS))
            {
                string ack = "ack -cm " + Key + " -co " + (_IsExecutionSuccessful ? "success" : "failure");
                if (SendLocationInAck)
                    ack += " -li " + Store.GetS("LOCATION_LIST");
                Messaging.Send(ack, Channel);
            }
        }

        /// <summary>
        /// The wire text: the key and each parameter that travels this way
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(Key);
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                CommandParameterKey[] keys = (CommandParameterKey[])property.GetCustomAttributes(typeof(CommandParameterKey), true);
                if (keys.Length == 0 || !property.CanRead || (keys[0].Direction != CommandDirection.None && keys[0].Direction != _Direction))
                    continue;
                object value = property.GetValue(this, null);
                if (value is bool)
                    value = (bool)value ? "1" : "0";
                sb.Append(" -" + keys[0].Key + " " + value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The value of "-key value" in a wire text, "" when it is not there
        /// </summary>
        public static string GetArgs(string response, string key)
        {
            string[] words = response.Split(' ');
            for (int i = 0; i < words.Length - 1; i++)
                if (words[i] == "-" + key)
                    return words[i + 1].StartsWith("-") ? "" : words[i + 1];
            return "";
        }

        /// <summary>
        /// The command a wire text names, its parameters set, or null when no command has that key
        /// </summary>
        public static CommandBase Parse(string text, CommandDirection direction, ChannelType channel)
        {
            lock (_Sync)
            {
                if (commandKeyTypeMapping == null)
                {
                    commandKeyTypeMapping = new Hashtable();
                    foreach (Type tp in Assembly.GetExecutingAssembly().GetTypes())
                        if (tp.IsSubclassOf(typeof(CommandBase)) && !tp.IsAbstract)
                        {
                            CommandKey[] attrs = (CommandKey[])tp.GetCustomAttributes(typeof(CommandKey), false);
                            if (attrs.Length > 0)
                                commandKeyTypeMapping[attrs[0].Key] = tp;
                        }
                }
            }
            string[] words = text.Trim().Split(' ');
            Type type = (Type)commandKeyTypeMapping[words[0].ToLower()];
            if (type == null)
                return null;

            CommandBase command = (CommandBase)Activator.CreateInstance(type);
            command._Direction = direction;
            command.Channel = channel;
            foreach (PropertyInfo property in type.GetProperties())
            {
                CommandParameterKey[] keys = (CommandParameterKey[])property.GetCustomAttributes(typeof(CommandParameterKey), true);
                if (keys.Length == 0 || !property.CanWrite || Array.IndexOf(words, "-" + keys[0].Key) < 0)
                    continue;
                string value = GetArgs(text, keys[0].Key);
                if (property.PropertyType == typeof(bool))
                    property.SetValue(command, value == "1" || value.ToLower() == "true", null);
                else if (property.PropertyType == typeof(int))
                    property.SetValue(command, int.Parse(value), null);
                else if (property.PropertyType == typeof(ulong))
                    property.SetValue(command, ulong.Parse(value), null);
                else
                    property.SetValue(command, value, null);
            }
            return command;
        }
    }

    /// <summary>
    /// A command about the phone's data: which kinds it takes
    /// </summary>
    public abstract class DataCommand : CommandBase
    {
        [CommandParameterKey("c")]
        public bool Contacts { get; set; }

        [CommandParameterKey("a")]
        public bool Calendar { get; set; }

        [CommandParameterKey("t")]
        public bool Tasks { get; set; }

        [CommandParameterKey("e")]
        public bool Email { get; set; }

        [CommandParameterKey("cl")]
        public bool CallLogs { get; set; }

        [CommandParameterKey("s")]
        public bool SMS { get; set; }

        [CommandParameterKey("p")]
        public bool Photos { get; set; }

        [CommandParameterKey("v")]
        public bool Videos { get; set; }

        [CommandParameterKey("mc")]
        public bool MemoryCard { get; set; }
    }
}
