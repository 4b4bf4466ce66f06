using JalviNor.Framework;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using DorvoTia.Properties.values;

namespace JalviNor.Framework.WindowCommands
{
    [JalviNor.Framework.WindowCommands.WindowCommandKey(JalviNor.Framework.WindowCommands.WindowCommand.WM_REFRESH)]
    public class Refresh : JalviNor.Framework.WindowCommands.WindowCommandBase
    {
        public Refresh()
        {
        }
        protected override void ExecuteImplementation()
        {
            JalviNor.Forms.Functionality.WsForm.RefreshLastShown();
        }   

    }
}
