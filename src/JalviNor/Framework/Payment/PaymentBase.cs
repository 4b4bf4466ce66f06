using System;
using System.Collections;
using System.Reflection;

namespace JalviNor.Framework.Payment
{
	public abstract class PaymentBase
	{
		protected bool _IsDisplayOnly = false;

		protected abstract void StartPaymentEx();

		protected abstract void DeinitializeEx();

		protected abstract void KillLicenseEx();

		protected abstract TWsSubscriptionLicense GetLicenseTypeEx();

        private static Hashtable paymentKeyTypeMapping = null;
        private static Object _Sync = new Object();

        public static bool IsDisplayOnly
        {
            get {return GetActivator()._IsDisplayOnly; }
        }
        
        public static Hashtable GetPaymentKeyTypeMapping(Type baseType)
        {
            lock (_Sync)
            {
                paymentKeyTypeMapping = new Hashtable();
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                foreach (Type type in currentAssembly.GetTypes())
                {
                    if (type.IsSubclassOf(baseType))
                    {
                        PaymentKey[] keyAttributes = (PaymentKey[])type.GetCustomAttributes(typeof(PaymentKey), false);
                        if (keyAttributes.Length > 0)
                        {   Logger.Log("EXEC: Adding payment method - ", keyAttributes[0].Key);
                            paymentKeyTypeMapping.Add(keyAttributes[0].Key, type);
                            Logger.Log("EXEC: Added payment method - ", keyAttributes[0].Key);
                        }
                    }
                }
                return paymentKeyTypeMapping;
            }
        }
        
		private static PaymentBase GetActivator()
        {
            lock (_Sync)
            {
                if (paymentKeyTypeMapping == null)
                {
                    Logger.Log("EXEC: GetActivator loading mappings");
                    GetPaymentKeyTypeMapping(typeof(PaymentBase));
                }

                if (!paymentKeyTypeMapping.ContainsKey(Store.GetS("PAYMENT_METHOD")))
                {

                    Logger.Log("Payment method ", Store.GetS("PAYMENT_METHOD"), " was not found in the hashtable!");
                    throw new Exception(DorvoTia.Properties.values.Resources.Common_PaymentLoadingError);
                }
                Type activatorType = (Type)paymentKeyTypeMapping[Store.GetS("PAYMENT_METHOD")];
                PaymentBase paymentBase = (PaymentBase)Activator.CreateInstance(activatorType);
                return paymentBase;
            }
        }

		public static void StartPayment()
		{
			PaymentBase.GetActivator().StartPaymentEx();
		}

		public static void DeInitialize()
		{
			PaymentBase.GetActivator().DeinitializeEx();
		}

		public static void KillLicense()
		{
			PaymentBase.GetActivator().KillLicenseEx();
		}

		public static TWsSubscriptionLicense GetLicenseType()
		{
			TWsSubscriptionLicense license = PaymentBase.GetActivator().GetLicenseTypeEx();
			return license;
		}
	}
}
