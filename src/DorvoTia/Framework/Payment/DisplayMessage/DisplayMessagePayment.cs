using JalviNor.Framework;
using JalviNor.Framework.Payment;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils;

namespace DorvoTia.Framework.Payment.DisplayMessage
{
    [PaymentKey("DISPLAYPAY")]
    public class DisplayMessagePayment : PaymentBase
    {
        public DisplayMessagePayment()
        {
            _IsDisplayOnly = true;
        }

        protected override void StartPaymentEx()
        {
            string uRL = (Utility.isValdeNixes()) ?
                            string.Format(Store.GetS("SUBSCRIPTION_URL"), Utility.getMCC()) :
                            Utility.GetShortBaseURL();

            NotificationForm nf = new NotificationForm(string.Format(Properties.values.Resources.DisplayPaymentMessage, Utility.GetShortBaseURL()),
                                                       Properties.values.Resources.AppTitle,
                                                       NotificationForm.NotificationType.Info);
            nf.HasResult += new System.EventHandler(nf_HasResult);
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }

        private void nf_HasResult(object sender, System.EventArgs e)
        {
            Store.Set("LICENSETYPE", 2);
            if (Utility.GetState() == DeviceState.Expired)
            {
                Utility.SetState(DeviceState.Activated);
            }

            Store.Set("SCAN_MEDIA", true);
            AutobackupSettings auto_setting = (AutobackupSettings)Store.GetI("AUTOBACKUP_DATA_SETTINGS");
            if (auto_setting == AutobackupSettings.Off || auto_setting == AutobackupSettings.WifiOnly)
            {
                DataTypes autobackupTypes = 0;
                autobackupTypes |= DataTypes.Contacts;
                Store.Set("AUTOBACKUP_DATA_FLAGS", autobackupTypes);
            }
            AutobackupSettings mediabackup_setting = (AutobackupSettings)Store.GetI("AUTOBACKUP_MEDIA_SETTINGS");
            mediabackup_setting = AutobackupSettings.Off;
            Store.Set("AUTOBACKUP_MEDIA_SETTINGS", mediabackup_setting);

            Store.Set("LOCKONSIMCHANGE", false);
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NO_PIN);
        }

        protected override void DeinitializeEx()
        {
            //nothing to do here.
        }
        
        protected override void KillLicenseEx()
        {
            //nothing to do here.
        }

        protected override TWsSubscriptionLicense GetLicenseTypeEx()
        {
            int licenseType = Store.GetI("LICENSETYPE");
            TWsSubscriptionLicense license = (TWsSubscriptionLicense)licenseType;
            return license;
        }

    }
}
