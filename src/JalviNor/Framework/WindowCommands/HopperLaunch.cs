using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_LAUNCH_HOPPER)]
    public class HopperLaunch : WindowCommandBase
    {
        public HopperLaunch()
        {
        }
        protected override void ExecuteImplementation()
        {
            Main1.IsHopper = true;
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
        }
    }
}
