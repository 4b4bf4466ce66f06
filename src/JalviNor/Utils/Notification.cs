using System;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Framework;
using DorvoTia.Properties.values;

namespace JalviNor.Utils
{
    /// <summary>
    /// The phone's notification bubble: a notice of the system rather than a screen of the program,
    /// so that closing the program's screens (WsForm.CloseAll) leaves it until the user dismisses it.
    /// </summary>
    public class Notification : Form
    {
        private const string Tag = "Notification ";

        private Label _LabelTitle;
        private Label _LabelText;
        private Label _LabelTime;

        /// <summary>
        /// Shows the notice on top of all windows; call it on the program's UI thread
        /// </summary>
        /// <param name="hwndSink">the window told of the user's answer (none here: the notice is only dismissed)</param>
        public static void NotifyDialog(IntPtr hwndSink, string title, string text, DateTime time)
        {
            Logger.Log(Tag, "NotifyDialog ", text);
            Notification bubble = new Notification(title, text, time);
            bubble.Show();
            bubble.BringToFront();
            bubble.Activate();
        }

        /// <summary>
        /// Raises the shown bubbles above a screen shown after them: TopMost holds them there only under a window manager
        /// </summary>
        public static void KeepOnTop()
        {
            foreach (Form form in Application.OpenForms)
                if (form is Notification)
                    form.BringToFront();
        }

        private Notification(string title, string text, DateTime time)
        {
            _LabelTitle = new Label();
            _LabelTitle.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            _LabelTitle.Text = title;
            _LabelTitle.Bounds = new Rectangle(6, 4, 228, 18);
            _LabelText = new Label();
            _LabelText.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
            _LabelText.Text = text;
            _LabelText.Bounds = new Rectangle(6, 24, 228, 72);
            _LabelTime = new Label();
            _LabelTime.Font = new Font("Microsoft Sans Serif", 7F, FontStyle.Regular);
            _LabelTime.ForeColor = Color.Gray;
            _LabelTime.Text = time.ToShortTimeString();
            _LabelTime.Bounds = new Rectangle(6, 98, 228, 14);

            MenuItem dismiss = new MenuItem();
            dismiss.Text = Resources.OK;
            dismiss.Click += delegate { Close(); };
            Menu = new MainMenu();
            Menu.MenuItems.Add(dismiss);

            Text = title;
            Name = "Notification";
            BackColor = Color.LightYellow;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 26);
            ClientSize = new Size(240, 116);
            TopMost = true;
            Controls.Add(_LabelTitle);
            Controls.Add(_LabelText);
            Controls.Add(_LabelTime);
        }
    }
}
