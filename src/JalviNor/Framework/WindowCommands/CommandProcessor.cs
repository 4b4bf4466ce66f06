using System;
using Microsoft.WindowsCE.Forms;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils;
using System.Runtime.InteropServices;

namespace JalviNor.Framework.WindowCommands
{
    public class CommandProcessor
    {
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, int message,
                                                    int wParam, int lParam);

        private CommandWindow _CommandWin;

        public CommandProcessor()
        {
            _CommandWin = new CommandWindow();
            Win32.SetWindowText(_CommandWin.Hwnd, "SelroLorCommand");

            _CommandWin.OnMessageReceived += new MessageHandler(_CommandWin_OnMessageReceived);
        }

        public static void Execute(WindowCommand command, int wParam, int lParam)
        {
            IntPtr hWnd = Win32.FindWindow(null, "SelroLorCommand");
            
            PostMessage(hWnd, (int)command, wParam, lParam);
            
        }

        public static void Execute(WindowCommand command)
        {
            IntPtr hWnd = Win32.FindWindow(null, "SelroLorCommand");
            PostMessage(hWnd, (int)command, 0, 0);
            
        }

        public static void Execute(WindowCommand command, int wParam)
        {
            IntPtr hWnd = Win32.FindWindow(null, "SelroLorCommand");
            PostMessage(hWnd, (int)command, wParam, 0);
        }


        private static void _CommandWin_OnMessageReceived(Message msg)
        {
            var commandKey = WindowCommand.WM_NONE;

            try
            {
                commandKey = (WindowCommand)msg.Msg;
            }
            catch { }

            WindowCommandBase command = WindowCommandBase.Get(commandKey, msg);
            if (command != null)
            {
                Logger.Log("EXEC: Begin execution of window command");
                command.Execute();
            }
        }
    }
}
