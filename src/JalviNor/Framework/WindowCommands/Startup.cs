using JalviNor.Framework;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_STARTUP)]
    public class Startup : WindowCommandBase
    {
        private const string Tag = "Startup ";

        #region Constructor
        public Startup()
        {
            Logger.Log(Tag, "constructor ..");
        }
        #endregion

        protected override void ExecuteImplementation()
        {
            Logger.Log(Tag, " Launch SplashScreen");
            Main1.ShowSplashScreen();
        }
    }
}
