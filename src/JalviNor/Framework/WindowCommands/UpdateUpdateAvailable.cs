using System;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using Properties = DorvoTia.Properties;
using JalviNor.Utils;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_UPDATE_UPDATE_AVAILABLE)]
    public class UpdateUpdateAvailable : WindowCommandBase
    {
        public UpdateUpdateAvailable()
        {
        }

        protected override void ExecuteImplementation()
        {
            Severity severity = (Severity)Msg.WParam.ToInt32();
            string msg = "";

            // Build the prompt for the update severity
            switch (severity)
            {
                case Severity.Critical:
                    msg += String.Format(Properties.values.Resources.Main_CriticalUpdate, Properties.values.Resources.AppTitle,
                                         CommandBase.GetArgs(Main1.UpdateResponse, "ver"), CommandBase.GetArgs(Main1.UpdateResponse, "sz"));
                    break;
                case Severity.Mandatory:
                    msg += String.Format(Properties.values.Resources.Main_MandatoryUpdate, Properties.values.Resources.AppTitle,
                                         CommandBase.GetArgs(Main1.UpdateResponse, "ver"), CommandBase.GetArgs(Main1.UpdateResponse, "sz"));
                    break;
                case Severity.Recommended:
                    msg += String.Format(Properties.values.Resources.Main_RecommendedUpdate, Properties.values.Resources.AppTitle,
                                         CommandBase.GetArgs(Main1.UpdateResponse, "ver"), CommandBase.GetArgs(Main1.UpdateResponse, "sz"));
                    break;
                default:
                    msg += String.Format(Properties.values.Resources.Main_DefaultUpdate,
                                         CommandBase.GetArgs(Main1.UpdateResponse, "ver"), CommandBase.GetArgs(Main1.UpdateResponse, "sz"));
                    break;
            }

            var nf = new NotificationForm(msg, Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Question);
            nf.HasResult += f_HasResultDownloadUpdates;

            // Bring the form to front
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }

        static void f_HasResultDownloadUpdates(object sender, EventArgs e)
        {
            var nf = (NotificationForm)sender;
            System.Windows.Forms.DialogResult result = nf.DialogResult;

            // Don't do anything if user declined.
            if (result == System.Windows.Forms.DialogResult.No || result == System.Windows.Forms.DialogResult.Abort)
                return;

            var waitScreen = new WaitScreen(WaitScreen.WaitMode.None);
            try
            {
                waitScreen.Prompt = Properties.values.Resources.Backup_WaitMsg;
                waitScreen.Show();
                waitScreen.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, waitScreen.Text));

                // Start downloading the update
                new JalviNor.Framework.Commands.DownloadUpdate { Url = Main1.UpdateUrl, waitScreen = waitScreen }.Start();
            }
            catch (Exception ex)
            {
                waitScreen.Stop();
                Logger.LogException(ex);
            }
        }
    }
}
