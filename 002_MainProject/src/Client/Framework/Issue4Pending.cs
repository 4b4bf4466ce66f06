// Smallest forms of two classes of issue 4 (the command framework, branch i4) that the window commands of
// issue 3 need to build: the e-mail prompt makes an SMSPacket, the PIN prompts start a UserUpdate.
// Drop this file when issue 4's SMSPacket and COMMANDS/UserUpdate.cs come into the build.
using JalviNor.Utils;

namespace JalviNor.Framework
{
    public class SMSPacket
    {
    }
}

namespace JalviNor.Framework.Commands
{
    public class UserUpdate
    {
        public string PIN;

        /// <summary>
        /// Would send the new PIN to the server (issue 4's command framework)
        /// </summary>
        public void Start()
        {
            Logger.Log("UserUpdate ", "Start (pending issue 4)");
        }
    }
}
