using JalviNor.Forms;

namespace JalviNor.Framework.WindowCommands
{
    [WindowCommandKey(WindowCommand.WM_GET_EMAIL)]
    public class GetEmail : WindowCommandBase
    {
        public GetEmail()
        {
        }

        protected override void ExecuteImplementation()
        {
            EmailManager epa = new EmailManager();
            epa.GetEmail();

        }

    }
}
