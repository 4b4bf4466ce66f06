using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using DorvoTia.Properties.values;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_LAUNCH)]
    public class Launch : WindowCommandBase
    {
        private const string Tag = "Launch";

        public Launch()
        {
            
        }

        protected override void ExecuteImplementation()
        {
            if (Main1.IsSIMNotReady && !Phone.IsSIMNotReady(false,string.Empty))
            {
                Logger.Log(Tag,"ExecuteImplementation","Main1 Is SIMNotReady " +  Main1.IsSIMNotReady +"Phone Is SIM Not Ready " + Phone.IsSIMNotReady(false, string.Empty));
                WsForm.CloseAll();
                Main1.IsSIMNotReady = false;
            }
            Main1.Launch();
        }
    }
}
