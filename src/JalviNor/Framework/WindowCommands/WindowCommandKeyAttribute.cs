using System;
using Microsoft.WindowsCE.Forms;

namespace JalviNor.Framework.WindowCommands
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class WindowCommandKey : Attribute
    {
        private WindowCommand key;

        public WindowCommand Key
        {
            get { return key; }
            set { key = value; }
        }

        public WindowCommandKey(WindowCommand commandKey)
        {
            key = commandKey;
        }
    }
}
