using System;
using System.Windows.Forms;

using JalviNor.Utils;
using JalviNor.Forms.Common;
using JalviNor.Framework.Commands;
using JalviNor.Forms.Functionality;

namespace JalviNor.Framework
{
    public class BuddyManager
    {
        private object _Sync = new object();
        private TextInputForm _TextInputForm;
        private string _BuddyNumber = "";
        /// <summary>
        /// handle the result event
        /// </summary>
        public event EventHandler HasResult;

        public string BuddyNumber
        {
            get { return _BuddyNumber; }
        }
        /// <summary>
        /// get new buddy number
        /// </summary>
        public void GetNewBuddyNumber(bool mutipleMenuOption)
        {
            lock (_Sync)
            {
				mutiMenuOption = mutipleMenuOption;
                _Setup();
            }
        }
		private bool mutiMenuOption;
        private void _Setup()
        {
            _BuddyNumber = "";

			MenuItem
				menuOpions = null;
			MenuItem
				back = null;

			MenuItem
				contacts = new MenuItem();
			contacts.Click +=new EventHandler(contacts_Click);
			contacts.Text = DorvoTia.Properties.values.Resources.BuddyManager_MenuContacts;

			MenuItem
				done = new MenuItem();
			done.Click +=new EventHandler(done_Click);
			done.Text = DorvoTia.Properties.values.Resources.BuddyManager_MenuDone;
			if (mutiMenuOption)
			{
				back = new MenuItem();
				back.Click +=new EventHandler(back_Click);
				back.Text = DorvoTia.Properties.values.Resources.Back;
				menuOpions = new MenuItem();
				menuOpions.Text = DorvoTia.Properties.values.Resources.Options;
				menuOpions.MenuItems.Add(back);
				menuOpions.MenuItems.Add(done);
			}
            _TextInputForm = new TextInputForm(DorvoTia.Properties.values.Resources.AppTitle, DorvoTia.Properties.values.Resources.BuddyManager_Prompt, contacts,
				mutiMenuOption ? menuOpions : done);

			_TextInputForm.OnValidating += new EventHandler(_TextInputForm_OnValidating);

			_TextInputForm.InputTextbox.KeyPress += new KeyPressEventHandler(InputTextbox_KeyPress);
			_TextInputForm.InputTextbox.KeyDown += new KeyEventHandler(InputTextbox_KeyDown);

			//pre-populate
			_TextInputForm.InputTextbox.Text = "+";
			_TextInputForm.InputTextbox.Text += MCCCountryCodeMapping.GetCountryCode(Phone.Imsi);
			_TextInputForm.InputTextbox.MaxLength = 15;
			_TextInputForm.InputTextbox.SelectionStart = _TextInputForm.InputTextbox.Text.Length;
			_TextInputForm.InputTextbox.TextChanged += new EventHandler(InputTextbox_TextChanged);

            _TextInputForm.Show();
            _TextInputForm.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, _TextInputForm.Text));
        }

		private void InputTextbox_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					_TextInputForm.Done();
					break;
			}
		}
		private void InputTextbox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (Char.IsNumber(e.KeyChar) == false && Char.IsControl(e.KeyChar) == false)
			{
				e.Handled = true;
			}
		}
		private void InputTextbox_TextChanged(object sender, EventArgs e)
		{
			if (_TextInputForm.InputTextbox.Text.StartsWith("+") == false)
			{
				_TextInputForm.InputTextbox.Text = "+" + _TextInputForm.InputTextbox.Text;
				_TextInputForm.InputTextbox.SelectionStart = 1;
			}
		}
		private void _TextInputForm_OnValidating(object sender, EventArgs e)
        {
            if (_TextInputForm.IsCancelled == true)
            {
                return;
            }
            if (_TextInputForm.InputText.StartsWith("+") == false)
            {
                _TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.BuddyManager_NotInternational;
                return;
            }
			if (_TextInputForm.InputText.Length < 10) //910000000
			{
				_TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.BuddyManager_NotCorrectLength;
				return;
			}
			if (_TextInputForm.InputText.StartsWith("+") == true && _TextInputForm.InputText.Length <= 11)
			{
				_TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.PhoneNumberManager_NotInternational;
				return;
			}

			if (_TextInputForm.InputText.StartsWith("+0"))
			{
				_TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.PhoneNumberManager_prefix_error_msg;
				return;
			}

			string countryCode = "+" + MCCCountryCodeMapping.GetCountryCode(Phone.Imsi);
			int countryCodeLength = countryCode.Length;

			foreach (char c in _TextInputForm.InputText.Substring(1))
			{
				if (!Char.IsDigit(c))
				{
					_TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.PhoneNumberManager_NotInternational;
					return;
				}
			}

			if (_TextInputForm.InputText.StartsWith(countryCode) && _TextInputForm.InputText.Substring(countryCodeLength).StartsWith("0"))
			{
				_TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.PhoneNumberManager_prefix_error_msg;
				return;
			}

            _TextInputForm.ErrorText = "";

            // Use the left most area code to get IMSI - store or retrieve back
            string IMSIcreated = Store.GetS("IMSI_" + Phone.Imsi);

			string ownPhoneNumber = Store.GetS("USERNAME");
            //if portout no need to compare with prefix
            if (((IMSIcreated != null) && (IMSIcreated != "") && (IMSIcreated.EndsWith(_TextInputForm.InputText) || _TextInputForm.InputText.EndsWith(IMSIcreated)))
                || ((ownPhoneNumber != null) && (ownPhoneNumber != "") && (ownPhoneNumber.EndsWith(_TextInputForm.InputText) || _TextInputForm.InputText.EndsWith(ownPhoneNumber))))
            {
                _TextInputForm.InputText = "+" + MCCCountryCodeMapping.GetCountryCode(Phone.Imsi);
                NotificationForm
                    _NotificationForm1 = new NotificationForm(DorvoTia.Properties.values.Resources.BuddyManager_OwnPhoneNumber, DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error);
                _NotificationForm1.Show();
                _NotificationForm1.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm1.Text));
                return;
            }
            else if (Utility.BuddyExists(_TextInputForm.InputText) == true)
            {
                _TextInputForm.InputText = "+" + MCCCountryCodeMapping.GetCountryCode(Phone.Imsi);
                NotificationForm
                    _NotificationForm2 = new NotificationForm(DorvoTia.Properties.values.Resources.BuddyManager_BuddyExists, DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error);
                _NotificationForm2.Show();
                _NotificationForm2.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm2.Text));
                return;
            }
            _BuddyNumber = _TextInputForm.InputText;
            _ConfirmSMSSending();
        }

        private void _ConfirmSMSSending()
        {
            NotificationForm
                _NotificationForm = new NotificationForm(string.Format(DorvoTia.Properties.values.Resources.BuddyManagerSMSPrompt, _BuddyNumber),
                DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Question);
            _NotificationForm.HasResult += new EventHandler(_NotificationFormConfirmSMS_HasResult);
            _NotificationForm.Show();
            _NotificationForm.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, _NotificationForm.Text));

        }

        private void _NotificationFormConfirmSMS_HasResult(object sender, EventArgs e)
        {
            NotificationForm
                _NotificationForm = (NotificationForm)sender;
            if (_NotificationForm.DialogResult == DialogResult.No)
            {
                _Setup();
                return;
            }
            if (Phone.IsSIMNotReady(true, DorvoTia.Properties.values.Resources.SIMError_General) == false)
            {
                // Append the budy number to the end of budlist
                string budlist = Store.GetS("BUDLIST");
                if (budlist != "")
                {
                    budlist += ",";
                }
                budlist += _BuddyNumber.Trim();
                Store.Set("BUDLIST", budlist);

				SMSPacket
					packet = new SMSPacket();
                packet.IsPlainText = true;
                packet.SendToNumber = _BuddyNumber;
                string backupurl = Store.GetS("BACKUPURL");
                backupurl = backupurl.Substring(0, backupurl.LastIndexOf('/'));
                packet.Message = string.Format(DorvoTia.Properties.values.Resources.BuddyMessage, DorvoTia.Properties.values.Resources.AppTitle, backupurl);
                packet.Type = ChannelType.SMS;
                Messaging.SendSMS(packet);
				if (Store.GetB("BUILD_HAS_SERVER"))
				{
					UserUpdate
						_UserUpdate = new UserUpdate();
					_UserUpdate.BuddyList = Store.GetS("BUDLIST");
					_UserUpdate.Start();
				}
			}
			_TextInputForm.Done();
			if (HasResult != null)
			{
				HasResult(this, null);
			}
		}

		private void back_Click(object sender, EventArgs e)
		{
			_TextInputForm.Back();
		}
		private void done_Click(object sender, EventArgs e)
		{
			_TextInputForm.Done();
		}
		
		private void contacts_Click(object sender, EventArgs e)
		{
			_TextInputForm.ErrorText = "";
            _TextInputForm.Show();
            _TextInputForm.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, _TextInputForm.Text));

			IntPtr
				frontWindow = Win32.GetForegroundWindow();

			Microsoft.WindowsMobile.Forms.ChooseContactDialog
				_ChooseContactDialog = new Microsoft.WindowsMobile.Forms.ChooseContactDialog();
			_ChooseContactDialog.RequiredProperties = new Microsoft.WindowsMobile.PocketOutlook.ContactProperty[1];
			_ChooseContactDialog.RequiredProperties[0] = (Microsoft.WindowsMobile.PocketOutlook.ContactProperty)402653215;
			_ChooseContactDialog.ChooseContactOnly = true;
			DialogResult dr = _ChooseContactDialog.ShowDialog();
            _TextInputForm.Show();
            _TextInputForm.BringToFront();
            Win32.SetForegroundWindow(frontWindow);

			if (dr == DialogResult.OK)
			{
				Microsoft.WindowsMobile.PocketOutlook.Contact
					_cont = _ChooseContactDialog.SelectedContact;

				if (_cont == null)
				{
					_TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.BuddyManager_NoContactSelected;
					return;
				}

				string number = string.Empty;

				// Get the mobile or business number.
				if (_cont.MobileTelephoneNumber.Length > 9)
				{
					Logger.Log("BuddyManager ","MobileTelephoneNumber");
					number = _cont.MobileTelephoneNumber;
				}
				else if (_cont.HomeTelephoneNumber.Length > 9)
				{
					Logger.Log("BuddyManager ","HomeTelephoneNumber");
					number = _cont.HomeTelephoneNumber;
				}
				else if (_cont.Home2TelephoneNumber.Length > 9)
				{
					Logger.Log("BuddyManager ","Home2TelephoneNumber");
					number = _cont.Home2TelephoneNumber;
				}
				else if (_cont.BusinessTelephoneNumber.Length > 9)
				{
					Logger.Log("BuddyManager ","BusinessTelephoneNumber");
					number = _cont.BusinessTelephoneNumber;
				}
				else if (_cont.Business2TelephoneNumber.Length > 9)
				{
					Logger.Log("BuddyManager ","Business2TelephoneNumber");
					number = _cont.Business2TelephoneNumber;
				}
				else if (_cont.CompanyTelephoneNumber.Length > 9)
				{
					Logger.Log("BuddyManager ","CompanyTelephoneNumber");
					number = _cont.CompanyTelephoneNumber;
				}
				else if (_cont.AssistantTelephoneNumber.Length > 9)
				{
					Logger.Log("BuddyManager ","AssistantTelephoneNumber");
					number = _cont.AssistantTelephoneNumber;
				}

				if (number.Length < 9)
				{
					_TextInputForm.InputText = number;
					_TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.BuddyManager_NotCorrectLength;
					return;
				}
				
				if (number.StartsWith("+") == false || number.Length <= 10)
				{
					_TextInputForm.InputText = number;
					_TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.BuddyManager_NotInternational;
					return;
				}

				if (number.StartsWith("+") == true && number.Length <= 11)
				{
					_TextInputForm.InputText = number;
					_TextInputForm.ErrorText = DorvoTia.Properties.values.Resources.BuddyManager_NotInternational;
					return;
				}

				string newNumber = "+";
				for (int i = 0; i < number.Length; i++)
				{
					if ('0' <= number[i] && number[i] <= '9')
					{
						newNumber += number[i];
					}
				}
				_TextInputForm.InputText = newNumber;

				_TextInputForm.Close();
			}
		}
    }
}
