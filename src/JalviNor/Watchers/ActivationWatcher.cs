using System;
using System.Windows.Forms;

using JalviNor.Framework;
using JalviNor.Framework.Activation;

namespace JalviNor.Watchers
{
    /// <summary>
    /// Sends the activation flow's request to the server over Mode and again each few minutes until the
    /// reply stops it; a reply over HTTP comes back after the caller's next lines, one by SMS through the SMS receiver
    /// </summary>
    public class ActivationWatcher
    {
        private const string Tag = "ActivationWatcher ";
        private const int RetryMilliseconds = 5 * 60 * 1000;
        private static Timer _Timer = null;

        public static ChannelType Mode = ChannelType.HTTP;

        public static void Start()
        {
            Logger.Log(Tag, "Start ", Mode);
            _Timer = new Timer();
            _Timer.Interval = RetryMilliseconds;
            _Timer.Tick += new EventHandler(_Timer_Tick);
            _Timer.Enabled = true;
            Send();
        }

        public static void Stop()
        {
            if (_Timer == null)
                return;
            _Timer.Enabled = false;
            _Timer = null;
        }

        private static void _Timer_Tick(object sender, EventArgs e)
        {
            Send();
        }

        private static void Send()
        {
            Messaging.Send(ActivationBase.GetActivationRequest(), Mode);
        }
    }
}
