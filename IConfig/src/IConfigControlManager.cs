using System;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;

using MimeRo;
using IConfig.Configuration;
using System.Reflection;

namespace IConfig
{
    public class IConfigControlManager : ControlManager
    {
        /// <summary>
        /// Section Name of the Configuration section defined in the project Configuration.Config file.
        /// </summary>
        private const string STR_IConfiguration = "IConfigConfiguration";
        private static IConfigConfigurationHandler ConfiguratorObj;
        private static IConfigConfigurator iConfigurator;
        protected static readonly ILog logManager = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);



        #region constructors
        private IConfigControlManager()
        {
            Initialize();
        }
        #endregion

        #region Initialize Methods

        /// <summary>
        /// Main points of interest are..
        /// <code>
        /// 1. IConfigConfigurator class object creation. 
        /// 2. LoadFileConfig() function call which loads the configuration contents of the config file.
        /// </code>
        /// For more Details on these, please see:
        /// <seealso cref="IConfig.Configuration.IConfigConfigurator"/>
        /// <seealso cref="IConfig.Configuration.IConfigConfigurator.LoadFileConfig"/>
        /// <returns>void</returns>
        /// </summary>
        private void Initialize()
        {
            iConfigurator = new IConfigConfigurator();
            // This runs once per process; an exception here surfaces as
            // TypeInitializationException on first use of the type, and the type stays unusable
            // afterwards.
            ConfiguratorObj = iConfigurator.LoadFileConfig();
        }

        #endregion


        /// <value>
        /// Gets the Configuration Object through which all the configuration details can accessed.
        /// </value>
        public IConfigConfigurationHandler GetConfigurationObj
        {
            get
            {
                return ConfiguratorObj;
            }
            set
            {
                // The backing field is static, so this replaces the configuration for every caller
                // of the singleton.
                ConfiguratorObj = value;
            }
        }

        #region Instance Property

        /// <summary>
        /// Singleton Property to instatiate the ControlManager.
        /// </summary>
        public static IConfigControlManager Instance
        {
            get
            {
                return _controlManager;
            }
        }
        #endregion

        internal Boolean ValidateConfigurationDetails()
        {
            return base.ValidateFileConfigurationDetails();
        }

        /// <summary>
        /// Static fields initialize in textual order, so logManager is already assigned when this
        /// constructor runs; declaring this field above it would leave logManager null during
        /// construction.
        /// </summary>
        private static readonly IConfigControlManager _controlManager = new IConfigControlManager();
    }
}
