using System;
using System.Threading;
using JalviNor.Forms.Functionality;
using JalviNor.Framework;
using JalviNor.Framework.Commands;

namespace JalviNor.Watchers;

/// <summary>
/// Sends a heartbeat to the server now and then every HB_INTERVAL milliseconds; on an activated phone the timed
/// wake-up starts it. Restarted by the server's answer to a heartbeat (its new settings), it waits an interval first.
/// </summary>
public class HeartbeatWatcher
{
	private static Timer _Timer;

	private static object sync = new object();

	/// <summary>
	/// Whether this thread sends a heartbeat (and runs the server's answer)
	/// </summary>
	[ThreadStatic]
	private static bool _Beating;

	public static void Start()
	{
		lock (sync)
		{
			if (_Timer == null)
			{
				_Timer = new Timer(Beat, null, _Beating ? Store.GetI("HB_INTERVAL") : 0, Store.GetI("HB_INTERVAL"));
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

	/// <summary>
	/// The consumer of the timed wake-up (TimedWatcher.TimerEvent)
	/// </summary>
	public static void TimerEvent(object sender, EventArgs e)
	{
		if (Utility.GetState() != DeviceState.NotActivated)
			Start();
	}

	private static void Beat(object state)
	{
		Logger.Log("HEARTBEAT: send");
		_Beating = true;
		try
		{
			new Heartbeat().Start();
		}
		finally
		{
			_Beating = false;
		}
	}
}
