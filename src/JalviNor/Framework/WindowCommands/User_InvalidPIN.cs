using System;
using JalviNor.Forms.Functionality;
using Properties = DorvoTia.Properties;
using JalviNor.Utils;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_USER_INVALID_PIN)]
    public class UserInvalidPIN : WindowCommandBase
    {
        public UserInvalidPIN()
        {
        }

        protected override void ExecuteImplementation()
        {
            string msg = Properties.values.Resources.UserUpdateError_InvalidPIN;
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
            var pinman = new PINManager();
            pinman.HasResult += _PinManager_HasResult;
            pinman.GetNewPIN(Properties.values.Resources.UserUpdateError_InvalidPINPrompt);
        }

        void _PinManager_HasResult(object sender, EventArgs e)
        {
            var pm = (PINManager)sender;

            string pin = pm.Pin;

            // No PIN entered: show the error and ask again.
            if(pin == "")
            {
                string msg = Properties.values.Resources.UserUpdateError_NoPIN;
                NotificationForm.NotificationType type = NotificationForm.NotificationType.Error;

                var nf = new NotificationForm(msg, Properties.values.Resources.AppTitle, type);
                nf.HasResult += nf_HasResult;               // Relaunch after showing

                // Bring the form to front
                nf.Show();
                nf.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                return;
            }


            // update the new pin to the server
            new JalviNor.Framework.Commands.UserUpdate { PIN = pin }.Start();

            // Update local password
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash(pin));

            //tell user it's done 
            string msgPinUpdate = Properties.values.Resources.UserUpdateError_PINChangeSuccess;
            NotificationForm.NotificationType typePinUpdate = NotificationForm.NotificationType.Info;

            var nfPinUpdate = new NotificationForm(msgPinUpdate, Properties.values.Resources.AppTitle, typePinUpdate);

            // Bring the form to front
            nfPinUpdate.Show();
            nfPinUpdate.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nfPinUpdate.Text));
        }
    }
}
