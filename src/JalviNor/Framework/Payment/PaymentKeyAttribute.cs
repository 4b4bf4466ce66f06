namespace JalviNor.Framework.Payment
{
    using System;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    internal class PaymentKey : Attribute
    {
        private string key;

        public PaymentKey(string commandKey)
        {
            this.key = commandKey;
        }

        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }
    }
}
