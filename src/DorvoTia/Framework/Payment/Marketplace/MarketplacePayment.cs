using JalviNor.Framework;
using JalviNor.Framework.Payment;
using JalviNor.Utils;
using JalviNor.Framework.WindowCommands;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.Commands;

namespace DorvoTia.Framework.Payment.Marketplace
{
    [PaymentKey("MARKETPLACE")]
    public class MarketplacePayment : PaymentBase
    {
        protected override void StartPaymentEx()
        {
            WsForm.CloseAll();

            PaymentBase.GetLicenseType();
            Store.GetUL("FEATURELEVEL_TRIAL");
            Store.GetUL("FEATURELEVEL_EXPIRED");
            Utility.GetState();
            
            NotificationForm nf = new NotificationForm(
                string.Format(Properties.values.Resources.Marketplace_Payment, Properties.values.Resources.AppTitle),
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

            Subscribe Subs = new Subscribe();
            Subs.Start();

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
