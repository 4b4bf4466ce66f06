namespace JalviNor.Framework
{
    /// <summary>
    /// The error codes of the server's activation reply ("a0" + the code in hex), kept in ACTIVATION_ERR_CODE
    /// </summary>
    public class Constants
    {
        public enum ActivationErrors
        {
            NONE = 0,
            INVALID_LOGIN_URL = 1,
            NO_NETWORK = 3,
            NO_SUBSCRIPTION = 4,
            INVALID_MCC = 7,
            INVALID_CLIENT = 9,
            EMAIL_VALIDATION_ERROR = 10,
            UNSUPPORTED_HANDSET = 11,
            MULTIREGISTER = 12,
            UNSUPPORTED_PLATFORM = 13
        }
    }

    /// <summary>
    /// The same codes as the subscription-aware flows name them
    /// </summary>
    public enum TActivationErrors
    {
        Internal_Error_1 = 1,
        Subscription_Lapsed = 4,
        Demo_Lapsed = 9,
        Email_Exists = 10,
        ElIDExpired = 11,
        Demo_Restricted = 12,
        Unable_To_Authenticate = 13
    }
}
