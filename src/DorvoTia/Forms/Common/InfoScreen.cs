using JalviNor.Forms.Functionality;

namespace DorvoTia.Forms.Common
{
    /// <summary>
    /// A screen of information (the activation's tutorial); IsCancelled when the user left it with Back
    /// </summary>
    public class InfoScreen : WsForm
    {
        public bool IsCancelled = false;
    }
}
