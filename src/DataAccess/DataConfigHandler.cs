/*
 * Builds a DataConfig from the section's XML; parent and context are ignored, so every call yields
 * a fresh object.
 */
using System.Configuration;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// Configuration section handler for DataConfig.
    /// </summary>
    public class DataConfigHandler : IConfigurationSectionHandler
    {
        public object Create(object parent, object configContext, System.Xml.XmlNode section)
        {
            return new DataConfig(section);
        }
    }
}
