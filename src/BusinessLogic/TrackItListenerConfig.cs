/*
 * Parses a configuration section into work order templates, stored by the section's name and then
 * by each template's status. Each WorkOrderTemplate child becomes a WOTemplate. Its child nodes
 * become fields, along with an "active" field, and a Requestor field also keeps its fallback
 * attribute. Parse failures are rethrown as ConfigurationErrorsException. GetTemplate returns the
 * WOTemplate for an event and status, or null if either is unknown.
 */
using System;
using System.Collections.Specialized;
using System.Xml;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// Summary description for TrackItListenerConfig.
    /// </summary>
    public class TrackItListenerConfig
    {
        #region Constants
        private static string sm_WOTemplatesXPath = "WorkOrderTemplate";
        #endregion

        #region Members
        private ListDictionary m_UserAccountEvents;
        #endregion

        #region Constructors
        public TrackItListenerConfig(XmlNode section)
        {
            if (m_UserAccountEvents == null)
            {
                m_UserAccountEvents = new ListDictionary();
            }
           
            try
            {
                //Adding  Work Order tmplates.
                foreach (XmlNode templateNode in section.SelectNodes(sm_WOTemplatesXPath))
                {
                    // Every template needs status and active attributes. If one is missing, the
                    // NullReferenceException is wrapped below.
                    string templateStatus = templateNode.Attributes["status"].Value;
                    
                    // The active value is kept as the raw attribute text in a field, not turned
                    // into a bool.
                    WOTemplate woTemplate = new WOTemplate();

                    //Add the actual Active attribute.
                    woTemplate.AddField("active", new WOTemplateField(templateNode.Attributes["active"].Value, ""));
                   
                    // Every child node becomes a field under its Name, including text and comment
                    // nodes. Two children with the same name make ListDictionary.Add throw
                    // ArgumentException.
                    foreach (XmlNode subTemplateNode in templateNode.ChildNodes)
                    { 
                        //The requestor field carries a fallback value
                        if (string.Compare(subTemplateNode.Name, "Requestor", true) == 0)
                        {
                            // Requestor is matched ignoring case, but its field is stored under
                            // the element's own spelling. It must carry a fallback attribute.
                            woTemplate.AddField(subTemplateNode.Name, new WOTemplateField(subTemplateNode.InnerText, subTemplateNode.Attributes["fallback"].Value));
                        }
                        else
                        {
                            woTemplate.AddField(subTemplateNode.Name, new WOTemplateField(subTemplateNode.InnerText, ""));
                        }


                    }
                    
             // The event key is the section name itself, so one section holds one event. Two
             // templates with the same status throw ArgumentException.
             AddTemplate(section.Name, templateStatus, woTemplate);            
                }
                
            }
            //configuration is not valid.
            catch (Exception exp)
            {
                throw new System.Configuration.ConfigurationErrorsException(exp.Message, exp, section);
            }

        }
        #endregion

        #region Static Methods
        public static bool Validate(XmlNode section)
        {
            return true;
        }
        #endregion

        #region Public Methods
        public void AddTemplate(string userAccountEvent, string eventStatus, WOTemplate template)
        {
            if (!m_UserAccountEvents.Contains(userAccountEvent))
            {
                ListDictionary eventStatuses = new ListDictionary();

                eventStatuses.Add(eventStatus, template);

                m_UserAccountEvents.Add(userAccountEvent, eventStatuses);

            }
            else
            {
                ListDictionary eventStatuses = (ListDictionary)m_UserAccountEvents[userAccountEvent];

                eventStatuses.Add(eventStatus, template);
            }

        }

        public WOTemplate GetTemplate(string userAccountEvent, string eventStatus)
        {
            // An unknown event makes the ListDictionary indexer return null, so the method returns
            // null.
            ListDictionary eventStatuses = (ListDictionary)m_UserAccountEvents[userAccountEvent];

            return eventStatuses == null ? null : (WOTemplate)eventStatuses[eventStatus];
        }
        #endregion
    }
}
