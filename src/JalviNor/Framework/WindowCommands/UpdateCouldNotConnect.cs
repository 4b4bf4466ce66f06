using JalviNor.Forms.Functionality;
using Properties = DorvoTia.Properties;
using JalviNor.Utils;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_UPDATE_COULD_NOT_CONNECT)]
    public class UpdateCouldNotConnect : WindowCommandBase
    {
        public UpdateCouldNotConnect()
        {
        }

        protected override void ExecuteImplementation()
        {
            // Notify
            var nf = new NotificationForm(Properties.values.Resources.Main_Update_CouldNotConnect,
                                        Properties.values.Resources.AppTitle,
                                        NotificationForm.NotificationType.Error);
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }
    }
}
