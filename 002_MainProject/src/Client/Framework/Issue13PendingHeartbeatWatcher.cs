// Smallest form of the watchers issue's HeartbeatWatcher that the activation without PIN needs to build.
// Drop this file when the real HeartbeatWatcher comes into the build.
namespace JalviNor.Watchers
{
    public class HeartbeatWatcher
    {
        public static void Start()
        {
            JalviNor.Framework.Logger.Log("HeartbeatWatcher ", "Start (pending)");
        }

        public static void Stop()
        {
        }
    }
}
