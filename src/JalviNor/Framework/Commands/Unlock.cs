using System;
using JalviNor.Framework.Commands;
using JalviNor.Framework;
using DorvoTia.Properties.values;

namespace JalviNor.Framework.Commands {
    /// <summary>
    /// Provides LOCK/UNLOCK command
    /// </summary>
    [CommandKey("ulk")]
    public class Unlock : CommandBase {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Unlock() {
        }

        #endregion

        #region Private Properties
        /// <summary>
        /// Get/Set whether the SIM is marked safe
        /// </summary>
        [CommandParameterKey("ss")]
        public bool IsSafeSim {
            get { return JalviNor.Forms.Functionality.Utility.IsSafeSIM(); }
            set {
                if (value)
                    JalviNor.Forms.Functionality.Utility.MarkSafeSIM();
            }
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
            PhoneLock.Unlock();
        }
        
        private void nfDiffSim_HasResult(object sender, EventArgs e) {
            WindowCommands.CommandProcessor.Execute(WindowCommands.WindowCommand.WM_LAUNCH_NO_PIN);
        }
        #endregion

    }
}
