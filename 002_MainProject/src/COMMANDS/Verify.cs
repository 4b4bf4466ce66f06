// Smallest form of the Verify command that PhoneNumberManager sends (by SMS to the number the user gives as
// their own); its handling on arrival belongs to the loopback activation (issue of the activations).
namespace JalviNor.Framework.Commands {
    /// <summary>
    /// Provides VERIFY command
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
            Logger.Log("Verify ", "Number verified: " + _PhoneNumber);
        }
    }
}
