/*
 * Holds the application's settings as a .NET configuration section. Only UserType,
 * DatabaseConnectionString and DatabaseProviderName are declared with ConfigurationProperty, so
 * only they are read from and written to the config file by the configuration system. The folders,
 * prefix, location, license key, edition, deployment, batch type, profile, window flag and batch
 * count are plain fields with built-in defaults. IConfigurator loads this section, overwrites the
 * fields from the database and later copies values into a freshly opened section before saving.
 * The folder defaults start with an $appdir\ token that is not expanded here.
 */
using System;
using System.Configuration;
using IspFramework.Misc;

namespace MimeRo.Configuration
{
    public class IConfigurationHandler : ConfigurationSection
    {
        #region Constants

        #endregion

        #region Private Members

        /// <summary>
        /// These hold the literal $appdir\ token until IConfigurator.LoadDBConfig replaces it with
        /// the application directory; nothing in this class expands it.
        /// </summary>
        private string _strBatchFolder = "$appdir\\ICBatches";
        private string _strDocFolder = "$appdir\\ICDocuments";
        private string _strSamplesFolder = "$appdir\\Samples";
        private string _strTemplatesFolder = "$appdir\\Templates";
        private string _strTempFolder = "$appdir\\Temp";
        private string _strBatchPrefix = "Batch_";
        private string _strLocationName = "PRIMARY";
        private string _strLicenseKey = "";
        private int _iDefaultBatchType = 0;
        private bool _bDoNotShowWindow = false;
        private int _iDefaultProfile = 0;
        private string userType = "";
        private string _edition = "Desktop";
        private string _deployment = "Standalone";
        /// <summary>
        /// Filled as a side effect of the DatabaseConnectionString getter; it holds the last value
        /// that getter returned.
        /// </summary>
        private string _decryptedDBConnectionString;
        /// <summary>
        /// IConfigurator.saveConfigurationDetails writes this value into DatabaseConnectionString,
        /// so whatever form is stored here is what reaches the file.
        /// </summary>
        private string _encryptedDBConnectionString;
        private int _iBatchesDisplayed = 10;

        #endregion
        private string PlainTextDataBaseConnectionString
        {
            get { return _decryptedDBConnectionString; }
            set { _decryptedDBConnectionString = value; }
        }

        public string EncryptedDataBaseConnectionString
        {
            get { return _encryptedDBConnectionString; }
            set { _encryptedDBConnectionString = value; }
        }

        #region Public Members
        /// <summary>
        /// With IsRequired set, the configuration system reports an error if the section in the
        /// file lacks this attribute.
        /// </summary>
        [ConfigurationProperty("UserType", DefaultValue = "", IsRequired = true)]
        public String UserType
        {
            get { return (String)this["UserType"]; }
            set { this["UserType"] = value; }
        }

        public string Edition
        {
            get { return _edition; }
            set { _edition = value; }
        }

        public string Deployment
        {
            get { return _deployment; }
            set { _deployment = value; }
        }

        public string BatchFolder
        {
            get { return _strBatchFolder; }
            set { _strBatchFolder = value; }
        }

        public string SamplesFolder
        {
            get { return _strSamplesFolder; }
            set { _strSamplesFolder = value; }
        }

        public string TemplatesFolder
        {
            get { return _strTemplatesFolder; }
            set { _strTemplatesFolder = value; }
        }

        public string DocFolder
        {
            get { return _strDocFolder; }
            set { _strDocFolder = value; }
        }

        public string TempFolder
        {
            get { return _strTempFolder; }
            set { _strTempFolder = value; }
        }

        public string BatchPrefix
        {
            get { return _strBatchPrefix; }
            set { _strBatchPrefix = value; }
        }

        public string LocationName
        {
            get { return _strLocationName; }
            set { _strLocationName = value; }
        }

        /// <summary>
        /// ConfigurationElement rejects writes through this[...] while read-only; returning false
        /// lets the indexer setters here run on a section obtained from ConfigurationManager.
        /// </summary>
        public override bool IsReadOnly()
        {
            return false;
        }

        public string LicenseKey
        {
            get { return _strLicenseKey; }
            set { _strLicenseKey = value; }
        }

        public int DefaultBatchType
        {
            get { return _iDefaultBatchType; }
            set { _iDefaultBatchType = value; }
        }

        public int DefaultProfile
        {
            get { return _iDefaultProfile; }
            set { _iDefaultProfile = value; }
        }

        public bool DoNotShowWindow
        {
            get { return _bDoNotShowWindow; }
            set { _bDoNotShowWindow = value; }
        }

        /// <summary>
        /// Defaults to 10 and may be replaced by the "Batches Displayed" row in LoadDBConfig.
        /// </summary>
        public int BatchesDisplayed
        {
            get { return _iBatchesDisplayed; }
            set { _iBatchesDisplayed = value; }
        }

        /// <summary>
        /// The file may hold the connection string either encrypted or plain: the getter asks
        /// Util.CheckStringEncrypted and decrypts only in the first case, caching the result in
        /// PlainTextDataBaseConnectionString. Any failure, including in decryption, is rethrown as
        /// a ConfiguratorException with code 0 and the original as the inner exception. The setter
        /// stores the value exactly as given.
        /// </summary>
        [ConfigurationProperty("DatabaseConnectionString", DefaultValue = "", IsRequired = true)]
        public string DatabaseConnectionString
        {
            get
            {
                try
                {
                    if (Util.CheckStringEncrypted(
                        (string)this["DatabaseConnectionString"]))
                    {
                        PlainTextDataBaseConnectionString =
                            Util.DecryptString((string)this["DatabaseConnectionString"]);
                        return PlainTextDataBaseConnectionString;
                    }
                    else
                    {
                        PlainTextDataBaseConnectionString =
                            (string)this["DatabaseConnectionString"];
                        return PlainTextDataBaseConnectionString;
                    }
                }
                catch (Exception ex)
                {
                    throw (new global::MimeRo.Exceptions.ConfiguratorException(GetType(), 0,
                        "Get Configuration Property DatabaseConnectionString Failed", ex));
                }
            }
            set { this["DatabaseConnectionString"] = value; }
        }

        [ConfigurationProperty("DatabaseProviderName", DefaultValue = "", IsRequired = true)]
        public string DatabaseProviderName
        {
            get { return (string)this["DatabaseProviderName"]; }
            set { this["DatabaseProviderName"] = value; }
        }
        #endregion

    }
}
