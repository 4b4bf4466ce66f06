using System;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.Remoting;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;

using JalviNor.Utils;
using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;

namespace JalviNor1
{
  static class Program
  {
    private static string TAG = "JalviNor1 Program ";

    /// <summary>
    /// This function will be the secory entry into JalviNor.exe
    /// the first being wsservice.exe
    /// 
    /// responsibilities:
    /// if service is note previously executed start service and exit
    /// if service is running and parameter is AppRunAtTime or Shutdown, respond to the parameter 
    /// or show existing SelroLor application
    /// 
    /// if Args[0] == "npn"
    /// </summary>
    /// <param name="strArgs"></param>
    [STAThread]
    static void Main(string[] strArgs)
    {
      string codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase.ToLower();
      bool bDebug = codeBase.EndsWith("jalvinor1.exe");

      try
      {
        // disable cursor for entire app
        Cursor.Current = Cursors.Default; // this cancels WaitCursor
        Cursor.Hide();

        // enable logging for debug builds that support it
        if (bDebug && Store.GetB("BUILD_HAS_LOGGING"))
        {
          string logEnabledFile = Path.Combine(FileSystem.SelroLor, "le.txt");
          FileStream enableLogFile = File.Create(logEnabledFile);
          enableLogFile.Close();
        }

        Logger.Log(TAG, "EXEC: Main method entry");

        #region check for SelroLor service, start if doesn't exit and exit application
        IntPtr serviceWindow = Win32.FindWindow(null, "WSService");
        if (serviceWindow == IntPtr.Zero)
        {
          Logger.Log(TAG, "Service is not running, attempting to start");

          string path = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
          path += @"\Wsservice.exe";
          System.Diagnostics.Process.Start(path, "1");
          Logger.Log(TAG, "Service started, exe should exit now");
          return;
        }
        #endregion

        #region Execute: based on window commands
        if (Win32.FindWindow(null, "SelroLorCommand") != IntPtr.Zero)
        {
          Logger.Log(TAG, "SelroLor window was detected");

          if (strArgs.Length > 0)
          {
            Logger.Log(TAG, " Args > 0");

            if (strArgs[0] == "AppRunAtTime") //AppRunAtTime ( responds to service startup )
            {
              Cursor.Current = Cursors.Default;
              Logger.Log(TAG, " Timer event");

              // request display always on
              Win32.PowerPolicyNotify
                (Win32.PPNMessage.PPNMSG_PRESENT_BUSY, 1);

              // open heartbeat event, service is waiting for response
              IntPtr hEvent = Win32.Event.CreateEvent(IntPtr.Zero, true, false, WSConstants.TIMER_EVENT);

              // execute command as if WM_COMMAND was sent
              CommandProcessor.Execute(WindowCommand.WM_COMMAND__SelroLor);

              // wait for service to completly finish CMD_STARTUP_AFTER_ALARM
              Win32.Event.WaitForSingleObject(hEvent, 120 * 1000);
              Win32.CloseHandle(hEvent);

              // turn power policy back to on
              Win32.PowerPolicyNotify
                (Win32.PPNMessage.PPNMSG_PRESENT_BUSY, 0);

              Logger.Log(TAG, " Timer event exit");
              return;
            }
            else if (strArgs.Length > 0 && strArgs[0] == "npn")
            {
              Logger.Log(TAG, " Execute WM_LAUNCH_NOCHECKS");
              CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
              return;
            }
          }
          else
          {
            Logger.Log(TAG, " Execute WM_STARTUP");
            CommandProcessor.Execute(WindowCommand.WM_STARTUP);
            return;
          }
        }
        else if (strArgs.Length > 0 && strArgs[0] == "AppRunAtTime")
        {
          Logger.Log(TAG, " Exiting - timer event and SelroLor not running");
          return;
        }
        #endregion

        #region install LM

        if (Store.GetB("BUILD_INSTALL_LM")
          && File.Exists(Path.Combine(FileSystem.SelroLor, "LMpro_b78_signed.CAB")))
        {
          Logger.Log("EXEC: Installing license manager");
          JalviNor.Utils.ProcessStartInfo pI = new JalviNor.Utils.ProcessStartInfo();
          pI.Arguments = "/delete 0 \"" + Path.Combine(FileSystem.SelroLor, "LMpro_b78_signed.CAB") + "\" /silent";
          pI.FileName = @"\windows\wceload.exe";

          JalviNor.Utils.Process proc = JalviNor.Utils.Process.Start(pI);
          // wait for installer to finish
          proc.WaitForExit();
          // give the system a little time
          Thread.Sleep(1000);

          File.Delete(Path.Combine(FileSystem.SelroLor, "LMpro_b78_signed.CAB"));
          Logger.Log("EXEC: Installed license manager");
        }

        #endregion

        #region Execute: else show Desktop Explorer

        Logger.Log(TAG, " Going to show desktop");
        Win32.SetForegroundWindow(Win32.FindWindow("DesktopExplorerWindow", null));

        Logger.Log(TAG, " Going to execute main");
        JalviNor.Main1.Main(strArgs);
        #endregion

        Logger.Log(TAG, " Exit Application");
        Application.Exit();
      }
      catch (Exception ex)
      {
        if (bDebug)
        {
          Logger.LogException(ex);
        }
        else
        {
          string logEnabledFile = Path.Combine(FileSystem.SelroLor, "le.txt");
          FileStream enableLogFile = File.Create(logEnabledFile);
          enableLogFile.Close();

          Logger.LogException(ex);

          File.Delete(logEnabledFile);
          MessageBox.Show(ex.Message + "\r\n" + ex.StackTrace);
        }
        Application.Exit();
      }
    }
  }
}
