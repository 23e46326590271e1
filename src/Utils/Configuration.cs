/*
 * Loads a .NET config file in the constructor and builds each declared section whose element
 * exists, keyed by its path. AddSections walks the declarations and the matching elements side by
 * side, going one level down for each sectionGroup. GetConfig only looks up the objects built
 * there.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Xml;

namespace Quariza.Utils
{
    /// <summary>
    /// Reads the sections declared in a config file's configSections; a section inside a
    /// section group is named Group/Section. Each section is made once by its declared handler.
    /// </summary>
    public class Configuration : IConfiguration
    {
        private string m_Path;
        private Hashtable m_Sections = new Hashtable();

        public Configuration(string path)
        {
            m_Path = System.IO.Path.GetFullPath(path);
            XmlDocument document = new XmlDocument();
            document.Load(m_Path);
            XmlNode declarations = document.DocumentElement.SelectSingleNode("configSections");
            if (declarations != null)
            {
                AddSections(document.DocumentElement, declarations, "");
            }
        }

        private void AddSections(XmlNode parent, XmlNode declarations, string prefix)
        {
            foreach (XmlNode declaration in declarations.SelectNodes("section|sectionGroup"))
            {
                string name = declaration.Attributes["name"].Value;
                // The section's element is looked up as a child of parent with the declared name.
                // A declaration with no such element is skipped.
                XmlNode node = parent.SelectSingleNode(name);
                if (node == null)
                    continue;
                if (declaration.Name == "sectionGroup")
                {
                    // Example: a sectionGroup Data holding a section GeneralSettings is found
                    // under the Data element and stored as "Data/GeneralSettings".
                    AddSections(node, declaration, prefix + name + "/");
                }
                else
                {
                    // Passing true makes a type name that cannot be resolved throw here, so
                    // construction fails instead of leaving the section out.
                    Type handlerType = Type.GetType(declaration.Attributes["type"].Value, true);
                    IConfigurationSectionHandler handler = (IConfigurationSectionHandler)Activator.CreateInstance(handlerType);
                    m_Sections[prefix + name] = handler.Create(null, null, node);
                }
            }
        }

        public object GetConfig(string sectionName)
        {
            // A name not stored gives null, since Hashtable returns null for a missing key.
            return m_Sections[sectionName];
        }

        public string Path
        {
            get { return m_Path; }
        }
    }
}
