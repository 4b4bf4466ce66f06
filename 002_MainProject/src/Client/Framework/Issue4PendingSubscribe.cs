// Smallest form of issue 4's Subscribe command (the command framework, branch i4) that the payments
// need to build. Drop this file when issue 4's Subscribe comes into the build.
using JalviNor.Framework.Payment;

namespace JalviNor.Framework.Commands
{
    public class Subscribe
    {
        public int SubscriptionLengthDays;

        private TWsSubscriptionLicense _LicenseType;

        /// <summary>
        /// The licence type subscribed
        /// </summary>
        public TWsSubscriptionLicense LicenseType
        {
            get { return _LicenseType; }
        }

        /// <summary>
        /// Would tell the server the licence and its days (issue 4's command framework): takes the licence held
        /// </summary>
        public void Start()
        {
            _LicenseType = PaymentBase.GetLicenseType();
            Logger.Log("Subscribe ", "Start (pending issue 4) ", _LicenseType, " days " + SubscriptionLengthDays);
        }
    }
}
