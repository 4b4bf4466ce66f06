// Stand-in for Microsoft.WindowsMobile.Forms.ChooseContactDialog of Windows Mobile: lists the contacts of the
// device folder (Pocket Outlook's contacts) and hands back the one chosen.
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
            PimItemCollection<Contact> contacts = new OutlookSession().Contacts.Items;
            for (int i = 0; i < contacts.Count; i++)
                _List.Items.Add(contacts[i]);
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
