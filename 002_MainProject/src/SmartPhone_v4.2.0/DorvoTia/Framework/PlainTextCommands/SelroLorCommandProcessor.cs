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
