using System;
using JalviNor.Framework.Payment;

namespace JalviNor.Framework {
    /// <summary>
    /// Provides feature enabled
    /// </summary>
    public class FeatureManager {
        private const string Tag = "FeatureManager ";

        private static UInt64 FeatureValue(Feature feature) {
            UInt64 featureNum = (UInt64)feature;
            UInt64 _Enabled = (UInt64)Math.Pow(2, (double)featureNum);
            return _Enabled;
        }

        public static bool IsEnabled(Feature f) {
            TWsSubscriptionLicense ltype = PaymentBase.GetLicenseType();
            return FeatureManager.IsEnabled(f, ltype);
        }

        public static bool IsEnabled(JalviNor.Framework.Feature f, TWsSubscriptionLicense ltype) {
            UInt64 i = Convert.ToUInt64(FeatureValue(f));
            UInt64 enabledi = Convert.ToUInt64(0);
            switch (ltype) {
                case TWsSubscriptionLicense.EWsLicenseFree:
                    enabledi = Store.GetUL("FEATURELEVEL_EXPIRED");
                    break;
                case TWsSubscriptionLicense.EWsLicenseFullPeriodic:
                    enabledi = Store.GetUL("FEATURELEVEL_ACTIVATED");
                    break;
                case TWsSubscriptionLicense.EWsLicenseFullUnlimited:
                    enabledi = Store.GetUL("FEATURELEVEL_ACTIVATED");
                    break;
                case TWsSubscriptionLicense.EWsLicenseTrial:
                    enabledi = Store.GetUL("FEATURELEVEL_TRIAL");
                    break;
                case TWsSubscriptionLicense.EWsLicenseUnInitilized:
                    enabledi = Store.GetUL("FEATURELEVEL_EXPIRED");
                    break;
            }
            Logger.Log(Tag,"IsEnabled licType "+ltype,"GetUL "+enabledi);
            return ((enabledi & i) == i);
        }
        public static bool IsMarketingEnabled(JalviNor.Framework.Feature f) {

            UInt64 i = Convert.ToUInt64(FeatureValue(f));
            UInt64 enabledi = Convert.ToUInt64(0);
            enabledi = Store.GetUL("FEATURELEVEL_MARKETING");

             return ((enabledi & i) == i);
        }
    }
}
