using System;
using System.Collections.Generic;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands {
    /// <summary>
    /// Provides USERUPDATE command
    /// </summary>
    [CommandKey("uu")]
    public class UserUpdate : CommandBase {
        #region Enums

        private enum UserUpdateError {
            None = 0,
            DuplicateEmail,
            InvalidEmail,
            InvalidPin,
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public UserUpdate() {

        }
        #endregion

        #region Private Properties
        private string _Pin = "";
        private string _Email = "";
        private string _BuddyList = "";

        private int _Error;
        #endregion

        #region Public Properties

        /// <summary>
        /// Email property
        /// </summary>
        [CommandParameterKey("e")]
        public string Email {
            get { return _Email; }
            set { _Email = value; }
        }

        /// <summary>
        /// Unlock PIN property
        /// </summary>
        [CommandParameterKey("p")]
        public string PIN {
            get { return _Pin; }
            set { _Pin = value; }
        }

        /// <summary>
        /// Buddy List property
        /// </summary>
        [CommandParameterKey("b")]
        public string BuddyList {
            get { return _BuddyList; }
            set { _BuddyList = value; }
        }

        /// <summary>
        /// Version property
        /// </summary>
        [CommandParameterKey("ver", CommandDirection.Outgoing)]
        public string Version {
            get { return JalviNor.Forms.Functionality.Utility.GetAppVersion(); }
        }
        /// <summary>
        /// Error property
        /// </summary>
        [CommandParameterKey("err")]
        public int Error {
            get { return _Error; }
            set { _Error = value; }
        }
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
            if (_Direction == CommandDirection.Incoming) {
                if (_Error > 0) {
                    UserUpdateError error = (UserUpdateError)_Error;
                    switch(error) { 
                        case UserUpdateError.DuplicateEmail:
                            WindowCommands.CommandProcessor.Execute(WindowCommands.WindowCommand.WM_USER_DUPLICATE_EMAIL);
                            break;
                        case UserUpdateError.InvalidEmail:
                            WindowCommands.CommandProcessor.Execute(WindowCommands.WindowCommand.WM_USER_INVALID_EMAIL);
                            break;
                        case UserUpdateError.InvalidPin:
                            WindowCommands.CommandProcessor.Execute(WindowCommands.WindowCommand.WM_USER_INVALID_PIN);
                            break;
                    }
                    
                    return;
                }

                if (_Pin != null && _Pin != "") {
                    string pin = _Pin;
                    if (_Pin.Length <= 6) {
                        pin = SHA.GetSHA1Hash(_Pin);
                    }
                    Store.Set("UNLOCKPASSWORD", pin);
                    WindowCommands.CommandProcessor.Execute(WindowCommands.WindowCommand.WM_USER_SERVER_PIN_UPDATE);
                }

            }
        }
        #endregion
    }
}
