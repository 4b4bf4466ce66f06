using System;
using JalviNor.Forms.Common;
using DorvoTia.Properties.values;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Forms;
using JalviNor.Framework.WindowCommands;
using JalviNor.Framework.Activation;
using JalviNor.Framework.Payment;
using JalviNor.Forms.Functionality;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_COMPLETE)]
    public class OperationCompleted : WindowCommandBase
    {
        public OperationCompleted()
        {
        }

        protected override void ExecuteImplementation()
        {
            int result = (int)Msg.WParam;
            Operation op = (Operation)Msg.LParam.ToInt32();

            string msg = String.Empty;
            NotificationForm.NotificationType type = NotificationForm.NotificationType.Info;

            WsForm.RefreshLastShown();
            Utility.GetShortBaseURL();
            
            switch (result)
            {
                case 1: // success
                    switch (op)
                    {
                        case Operation.Backup: msg = String.Format(Resources.Main_OpSuccessMessage, Resources.Main_OperationBackup); break;
                        case Operation.Restore: msg = String.Format(Resources.Main_OpSuccessMessage, Resources.Main_OperationRestore); break;
                        case Operation.Wipe: msg = String.Format(Resources.Main_OpSuccessMessage, Resources.Main_OperationWipe); break;
                        case Operation.SelroLorDownload:
                            NotificationForm confNF = new NotificationForm(Resources.Main_InstallUpdatePrompt, Resources.AppTitle, NotificationForm.NotificationType.Question);
                            confNF.HasResult += new EventHandler(f_HasResultInstallUpdate);
                            confNF.Show();
                            confNF.BringToFront();
                            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, confNF.Text));
                            break;
                    }
                    break;
                default: // failure
                    switch (op)
                    {
                        case Operation.Backup: msg = String.Format(Resources.Main_OperationFailed, Resources.Main_OperationBackup); type = NotificationForm.NotificationType.Error; break;
                        case Operation.Restore: msg = String.Format(Resources.Main_OperationFailed, Resources.Main_OperationRestore); type = NotificationForm.NotificationType.Error; break;
                        case Operation.Wipe: msg = String.Format(Resources.Main_OperationFailed, Resources.Main_OperationWipe); type = NotificationForm.NotificationType.Error; break;
                        case Operation.SelroLorDownload: msg = Resources.Main_UpdateFailed; type = NotificationForm.NotificationType.Error; break;
                        case Operation.NetworkConnectionCheck: msg = Resources.NetworkError; type = NotificationForm.NotificationType.Error; break;
                    }
                    break;
            }

            
            WsForm.RefreshLastShown();
            if (msg != "")
            {
                NotificationForm nf = new NotificationForm(msg, Resources.AppTitle, type);
                if (ActivationBase.NeedsAlerting)
                {
                    nf.HasResult += new EventHandler(sf_HasResult);
                }
                nf.Show();
                nf.BringToFront();
                JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf.Text));
            }

        }
        
        private void sf_HasResult(object sender, EventArgs e)
        {
            Framework.Activation.ActivationBase.ShowNotification();
        }

        private static void f_HasResultInstallUpdate(object sender, EventArgs e)
        {
            NotificationForm nf = (NotificationForm)sender;
            if (nf.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                JalviNor.Utils.Shell.CallDriver(JalviNor.Framework.LocalRequests.LocalRequestCode.InstallUpdate);
            }
        }

    }
}
