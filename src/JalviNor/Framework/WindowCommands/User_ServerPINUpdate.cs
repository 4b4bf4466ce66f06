using JalviNor.Forms.Functionality;
using Properties = DorvoTia.Properties;
using JalviNor.Utils;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_USER_SERVER_PIN_UPDATE)]
    public class UserServerPINUpdate : WindowCommandBase
    {
        public UserServerPINUpdate()
        {
        }

        protected override void ExecuteImplementation()
        {
            string msg = string.Format(Properties.values.Resources.UserUpdate_ServerPINUpdate, Properties.values.Resources.AppTitle);
            NotificationForm.NotificationType type = NotificationForm.NotificationType.Info;

            var nf = new NotificationForm(msg, Properties.values.Resources.AppTitle, type);

            // Bring the form to front
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }
    }
}
