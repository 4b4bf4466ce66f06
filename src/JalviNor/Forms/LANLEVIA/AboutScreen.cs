using System;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Forms.Functionality;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.LANLEVIA
{
    /// <summary>
    /// The product's logo, name, version and web address
    /// </summary>
    public class AboutScreen : WsForm
    {
        private PictureBox _PictureBoxLogo;
        private Label _LabelAbout;

        public AboutScreen()
        {
            _PictureBoxLogo = new PictureBox();
            _PictureBoxLogo.SizeMode = PictureBoxSizeMode.CenterImage;
            _PictureBoxLogo.Image = Utility.GetProductLogo(Width, Height);

            _LabelAbout = new Label();
            _LabelAbout.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
            _LabelAbout.TextAlign = ContentAlignment.TopCenter;
            _LabelAbout.Text = Resources.AppTitle + "\n" + string.Format(Resources.AboutScreen_Version, Utility.GetAppVersion())
                + "\n\n" + Utility.GetShortBaseURL();

            MenuItem _MenuItemBack = new MenuItem();
            _MenuItemBack.Text = Resources.Back;
            _MenuItemBack.Click += new EventHandler(_MenuItemBack_Click);
            MainMenu = new System.Windows.Forms.MainMenu();
            MainMenu.MenuItems.Add(_MenuItemBack);
            Menu = MainMenu;

            Controls.Add(_PictureBoxLogo);
            Controls.Add(_LabelAbout);
            Name = "AboutScreen";
            Text = string.Format(Resources.AboutScreen_Title, Resources.AppTitle);
        }

        protected override void OnResize(EventArgs e)
        {
            if (_LabelAbout != null)
            {
                _PictureBoxLogo.Bounds = new Rectangle(0, 10, ClientSize.Width, ClientSize.Height / 2 - 10);
                _LabelAbout.Bounds = new Rectangle(5, ClientSize.Height / 2, Math.Max(0, ClientSize.Width - 10), ClientSize.Height / 2);
            }
            base.OnResize(e);
        }

        private void _MenuItemBack_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
