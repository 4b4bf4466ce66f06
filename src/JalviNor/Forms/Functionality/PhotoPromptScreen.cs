using DorvoTia.Properties.values;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// Asks whether to back up the photo just taken; DialogResult holds the answer when HasResult is raised
    /// </summary>
    public class PhotoPromptScreen : NotificationForm
    {
        public PhotoPromptScreen(string filename)
            : base(string.Format(Resources.PhotoPromptScreen_Prompt, filename), Resources.AppTitle, NotificationType.Question)
        {
        }
    }
}
