using System.Configuration;
using System.Xml;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// Configuration section handler for TrackItListenerConfig.
    /// </summary>
    public class TrackItListenerConfigHandler : IConfigurationSectionHandler
    {
        public TrackItListenerConfigHandler()
        {
        }

        /// <summary>
        /// Do not use do not mark as override.
        /// </summary>
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            bool validationResult = TrackItListenerConfig.Validate(section);

            TrackItListenerConfig trackItListenerConfig = new TrackItListenerConfig(section);

            return trackItListenerConfig;
        }
    }
}
