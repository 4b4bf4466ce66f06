using JalviNor.Framework.UIController;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using DorvoTia.Properties.values;

namespace JalviNor.Framework.WindowCommands
{
    [JalviNor.Framework.WindowCommands.WindowCommandKey(JalviNor.Framework.WindowCommands.WindowCommand.WM_LAUNCH_NOCHECKS)]
    public class LaunchNoChecks : JalviNor.Framework.WindowCommands.WindowCommandBase
    {
        public LaunchNoChecks()
        {
        }

        protected override void ExecuteImplementation()
            {
                UIControllerBase.DoShow();
            }

     }
}
