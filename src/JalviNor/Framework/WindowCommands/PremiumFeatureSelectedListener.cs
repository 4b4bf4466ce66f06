using System;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Payment;
using DorvoTia.Properties.values;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.WindowCommands
{

    [WindowCommandKey(WindowCommand.WM_PREMIUM_FEATURE)]
    public class PremiumFeature : WindowCommandBase
    {
        public PremiumFeature()
        {
        }
        protected override void ExecuteImplementation()
        {
            Forms.Functionality.NotificationForm nf = new Forms.Functionality.NotificationForm(String.Format(Resources.Common_PremiumFeatureSelected, Resources.AppTitle, Resources.LicenseStatus_Free), Resources.AppTitle, Forms.Functionality.NotificationForm.NotificationType.Question);
            nf.HasResult += new EventHandler(nf_HasResult);
            nf.Show();
            nf.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf.Text));
        }

        private void nf_HasResult(object sender, EventArgs e)
        {
            Forms.Functionality.NotificationForm nf = (Forms.Functionality.NotificationForm)sender;
            if (nf.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                PaymentBase.StartPayment();
            }
        }
    }
}
