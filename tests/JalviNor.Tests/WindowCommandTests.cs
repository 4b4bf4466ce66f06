using System;
using Xunit;
using JalviNor.Forms.SelroLor_Main;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Tests
{
    /// <summary>Window commands posted to the running program reach their handlers.</summary>
    [Collection("Phone")]
    public class WindowCommandTests
    {
        [Fact]
        public void StartShowsMainScreen()
        {
            Phone.Until(() => Phone.Form<MainScreen>() != null);
        }

        [Fact]
        public void PostedCommandRunsItsHandler()
        {
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_HOPPER);
            Phone.Until(() => Main1.IsHopper);
        }
    }
}
