using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using JalviNor.Framework;
using JalviNor.Utils;

namespace JalviNor.Watchers;

public class TimedWatcher
{
	private static EventHandler TimerEvent_Event;

	public static event EventHandler TimerEvent
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			TimerEvent_Event = (EventHandler)System.Delegate.Combine(TimerEvent_Event, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			TimerEvent_Event = (EventHandler)System.Delegate.Remove(TimerEvent_Event, value);
		}
	}

	[DllImport("CoreDll.dll", EntryPoint = "CeRunAppAtTime")]
	private static extern bool CeRunAppAtTime(string runpro, ref Win32.SYSTEMTIME time);

	[DllImport("CoreDll.dll", EntryPoint = "CeRunAppAtTime")]
	private static extern bool CeRunAppAtTime2(string pwszAppName, byte[] lpTime);

	public static void Schedule()
	{
		Logger.Log("TIMER: Scheduled timer hit - ", DateTime.Now.ToShortDateString(), " ", DateTime.Now.ToLongTimeString());
		Unschedule();
		Win32.SYSTEMTIME lpTime = default(Win32.SYSTEMTIME);
		DateTime dateTime = DateTime.Now.AddMinutes(Store.GetI("TIMER_MINUTES"));
		lpTime.Day = (ushort)dateTime.Day;
		lpTime.DayOfWeek = (ushort)dateTime.DayOfWeek;
		lpTime.Hour = (ushort)dateTime.Hour;
		lpTime.MilliSecond = (ushort)dateTime.Millisecond;
		lpTime.Minute = (ushort)dateTime.Minute;
		lpTime.Month = (ushort)dateTime.Month;
		lpTime.Second = (ushort)dateTime.Second;
		lpTime.Year = (ushort)dateTime.Year;
		CeRunAppAtTime(Path.Combine(FileSystem.SelroLor, "JalviNor.exe"), ref lpTime);
		Logger.Log("TIMER: Scheduled next timer - ", dateTime.ToShortDateString(), " ", dateTime.ToLongTimeString());
		Thread thread = new Thread(Event);
		thread.Start();
	}

	public static void Event()
	{
		try
		{
			Logger.Log("TIMER: Executing assembly ", Assembly.GetExecutingAssembly().GetName()
				.CodeBase.ToLower());
			Logger.Log("TIMER: Calling assembly ", Assembly.GetCallingAssembly().GetName()
				.CodeBase.ToLower());
			if (TimerEvent_Event != null)
			{
				Logger.Log("TIMER: Signal all consumers");
				TimerEvent_Event(null, null);
			}
			else
			{
				Logger.Log("TIMER: No consumers");
			}
		}
		catch (System.Exception ex)
		{
			Logger.Log("TIMEREXCEPTION: ", ex.ToString(), "\n", ex.Message);
		}
		finally
		{
			IntPtr heartbeatEvent = Win32.Event.OpenEvent(2031619, false, WSConstants.TIMER_EVENT);
			if (heartbeatEvent != IntPtr.Zero)
			{
				Logger.Log("TIMER: Notify other process - through TIMER_EVENT");
				Win32.Event.SetEvent(heartbeatEvent);
				Win32.CloseHandle(heartbeatEvent);
				SleepPreventWatcher.Stop();
			}
			else
			{
				Logger.Log("TIMER: Could not open TIMER_EVENT!");
			}
		}
	}

	internal static void Unschedule()
	{
		Logger.Log("TIMER: Unschedule all other timers");
		CeRunAppAtTime2(Path.Combine(FileSystem.SelroLor, "JalviNor.exe"), null);
	}
}
