using System;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// The activation request of the flow without PIN: the phone and the key it will talk with (RANDOM_KEY).
    /// The server answers "a1" + KEYID, sequence numbers, unlock password, user name, licence and expiry.
    /// </summary>
    [CommandKey("ca")]
    public class CompressedActivate : TActivate
    {
        [CommandParameterKey("rk")]
        public string RandomKey
        {
            get { return Store.GetS("RANDOM_KEY"); }
        }
    }
}
