using JalviNor.Framework.UIController;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using DorvoTia.Properties.values;

namespace DorvoTia.Framework.WindowCommands
{
    [JalviNor.Framework.WindowCommands.WindowCommandKey(JalviNor.Framework.WindowCommands.WindowCommand.WM_GRACE_TIMEOUT)]
    public class GraceTimeout : JalviNor.Framework.WindowCommands.WindowCommandBase
    {
        protected override void ExecuteImplementation()
        {
            WsForm.CloseAll();
            Store.Set("AGREEDEULA", false);
            JalviNor.Main1.Launch();
            
            NotificationForm nf = new NotificationForm(string.Format(Resources.GraceTimeout, Resources.AppTitle), Resources.AppTitle, NotificationForm.NotificationType.Info);
            nf.Show();
            nf.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf.Text));
        }
    }
}
