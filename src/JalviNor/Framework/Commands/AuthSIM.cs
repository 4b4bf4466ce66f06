using System;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Tells the server the SIM the phone was activated with (its safe SIM)
    /// </summary>
    [CommandKey("as")]
    public class AuthSIM : CommandBase
    {
        public override bool IsThreaded
        {
            get { return true; }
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

        public override void ExecuteImplementation()
        {
        }
    }
}
