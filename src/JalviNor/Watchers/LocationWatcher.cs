using System;
using System.IO;
using System.Threading;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Utils;

namespace JalviNor.Watchers;

/// <summary>
/// Records the phone's position every LOCATION_RECORDING_FREQ minutes into LOCATION_LIST and sends the list
/// every LOCATION_SENDING_FREQ minutes, LOCATION_TIMES_TO_SEND times. The GPS is the device's file gps.txt
/// (longitude,latitude,altitude,speed,course).
/// </summary>
public class LocationWatcher
{
	private static Timer _Recorder;

	private static Timer _Sender;

	private static object sync = new object();

	public static void Start()
	{
		lock (sync)
		{
			if (_Recorder == null && Store.GetI("LOCATION_TIMES_TO_SEND") > 0)
			{
				Store.Set("LOCATION_LIST", "");
				_Recorder = new Timer(Record, null, 0, Store.GetI("LOCATION_RECORDING_FREQ") * 60000);
				_Sender = new Timer(Send, null, Store.GetI("LOCATION_SENDING_FREQ") * 60000, Store.GetI("LOCATION_SENDING_FREQ") * 60000);
			}
		}
	}

	public static void Stop()
	{
		lock (sync)
		{
			if (_Recorder != null)
			{
				_Recorder.Dispose();
				_Sender.Dispose();
				_Recorder = null;
				_Sender = null;
			}
		}
	}

	private static void Record(object state)
	{
		string gps = Path.Combine(FileSystem.Device, "gps.txt");
		if (!File.Exists(gps))
			return;
		lock (sync)
		{
			string list = Store.GetS("LOCATION_LIST");
			Store.Set("LOCATION_LIST", (list == "" ? "" : list + ";") + File.ReadAllText(gps).Trim() + "," + DateTime.Now.ToString("yyyyMMddHHmmss"));
		}
	}

	/// <summary>
	/// Sends the list and empties it; a position is recorded before or after, never in between
	/// </summary>
	private static void Send(object state)
	{
		lock (sync)
		{
			new Location().Start();
			int times = Store.GetI("LOCATION_TIMES_TO_SEND") - 1;
			Store.Set("LOCATION_TIMES_TO_SEND", times);
			Store.Set("LOCATION_LIST", "");
			if (times <= 0)
				Stop();
		}
	}
}
