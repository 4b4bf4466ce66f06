using System;

namespace JalviNor.Framework.WindowCommands
{

    [AttributeUsage(AttributeTargets.Class)]
    public class WindowCommandKey : Attribute
    {

        private WindowCommand _Key;

        public WindowCommandKey(WindowCommand key)
        {
            _Key = key;
        }

        public WindowCommand Key
        {
            get { return _Key; }
        }
    }
}
