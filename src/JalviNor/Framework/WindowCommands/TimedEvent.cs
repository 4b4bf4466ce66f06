using System;
using JalviNor.Framework;
using JalviNor.Watchers;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_TIMED_EVENT)]
    public class TimedEvent : WindowCommandBase
    {
        public TimedEvent()
        {
        }

        protected override void ExecuteImplementation()
        {
            Logger.Log("TIMER: Window command invoked - ", DateTime.Now.ToShortDateString(), " ", DateTime.Now.ToLongTimeString());

            SleepPreventWatcher.Start();
            // Schedule the next one - with the new interval.
            TimedWatcher.Schedule();
        }
    }
}
