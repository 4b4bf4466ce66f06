using System;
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
    [WindowCommandKey(WindowCommand.WM_LAUNCH_NO_PIN)]
    public class LaunchNoPIN : WindowCommandBase
    {
        private const string Tag = "LanunchNoPin ";
        public LaunchNoPIN()
        {
            Logger.Log(Tag, "constructor");
        }

        protected override void ExecuteImplementation()
        {
            if (!WsForm.HasType(typeof(ProgressScreen)))
            {
                WsForm.CloseAll();
            }
            else
            {
                Progress.CloseUntil();
            }
            Main1._LaunchMain();
        }
    }
}
