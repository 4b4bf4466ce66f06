using System;
using JalviNor.Forms.Common;
using DorvoTia.Properties.values;
using JalviNor.Utils;
using values = DorvoTia.Properties.values;
using System.Text.RegularExpressions;
using JalviNor.Forms.Functionality;

namespace JalviNor.Framework {
    public class EmailManager {
        #region Fields
        private TextInputForm _TextInputForm;

        private string _Email = "";

        private object _Sync = new object();
        #endregion

        #region Events
        public event EventHandler HasResult;
        #endregion

        #region Public Properties
        public string Email {
            get { return _Email; }
        }
        #endregion

        #region Public Methods
        public void GetEmail() {
            lock (_Sync) {
                _TextInputForm = new TextInputForm(
                    values.Resources.AppTitle,
                    string.Format(values.Resources.EmailManager_Prompt, values.Resources.AppTitle));

                _TextInputForm.InputTextbox.KeyDown += new System.Windows.Forms.KeyEventHandler(InputTextbox_KeyDown);
                _TextInputForm.OnValidating += new EventHandler(tif_OnValidating);
                _TextInputForm.InputTextbox.MaxLength = 100;
                _TextInputForm.Show();
                _TextInputForm.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, _TextInputForm.Text));
            }
        }
        #endregion

        #region Private Methods

        private void InputTextbox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {

            switch (e.KeyCode) {
                case System.Windows.Forms.Keys.Return:
                    _TextInputForm.OK();
                    break;
                default:
                    break;
            }
        }

        private void tif_OnValidating(object sender, EventArgs e) {
            TextInputForm tif = (TextInputForm)sender;

            if (tif.IsCancelled == false) {
                string regEx = @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$";

                if (Regex.IsMatch(tif.InputText.Trim(), regEx, RegexOptions.IgnoreCase) == false) {
                    tif.ErrorText = values.Resources.EmailManager_ErrorInvalidEmail;
                    return;
                }
                _Email = tif.InputText;

                NotificationForm nf = new NotificationForm(String.Format(values.Resources.EmailManager_Revalidate, _Email), values.Resources.AppTitle, NotificationForm.NotificationType.Question);
                tif.ErrorText = " ";

                nf.HasResult += new EventHandler(nf_HasResult);
                nf.Show();

                nf.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
            }
        }

        private void nf_HasResult(object sender, EventArgs e) {
            NotificationForm nf = (NotificationForm)sender;
            if (nf.DialogResult == System.Windows.Forms.DialogResult.No) {
                _TextInputForm.ErrorText = "";
                _Email = "";
                return;
            }

            UIConfig.AddEmail(_Email.Trim().ToLower());
            Store.Set("USEREMAIL", _Email.Replace("-", "~").Trim().ToLower());
            _TextInputForm.ErrorText = "";


            _TextInputForm.UnconditionalClose();

            if (HasResult != null) {
                HasResult(this, null);
            }
        }

        #endregion
    }
}
