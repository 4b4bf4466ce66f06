using System;
using System.Threading;
using JalviNor.Forms.Common;
using JalviNor.Framework;
using JalviNor.Framework.Activation.Async;
using JalviNor.Utils;

namespace DorvoTia.Framework.Commands
{
    /// <summary>
    /// Asks the server what it holds for this phone; its answer (same key) brings the number, e-mail,
    /// buddies and licence, and ends the wait LoopbackSQActivation shows meanwhile
    /// </summary>
    [CommandKey("sq")]
    public class StateQuery : CommandBase
    {
        private const string Tag = "StateQuery ";

        public override bool IsThreaded
        {
            get { return true; }
        }

        public override int RunLevel
        {
            get { return 0; }
        }

        [CommandParameterKey("ga", CommandDirection.Outgoing)]
        public bool GetActivation { get; set; }

        [CommandParameterKey("gb", CommandDirection.Outgoing)]
        public bool GetBuddies { get; set; }

        [CommandParameterKey("ge", CommandDirection.Outgoing)]
        public bool GetEmail { get; set; }

        [CommandParameterKey("gs", CommandDirection.Outgoing)]
        public bool GetSubscription { get; set; }

        [CommandParameterKey("n", CommandDirection.Incoming)]
        public string Number { get; set; }

        [CommandParameterKey("e", CommandDirection.Incoming)]
        public string Email { get; set; }

        [CommandParameterKey("b", CommandDirection.Incoming)]
        public string BuddyList { get; set; }

        [CommandParameterKey("l", CommandDirection.Incoming)]
        public string LicenseType { get; set; }

        public override void ExecuteImplementation()
        {
            if (_Direction != CommandDirection.Incoming)
                return;
            if (!string.IsNullOrEmpty(Number))
                Store.Set("IMSI_" + Phone.Imsi, Number);
            if (!string.IsNullOrEmpty(Email))
                Store.Set("USEREMAIL", Email);
            if (!string.IsNullOrEmpty(BuddyList))
                Store.Set("BUDLIST", BuddyList);
            if (!string.IsNullOrEmpty(LicenseType))
                Store.Set("LICENSETYPE", int.Parse(LicenseType));

            // the answer may come before the wait screen is shown
            for (int i = 0; i < 100 && (LoopbackSQActivation.WaitScreen == null || !LoopbackSQActivation.WaitScreen.IsHandleCreated); i++)
                Thread.Sleep(100);
            WaitScreen ws = LoopbackSQActivation.WaitScreen;
            Logger.Log(Tag, "answered, wait shown ", ws != null);
            if (ws != null)
                ws.Stop();
        }
    }
}
