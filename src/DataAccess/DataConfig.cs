/*
 * Reads three attributes of the Data/GeneralSettings element once, in the constructor, and exposes
 * them read-only. A missing attribute yields null rather than an error, so a caller such as
 * LicenseHelper gets null for an absent licence file name.
 */
using System.Xml;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The Data/GeneralSettings section: the database's connection string and the names of the
    /// Track-It configuration file and of the licence file.
    /// </summary>
    public class DataConfig
    {
        private string m_ConnectionString;
        private string m_TrackItConfigFileName;
        private string m_LicenseFileName;

        public DataConfig(XmlNode section)
        {
            m_ConnectionString = GetAttribute(section, "connectionString");
            m_TrackItConfigFileName = GetAttribute(section, "trackItConfigFileName");
            m_LicenseFileName = GetAttribute(section, "licenseFileName");
        }

        private static string GetAttribute(XmlNode section, string name)
        {
            // The attribute collection's indexer returns null for a name the element does not
            // carry, which the next line turns into a null value.
            XmlAttribute attribute = section.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }

        public string ConnectionString
        {
            get { return m_ConnectionString; }
        }

        public string TrackItConfigFileName
        {
            get { return m_TrackItConfigFileName; }
        }

        public string LicenseFileName
        {
            get { return m_LicenseFileName; }
        }
    }
}
