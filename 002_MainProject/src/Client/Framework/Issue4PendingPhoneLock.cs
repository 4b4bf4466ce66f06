// Smallest form of issue 4's PhoneLock (the lock state that shows the LockScreen) that the lock screen and the
// Unlock command need to build. Drop this file when issue 4's PhoneLock comes into the build.
using System.Windows.Forms;
using JalviNor.Forms;

namespace JalviNor.Framework
{
    public class PhoneLock
    {
        public static void Unlock()
        {
            Unlock(false);
        }

        /// <summary>
        /// Closes the lock screens shown
        /// </summary>
        public static void Unlock(bool tempPIN)
        {
            Logger.Log("PhoneLock ", "Unlock (pending issue 4), temp PIN ", tempPIN);
            for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                if (Application.OpenForms[i] is LockScreen)
                    Application.OpenForms[i].Close();
        }
    }
}
