using System;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.Activation;
using JalviNor.Forms.SelroLor_Main;
using JalviNor.Utils;

namespace JalviNor.Framework.UIController
{
    /// <summary>
    /// Decides what the user sees: activation while the phone is not activated, else the main screen
    /// </summary>
    public class UIControllerBase
    {
        private const string Tag = "UIControllerBase ";

        public static void Show()
        {
            DoShow();
        }

        public static void DoShow()
        {
            DeviceState state = Utility.GetState();
            Logger.Log(Tag, "DoShow state ", state);
            if (state == DeviceState.NotActivated || state == DeviceState.Unknown)
            {
                ActivationBase.StartActivation();
                return;
            }
            if (!WsForm.HasType(typeof(MainScreen)))
                new MainScreen().Show();
            WsForm.ShowLastScreen();
            if (Store.GetB("LOCKED"))
                PhoneLock.Lock();
        }
    }
}
