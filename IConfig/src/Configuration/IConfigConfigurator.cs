using MimeRo.Configuration;

namespace IConfig.Configuration
{
    /// <summary>
    /// IConfigurator under IConfig's own name: it reads the same IConfiguration section, which
    /// App.config declares as an IConfigConfigurationHandler.
    /// </summary>
    public class IConfigConfigurator : IConfigurator
    {
        public new IConfigConfigurationHandler LoadFileConfig()
        {
            return (IConfigConfigurationHandler)base.LoadFileConfig();
        }
    }
}
