using JalviNor.Utils;
using JalviNor.Forms.Common;
using DorvoTia.Properties.values;
using JalviNor.Framework;
using JalviNor.Forms;
using JalviNor.Framework.Activation;
using JalviNor.Framework.UIController;
using JalviNor.Forms.Functionality;
using DorvoTia.Framework.Commands;
using JalviNor.Watchers;
using Microsoft.WindowsCE.Forms;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.WindowCommands
{
    [JalviNor.Framework.WindowCommands.WindowCommandKey(WindowCommand.WM_DISCONNECTED)]
    public class Disconnected : WindowCommandBase
    {
        public Disconnected()
        {
        }
        protected override void ExecuteImplementation()
        {
            WsForm.CloseAll();
            Store.Set("AGREEDEULA", false);
            Main1.Launch();

            NotificationForm nf = new NotificationForm(string.Format(Resources.DeviceChange_Message, Resources.AppTitle), Resources.AppTitle, NotificationForm.NotificationType.Info);
            nf.Show();
            nf.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf.Text));
        }
    }
}
