using System.Windows.Forms;
using JalviNor.Forms;

namespace JalviNor.Framework
{
    /// <summary>
    /// The phone's lock: while LOCKED the lock screen stays shown
    /// </summary>
    public class PhoneLock
    {
        private const string Tag = "PhoneLock ";

        public static void Lock()
        {
            Logger.Log(Tag, "Lock");
            Store.Set("LOCKED", true);
            new LockScreen().Show();
        }

        public static void Unlock()
        {
            Unlock(false);
        }

        /// <summary>
        /// Ends the lock and closes the lock screens shown
        /// </summary>
        public static void Unlock(bool tempPIN)
        {
            Logger.Log(Tag, "Unlock, temp PIN ", tempPIN);
            Store.Set("LOCKED", false);
            for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                if (Application.OpenForms[i] is LockScreen)
                    Application.OpenForms[i].Close();
        }
    }
}
