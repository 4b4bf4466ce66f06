namespace JalviNor.Framework.Payment.NoPayment
{
    using JalviNor.Framework.WindowCommands;

    [PaymentKey("TELCOPAY")]
    public class TelcoPayment : PaymentBase
    {
        public TelcoPayment()
        {
        }

        protected override void StartPaymentEx()
        {
            Store.Set("LICENSETYPE", TWsSubscriptionLicense.EWsLicenseFullUnlimited);
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NO_PIN);
        }

        protected override void DeinitializeEx()
        {
        }

        protected override void KillLicenseEx()
        {
            Store.Set("LICENSETYPE", TWsSubscriptionLicense.EWsLicenseUnInitilized);
        }

        protected override TWsSubscriptionLicense GetLicenseTypeEx()
        {
            TWsSubscriptionLicense license2;
            int license = Store.GetI("LICENSETYPE");
            license2 = (TWsSubscriptionLicense) license;
            return license2;
        }
    }
}
