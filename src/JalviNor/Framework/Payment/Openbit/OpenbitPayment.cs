namespace JalviNor.Framework.Payment.Openbit
{
    using System;
    using System.Runtime.InteropServices;
    using JalviNor.Forms.Functionality;
    using JalviNor.Utils;

    [PaymentKey("OPENBIT")]
    public class OpenbitPayment : PaymentBase
    {
        public OpenbitPayment()
        {
        }

        protected override void StartPaymentEx()
        {
            JalviNor.Forms.Functionality.WsForm.CloseAll();
            TWsSubscriptionLicense licenseType = GetLicenseType();
            ulong number = Store.GetUL("FEATURELEVEL_TRIAL");
            ulong num2 = Store.GetUL("FEATURELEVEL_EXPIRED");
            JalviNor.Forms.Functionality.DeviceState state = JalviNor.Forms.Functionality.Utility.GetState();
            if (JalviNor.Forms.Functionality.DeviceState.NotActivated == state)
            {
                if ((TWsSubscriptionLicense.EWsLicenseUnInitilized == licenseType) && (number > 0L))
                {
                    ulong num3 = Store.GetUL("TRIAL_PERIOD");
                    ulong num4 = num3 / ((ulong)0x5265c00L);
                    JalviNor.Forms.Functionality.NotificationForm form = new JalviNor.Forms.Functionality.NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Common_TryOrBuyActivated, DorvoTia.Properties.values.Resources.AppTitle, num4), DorvoTia.Properties.values.Resources.AppTitle, JalviNor.Forms.Functionality.NotificationForm.NotificationType.Question);
                    form.YesText = DorvoTia.Properties.values.Resources.Common_Try;
                    form.NoText = DorvoTia.Properties.values.Resources.Common_Buy;
                    form.HasResult += new EventHandler(this.tryOrBuy_HasResult);
                    form.Show();
                    form.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, form.Text));
                }
                else if (num2 > 0L)
                {
                    JalviNor.Forms.Functionality.NotificationForm form2 = new JalviNor.Forms.Functionality.NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Common_FreeOrBuyActivated, DorvoTia.Properties.values.Resources.AppTitle), DorvoTia.Properties.values.Resources.AppTitle, JalviNor.Forms.Functionality.NotificationForm.NotificationType.Question);
                    form2.YesText = DorvoTia.Properties.values.Resources.Common_Free;
                    form2.NoText = DorvoTia.Properties.values.Resources.Common_Buy;
                    form2.HasResult += new EventHandler(this.freeOrBuy_HasResult);
                    form2.Show();
                    form2.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, form2.Text));
                }
                else
                {
                    this.LaunchPayment(null, null);
                }
            }
            else if (JalviNor.Forms.Functionality.DeviceState.Expired == state)
            {
                if (num2 > 0L)
                {
                    JalviNor.Forms.Functionality.NotificationForm form3 = new JalviNor.Forms.Functionality.NotificationForm(string.Format(DorvoTia.Properties.values.Resources.Common_ExpiredFreeOrBuy, DorvoTia.Properties.values.Resources.AppTitle), DorvoTia.Properties.values.Resources.AppTitle, JalviNor.Forms.Functionality.NotificationForm.NotificationType.Question);
                    form3.YesText = DorvoTia.Properties.values.Resources.Common_Free;
                    form3.NoText = DorvoTia.Properties.values.Resources.Common_Buy;
                    form3.HasResult += new EventHandler(this.freeOrBuy_HasResult);
                    form3.Show();
                    form3.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, form3.Text));
                }
                else
                {
                    this.LaunchPayment(null, null);
                }
            }
        }

        private void freeOrBuy_HasResult(object sender, EventArgs e)
        {
            JalviNor.Forms.Functionality.NotificationForm form = (JalviNor.Forms.Functionality.NotificationForm) sender;
            if (form.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                Store.Set("LICENSETYPE", 2);
                if (JalviNor.Forms.Functionality.Utility.GetState() == JalviNor.Forms.Functionality.DeviceState.Expired)
                {
                    JalviNor.Forms.Functionality.Utility.SetState(JalviNor.Forms.Functionality.DeviceState.Activated);
                }
                JalviNor.Framework.Commands.Subscribe subscribe = new JalviNor.Framework.Commands.Subscribe();
                subscribe.Start();
                Store.Set("SCAN_MEDIA", true);
                AutobackupSettings iSettings = (AutobackupSettings) Store.GetI("AUTOBACKUP_DATA_SETTINGS");
                if ((AutobackupSettings.Off == iSettings) || (AutobackupSettings.WifiOnly == iSettings))
                {
                    DataTypes i = DataTypes.Contacts;
                    Store.Set("AUTOBACKUP_DATA_FLAGS", i);
                }
                AutobackupSettings settings3 = AutobackupSettings.Off;
                Store.Set("AUTOBACKUP_MEDIA_SETTINGS", settings3);
                Store.Set("LOCKONSIMCHANGE", false);
                JalviNor.Framework.WindowCommands.CommandProcessor.Execute(JalviNor.Framework.WindowCommands.WindowCommand.WM_LAUNCH_NO_PIN);
            }
            else if (form.DialogResult == System.Windows.Forms.DialogResult.No)
            {
                this.LaunchPayment(null, null);
            }
        }

        private void tryOrBuy_HasResult(object sender, EventArgs e)
        {
            Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult");
            JalviNor.Forms.Functionality.NotificationForm form = (JalviNor.Forms.Functionality.NotificationForm) sender;
            Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult: Got NotificationForm");
            if (form.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult: Trial Result");
                ulong uL = Store.GetUL("TRIAL_PERIOD");
                Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult: Got trial period - ",uL);
                Store.Set("TRIAL_MILLISECONDS", uL);
                Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult: Set trial counter");
                Store.Set("LICENSETYPE", 1);
                Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult: Set license type");
                if (JalviNor.Forms.Functionality.Utility.GetState() == JalviNor.Forms.Functionality.DeviceState.Expired)
                {
                    JalviNor.Forms.Functionality.Utility.SetState(JalviNor.Forms.Functionality.DeviceState.Activated);
                    Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult: Changed state to activated");
                }
                JalviNor.Framework.Commands.Subscribe subscribe = new JalviNor.Framework.Commands.Subscribe();
                Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult: Created sub command");
                subscribe.SubscriptionLengthDays = (int) (uL / ((ulong)0x5265c00L));
                Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult: Set subscription length - ", subscribe.SubscriptionLengthDays);
                subscribe.Start();
                Logger.Log("MEHOD, OpenbitPayment.tryOrBuy_HasResult: Send subscription");
                JalviNor.Framework.WindowCommands.CommandProcessor.Execute(JalviNor.Framework.WindowCommands.WindowCommand.WM_LAUNCH_NO_PIN);
            }
            else if (form.DialogResult == System.Windows.Forms.DialogResult.No)
            {
                this.LaunchPayment(null, null);
            }
        }

        private void LaunchPayment(object sender, EventArgs e)
        {
            LicenseType none = LicenseType.NONE;
            int riPeriodicDays = 0;
            int riPeriodicDaysLeft = 0;
            int riTrialMinutes = 0;
            int riTrialMinutesLeft = 0;
            TLMTime roExpirationDate = new TLMTime();
            TWsSubscriptionLicense iSettings = (TWsSubscriptionLicense) Store.GetI("LICENSETYPE");
            StartLM();
            PaymentResponse response = GetLicenseState(ref none, ref riPeriodicDays, ref riPeriodicDaysLeft, ref riTrialMinutes, ref riTrialMinutesLeft, ref roExpirationDate);
            if (PaymentResponse.OK == response)
            {
                switch (none)
                {
                    case LicenseType.FULL:
                        Store.Set("LICENSETYPE", TWsSubscriptionLicense.EWsLicenseFullUnlimited);
                        if (JalviNor.Forms.Functionality.Utility.GetState() == JalviNor.Forms.Functionality.DeviceState.Expired)
                        {
                            JalviNor.Forms.Functionality.Utility.SetState(JalviNor.Forms.Functionality.DeviceState.Activated);
                        }
                        if (iSettings != TWsSubscriptionLicense.EWsLicenseFullUnlimited)
                        {
                            JalviNor.Framework.Commands.Subscribe subscribe = new JalviNor.Framework.Commands.Subscribe {
                                SubscriptionLengthDays = riPeriodicDaysLeft
                            };
                            subscribe.Start();
                        }
                        JalviNor.Framework.WindowCommands.CommandProcessor.Execute(JalviNor.Framework.WindowCommands.WindowCommand.WM_LAUNCH_NO_PIN);
                        break;

                    case LicenseType.PERIODIC:
                        Store.Set("TRIAL_MILLISECONDS", (ulong) (riPeriodicDaysLeft + 1) * 24UL * 60UL * 60UL * 1000UL);
                        Store.Set("LICENSETYPE", TWsSubscriptionLicense.EWsLicenseFullPeriodic);
                        if (JalviNor.Forms.Functionality.Utility.GetState() == JalviNor.Forms.Functionality.DeviceState.Expired)
                        {
                            JalviNor.Forms.Functionality.Utility.SetState(JalviNor.Forms.Functionality.DeviceState.Activated);
                        }
                        if (iSettings != TWsSubscriptionLicense.EWsLicenseFullPeriodic)
                        {
                            JalviNor.Framework.Commands.Subscribe subscribe2 = new JalviNor.Framework.Commands.Subscribe {
                                SubscriptionLengthDays = riPeriodicDaysLeft
                            };
                            subscribe2.Start();
                        }
                        JalviNor.Framework.WindowCommands.CommandProcessor.Execute(JalviNor.Framework.WindowCommands.WindowCommand.WM_LAUNCH_NO_PIN);
                        break;

                    default:
                    {
                        JalviNor.Forms.Functionality.NotificationForm form = new JalviNor.Forms.Functionality.NotificationForm(DorvoTia.Properties.values.Resources.Openbit_PaymentFailure, DorvoTia.Properties.values.Resources.AppTitle, JalviNor.Forms.Functionality.NotificationForm.NotificationType.Error);
                        form.Show();
                        form.BringToFront();
                        JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, form.Text));
                        break;
                    }
                }
            }
            else
            {
                JalviNor.Forms.Functionality.NotificationForm form2 = new JalviNor.Forms.Functionality.NotificationForm(DorvoTia.Properties.values.Resources.Openbit_PaymentFailure, DorvoTia.Properties.values.Resources.AppTitle, JalviNor.Forms.Functionality.NotificationForm.NotificationType.Error);
                form2.Show();
                form2.BringToFront();
                JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, form2.Text));
            }
        }

        protected override TWsSubscriptionLicense GetLicenseTypeEx()
        {
            TWsSubscriptionLicense license2;
            int license = Store.GetI("LICENSETYPE");
            license2 = (TWsSubscriptionLicense) license;
            return license2;
        }

        protected override void DeinitializeEx()
        {
            Logger.Log("EXEC: DeInitializeLCS();");
            DeInitializeLCS();
        }

        protected override void KillLicenseEx()
        {
            LMKillLicense();
        }

        [DllImport("WsCore.dll", CharSet=CharSet.Unicode, EntryPoint="StartLM")]
        private static extern void StartLM();
        [DllImport("WsCore.dll", CharSet=CharSet.Unicode, EntryPoint="LMKillLicense")]
        private static extern void LMKillLicense();
        [DllImport("WsCore.dll", CharSet=CharSet.Unicode, EntryPoint="DeInitializeLCS")]
        private static extern void DeInitializeLCS();
        [DllImport("WsCore.dll", CharSet=CharSet.Unicode, EntryPoint="LMGetLicenseState")]
        private static extern PaymentResponse GetLicenseState(ref LicenseType rType, ref int riPeriodicDays, ref int riPeriodicDaysLeft, ref int riTrialMinutes, ref int riTrialMinutesLeft, ref TLMTime roExpirationDate);

        public enum LicenseType
        {
            NONE = -1,
            ONE_TIME = 1,
            FULL = 2,
            PERIODIC = 0,
            SERVICE_FEE = 3,
            TRIAL = 4
        }

        public enum PaymentResponse
        {
            ABORTED = 11,
            APP_QUIT = 7,
            CANCELLED = 10,
            COMMUNICATION_FAILURE = 6,
            CORRUPTED = 2,
            ERROR = 9,
            EXPIRED = 15,
            FAILED_TO_START = 5,
            LICENSE_TRANSFER_REQUIRED = 0x11,
            NOT_INSTALLED = 1,
            OBSERVER_FAILED = 8,
            OFFLINE = 0x10,
            OK = 0,
            OPERATOR_NOT_SUPPORTED = 14,
            OUT_OF_MEMORY = 0x12,
            PAYMENT_FAILED = 12,
            PRICE_TOO_HIGH = 13,
            TIMEOUT = 4,
            UNLOADED = 3
        }

        public struct TLMTime
        {
            public int m_iDay;
            public int m_iMonth;
            public int m_iYear;
            public int m_iHour;
            public int m_iMinute;
        }
    }
}
