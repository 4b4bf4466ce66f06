using System;
using System.Threading;
using JalviNor.Utils;

namespace JalviNor.Watchers;

public class SleepPreventWatcher
{
	private static int[] _ThreadID = new int[1];

	private static object sync = new object();

	private static int _Interval = 0;

	public static void Start()
	{
		lock (sync)
		{
			if (_ThreadID[0] == 0)
			{
				_Interval = ShortestTimeoutInterval();
				Thread thread = new Thread(_Start);
				thread.Start();
			}
		}
	}

	public static void Stop()
	{
		lock (sync)
		{
			try
			{
				if (_ThreadID[0] != 0)
				{
					Win32.TerminateThread(_ThreadID[0], 0);
				}
			}
			catch
			{
			}
			_ThreadID[0] = 0;
		}
	}

	private static int ShortestTimeoutInterval()
	{
		int interval = 1000;
		RegistryKey powerKey = Registry.LocalMachine.OpenSubKey("\\SYSTEM\\CurrentControlSet\\Control\\Power");
		object battPowerOff = powerKey.GetValue("BattPowerOff");
		object extPowerOff = powerKey.GetValue("ExtPowerOff");
		object screenPowerOff = powerKey.GetValue("ScreenPowerOff");
		if (battPowerOff is int)
		{
			int value = (int)battPowerOff;
			if (value > 0)
			{
				interval = Math.Min(interval, value);
			}
		}
		if (extPowerOff is int)
		{
			int value = (int)extPowerOff;
			if (value > 0)
			{
				interval = Math.Min(interval, value);
			}
		}
		if (screenPowerOff is int)
		{
			int value = (int)screenPowerOff;
			if (value > 0)
			{
				interval = Math.Min(interval, value);
			}
		}
		return interval * 9 / 10;
	}

	private static void _Start()
	{
		_ThreadID[0] = Win32.GetCurrentThread();
		Win32.SystemIdleTimerReset();
		while (true)
		{
			if (_Interval > 0)
			{
				Thread.Sleep(_Interval);
				Win32.SystemIdleTimerReset();
			}
		}
	}
}
