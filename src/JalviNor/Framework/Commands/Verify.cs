using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands {
    /// <summary>
    /// Provides VERIFY command: PhoneNumberManager sends it by SMS to the number the user gives as their own;
    /// when it comes back, that number is the phone's and the loopback activation's wait ends
    /// </summary>
    [CommandKey("verify")]
    public class Verify : CommandBase {
        private string _PhoneNumber = "";

        /// <summary>
        /// The phone number to verify
        /// </summary>
        [CommandParameterKey("n")]
        public string PhoneNumber {
            get { return _PhoneNumber; }
            set { _PhoneNumber = value; }
        }

        public override bool IsThreaded {
            get { return false; }
        }

        public override int RunLevel {
            get { return 0; }
        }

        public override void ExecuteImplementation() {
            if (_Direction != CommandDirection.Incoming)
                return;
            Logger.Log("Verify ", "Number verified: " + _PhoneNumber);
            Store.Set("IMSI_" + Phone.Imsi, _PhoneNumber);
            foreach (WsForm form in WsForm.ShownForms)
                if (form is WaitScreen)
                    ((WaitScreen)form).Stop();
        }
    }
}
