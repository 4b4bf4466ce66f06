using System;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;
using System.IO;
using JalviNor.Utils;
using JalviNor.Framework;
using DorvoTia.Properties.values;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.Commands;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_PHOTOPROMPT)]
    public class PhotoPrompt : WindowCommandBase
    {
        IntPtr _CameraWindow = IntPtr.Zero;
        string _PhotoFilename = "";

        public PhotoPrompt()
        {
        }
        protected override void ExecuteImplementation()
        {
        _CameraWindow = JalviNor.Utils.Win32.GetForegroundWindow();
				_PhotoFilename = Marshal.PtrToStringUni(Msg.LParam);
                Marshal2.FreeHLocal(Msg.LParam);
				string filename = Path.GetFileName(_PhotoFilename);
				PhotoPromptScreen pps = new PhotoPromptScreen(filename);
				pps.HasResult += new EventHandler(pps_HasResult);
				pps.Show();
				pps.BringToFront();
                JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, pps.Text));
        }


        void pps_HasResult(object sender, EventArgs e)
        {
            PhotoPromptScreen pps = (PhotoPromptScreen)sender;
            System.Windows.Forms.DialogResult result = pps.DialogResult;

            // Restore the camera program
            JalviNor.Utils.Win32.SetForegroundWindow(_CameraWindow);

            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                if (Phone.IsSIMNotReady(true, DorvoTia.Properties.values.Resources.SIMError_General))
                    return;

                WaitScreen ws = null;
                try
                {
                    Backup bm = new Backup();

                    ws = new WaitScreen(WaitScreen.WaitMode.None);
                    ws.Prompt = DorvoTia.Properties.values.Resources.Backup_WaitMsg;
                    ws.Show();
                    ws.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, ws.Text));

                    bm.Files = new string[] { _PhotoFilename };
                    bm.Photos = true;
                    bm.waitScreen = ws;
                    bm.Start();
                }
                catch (Exception exp)
                {
                    if (ws != null)
                    {
                        ws.Stop();
                        ws = null;
                    }
                    Logger.LogException(exp);
                }
            }
        }

    }
}
