using System;
using System.Collections;
using System.Reflection;
using JalviNor.Forms.Functionality;

namespace JalviNor.Framework.Activation
{
    /// <summary>
    /// The key an activation flow is chosen by (Store's ACTIVATION_METHOD)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ActivationdKey : Attribute
    {
        private string _Key;

        public ActivationdKey(string key)
        {
            _Key = key;
        }

        public string Key
        {
            get { return _Key; }
        }
    }

    /// <summary>
    /// An activation flow: asks the user what the server needs, sends the activation request
    /// (ActivationWatcher) and takes the server's reply ("a1..." keys or "a0" + error code)
    /// </summary>
    public abstract class ActivationBase
    {
        private const string Tag = "ActivationBase ";
        private static Hashtable activationKeyTypeMapping = null;
        private static object _Sync = new object();
        private static bool _NeedsAlerting = false;

        protected abstract void StartActivationExec();

        protected abstract void ProcessActivationResponseExec(string decMsg);

        protected abstract string GetActivationString();

        protected abstract void ShowNotificationExec();

        protected virtual bool CloseAllOnActivationImpl()
        {
            return true;
        }

        /// <summary>
        /// The outcome is to be shown when the engine is no longer busy
        /// </summary>
        public static bool NeedsAlerting
        {
            get { return _NeedsAlerting; }
            set { _NeedsAlerting = value; }
        }

        private static ActivationBase GetActivator()
        {
            lock (_Sync)
            {
                if (activationKeyTypeMapping == null)
                {
                    activationKeyTypeMapping = new Hashtable();
                    foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
                    {
                        if (!type.IsSubclassOf(typeof(ActivationBase)))
                            continue;
                        ActivationdKey[] keyAttributes = (ActivationdKey[])type.GetCustomAttributes(typeof(ActivationdKey), false);
                        if (keyAttributes.Length > 0)
                            activationKeyTypeMapping.Add(keyAttributes[0].Key, type);
                    }
                }
                Type activatorType = (Type)activationKeyTypeMapping[Store.GetS("ACTIVATION_METHOD")];
                Logger.Log(Tag, "Activation method ", Store.GetS("ACTIVATION_METHOD"));
                return (ActivationBase)Activator.CreateInstance(activatorType);
            }
        }

        public static void StartActivation()
        {
            ActivationBase activator = GetActivator();
            if (activator.CloseAllOnActivationImpl())
                WsForm.CloseAll();
            activator.StartActivationExec();
        }

        public static void ShowNotification()
        {
            GetActivator().ShowNotificationExec();
        }

        /// <summary>
        /// The activation request's wire text
        /// </summary>
        public static string GetActivationRequest()
        {
            return GetActivator().GetActivationString();
        }

        /// <summary>
        /// The server's decrypted reply to the activation request
        /// </summary>
        public static void ProcessActivationResponse(string decMsg)
        {
            Logger.Log(Tag, "ProcessActivationResponse");
            GetActivator().ProcessActivationResponseExec(decMsg);
        }
    }
}
