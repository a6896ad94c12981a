/*
 * Moves settings between the application config file, the Configuration database table and the
 * IConfigurationHandler held in baseAppConfig. LoadFileConfig must run before LoadDBConfig,
 * because LoadDBConfig writes database values into the section that LoadFileConfig read and then
 * expands $appdir\ in the five folder paths. saveConfigurationDetails goes the other way: it opens
 * the executable's config file, copies a caller's handler into its section, saves and refreshes
 * it, and, when a database is connected, pushes most values to the database. Failures surface as
 * ConfiguratorException, except BaseDataException from the database layer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Configuration;
using System.Data;
using MimeRo.Exceptions;
using IspFramework.Exceptions;

namespace MimeRo.Configuration
{
    /// <summary>
    /// Summary description for IConfigurator.
    /// </summary>
    public class IConfigurator
    {
        protected const string STR_IConfiguration = "IConfiguration";
        /// <summary>
        /// Set by LoadFileConfig, replaced by saveConfigurationDetails, and read and changed in
        /// place by LoadDBConfig.
        /// </summary>
        private IConfigurationHandler baseAppConfig;
        protected System.Configuration.Configuration configurationObj;

        private static readonly log4net.ILog logManager = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public IConfigurationHandler LoadFileConfig()
        {
            // The cast throws if the IConfiguration section is registered with another type; a
            // missing section gives null.
            baseAppConfig = (IConfigurationHandler)ConfigurationManager.GetSection(STR_IConfiguration);

            return baseAppConfig;
        }

        /// <summary>
        /// Call after LoadFileConfig: rows update baseAppConfig in place and that same object is
        /// returned. Keys not matched below are ignored, and Batch Prefix, Location Name, License
        /// Key, Edition and Deployment are stored as read, without validation.
        /// </summary>
        public IConfigurationHandler LoadDBConfig(DataAccess dbManager)
        {
            try
            {
                // Rows arrive in ascending ID order, so if a ConfigName appears twice the later
                // row's value wins.
                DataRowCollection dbRowCollConfigParams =
                    dbManager.FillList("Configuration",
                                       "SELECT ConfigName,ConfigValue FROM Configuration ORDER BY ID ASC");
                foreach (DataRow dataRow in dbRowCollConfigParams)
                {
                    string strKey = dataRow[0].ToString();
                    string strValue = dataRow[1].ToString();
                    logManager.Debug("Key " + strKey);
                    // The license key value is masked in the log; every other value is logged as
                    // read.
                    logManager.Debug("Value " + (strKey == "License Key" ? "********" : strValue));
                    if (strKey == "Batch Folder")
                    {
                        // The lower-cased copy serves only the debug message; the stored path
                        // keeps its original case.
                        string strInternalValue = strValue.ToLower();
                        logManager.Debug("Batch Folder " + strInternalValue);
                        // A folder that fails ICUtil.ValidateFolder is skipped, leaving the
                        // previous value, either the built-in default or an earlier row's.
                        if (ICUtil.ValidateFolder(strValue))
                            baseAppConfig.BatchFolder = strValue;
                    }
                    else if (strKey == "Document Folder")
                    {
                        string strInternalValue = strValue.ToLower();
                        logManager.Debug("Document Folder " + strInternalValue);
                        if (ICUtil.ValidateFolder(strValue))
                            baseAppConfig.DocFolder = strValue;
                    }
                    else if (strKey == "Samples Folder")
                    {
                        string strInternalValue = strValue.ToLower();
                        logManager.Debug("Samples Folder " + strInternalValue);
                        if (ICUtil.ValidateFolder(strValue))
                            baseAppConfig.SamplesFolder = strValue;
                    }
                    else if (strKey == "Templates Folder")
                    {
                        string strInternalValue = strValue.ToLower();
                        logManager.Debug("Templates Folder " + strInternalValue);
                        if (ICUtil.ValidateFolder(strValue))
                            baseAppConfig.TemplatesFolder = strValue;
                    }
                    else if (strKey == "Temp Folder")
                    {
                        string strInternalValue = strValue.ToLower();
                        logManager.Debug("Temp Folder " + strInternalValue);
                        if (ICUtil.ValidateFolder(strValue))
                            baseAppConfig.TempFolder = strValue;
                    }
                    else if (strKey == "Batch Prefix")
                    {
                        baseAppConfig.BatchPrefix = strValue;
                    }
                    else if (strKey == "Location Name")
                    {
                        baseAppConfig.LocationName = strValue;
                    }
                    else if (strKey == "License Key")
                    {
                        baseAppConfig.LicenseKey = strValue;
                    }
                    else if (strKey == "Edition")
                    {
                        baseAppConfig.Edition = strValue;

                    }
                    else if (strKey == "Deployment")
                    {
                        baseAppConfig.Deployment = strValue;
                    }
                    else if (strKey == "Batch Type")
                    {
                        baseAppConfig.DefaultBatchType = ICUtil.StringToInteger(strValue);
                    }
                    else if (strKey == "Show Batch Window")
                    {
                        // Matching is case-insensitive and inverted: "Yes" or "YES" sets
                        // DoNotShowWindow to false, while any other text, including an empty
                        // value, sets it to true.
                        strValue = strValue.ToLower();
                        if (strValue == "yes")
                            baseAppConfig.DoNotShowWindow = false;
                        else
                            baseAppConfig.DoNotShowWindow = true;
                    }
                    else if (strKey == "Current Profile")
                    {
                        baseAppConfig.DefaultProfile = ICUtil.StringToInteger(strValue);
                    }
                    else if (strKey == "Batches Displayed")
                    {
                        baseAppConfig.BatchesDisplayed = ICUtil.StringToInteger(strValue);
                    }
                    else
                    {
                    }
                }
                // Expansion runs after all rows, so it covers both built-in defaults and database
                // values. The replaced text includes the backslash: if appDir is "C:\App\", the
                // default "$appdir\ICBatches" becomes "C:\App\ICBatches" before
                // ICUtil.AppendSlash. Paths without the token pass through unchanged.
                string appDir = ICUtil.GetApplicationDirectory();
                baseAppConfig.BatchFolder =
                    ICUtil.AppendSlash(baseAppConfig.BatchFolder.Replace("$appdir\\", appDir));
                baseAppConfig.TempFolder =
                    ICUtil.AppendSlash(baseAppConfig.TempFolder.Replace("$appdir\\", appDir));
                baseAppConfig.DocFolder =
                    ICUtil.AppendSlash(baseAppConfig.DocFolder.Replace("$appdir\\", appDir));
                baseAppConfig.SamplesFolder =
                    ICUtil.AppendSlash(baseAppConfig.SamplesFolder.Replace("$appdir\\", appDir));
                baseAppConfig.TemplatesFolder =
                    ICUtil.AppendSlash(baseAppConfig.TemplatesFolder.Replace("$appdir\\", appDir));
                return baseAppConfig;
            }
            catch (BaseDataException aExp)
            {
                // Database-layer errors propagate as BaseDataException instead of being wrapped by
                // the general catch below.
                throw aExp;
            }
            catch (Exception e)
            {
                throw new global::MimeRo.Exceptions.ConfiguratorException(GetType(), 0,
                    "Load Configuration Details Failed", e);
            }
        }


        public IConfigurationHandler saveConfigurationDetails(IConfigurationHandler configuration, bool dbConnected, string appPath)
        {
            try
            {
                // appPath is resolved against the process's current directory; Path.Combine
                // returns appPath itself when it is already rooted. OpenExeConfiguration takes an
                // executable path and opens its matching .config file.
                string fullPath = Path.Combine(Environment.CurrentDirectory, appPath);
                configurationObj = ConfigurationManager.OpenExeConfiguration(fullPath);
                // This replaces baseAppConfig with the opened file's section, a different object
                // from configuration; the assignments below copy the caller's values across.
                baseAppConfig = (IConfigurationHandler)configurationObj.GetSection(STR_IConfiguration);
                // Init Class Vars
                baseAppConfig.BatchFolder = configuration.BatchFolder;
                baseAppConfig.SamplesFolder = configuration.SamplesFolder;
                baseAppConfig.TemplatesFolder = configuration.TemplatesFolder;
                baseAppConfig.BatchesDisplayed = configuration.BatchesDisplayed;
                baseAppConfig.LocationName = configuration.LocationName;
                baseAppConfig.BatchPrefix = configuration.BatchPrefix;
                baseAppConfig.DefaultBatchType = configuration.DefaultBatchType;
                baseAppConfig.DefaultProfile = configuration.DefaultProfile;
                baseAppConfig.DocFolder = configuration.DocFolder;
                baseAppConfig.DoNotShowWindow = configuration.DoNotShowWindow;
                baseAppConfig.LicenseKey = configuration.LicenseKey;
                baseAppConfig.TempFolder = configuration.TempFolder;
                baseAppConfig.DatabaseProviderName = configuration.DatabaseProviderName;
                // The file receives EncryptedDataBaseConnectionString, not the decrypted value
                // that the getter returns.
                baseAppConfig.DatabaseConnectionString = configuration.EncryptedDataBaseConnectionString;
                // Save Config Section
                baseAppConfig.SectionInformation.ForceSave = true;
                // ForceSave makes the section be written even when the configuration system
                // detects no change, and Modified mode writes the changed properties.
                configurationObj.Save(ConfigurationSaveMode.Modified);
                // Refresh Config File
                ConfigurationManager.RefreshSection(STR_IConfiguration);
                // Try Update DB
                if (dbConnected)
                {
                    // The database update takes folders, prefix, profile, batch type, window flag,
                    // batch count and location name; the license key, provider name and connection
                    // string go only to the file.
                    ControlManager controlManager = ControlManager.Instance;
                    DataAccess dbManager;
                    dbManager = controlManager.GetDBManager();
                    dbManager.UpdateAllConfiguration(baseAppConfig.BatchFolder, baseAppConfig.DefaultProfile,
                                                     baseAppConfig.BatchPrefix, baseAppConfig.TempFolder,
                                                     baseAppConfig.DoNotShowWindow, baseAppConfig.DefaultBatchType,
                                                     baseAppConfig.DocFolder, baseAppConfig.BatchesDisplayed, baseAppConfig.SamplesFolder, baseAppConfig.TemplatesFolder, baseAppConfig.LocationName);
                }
                // Returns the caller's handler rather than the saved section, so the result
                // carries the same values that were passed in.
                return configuration;
            }
            catch (Exception aEx)
            {
                // Failures while opening, copying, saving or updating the database all surface as
                // ConfiguratorException with code 0 and the original as the inner exception.
                throw new global::MimeRo.Exceptions.ConfiguratorException(GetType(), 0,
                    "Save Configuration Details Failed", aEx);
            }
        }

    }
}
