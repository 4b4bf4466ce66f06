using System;
using Microsoft.WindowsCE.Forms;
using JalviNor.Forms.Common;
using DorvoTia.Properties.values;
using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_PROGRESSSHOW)]
    public class ProgressShow : WindowCommandBase
    {
        private const string Tag = "ProgressShow ";
        public ProgressShow()
        {
            Logger.Log(Tag, "Constructor ");
        }
        protected override void ExecuteImplementation()
        {
            Progress.Show();
        }
    }
}
