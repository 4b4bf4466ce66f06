using System;
using JalviNor.Framework.Payment;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Tells the server the licence the phone holds and its days left
    /// </summary>
    [CommandKey("sub")]
    public class Subscribe : CommandBase
    {
        public override bool IsThreaded
        {
            get { return true; }
        }

        public override int RunLevel
        {
            get { return 0; }
        }

        [CommandParameterKey("l", CommandDirection.Outgoing)]
        public TWsSubscriptionLicense LicenseType
        {
            get { return PaymentBase.GetLicenseType(); }
        }

        [CommandParameterKey("d", CommandDirection.Outgoing)]
        public int SubscriptionLengthDays { get; set; }

        public override void ExecuteImplementation()
        {
        }
    }
}
