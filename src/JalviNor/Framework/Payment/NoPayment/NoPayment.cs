using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.Payment.NoPayment
{
    [PaymentKey("NOPAY")]
    public class NoPayment : PaymentBase
    {
        public NoPayment()
        {
        }

        protected override void StartPaymentEx()
        {
            Store.Set("LICENSETYPE", TWsSubscriptionLicense.EWsLicenseFullUnlimited);
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NO_PIN);
        }

        protected override void DeinitializeEx()
        {
            //nothing to do here.
        }

        protected override void KillLicenseEx()
        {
            Store.Set("LICENSETYPE", TWsSubscriptionLicense.EWsLicenseUnInitilized);
            //nothing else to do here.
        }

        protected override TWsSubscriptionLicense GetLicenseTypeEx()
        {
            int licenseType = Store.GetI("LICENSETYPE");
            TWsSubscriptionLicense license = (TWsSubscriptionLicense)licenseType;
            return license;
        }
    }
}
