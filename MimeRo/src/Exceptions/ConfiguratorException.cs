/*
 * Defines ConfiguratorException, the BaseException subclass thrown by IConfigurator and
 * IConfigurationHandler when loading or saving settings fails. Each of its five constructors
 * passes its arguments unchanged to the matching base constructor, and those callers use the form
 * taking source, code 0, message and inner exception.
 */
using System;
using IspFramework.Exceptions;

namespace MimeRo.Exceptions
{
    /// <summary>
    /// Summary description for ConfiguratorException.
    /// </summary>
    internal class ConfiguratorException : BaseException
    {
        public ConfiguratorException(string sMessage) : base(sMessage)
        {
        }

        public ConfiguratorException(object oSource, string sMessage) : base(oSource, sMessage)
        {
        }

        public ConfiguratorException(string sMessage, Exception oInnerException) : base(sMessage, oInnerException)
        {
        }

        public ConfiguratorException(object oSource, int nCode, string sMessage) : base(oSource, nCode, sMessage)
        {
        }

        public ConfiguratorException(object oSource, int nCode, string sMessage, Exception oInnerException) : base(
            oSource, nCode, sMessage, oInnerException)
        {
        }
    }
}
