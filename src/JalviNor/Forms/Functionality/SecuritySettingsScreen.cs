using System;
using System.Windows.Forms;
using JalviNor.Forms.Common;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Utils;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// The security settings: changing the PIN that unlocks the device
    /// </summary>
    public class SecuritySettingsScreen : WsListForm
    {
        private const string Tag = "SecuritySettingsScreen ";

        #region Constructor
        public SecuritySettingsScreen()
        {
            WsListItem item = new WsListItem(0, Resources.MainSettingsScreen_PIN, "", false);
            item.Click += new EventHandler(ChangePIN_Click);
            _ListView.Items.Add(item);

            AddBackSelectMenu();

            Text = string.Format(Resources.SecuritySettingsScreen_Title, Resources.AppTitle);
        }
        #endregion

        #region Event Handlers
        private void ChangePIN_Click(object sender, EventArgs e)
        {
            PINManager pm = new PINManager();
            pm.HasResult += new EventHandler(_PinManager_HasResult);
            pm.GetNewPIN(string.Format(Resources.AsyncActivation_GetNewPIN, Resources.AppTitle));
        }

        /// <summary>
        /// Keeps the new PIN and tells the server
        /// </summary>
        private void _PinManager_HasResult(object sender, EventArgs e)
        {
            string pin = ((PINManager)sender).Pin;
            if (pin == "")
                return;
            Logger.Log(Tag, "PIN changed");
            Store.Set("UNLOCKPASSWORD", SHA.GetSHA1Hash(pin));
            new UserUpdate { PIN = pin }.Start();

            NotificationForm nf = new NotificationForm(Resources.UserUpdateError_PINChangeSuccess, Resources.AppTitle,
                NotificationForm.NotificationType.Info);
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }
        #endregion
    }
}
