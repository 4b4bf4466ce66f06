using System;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// The activation request: the phone (IMEI, IMSI), its PIN hash, the user's email and number.
    /// The server answers "a1" + the keys or "a0" + an error code.
    /// </summary>
    [CommandKey("ta")]
    public class TActivate : CommandBase
    {
        private string _Pin = Store.GetS("UNLOCKPASSWORD");
        private string _Migration = "0";

        public override bool IsThreaded
        {
            get { return false; }
        }

        public override int RunLevel
        {
            get { return 0; }
        }

        [CommandParameterKey("im")]
        public string Imei
        {
            get { return Phone.Imei; }
        }

        [CommandParameterKey("is")]
        public string Imsi
        {
            get { return Phone.Imsi; }
        }

        [CommandParameterKey("p")]
        public string PIN
        {
            get { return _Pin; }
            set { _Pin = value; }
        }

        [CommandParameterKey("mg")]
        public string Migration
        {
            get { return _Migration; }
            set { _Migration = value; }
        }

        [CommandParameterKey("e")]
        public string Email
        {
            get { return Store.GetS("USEREMAIL"); }
        }

        [CommandParameterKey("n")]
        public string Number
        {
            get { return Store.GetS("IMSI_" + Phone.Imsi); }
        }

        public override void ExecuteImplementation()
        {
        }
    }
}
