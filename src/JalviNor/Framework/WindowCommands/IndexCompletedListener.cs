using JalviNor.Framework.UIController;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using DorvoTia.Properties.values;

namespace JalviNor.Framework.WindowCommands
{
    [JalviNor.Framework.WindowCommands.WindowCommandKey(JalviNor.Framework.WindowCommands.WindowCommand.WM_INDEXCOMPLETE)]
    public class IndexCompleted : JalviNor.Framework.WindowCommands.WindowCommandBase
    {
        public IndexCompleted()
        {
        }

        protected override void ExecuteImplementation()
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            NotificationForm nf = new NotificationForm(Resources.Main_IndexingComplete, Resources.AppTitle, NotificationForm.NotificationType.Info);
            nf.Show();
            nf.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf.Text));
        }

    }
}
