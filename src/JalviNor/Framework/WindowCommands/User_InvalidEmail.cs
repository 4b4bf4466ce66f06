using System;
using JalviNor.Forms.Functionality;
using Properties = DorvoTia.Properties;
using JalviNor.Utils;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_USER_INVALID_EMAIL)]
    public class UserInvalidEmail : WindowCommandBase
    {
        public UserInvalidEmail()
        {
        }

        protected override void ExecuteImplementation()
        {
            string msg = Properties.values.Resources.UserUpdateError_InvalidEmail;
            NotificationForm.NotificationType type = NotificationForm.NotificationType.Error;

            var nf = new NotificationForm(msg, Properties.values.Resources.AppTitle, type);
            nf.HasResult += nf_HasResult;               // Relaunch after showing

            // Bring the form to front
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }

        void nf_HasResult(object sender, EventArgs e)
        {

            // Relaunch again
            CommandProcessor.Execute(WindowCommand.WM_GET_EMAIL);
        }
    }
}
