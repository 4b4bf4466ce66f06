using System;
using JalviNor.Framework.UIController;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using DorvoTia.Properties.values;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_PROGRESSCLOSE)]
    public class ProgressClose:WindowCommandBase
    {
        public ProgressClose()
        {
        }

        protected override void ExecuteImplementation()
        {
            Progress.Close();
        }
    }
}
