using System;
using System.Windows.Forms;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using DorvoTia.Properties.values;

namespace JalviNor.Framework
{
    /// <summary>
    /// Asks the user for a PIN: a new one (GetNewPIN: Pin, "" when the user went back) or the
    /// current one before uninstalling (ValidateForUninstall: Validated). HasResult tells the answer.
    /// </summary>
    public class PINManager
    {
        private const string Tag = "PINManager ";

        /// <summary>
        /// The lock screen checks a PIN once this many digits are typed
        /// </summary>
        private const int PINLength = 6;

        #region Fields
        private TextInputForm _TextInputForm;
        private string _Pin = "";
        private bool _Validated = false;
        private bool _Uninstall = false;
        private bool _Answered = false;
        #endregion

        #region Events
        public event EventHandler HasResult;
        #endregion

        #region Properties
        public string Pin
        {
            get { return _Pin; }
        }

        public bool Validated
        {
            get { return _Validated; }
        }
        #endregion

        #region Public Methods
        public void GetNewPIN(string prompt)
        {
            GetNewPIN(prompt, '*');
        }

        /// <param name="passwordChar">shown for each digit typed, '\0' shows the digits</param>
        public void GetNewPIN(string prompt, char passwordChar)
        {
            _Uninstall = false;
            Ask(prompt, passwordChar);
        }

        /// <summary>
        /// Asks for the current PIN; Validated tells whether it was given
        /// </summary>
        public void ValidateForUninstall()
        {
            _Uninstall = true;
            Ask(string.Format(Resources.PINManager_UninstallPrompt, Resources.AppTitle), '*');
        }
        #endregion

        #region Private Methods
        private void Ask(string prompt, char passwordChar)
        {
            Logger.Log(Tag, "Ask uninstall ", _Uninstall);
            _Pin = "";
            _Validated = false;
            _Answered = false;
            _TextInputForm = new TextInputForm(Resources.AppTitle, prompt);
            _TextInputForm.InputTextbox.MaxLength = PINLength;
            _TextInputForm.InputTextbox.PasswordChar = passwordChar;
            Utility.SetInputMode(_TextInputForm.InputTextbox, Utility.InputMode.Numbers);
            _TextInputForm.InputTextbox.KeyDown += new KeyEventHandler(InputTextbox_KeyDown);
            _TextInputForm.OnValidating += new EventHandler(_TextInputForm_OnValidating);
            _TextInputForm.Closed += new EventHandler(_TextInputForm_Closed);
            _TextInputForm.Show();
            _TextInputForm.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, _TextInputForm.Text));
        }

        private void InputTextbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                _TextInputForm.OK();
        }

        /// <summary>
        /// The user confirmed or went back: a wrong PIN keeps the prompt open
        /// </summary>
        private void _TextInputForm_OnValidating(object sender, EventArgs e)
        {
            string pin = _TextInputForm.InputText.Trim();
            if (_TextInputForm.IsCancelled)
                _Answered = true;
            else if (_Uninstall && SHA.GetSHA1Hash(pin) != Store.GetS("UNLOCKPASSWORD"))
                _TextInputForm.ErrorText = Resources.LockScreen_WrongPIN;
            else if (!_Uninstall && (pin.Length != PINLength || !IsDigits(pin)))
                _TextInputForm.ErrorText = string.Format(Resources.PINManager_InvalidPIN, PINLength);
            else
            {
                _Answered = true;
                _Validated = _Uninstall;
                if (!_Uninstall)
                    _Pin = pin;
            }
        }

        private static bool IsDigits(string s)
        {
            foreach (char c in s)
                if (!Char.IsDigit(c))
                    return false;
            return true;
        }

        /// <summary>
        /// Raises HasResult, unless the prompt was closed unconditionally (CloseAll) unanswered
        /// </summary>
        private void _TextInputForm_Closed(object sender, EventArgs e)
        {
            Logger.Log(Tag, "Closed answered ", _Answered);
            if (_Answered && HasResult != null)
                HasResult(this, EventArgs.Empty);
        }
        #endregion
    }
}
