using System;
using System.Reflection;
using log4net;

using MimeRo.Configuration;
using MimeRo.Exceptions;

namespace MimeRo
{
    /// <summary>
    /// The one place that holds the loaded configuration and the data layer. LoadConfiguration
    /// reads the IConfiguration section of the program's .config file, opens the data layer it
    /// names, then reads the Configuration table over the file values. A failure of the database
    /// reaches the caller as a BaseDataException; any other failure as another exception.
    /// </summary>
    public class ControlManager
    {
        private static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private IConfigurator iConfigurator;
        private IConfigurationHandler baseObjConfiguration;
        private DataAccess dbManager;

        /// <summary>
        /// Loads nothing: the program calls LoadConfiguration, and IConfigControlManager derives
        /// from this class with its own configuration.
        /// </summary>
        protected ControlManager()
        {
            iConfigurator = new IConfigurator();
        }

        /// <summary>
        /// Singleton Property to instatiate the ControlManager.
        /// </summary>
        public static ControlManager Instance
        {
            get
            {
                return _controlManager;
            }
        }

        /// <summary>
        /// The configuration loaded by LoadConfiguration: the file values overlaid with the
        /// database rows. Null before the file was read.
        /// </summary>
        public IConfigurationHandler GetBaseConfigurationObj
        {
            get
            {
                return baseObjConfiguration;
            }
        }

        /// <summary>
        /// The data layer created by LoadConfiguration; null before it.
        /// </summary>
        public DataAccess GetDBManager()
        {
            return dbManager;
        }

        public void LoadConfiguration()
        {
            try
            {
                baseObjConfiguration = iConfigurator.LoadFileConfig();
                if (!ValidateFileConfigurationDetails())
                    throw new ConfiguratorException(GetType(), 0, "The IConfiguration section has no database provider or connection string");

                dbManager = new DataAccess(baseObjConfiguration.DatabaseProviderName, baseObjConfiguration.DatabaseConnectionString);
                baseObjConfiguration = iConfigurator.LoadDBConfig(dbManager);
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ControlManager.LoadConfiguration(). Message: " + ex.Message + ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// True when the file configuration is there and names a database provider and a
        /// connection string that can be read. The file is read here if it was not yet.
        /// </summary>
        protected bool ValidateFileConfigurationDetails()
        {
            try
            {
                if (baseObjConfiguration == null)
                    baseObjConfiguration = iConfigurator.LoadFileConfig();
                if (baseObjConfiguration == null)
                    return false;
                if (String.IsNullOrEmpty(baseObjConfiguration.DatabaseProviderName))
                    return false;
                if (String.IsNullOrEmpty(baseObjConfiguration.DatabaseConnectionString))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                logManager.Error("Exception in ControlManager.ValidateFileConfigurationDetails(). Message: " + ex.Message + ex.StackTrace);
                return false;
            }
        }

        private static readonly ControlManager _controlManager = new ControlManager();
    }
}
