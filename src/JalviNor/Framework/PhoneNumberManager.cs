using System;
using JalviNor.Forms.Functionality;
using System.Windows.Forms;
using JalviNor.Forms.Common;

namespace JalviNor.Framework
{
    public class PhoneNumberManager
    {
        private Object _Sync = new Object();

        private JalviNor.Forms.Common.TextInputForm _TextInputForm;
        private string _PhoneNumber = "";
        public string PhoneNumber
        {
            get
            {
                return _PhoneNumber;
            }
        }

        public event EventHandler HasResult;


        public void GetPhoneNumber()
        {
            lock (_Sync)
            {
                _Setup();
            }
        }
        private void _Setup()
        {
            _PhoneNumber = "";
            _TextInputForm = new TextInputForm(DorvoTia.Properties.values.Resources.AppTitle, DorvoTia.Properties.values.Resources.PhoneNumberManager_Prompt);
            _TextInputForm.OnValidating += new EventHandler(_TextInputForm_OnValidating);
            _TextInputForm.InputTextbox.KeyPress += new KeyPressEventHandler(InputTextbox_KeyPress);
            _TextInputForm.InputTextbox.KeyDown += new KeyEventHandler(InputTextbox_KeyDown);
            _TextInputForm.InputTextbox.Text = "+";
            _TextInputForm.InputTextbox.Text += JalviNor.Framework.MCCCountryCodeMapping.GetCountryCode(JalviNor.Utils.Phone.Imsi);
            _TextInputForm.InputTextbox.SelectionStart = _TextInputForm.InputTextbox.Text.Length;
            _TextInputForm.InputTextbox.MaxLength = 15;
            _TextInputForm.InputTextbox.TextChanged += new EventHandler(InputTextbox_TextChanged);
            _TextInputForm.Show();
            _TextInputForm.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, _TextInputForm.Text));
        }


        void InputTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    _TextInputForm.OK();
                    break;
            }
        }

        void InputTextbox_TextChanged(object sender, EventArgs e)
        {
            if (!_TextInputForm.InputTextbox.Text.StartsWith("+"))
            {
                _TextInputForm.InputTextbox.Text = "+" + _TextInputForm.InputTextbox.Text;
                _TextInputForm.InputTextbox.SelectionStart = 1;
            }
        }

        private void InputTextbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(Char.IsNumber(e.KeyChar)) && !Char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }
        private void _TextInputForm_OnValidating(object sender, EventArgs e)
        {
            if (_TextInputForm.IsCancelled)
            {
                return;
            }
            if (!_TextInputForm.InputText.StartsWith("+") || _TextInputForm.InputText.Length < 10)
            {
                _TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.PhoneNumberManager_NotInternational;
                return;
            }
            if (_TextInputForm.InputText.StartsWith("+") && _TextInputForm.InputText.Length <= 11)
            {
                _TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.PhoneNumberManager_NotInternational;
                return;
            }
            if (_TextInputForm.InputText.StartsWith("+0"))
            {
                _TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.PhoneNumberManager_prefix_error_msg;
                return;
            }

            int countryCodeLength = JalviNor.Framework.MCCCountryCodeMapping.GetCountryCode(JalviNor.Utils.Phone.Imsi).Length + 1;

            foreach (char c in _TextInputForm.InputText.Substring(countryCodeLength).ToCharArray())
            {
                if (!Char.IsDigit(c))
                {
                    _TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.PhoneNumberManager_NotInternational;
                    return;
                }
            }

            if (_TextInputForm.InputText.Substring(countryCodeLength).StartsWith("0"))
            {
                _TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.PhoneNumberManager_prefix_error_msg;
                return;
            }


            _PhoneNumber = _TextInputForm.InputText;
            _ConfirmSMSSending();
        }

        private void _ConfirmSMSSending()
        {
            NotificationForm yesno = new NotificationForm(String.Format(DorvoTia.Properties.values.Resources.PhoneNumberManager_Confirm, _PhoneNumber), DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Question);
            yesno.HasResult += new EventHandler(_NotificationFormConfirmSMS_HasResult);
            yesno.Show();
            yesno.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, yesno.Text));

        }

        private void _NotificationFormConfirmSMS_HasResult(object sender, EventArgs e)
        {
            NotificationForm n = (NotificationForm)sender;
            if (n.DialogResult == DialogResult.No)
            {
                _Setup();
            }
            else
            {
                if (JalviNor.Utils.Phone.IsSIMNotReady(true, DorvoTia.Properties.values.Resources.SIMError_VerifySelfNumber))
                {
                    _Setup(); // Go back to prompt
                }
                else
                {
                    JalviNor.Framework.Commands.Verify verify = new JalviNor.Framework.Commands.Verify();
                    verify.PhoneNumber = PhoneNumber;

                    JalviNor.Framework.SMSPacket SMS = new SMSPacket();
                    SMS.Message = verify.ToString();
                    SMS.Mode = MessageMode.Normal;
                    SMS.SendToNumber = PhoneNumber;
                    SMS.Type = ChannelType.SMS;

                    Messaging.SendSMS(SMS);
                    _TextInputForm.Done();


                    if (HasResult != null)
                    {
                        HasResult(this, null);
                    }
                }

            }
        }
    }
}
