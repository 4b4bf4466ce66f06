using JalviNor.Framework.Commands;
using JalviNor.Utils.Cryptography;
using JalviNor.Utils;
using JalviNor.Framework;

namespace JalviNor.Framework.Commands {
    /// <summary>
    /// Provides uninstall command
    /// </summary>
    [CommandKey("uninst")]
    public class Uninstall : CommandBase {

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public Uninstall() {

        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Is this command to be executed in a background thread
        /// </summary>
        public override bool IsThreaded {
            get { return false; }
        }

        public override int RunLevel {
            get {
                return 0;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Execute implemention
        /// </summary>
        public override void ExecuteImplementation() {
            //nothing done here!
        }
        #endregion
    }
}
