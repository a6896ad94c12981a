namespace MimeRo
{
    /// <summary>
    /// Codes read and written by icLicense. Each value is the one icLicense's switches test:
    /// GetLicenseType and GetLicenseBoundTo switch on 1..4 and 1..3, and GetLicenseInfo rejects
    /// anything at or below 0 or above TIMEEVALUATION, HDDSERIAL and QALFRESCO.
    /// </summary>
    public class ICConstants
    {
        public enum LICENSETYPE_ENUM
        {
            UNKNOWN = 0,
            PERMANENT = 1,
            TIMEPERMANENT = 2,
            EVALUATION = 3,
            TIMEEVALUATION = 4
        }

        /// <summary>
        /// SYSCOnfig lies above HDDSERIAL, so GetLicenseInfo refuses a key bound that way.
        /// </summary>
        public enum BINDTYPE_ENUM
        {
            UNDEFINED = 0,
            NOTBOUND = 1,
            MACROUTER = 2,
            HDDSERIAL = 3,
            SYSCOnfig = 4
        }

        /// <summary>
        /// In the order of EvaluateLicense's product names, which it indexes with nProduct - 1.
        /// </summary>
        public enum PRODTYPE_ENUM
        {
            PRODUCTIVITILITE = 1,
            QLITE = 2,
            QFILENET = 3,
            QSHAREPOINT = 4,
            QALFRESCO = 5
        }

        /// <summary>
        /// EvaluateLicense returns these in place of the licence type, so they are negative like its
        /// other failure codes (-10 to -50) and never equal a licence type.
        /// </summary>
        public enum LICENSE_RETVAL
        {
            CLOCKTAMPER = -60,
            EVALEXPIRED = -70,
            BALANCETAMPER = -80,
            VALIDATEERROR = -90
        }
    }
}
