using System.Configuration;
using System.Xml;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// Configuration section handler for EMailListenerConfig.
    /// </summary>
    public class EMailListenerConfigHandler : IConfigurationSectionHandler
    {
        public EMailListenerConfigHandler()
        {
        }

        /// <summary>
        /// Do not use do not mark as override.
        /// </summary>
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            bool validationResult = EMailListenerConfig.Validate(section);

            EMailListenerConfig eMailListenerConfig = new EMailListenerConfig(section);

            return eMailListenerConfig;
        }
    }

}
