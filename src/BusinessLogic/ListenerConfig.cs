/*
 * Holds one listener entry as three strings, id, assembly and type, which are set once in the
 * constructor and then only read. UserAccountConfig creates one of these for each Listener element
 * in a Listeners section, in document order.
 */
using System;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// Summary description for ListenerConfig.
    /// </summary>
    public class ListenerConfig
    {
        public ListenerConfig(string id, string assembly, string type)
        {
            m_Id = id;
            m_Assembly = assembly;
            m_Type = type;
        }

        private string m_Id;
        private string m_Assembly;
        private string m_Type;

        public string Id
        {
            get
            {
                return m_Id;
            }
        }

        public string Type
        {
            get
            {
                return m_Type;
            }
        }

        public string Assembly
        {
            get
            {
                return m_Assembly;
            }
        }
    }
}
