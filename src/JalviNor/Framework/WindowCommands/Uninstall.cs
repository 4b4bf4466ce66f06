using System;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using Properties = DorvoTia.Properties;

namespace JalviNor.Framework.WindowCommands
{
    /// <summary>
    /// Command to handle uninstall
    /// </summary>
    [WindowCommandKey(WindowCommand.WM_UNINSTALL)]
    public class Uninstall : WindowCommandBase
    {
        public Uninstall()
        {
        }

        protected override void ExecuteImplementation()
        {
            Logger.Log("EXEC: Uninstall start");
            if (Utility.GetState() == DeviceState.Activated)
            {
                if (Msg.WParam == IntPtr.Zero)
                {
                    Logger.Log("EXEC: Activated! Check for PIN");
                    if (Store.GetB("BUILD_PROMPT_PIN_ON_STARTUP"))
                    {
                        var pman = new PINManager();
                        pman.HasResult += _PinManager_HasResult;

                        pman.ValidateForUninstall();
                        return;
                    }
                }
            }

            FinalizeUninstall();
        }

        void FinalizeUninstall()
        {
            Logger.Log("EXEC: Finalizing");
            JalviNor.Framework.Payment.PaymentBase.DeInitialize();

            // Let the Uninstall Window (C#,MUI) know that the tidying up process has started
            Utility.SetUninstallState(true);


            JalviNor.Framework.Commands.Uninstall cmdU;
            if (Msg.WParam == IntPtr.Zero)
            {
                cmdU = new JalviNor.Framework.Commands.Uninstall();
                cmdU.Start();
            }
            if (Utility.GetState() == JalviNor.Forms.Functionality.DeviceState.AsyncActivated || Utility.GetState() == JalviNor.Forms.Functionality.DeviceState.Unknown)
            {
                JalviNor.Utils.Notification.NotifyDialog(System.IntPtr.Zero,
                DorvoTia.Properties.values.Resources.AppTitle,
                string.Format(Properties.values.Resources.Async_Uninstall, DorvoTia.Properties.values.Resources.AppTitle), System.DateTime.Now);
            }
            if (Msg.WParam == IntPtr.Zero)
            {
                Store.Set("AGREEDEULA", false);
            }
            Store.Set("REPARSE_CONFIG", true);
            JalviNor.Forms.Functionality.WsForm.CloseAll();

            System.Threading.Thread.Sleep(2000);
            Logger.Log("EXEC: Shutting down");
            Main1.Shutdown();
        }

        void _PinManager_HasResult(object sender, EventArgs e)
        {
            Logger.Log("EXEC: PIN check complete");
            var pm = (PINManager)sender;

            bool validated = pm.Validated;
            if (validated == false)
            {
                Logger.Log("EXEC: PIN not validated");
                // Set uninstall state
                Utility.SetUninstallState(false);

                // Signal to the MUI that Uninstall attempt failed / Aborted
                IntPtr _evtHande = Win32.Event.OpenEvent(2031619, false, "SelroLor");
                Win32.Event.SetEvent(_evtHande);
                Win32.CloseHandle(_evtHande);

                return;
            }
            FinalizeUninstall();
        }
    }
}
