using System;
using JalviNor.Framework.UIController;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using DorvoTia.Properties.values;

namespace JalviNor.Framework.WindowCommands
{
    [JalviNor.Framework.WindowCommands.WindowCommandKey(JalviNor.Framework.WindowCommands.WindowCommand.WM_PROGRESSUPDATE)]
    public class ProgressUpdate : JalviNor.Framework.WindowCommands.WindowCommandBase
    {
         private const string Tag = "ProgressUpdate ";
        public ProgressUpdate()
        {
             Logger.Log(Tag,"Constructor ");
        }
        protected override void ExecuteImplementation()
        {
            ProgressInfo info =  ProgressInfo.FromPtr(Msg.LParam);
           Progress.Update(info);
		}
    }
}
