using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Xunit;
using JalviNor.Forms.Functionality;
using JalviNor.Forms.SelroLor_Main;
using JalviNor.Framework;
using JalviNor.Framework.Payment;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Tests
{
    /// <summary>Job 12: each PAYMENT_METHOD from the premium-feature prompt to its result; licence gating; serials.</summary>
    [Collection("Phone")]
    public class PaymentTests : IDisposable
    {
        readonly DeviceState state = Utility.GetState();

        public PaymentTests()
        {
            Store.Set("LICENSETYPE", 0);
            Utility.SetState(DeviceState.NotActivated);
        }

        public void Dispose()
        {
            Store.Set("PAYMENT_METHOD", "NOPAY");
            Store.Set("LICENSETYPE", 0);
            Utility.SetState(state);
            Phone.Ui(() => { WsForm.CloseAll(); return 0; });
            CommandProcessor.Execute(WindowCommand.WM_LAUNCH_NOCHECKS);
        }

        /// <summary>Waits for the notice saying text and picks its soft key (0: Yes/OK, 1: No).</summary>
        static void Answer(string text, int key)
        {
            NotificationForm nf = null;
            Phone.Until(() => (nf = Phone.Ui(() => Application.OpenForms.OfType<NotificationForm>()
                .LastOrDefault(f => f.Visible && f.NotificationText.Contains(text)))) != null);
            Phone.Ui(() => { nf.MainMenu.MenuItems[key].PerformClick(); return 0; });
        }

        /// <summary>The user picks a premium item and agrees to upgrade.</summary>
        static void Premium(string method)
        {
            Store.Set("PAYMENT_METHOD", method);
            CommandProcessor.Execute(WindowCommand.WM_PREMIUM_FEATURE);
            Answer("This is a premium feature", 0);
        }

        static void LicenceIs(TWsSubscriptionLicense licence)
        {
            Phone.Until(() => PaymentBase.GetLicenseType() == licence);
        }

        [Theory]
        [InlineData("NOPAY")]
        [InlineData("TELCOPAY")]
        public void NoPaymentUnlocksAll(string method)
        {
            Premium(method);
            LicenceIs(TWsSubscriptionLicense.EWsLicenseFullUnlimited);
            Assert.True(FeatureManager.IsEnabled(Feature.EBackup_Videos));
        }

        [Fact]
        public void OpenbitBuyIsRefused()
        {
            Premium("OPENBIT");
            Answer("try all features free for 14 days", 1);
            Answer("The payment could not be completed", 0);
            Assert.Equal(TWsSubscriptionLicense.EWsLicenseUnInitilized, PaymentBase.GetLicenseType());
            Assert.False(FeatureManager.IsEnabled(Feature.EBackup_Calendar));
        }

        [Fact]
        public void OpenbitTryStartsTrial()
        {
            Server.Start();
            Premium("OPENBIT");
            Answer("try all features free for 14 days", 0);
            LicenceIs(TWsSubscriptionLicense.EWsLicenseTrial);
            Assert.Equal(Store.GetUL("TRIAL_PERIOD"), Store.GetUL("TRIAL_MILLISECONDS"));
            Assert.True(FeatureManager.IsEnabled(Feature.EBackup_Calendar));
            // the server is told of the subscription
            Phone.Until(() => Server.Received().Contains("sub -l EWsLicenseTrial -d 14"));
        }

        [Fact]
        public void OpenbitFreeAfterExpiry()
        {
            Utility.SetState(DeviceState.Expired);
            Premium("OPENBIT");
            Answer("licence has expired", 0);
            LicenceIs(TWsSubscriptionLicense.EWsLicenseFree);
            Assert.Equal(DeviceState.Activated, Utility.GetState());
            Assert.False(FeatureManager.IsEnabled(Feature.EBackup_Calendar));
            Assert.True(FeatureManager.IsEnabled(Feature.EBackup_Contacts));
        }

        [Theory]
        [InlineData("DISPLAYPAY", "127.0.0.1:8631")]
        [InlineData("MARKETPLACE", "Marketplace")]
        public void NoticeThenFree(string method, string notice)
        {
            Premium(method);
            Answer(notice, 0);
            LicenceIs(TWsSubscriptionLicense.EWsLicenseFree);
            Assert.False(FeatureManager.IsEnabled(Feature.EBackup_Sms));
        }

        /// <summary>WM_EXPIRED clears the licence type and kills the licence; WM_UNINSTALL deinitializes.</summary>
        [Fact]
        public void ExpiredLicenceGatesPremiumItems()
        {
            foreach (string method in new[] { "NOPAY", "TELCOPAY", "OPENBIT", "DISPLAYPAY", "MARKETPLACE" })
            {
                Store.Set("PAYMENT_METHOD", method);
                Store.Set("LICENSETYPE", TWsSubscriptionLicense.EWsLicenseFullUnlimited);
                Assert.True(FeatureManager.IsEnabled(Feature.EBackup_Photos));
                Store.Set("LICENSETYPE", 0);
                PaymentBase.KillLicense();
                PaymentBase.DeInitialize();
                Assert.False(FeatureManager.IsEnabled(Feature.EBackup_Photos));
                Assert.True(FeatureManager.IsMarketingEnabled(Feature.EBackup_Photos));
                Assert.True(FeatureManager.IsEnabled(Feature.EBackup_Contacts));
            }
            Assert.Equal(2, SettingsItems());
            Store.Set("LICENSETYPE", TWsSubscriptionLicense.EWsLicenseFullUnlimited);
            Assert.Equal(3, SettingsItems());
        }

        /// <summary>The settings screen lists media upload only while the premium items are enabled.</summary>
        static int SettingsItems()
        {
            return Phone.Ui(() => { using (var s = new MainSettingsScreen()) return s.Controls.OfType<WsListView>().First().Items.Count; });
        }

        [Fact]
        public void LiteLicensingSerials()
        {
            Assert.Equal(LicenseType.Trial, LiteLicensing.GetLicenseType("WSX12Y0ZZ3QQ"));
            Assert.Equal(LicenseType.Full, LiteLicensing.GetLicenseType("WSX12Y0ZZ4QQ"));
            Assert.Equal(LicenseType.Free, LiteLicensing.GetLicenseType("WSX12Y0ZZ5QQ"));
            Assert.Equal(LicenseType.Invalid, LiteLicensing.GetLicenseType("WSX12Y0ZZ1QQ"));
            Assert.Equal(LicenseType.Invalid, LiteLicensing.GetLicenseType("WSX12Y0ZZ4Q"));

            Assert.False(LiteLicensing.IsSerialExpired("WSX12Y0ZZ4QQ"));
            LiteLicensing.AddSerial("WSX12Y0ZZ4QQ");
            Assert.True(LiteLicensing.IsSerialExpired("wsx12y0zz4qq"));
            Assert.False(LiteLicensing.IsSerialExpired("WSX12Y0ZZ5QQ"));

            byte[] hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("WSX12Y0ZZ4QQ" + "350000000000001"));
            string code = Convert.ToInt64(BitConverter.ToString(hash).Replace("-", "").Substring(0, 12), 16).ToString().Substring(0, 8);
            Assert.True(LiteLicensing.MatchCode(code, "WSX12Y0ZZ4QQ"));
            Assert.False(LiteLicensing.MatchCode("12345678", "WSX12Y0ZZ4QQ"));
        }
    }
}
