// Stand-in for the Track-It SDK application object (TrackItSDK), written for this project.
// It only keeps the values it is given.
using System.Collections.Generic;

namespace TrackItSDK
{
    public class DeveloperIdentification
    {
        private string m_Name;
        private string m_Product;
        private string m_Key;

        public void Identify(string name, string product, string key)
        {
            m_Name = name;
            m_Product = product;
            m_Key = key;
        }
    }

    public class Configuration
    {
        private Dictionary<string, string> m_Values = new Dictionary<string, string>();

        public string ConfigFile { get; set; }

        public void SetValue(string name, string value)
        {
            m_Values[name] = value;
        }
    }

    public class TrackItSession
    {
    }

    public class TrackItApplicationClass
    {
        private DeveloperIdentification m_DeveloperIdentification = new DeveloperIdentification();
        private Configuration m_Configuration = new Configuration();
        private TrackItSession m_Session = new TrackItSession();

        public DeveloperIdentification DeveloperIdentification
        {
            get { return m_DeveloperIdentification; }
        }

        public Configuration Configuration
        {
            get { return m_Configuration; }
        }

        public TrackItSession Session
        {
            get { return m_Session; }
        }
    }
}
