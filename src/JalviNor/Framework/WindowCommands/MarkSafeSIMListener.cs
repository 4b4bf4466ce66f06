using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using DorvoTia.Properties.values;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_MARK_SAFE_SIM)]
    public class MarkSafeSIM : WindowCommandBase
    {
        public MarkSafeSIM()
        {
        }
        protected override void ExecuteImplementation()
        {
            DeviceState state = Utility.GetState();
            if (state != DeviceState.Expired 
                && state != DeviceState.Unknown 
                && Utility.MarkSafeSIM() && !Store.GetB("LOCKED"))
            {
                NotificationForm nf = new NotificationForm(Resources.Main_SafeSIM,
                    Resources.AppTitle, NotificationForm.NotificationType.Info);
                nf.Show();
                nf.BringToFront();
                JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf.Text));

            }
        }
    }
}
