using System;
using System.Text;

namespace mySpellingGenie
{
    /// <summary>
    /// Application-wide settings and state shared by the data, dictionary and speech classes.
    /// </summary>
    public static class CGlobalAppln
    {
        public static bool AppTermsAccepted;
        public static int AppTrialDays = 30;
        public static int AppTrialDaysRemaining;
        public static bool AppRegistered;
        public static string AppRegistrationMsg = "";
        // This build carries no licence key.
        public static string AppLicenseKey = "";

        public static string SettingsSpeechVoiceName = "";
        public static bool SettingsReadAloud = true;

        public static bool ApplnDebugMode;
        public static string ApplnDebugString = "";

        // The Register table's values are stored as Base64 of their UTF-8 text.
        public static string EncryptedString_Base64(string pData)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(pData));
        }

        public static string DecryptedString_Base64(string pData)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(pData));
        }
    }
}
