using JalviNor.Forms.Functionality;
using Properties = DorvoTia.Properties;
using JalviNor.Utils;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_UPDATE_UP_TO_DATE)]
    public class UpdateUpToDate : WindowCommandBase
    {
        public UpdateUpToDate()
        {
        }

        protected override void ExecuteImplementation()
        {
            // Notify
            var nf = new NotificationForm(Properties.values.Resources.Main_NoUpdates,
                                            Properties.values.Resources.AppTitle,
                                            NotificationForm.NotificationType.Info);
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }
    }
}
