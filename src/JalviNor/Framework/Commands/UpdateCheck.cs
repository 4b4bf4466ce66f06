using System;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Asks the server over HTTP whether an update is offered. Its answer "clu -ver version -sz size -sev severity
    /// -url address" (no -url: none) is kept in Main1.UpdateResponse, its address in Main1.UpdateUrl, and the
    /// update prompt, the up-to-date notice or, when the server can't be reached, the could-not-connect notice shows.
    /// </summary>
    [CommandKey("clu")]
    public class UpdateCheck : CommandBase
    {
        private const string Tag = "UpdateCheck ";

        public UpdateCheck()
        {
            _Direction = CommandDirection.None;
        }

        public override bool IsThreaded
        {
            get { return true; }
        }

        public override int RunLevel
        {
            get { return 0; }
        }

        public override void ExecuteImplementation()
        {
            string answer;
            try
            {
                answer = Messaging.Open(WebClient.PostURL(Messaging.GetURL(ToString())));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                CommandProcessor.Execute(WindowCommand.WM_UPDATE_COULD_NOT_CONNECT);
                return;
            }
            Logger.Log(Tag, "answer ", answer);
            Main1.UpdateResponse = answer;
            Main1.UpdateUrl = GetArgs(answer, "url");
            if (Main1.UpdateUrl == "")
                CommandProcessor.Execute(WindowCommand.WM_UPDATE_UP_TO_DATE);
            else
                CommandProcessor.Execute(WindowCommand.WM_UPDATE_UPDATE_AVAILABLE, int.Parse(GetArgs(answer, "sev")));
        }
    }
}
