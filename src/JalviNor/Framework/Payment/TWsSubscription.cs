namespace JalviNor.Framework.Payment
{
    /// <summary>
    /// Defines set of all possible device Licenses
    /// </summary>
    public enum TWsSubscriptionLicense
    {
        /// <summary>
        /// Uninitilized Lincense
        /// </summary>
        EWsLicenseUnInitilized = 0,
        /// <summary>
        /// Valid for number of days
        /// </summary>
        EWsLicenseTrial,

        /// <summary>
        /// Validity period is NA
        /// </summary>
        EWsLicenseFree,
        /// <summary>
        /// Number of devices, Validity period
        /// </summary>
        EWsLicenseFullPeriodic,
        /// <summary>
        /// Unlimited devices in given duration
        /// </summary>
        EWsLicenseFullUnlimited,
        /// <summary>
        /// Demonstration device, kept through activation
        /// </summary>
        EWsLicenseDemo
    }
}
