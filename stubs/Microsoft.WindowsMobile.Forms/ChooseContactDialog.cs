// Stand-in for Microsoft.WindowsMobile.Forms.ChooseContactDialog of Windows Mobile: lists the contacts of the
// device folder ($JALVINOR_DEVICE, else /tmp/jalvinor-device; contacts/<id>.txt) and hands back the one chosen.
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
    public class ChooseContactDialog : Form
    {
        public ContactProperty[] RequiredProperties;
        public bool ChooseContactOnly;
        public Contact SelectedContact;
        private ListBox _List = new ListBox();

        public ChooseContactDialog()
        {
            Text = "Choose Contact";
            _List.Dock = DockStyle.Fill;
            Controls.Add(_List);
            string device = Environment.GetEnvironmentVariable("JALVINOR_DEVICE");
            string folder = Path.Combine(string.IsNullOrEmpty(device) ? "/tmp/jalvinor-device" : device, "contacts");
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder, "*.txt"))
                    _List.Items.Add(new Contact(file));
            Menu = new MainMenu();
            Menu.MenuItems.Add("Select", delegate { Choose(DialogResult.OK); });
            Menu.MenuItems.Add("Cancel", delegate { Choose(DialogResult.Cancel); });
            _List.DoubleClick += delegate { Choose(DialogResult.OK); };
        }

        public void Choose(DialogResult result)
        {
            SelectedContact = result == DialogResult.OK ? (Contact)_List.SelectedItem : null;
            DialogResult = result;
        }
    }
}
