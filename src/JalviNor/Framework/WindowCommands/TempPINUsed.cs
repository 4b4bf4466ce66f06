using System;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using Properties = DorvoTia.Properties;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_TEMP_PIN_USED)]
    public class TempPINUsed : WindowCommandBase
    {
        public TempPINUsed()
        {
        }

        protected override void ExecuteImplementation()
        {
            // Show prompt.
            var nf = new NotificationForm(Properties.values.Resources.Main_ForgotPIN_ChangePINPrompt,
                                            String.Format(Properties.values.Resources.Main_TempPINNotificationTitle, Properties.values.Resources.AppTitle),
                                            NotificationForm.NotificationType.Question);
            nf.HasResult += f_HasResultTempPIN;

            // Bring to front
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }

        // Continue
        void f_HasResultTempPIN(object sender, EventArgs e)
        {
            var nf = (NotificationForm)sender;

            // Don't do anything if user chose cancel.
            if (nf.DialogResult != System.Windows.Forms.DialogResult.Yes)
                return;

            var pinman = new PINManager();

            pinman.HasResult += _PinManager_HasResult;
            pinman.GetNewPIN(Properties.values.Resources.Common_TempPINUsed);
            
        }

        void _PinManager_HasResult(object sender, EventArgs e)
        {
            var pm = (PINManager)sender;

            string pin = pm.Pin;

            // Update local password
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash(pin));

            // update the new pin to the server
            new JalviNor.Framework.Commands.UserUpdate { PIN = pin }.Start();

            // go to no pin window so that there is no security loop
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NO_PIN);
        }
    }
}
