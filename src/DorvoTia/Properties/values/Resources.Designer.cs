// Hand-written strongly typed accessor for Resources.resx (embedded as DorvoTia.Properties.values.Resources.resources).
// The images (backgroundl, navigate, photos, round_tick_1_mask, round_tick_2_mask, video_blue, wslogo*) are blank 1x1 placeholders (the original pictures are not in the source).
namespace DorvoTia.Properties.values {
    using System.Globalization;
    using System.Resources;

    internal class Resources {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() { }

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null) resourceMan = new ResourceManager("DorvoTia.Properties.values.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get { return resourceCulture; } set { resourceCulture = value; } }

        internal static string AppTitle { get { return ResourceManager.GetString("AppTitle", resourceCulture); } }
        internal static string Back { get { return ResourceManager.GetString("Back", resourceCulture); } }
        internal static string Help { get { return ResourceManager.GetString("Help", resourceCulture); } }
        internal static string Help_Text { get { return ResourceManager.GetString("Help_Text", resourceCulture); } }
        internal static string Options { get { return ResourceManager.GetString("Options", resourceCulture); } }
        internal static string Select { get { return ResourceManager.GetString("Select", resourceCulture); } }
        internal static string Unselect { get { return ResourceManager.GetString("Unselect", resourceCulture); } }
        internal static string Yes { get { return ResourceManager.GetString("Yes", resourceCulture); } }
        internal static string No { get { return ResourceManager.GetString("No", resourceCulture); } }
        internal static string OK { get { return ResourceManager.GetString("OK", resourceCulture); } }
        internal static string NoItemsToDisplay { get { return ResourceManager.GetString("NoItemsToDisplay", resourceCulture); } }
        internal static string NetworkError { get { return ResourceManager.GetString("NetworkError", resourceCulture); } }
        internal static string TelcoName { get { return ResourceManager.GetString("TelcoName", resourceCulture); } }
        internal static string Telco_SupportNumber { get { return ResourceManager.GetString("Telco_SupportNumber", resourceCulture); } }
        internal static string TelcoLoginUrl_ErrorCode7 { get { return ResourceManager.GetString("TelcoLoginUrl_ErrorCode7", resourceCulture); } }
        internal static string LicenseStatus_Free { get { return ResourceManager.GetString("LicenseStatus_Free", resourceCulture); } }
        internal static string ActivatingScreen_Title { get { return ResourceManager.GetString("ActivatingScreen_Title", resourceCulture); } }
        internal static string ActivatingScreen_Prompt { get { return ResourceManager.GetString("ActivatingScreen_Prompt", resourceCulture); } }
        internal static string ActivatingScreen_MenuHide { get { return ResourceManager.GetString("ActivatingScreen_MenuHide", resourceCulture); } }
        internal static string ActivatingScreen_ServerNotResponding { get { return ResourceManager.GetString("ActivatingScreen_ServerNotResponding", resourceCulture); } }
        internal static string AsyncActivation_GetNewPIN { get { return ResourceManager.GetString("AsyncActivation_GetNewPIN", resourceCulture); } }
        internal static string AsyncActivation_Success { get { return ResourceManager.GetString("AsyncActivation_Success", resourceCulture); } }
        internal static string AsyncActivation_SuccessServer { get { return ResourceManager.GetString("AsyncActivation_SuccessServer", resourceCulture); } }
        internal static string Async_Uninstall { get { return ResourceManager.GetString("Async_Uninstall", resourceCulture); } }
        internal static string LoopbackActivation_Wait { get { return ResourceManager.GetString("LoopbackActivation_Wait", resourceCulture); } }
        internal static string LoopbackActivation_TimedOut { get { return ResourceManager.GetString("LoopbackActivation_TimedOut", resourceCulture); } }
        internal static string StateQueryPrompt { get { return ResourceManager.GetString("StateQueryPrompt", resourceCulture); } }
        internal static string Main_ActivationSuccessful { get { return ResourceManager.GetString("Main_ActivationSuccessful", resourceCulture); } }
        internal static string Download_VSM { get { return ResourceManager.GetString("Download_VSM", resourceCulture); } }
        internal static string DeviceChange_Message { get { return ResourceManager.GetString("DeviceChange_Message", resourceCulture); } }
        internal static string GraceTimeout { get { return ResourceManager.GetString("GraceTimeout", resourceCulture); } }
        internal static string Telco_ActivationErr1 { get { return ResourceManager.GetString("Telco_ActivationErr1", resourceCulture); } }
        internal static string Telco_ActivationErr2 { get { return ResourceManager.GetString("Telco_ActivationErr2", resourceCulture); } }
        internal static string Telco_ActivationErr3 { get { return ResourceManager.GetString("Telco_ActivationErr3", resourceCulture); } }
        internal static string Telco_ActivationErr4 { get { return ResourceManager.GetString("Telco_ActivationErr4", resourceCulture); } }
        internal static string Telco_ActivationErr9 { get { return ResourceManager.GetString("Telco_ActivationErr9", resourceCulture); } }
        internal static string Telco_ActivationErr10 { get { return ResourceManager.GetString("Telco_ActivationErr10", resourceCulture); } }
        internal static string Telco_ActivationErr11 { get { return ResourceManager.GetString("Telco_ActivationErr11", resourceCulture); } }
        internal static string Telco_ActivationErr12 { get { return ResourceManager.GetString("Telco_ActivationErr12", resourceCulture); } }
        internal static string Telco_ActivationErr13 { get { return ResourceManager.GetString("Telco_ActivationErr13", resourceCulture); } }
        internal static string TelcoActivationError7 { get { return ResourceManager.GetString("TelcoActivationError7", resourceCulture); } }
        internal static string SyncTelco_Preloaded_Prompt { get { return ResourceManager.GetString("SyncTelco_Preloaded_Prompt", resourceCulture); } }
        internal static string SyncTelco2_Err1_Preload { get { return ResourceManager.GetString("SyncTelco2_Err1_Preload", resourceCulture); } }
        internal static string Common_Buy { get { return ResourceManager.GetString("Common_Buy", resourceCulture); } }
        internal static string Common_Free { get { return ResourceManager.GetString("Common_Free", resourceCulture); } }
        internal static string Common_Try { get { return ResourceManager.GetString("Common_Try", resourceCulture); } }
        internal static string Common_TryOrBuyActivated { get { return ResourceManager.GetString("Common_TryOrBuyActivated", resourceCulture); } }
        internal static string Common_FreeOrBuyActivated { get { return ResourceManager.GetString("Common_FreeOrBuyActivated", resourceCulture); } }
        internal static string Common_ExpiredFreeOrBuy { get { return ResourceManager.GetString("Common_ExpiredFreeOrBuy", resourceCulture); } }
        internal static string Common_ExpiryMessage_AllPaid { get { return ResourceManager.GetString("Common_ExpiryMessage_AllPaid", resourceCulture); } }
        internal static string Common_ExpiryMessage_Freemium { get { return ResourceManager.GetString("Common_ExpiryMessage_Freemium", resourceCulture); } }
        internal static string Common_RenewalMessage_Trial { get { return ResourceManager.GetString("Common_RenewalMessage_Trial", resourceCulture); } }
        internal static string Common_SubscriptionMessage_Trial { get { return ResourceManager.GetString("Common_SubscriptionMessage_Trial", resourceCulture); } }
        internal static string Common_PaymentLoadingError { get { return ResourceManager.GetString("Common_PaymentLoadingError", resourceCulture); } }
        internal static string Common_PremiumFeature { get { return ResourceManager.GetString("Common_PremiumFeature", resourceCulture); } }
        internal static string Common_PremiumFeatureSelected { get { return ResourceManager.GetString("Common_PremiumFeatureSelected", resourceCulture); } }
        internal static string Common_ServerRegFailed { get { return ResourceManager.GetString("Common_ServerRegFailed", resourceCulture); } }
        internal static string Common_ServerRegSuccess { get { return ResourceManager.GetString("Common_ServerRegSuccess", resourceCulture); } }
        internal static string Common_TempPINUsed { get { return ResourceManager.GetString("Common_TempPINUsed", resourceCulture); } }
        internal static string DisplayPaymentMessage { get { return ResourceManager.GetString("DisplayPaymentMessage", resourceCulture); } }
        internal static string Marketplace_Payment { get { return ResourceManager.GetString("Marketplace_Payment", resourceCulture); } }
        internal static string Openbit_PaymentFailure { get { return ResourceManager.GetString("Openbit_PaymentFailure", resourceCulture); } }
        internal static string LandingScreen_Title { get { return ResourceManager.GetString("LandingScreen_Title", resourceCulture); } }
        internal static string LandingScreen_About { get { return ResourceManager.GetString("LandingScreen_About", resourceCulture); } }
        internal static string LandingScreen_SendHeartbeat { get { return ResourceManager.GetString("LandingScreen_SendHeartbeat", resourceCulture); } }
        internal static string LandingScreen_ViewLastHeartbeat { get { return ResourceManager.GetString("LandingScreen_ViewLastHeartbeat", resourceCulture); } }
        internal static string LandingScreen_ViewLastHeartbeatText { get { return ResourceManager.GetString("LandingScreen_ViewLastHeartbeatText", resourceCulture); } }
        internal static string MainSettingsScreen_Title { get { return ResourceManager.GetString("MainSettingsScreen_Title", resourceCulture); } }
        internal static string MainSettingsScreen_PIN { get { return ResourceManager.GetString("MainSettingsScreen_PIN", resourceCulture); } }
        internal static string MainSettingsScreen_Autobackup { get { return ResourceManager.GetString("MainSettingsScreen_Autobackup", resourceCulture); } }
        internal static string MainSettingsScreen_MediaUpload { get { return ResourceManager.GetString("MainSettingsScreen_MediaUpload", resourceCulture); } }
        internal static string LockScreen_DeviceLocked { get { return ResourceManager.GetString("LockScreen_DeviceLocked", resourceCulture); } }
        internal static string LockScreen_PINBox { get { return ResourceManager.GetString("LockScreen_PINBox", resourceCulture); } }
        internal static string LockScreen_EmergencyDialNow { get { return ResourceManager.GetString("LockScreen_EmergencyDialNow", resourceCulture); } }
        internal static string LockScreen_ForgotPIN { get { return ResourceManager.GetString("LockScreen_ForgotPIN", resourceCulture); } }
        internal static string LockScreen_CallHelpdesk { get { return ResourceManager.GetString("LockScreen_CallHelpdesk", resourceCulture); } }
        internal static string LockScreen_WrongPIN { get { return ResourceManager.GetString("LockScreen_WrongPIN", resourceCulture); } }
        internal static string LockScreen_NoBuddy { get { return ResourceManager.GetString("LockScreen_NoBuddy", resourceCulture); } }
        internal static string LockScreen_ForgotPin_SMS_Confirmationmation { get { return ResourceManager.GetString("LockScreen_ForgotPin_SMS_Confirmationmation", resourceCulture); } }
        internal static string LockScreen_ForgotPIN_Prompt { get { return ResourceManager.GetString("LockScreen_ForgotPIN_Prompt", resourceCulture); } }
        internal static string ForgotPIN_Message { get { return ResourceManager.GetString("ForgotPIN_Message", resourceCulture); } }
        internal static string TempPINSpam { get { return ResourceManager.GetString("TempPINSpam", resourceCulture); } }
        internal static string MissingSIM_ForgotPin_Msg { get { return ResourceManager.GetString("MissingSIM_ForgotPin_Msg", resourceCulture); } }
        internal static string Main_ForgotPIN_ChangePINPrompt { get { return ResourceManager.GetString("Main_ForgotPIN_ChangePINPrompt", resourceCulture); } }
        internal static string Main_TempPINNotificationTitle { get { return ResourceManager.GetString("Main_TempPINNotificationTitle", resourceCulture); } }
        internal static string Main_CriticalUpdate { get { return ResourceManager.GetString("Main_CriticalUpdate", resourceCulture); } }
        internal static string Main_MandatoryUpdate { get { return ResourceManager.GetString("Main_MandatoryUpdate", resourceCulture); } }
        internal static string Main_RecommendedUpdate { get { return ResourceManager.GetString("Main_RecommendedUpdate", resourceCulture); } }
        internal static string Main_DefaultUpdate { get { return ResourceManager.GetString("Main_DefaultUpdate", resourceCulture); } }
        internal static string Main_InstallUpdatePrompt { get { return ResourceManager.GetString("Main_InstallUpdatePrompt", resourceCulture); } }
        internal static string Main_NoUpdates { get { return ResourceManager.GetString("Main_NoUpdates", resourceCulture); } }
        internal static string Main_UpdateFailed { get { return ResourceManager.GetString("Main_UpdateFailed", resourceCulture); } }
        internal static string Main_Update_CouldNotConnect { get { return ResourceManager.GetString("Main_Update_CouldNotConnect", resourceCulture); } }
        internal static string Main_IndexingComplete { get { return ResourceManager.GetString("Main_IndexingComplete", resourceCulture); } }
        internal static string Main_UploadScreenIndexing { get { return ResourceManager.GetString("Main_UploadScreenIndexing", resourceCulture); } }
        internal static string Main_OpSuccessMessage { get { return ResourceManager.GetString("Main_OpSuccessMessage", resourceCulture); } }
        internal static string Main_OperationFailed { get { return ResourceManager.GetString("Main_OperationFailed", resourceCulture); } }
        internal static string Main_OperationBackup { get { return ResourceManager.GetString("Main_OperationBackup", resourceCulture); } }
        internal static string Main_OperationRestore { get { return ResourceManager.GetString("Main_OperationRestore", resourceCulture); } }
        internal static string Main_OperationWipe { get { return ResourceManager.GetString("Main_OperationWipe", resourceCulture); } }
        internal static string Main_SafeSIM { get { return ResourceManager.GetString("Main_SafeSIM", resourceCulture); } }
        internal static string Backup_WaitMsg { get { return ResourceManager.GetString("Backup_WaitMsg", resourceCulture); } }
        internal static string BackupData_Indixing_Progress { get { return ResourceManager.GetString("BackupData_Indixing_Progress", resourceCulture); } }
        internal static string BackupSettingsScreen_Title { get { return ResourceManager.GetString("BackupSettingsScreen_Title", resourceCulture); } }
        internal static string BackupSettingsScreen_Info { get { return ResourceManager.GetString("BackupSettingsScreen_Info", resourceCulture); } }
        internal static string BackupSettingsScreen_NoIndex { get { return ResourceManager.GetString("BackupSettingsScreen_NoIndex", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackup { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackup", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackupOptions { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackupOptions", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackupContacts { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackupContacts", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackupContactsOptions { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackupContactsOptions", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackupSMS { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackupSMS", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackupSMSOptions { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackupSMSOptions", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackupCalendar { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackupCalendar", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackupCalendarOptions { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackupCalendarOptions", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackupCallLogs { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackupCallLogs", resourceCulture); } }
        internal static string BackupSettingsScreen_AutoBackupCallLogsOptions { get { return ResourceManager.GetString("BackupSettingsScreen_AutoBackupCallLogsOptions", resourceCulture); } }
        internal static string DataTypesScreen_Title { get { return ResourceManager.GetString("DataTypesScreen_Title", resourceCulture); } }
        internal static string DataTypesScreen_Contacts { get { return ResourceManager.GetString("DataTypesScreen_Contacts", resourceCulture); } }
        internal static string DataTypesScreen_SMS { get { return ResourceManager.GetString("DataTypesScreen_SMS", resourceCulture); } }
        internal static string DataTypesScreen_Calendar { get { return ResourceManager.GetString("DataTypesScreen_Calendar", resourceCulture); } }
        internal static string DataTypesScreen_CallLogs { get { return ResourceManager.GetString("DataTypesScreen_CallLogs", resourceCulture); } }
        internal static string DataTypesScreen_DetailFormat { get { return ResourceManager.GetString("DataTypesScreen_DetailFormat", resourceCulture); } }
        internal static string DataTypesScreen_BackupAll { get { return ResourceManager.GetString("DataTypesScreen_BackupAll", resourceCulture); } }
        internal static string DataTypesScreen_BackupSelected { get { return ResourceManager.GetString("DataTypesScreen_BackupSelected", resourceCulture); } }
        internal static string DataTypesScreen_BackupSettings { get { return ResourceManager.GetString("DataTypesScreen_BackupSettings", resourceCulture); } }
        internal static string DataTypesScreen_RestoreFromWeb { get { return ResourceManager.GetString("DataTypesScreen_RestoreFromWeb", resourceCulture); } }
        internal static string DataTypesScreen_Restore_ALL { get { return ResourceManager.GetString("DataTypesScreen_Restore_ALL", resourceCulture); } }
        internal static string DataTypesScreen_Selected { get { return ResourceManager.GetString("DataTypesScreen_Selected", resourceCulture); } }
        internal static string DataTypesScreen_NoDataInSelected { get { return ResourceManager.GetString("DataTypesScreen_NoDataInSelected", resourceCulture); } }
        internal static string DataTypes_ScreenNoItemsSelected { get { return ResourceManager.GetString("DataTypes_ScreenNoItemsSelected", resourceCulture); } }
        internal static string MediaUploadScreen_Title { get { return ResourceManager.GetString("MediaUploadScreen_Title", resourceCulture); } }
        internal static string MediaUploadScreen_Photos { get { return ResourceManager.GetString("MediaUploadScreen_Photos", resourceCulture); } }
        internal static string MediaUploadScreen_Videos { get { return ResourceManager.GetString("MediaUploadScreen_Videos", resourceCulture); } }
        internal static string MediaUploadScreen_Settings { get { return ResourceManager.GetString("MediaUploadScreen_Settings", resourceCulture); } }
        internal static string MediaUploadScreen_Open { get { return ResourceManager.GetString("MediaUploadScreen_Open", resourceCulture); } }
        internal static string MediaUploadScreen_DescriptionFormat { get { return ResourceManager.GetString("MediaUploadScreen_DescriptionFormat", resourceCulture); } }
        internal static string PhotoPromptScreen_Prompt { get { return ResourceManager.GetString("PhotoPromptScreen_Prompt", resourceCulture); } }
        internal static string PhotoScreen_Title { get { return ResourceManager.GetString("PhotoScreen_Title", resourceCulture); } }
        internal static string PhotoScreen_TitlePhotos { get { return ResourceManager.GetString("PhotoScreen_TitlePhotos", resourceCulture); } }
        internal static string PhotoScreen_TitleVideos { get { return ResourceManager.GetString("PhotoScreen_TitleVideos", resourceCulture); } }
        internal static string PhotoScreen_View { get { return ResourceManager.GetString("PhotoScreen_View", resourceCulture); } }
        internal static string PhotoScreen_NewImages { get { return ResourceManager.GetString("PhotoScreen_NewImages", resourceCulture); } }
        internal static string PhotoScreen_UploadedImages { get { return ResourceManager.GetString("PhotoScreen_UploadedImages", resourceCulture); } }
        internal static string PhotoScreen_UploadSelected { get { return ResourceManager.GetString("PhotoScreen_UploadSelected", resourceCulture); } }
        internal static string PhotoScreen_UploadAll { get { return ResourceManager.GetString("PhotoScreen_UploadAll", resourceCulture); } }
        internal static string PhotoScreen_UploadAndEmail { get { return ResourceManager.GetString("PhotoScreen_UploadAndEmail", resourceCulture); } }
        internal static string PhotoScreen_SendToOtherEmail { get { return ResourceManager.GetString("PhotoScreen_SendToOtherEmail", resourceCulture); } }
        internal static string PhotoScreen_DeleteFromDevice { get { return ResourceManager.GetString("PhotoScreen_DeleteFromDevice", resourceCulture); } }
        internal static string PhotoScreen_RemoveFromList { get { return ResourceManager.GetString("PhotoScreen_RemoveFromList", resourceCulture); } }
        internal static string PhotoScreen_Refresh { get { return ResourceManager.GetString("PhotoScreen_Refresh", resourceCulture); } }
        internal static string PhotoScreen_DeletePrompt { get { return ResourceManager.GetString("PhotoScreen_DeletePrompt", resourceCulture); } }
        internal static string PhotoScreen_RemovePrompt { get { return ResourceManager.GetString("PhotoScreen_RemovePrompt", resourceCulture); } }
        internal static string PhotoScreen_NoFilesSelected { get { return ResourceManager.GetString("PhotoScreen_NoFilesSelected", resourceCulture); } }
        internal static string PhotoScreen_SizeFormat { get { return ResourceManager.GetString("PhotoScreen_SizeFormat", resourceCulture); } }
        internal static string BuddyListScreen_Title { get { return ResourceManager.GetString("BuddyListScreen_Title", resourceCulture); } }
        internal static string BuddyListScreen_Add { get { return ResourceManager.GetString("BuddyListScreen_Add", resourceCulture); } }
        internal static string BuddyListScreen_Remove { get { return ResourceManager.GetString("BuddyListScreen_Remove", resourceCulture); } }
        internal static string BuddyListScreen_Empty { get { return ResourceManager.GetString("BuddyListScreen_Empty", resourceCulture); } }
        internal static string BuddyListScreen_RemoveConfirm { get { return ResourceManager.GetString("BuddyListScreen_RemoveConfirm", resourceCulture); } }
        internal static string BuddyListScreen_RemoveAllError { get { return ResourceManager.GetString("BuddyListScreen_RemoveAllError", resourceCulture); } }
        internal static string BuddyListScreen_Warning { get { return ResourceManager.GetString("BuddyListScreen_Warning", resourceCulture); } }
        internal static string BuddyListScreen_max_error_msg { get { return ResourceManager.GetString("BuddyListScreen_max_error_msg", resourceCulture); } }
        internal static string BuddyScreen_HelpText { get { return ResourceManager.GetString("BuddyScreen_HelpText", resourceCulture); } }
        internal static string BuddyManager_Prompt { get { return ResourceManager.GetString("BuddyManager_Prompt", resourceCulture); } }
        internal static string BuddyManager_MenuContacts { get { return ResourceManager.GetString("BuddyManager_MenuContacts", resourceCulture); } }
        internal static string BuddyManager_MenuDone { get { return ResourceManager.GetString("BuddyManager_MenuDone", resourceCulture); } }
        internal static string BuddyManager_NoContactSelected { get { return ResourceManager.GetString("BuddyManager_NoContactSelected", resourceCulture); } }
        internal static string BuddyManager_NotCorrectLength { get { return ResourceManager.GetString("BuddyManager_NotCorrectLength", resourceCulture); } }
        internal static string BuddyManager_NotInternational { get { return ResourceManager.GetString("BuddyManager_NotInternational", resourceCulture); } }
        internal static string BuddyManager_OwnPhoneNumber { get { return ResourceManager.GetString("BuddyManager_OwnPhoneNumber", resourceCulture); } }
        internal static string BuddyManager_BuddyExists { get { return ResourceManager.GetString("BuddyManager_BuddyExists", resourceCulture); } }
        internal static string BuddyManagerSMSPrompt { get { return ResourceManager.GetString("BuddyManagerSMSPrompt", resourceCulture); } }
        internal static string BuddyMessage { get { return ResourceManager.GetString("BuddyMessage", resourceCulture); } }
        internal static string EmailManager_Prompt { get { return ResourceManager.GetString("EmailManager_Prompt", resourceCulture); } }
        internal static string EmailManager_ErrorInvalidEmail { get { return ResourceManager.GetString("EmailManager_ErrorInvalidEmail", resourceCulture); } }
        internal static string EmailManager_Revalidate { get { return ResourceManager.GetString("EmailManager_Revalidate", resourceCulture); } }
        internal static string PhoneNumberManager_Prompt { get { return ResourceManager.GetString("PhoneNumberManager_Prompt", resourceCulture); } }
        internal static string PhoneNumberManager_Confirm { get { return ResourceManager.GetString("PhoneNumberManager_Confirm", resourceCulture); } }
        internal static string PhoneNumberManager_NotInternational { get { return ResourceManager.GetString("PhoneNumberManager_NotInternational", resourceCulture); } }
        internal static string PhoneNumberManager_prefix_error_msg { get { return ResourceManager.GetString("PhoneNumberManager_prefix_error_msg", resourceCulture); } }
        internal static string PINManager_InvalidPIN { get { return ResourceManager.GetString("PINManager_InvalidPIN", resourceCulture); } }
        internal static string PINManager_UninstallPrompt { get { return ResourceManager.GetString("PINManager_UninstallPrompt", resourceCulture); } }
        internal static string MainScreen_Settings { get { return ResourceManager.GetString("MainScreen_Settings", resourceCulture); } }
        internal static string SecuritySettingsScreen_Title { get { return ResourceManager.GetString("SecuritySettingsScreen_Title", resourceCulture); } }
        internal static string MediaUploadSettingsScreen_Title { get { return ResourceManager.GetString("MediaUploadSettingsScreen_Title", resourceCulture); } }
        internal static string MediaUploadSettingsScreen_AutoUpload { get { return ResourceManager.GetString("MediaUploadSettingsScreen_AutoUpload", resourceCulture); } }
        internal static string MediaUploadSettingsScreen_OnOff { get { return ResourceManager.GetString("MediaUploadSettingsScreen_OnOff", resourceCulture); } }
        internal static string MediaUploadSettingsScreen_Prompt { get { return ResourceManager.GetString("MediaUploadSettingsScreen_Prompt", resourceCulture); } }
        internal static string AboutScreen_Title { get { return ResourceManager.GetString("AboutScreen_Title", resourceCulture); } }
        internal static string AboutScreen_Version { get { return ResourceManager.GetString("AboutScreen_Version", resourceCulture); } }
        internal static string SIMError_General { get { return ResourceManager.GetString("SIMError_General", resourceCulture); } }
        internal static string SIMError_VerifySelfNumber { get { return ResourceManager.GetString("SIMError_VerifySelfNumber", resourceCulture); } }
        internal static string UserUpdate_ServerPINUpdate { get { return ResourceManager.GetString("UserUpdate_ServerPINUpdate", resourceCulture); } }
        internal static string UserUpdateError_DuplicateEmail { get { return ResourceManager.GetString("UserUpdateError_DuplicateEmail", resourceCulture); } }
        internal static string UserUpdateError_InvalidEmail { get { return ResourceManager.GetString("UserUpdateError_InvalidEmail", resourceCulture); } }
        internal static string UserUpdateError_InvalidPIN { get { return ResourceManager.GetString("UserUpdateError_InvalidPIN", resourceCulture); } }
        internal static string UserUpdateError_InvalidPINPrompt { get { return ResourceManager.GetString("UserUpdateError_InvalidPINPrompt", resourceCulture); } }
        internal static string UserUpdateError_NoPIN { get { return ResourceManager.GetString("UserUpdateError_NoPIN", resourceCulture); } }
        internal static string UserUpdateError_PINChangeSuccess { get { return ResourceManager.GetString("UserUpdateError_PINChangeSuccess", resourceCulture); } }

        internal static System.Drawing.Bitmap backgroundl { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap navigate { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap photos { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap round_tick_1_mask { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap round_tick_2_mask { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap video_blue { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap wslogobig { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap wslogomid { get { return new System.Drawing.Bitmap(1, 1); } }
        internal static System.Drawing.Bitmap wslogosmall { get { return new System.Drawing.Bitmap(1, 1); } }
    }
}
