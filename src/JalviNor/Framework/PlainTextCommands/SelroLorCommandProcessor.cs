using JalviNor;
using JalviNor.Framework;
using JalviNor.Forms.Functionality;
using JalviNor.Forms;
using JalviNor.Framework.WindowCommands;


namespace JalviNor.Framework.PlainTextCommands
{
    public enum CommandParseFailureReason
    {
        None,
        IncorrectFormat,
        IncorrectPIN
    }  
}

namespace JalviNor.Framework.PlainTextCommands
{
    /// <summary>
    /// Reads a plain-text command SMS: WS_PT_PREFIX, the user's PIN, then the command's wire text
    /// </summary>
    public class SelroLorCommandProcessor
    {
        private const string Tag = "SelroLorCommandProcessor ";

        public static CommandBase Parse(string body, out CommandParseFailureReason reason)
        {
            reason = CommandParseFailureReason.IncorrectFormat;
            string[] words = body.Substring(Store.GetS("WS_PT_PREFIX").Length).Trim().Split(new char[] { ' ' }, 2);
            if (words.Length < 2)
                return null;
            if (JalviNor.Utils.SHA.GetSHA1Hash(words[0]) != Store.GetS("UNLOCKPASSWORD"))
            {
                reason = CommandParseFailureReason.IncorrectPIN;
                return null;
            }
            CommandBase command = null;
            try
            {
                command = CommandBase.Parse(words[1], CommandDirection.PT_SMS, ChannelType.SMS);
            }
            catch (System.Exception ex)
            {
                // a parameter value that does not read (e.g. "-sf x"): the text is malformed
                Logger.LogException(ex);
            }
            if (command != null)
                reason = CommandParseFailureReason.None;
            Logger.Log(Tag, "Parse ", reason);
            return command;
        }
    }
}
