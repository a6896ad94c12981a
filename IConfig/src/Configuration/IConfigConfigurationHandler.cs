using MimeRo.Configuration;

namespace IConfig.Configuration
{
    /// <summary>
    /// The IConfiguration section of Productiviti.Config.exe.config under IConfig's own name. It is
    /// the one section that the installer fills and that ControlManager reads, declared with this
    /// type so that both IConfigurator and IConfigConfigurator can cast it.
    /// </summary>
    public class IConfigConfigurationHandler : IConfigurationHandler
    {
    }
}
