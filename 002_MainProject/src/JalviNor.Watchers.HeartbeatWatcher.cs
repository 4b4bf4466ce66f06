// JalviNor.Watchers.HeartbeatWatcher
using System.Threading;
using JalviNor.Framework;
using JalviNor.Framework.Commands;

namespace JalviNor.Watchers;

/// <summary>
/// Sends a heartbeat to the server now and then every HB_INTERVAL milliseconds
/// </summary>
public class HeartbeatWatcher
{
	private static Timer _Timer;

	private static object sync = new object();

	public static void Start()
	{
		lock (sync)
		{
			if (_Timer == null)
			{
				_Timer = new Timer(Beat, null, 0, Store.GetI("HB_INTERVAL"));
			}
		}
	}

	public static void Stop()
	{
		lock (sync)
		{
			if (_Timer != null)
			{
				_Timer.Dispose();
				_Timer = null;
			}
		}
	}

	private static void Beat(object state)
	{
		Logger.Log("HEARTBEAT: send");
		new Heartbeat().Start();
	}
}
