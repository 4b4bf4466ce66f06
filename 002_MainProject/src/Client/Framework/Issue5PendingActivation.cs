// Smallest form of the activation issue's ActivationBase that the WM_COMPLETE notice needs to build.
// Drop this file when ActivationBase comes into the build.
namespace JalviNor.Framework.Activation
{
    public class ActivationBase
    {
        /// <summary>
        /// Whether the activation's result is still to be shown after the notice
        /// </summary>
        public static bool NeedsAlerting = false;

        public static void ShowNotification()
        {
        }
    }
}
