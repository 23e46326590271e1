/*
 * Parses an XML configuration section for an e-mail listener into connection settings and a
 * two-level lookup of e-mail templates. A section named "SMTP" reads the server user name and
 * password and fills the SMTP dictionary. Any other section name reads the mailbox and password
 * and fills the MAPI dictionary. Each EMailTemplate element found one level below a child of the
 * section is stored first by that child's element name (the user account event) and then by its
 * status attribute. GetTemplate walks the same two levels. EMailListenerConfigHandler builds this
 * object from the section the configuration system passes in.
 */
using System;
using System.Collections.Specialized;
using System.Xml;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// Summary description for EMailListenerConfig.
    /// </summary>
    public class EMailListenerConfig
    {
        #region Members
        /// <summary>
        /// Maps an event name to a ListDictionary of status to EMailTemplateData. Only the
        /// dictionary that matches the section name is created; the other stays null.
        /// </summary>
        private ListDictionary m_MAPIUserAccountEvents;
        private ListDictionary m_SMTPUserAccountEvents;
        private string m_Server;
        private string m_UserName;
        private string m_UserPassword;
        private string m_MailBox;
        private string m_Password;
        private string m_FromName;
        private string m_FromAddress;
        private bool m_Active;
        #endregion

        #region Constructors
        public EMailListenerConfig(XmlNode section)
        {
            //Adding Server Settings.
            XmlNode generalSettingsNode = section.SelectSingleNode("GeneralSettings");
            // These reads run before the try block, so a missing GeneralSettings node or attribute
            // throws NullReferenceException without being wrapped in ConfigurationErrorsException.
            m_Server = generalSettingsNode.Attributes["server"].Value;
            // The comparison ignores case, so "Yes" gives true and any other text, such as "true",
            // gives false.
            m_Active = string.Compare(section.Attributes["active"].Value, "yes", true) == 0 ? true : false;
            if (section.Name == "SMTP")
            {
                m_UserName = generalSettingsNode.Attributes["serverUserName"].Value;
                m_UserPassword = generalSettingsNode.Attributes["serverUserPassword"].Value;
                if (m_SMTPUserAccountEvents == null)
                {
                    m_SMTPUserAccountEvents = new ListDictionary();
                }
            }
            else
            {
                m_MailBox = generalSettingsNode.Attributes["mailbox"].Value;
                m_Password = generalSettingsNode.Attributes["password"].Value;
                if (m_MAPIUserAccountEvents == null)
                {
                    m_MAPIUserAccountEvents = new ListDictionary();
                }
            }
            m_FromName = generalSettingsNode.Attributes["fromName"].Value;
            m_FromAddress = generalSettingsNode.Attributes["fromAddress"].Value;

            // Any failure while reading templates is rethrown as ConfigurationErrorsException with
            // the section node attached. This includes a missing attribute or a duplicate status
            // for one event.
            try
            {
                //Adding  EMail EMailTemplate tmplates.
                foreach (XmlNode templateNode in section.SelectNodes("*/EMailTemplate"))
                {
                    string templateStatus = templateNode.Attributes["status"].Value;

                    EMailTemplateData eMailTemplate = new EMailTemplateData();
                    //Add the actual Active attribute.
                    eMailTemplate.Active = string.Compare(templateNode.Attributes["active"].Value, "yes", true) == 0 ? true : false;

                    foreach (XmlNode subTemplateNode in templateNode.ChildNodes)
                    {
                        //Changing "recipients" to "Recipient"
                        if (string.Compare(subTemplateNode.Name, "Recipients", true) == 0)
                        {
                            // Only the first child of Recipients is read, through its address
                            // attribute. If Recipients has no children, ChildNodes[0] is null and
                            // the NullReferenceException is wrapped below.
                            eMailTemplate.Recipient = subTemplateNode.ChildNodes[0].Attributes["address"].Value;
                        }
                        else if (string.Compare(subTemplateNode.Name, "Subject", true) == 0)
                        {
                            // Child names are matched ignoring case. Subject and Message text is
                            // trimmed, and children with other names are ignored.
                            eMailTemplate.Subject = subTemplateNode.InnerText.Trim();
                        }
                        else if (string.Compare(subTemplateNode.Name, "Message", true) == 0)
                        {
                            eMailTemplate.Message = subTemplateNode.InnerText.Trim();
                        }
                    }
                    // The parent element name becomes the event key. For example, an EMailTemplate
                    // under <Unlock> with status="Failed" is stored at ["Unlock"]["Failed"].
                    AddTemplate(section.Name, templateNode.ParentNode.Name, templateStatus, eMailTemplate);
                }

            }
            //configuration is not valid.
            catch (Exception exp)
            {
                throw new System.Configuration.ConfigurationErrorsException(exp.Message, exp, section);
            }
        }
        #endregion

        //Properties
        public bool Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }

        public string Server
        {
            get { return m_Server; }
            set { m_Server = value; }
        }
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }
        public string UserPassword
        {
            get { return m_UserPassword; }
            set { m_UserPassword = value; }
        }
        public string Mailbox
        {
            get { return m_MailBox; }
            set { m_MailBox = value; }
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value; }
        }
        public string FromName
        {
            get { return m_FromName; }
            set { m_FromName = value; }
        }
        public string FromAddress
        {
            get { return m_FromAddress; }
            set { m_FromAddress = value; }
        }

        #region Static Methods
        /// <summary>
        /// Returns true for every section; invalid content is reported only by the constructor's
        /// exceptions.
        /// </summary>
        public static bool Validate(XmlNode section)
        {
            return true;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Picks the dictionary by an exact, case-sensitive match on "SMTP"; any other value picks
        /// MAPI. If that dictionary was never created for this section, the next line throws
        /// NullReferenceException. Adding the same status twice for one event throws
        /// ArgumentException from ListDictionary.Add.
        /// </summary>
        public void AddTemplate(string EMailSystem, string userAccountEvent, string eventStatus, EMailTemplateData template)
        {
            ListDictionary selectedDictionary;
            if (EMailSystem == "SMTP")
            {
                selectedDictionary = m_SMTPUserAccountEvents;
            }else
            {
                selectedDictionary = m_MAPIUserAccountEvents;
            }
            if (!selectedDictionary.Contains(userAccountEvent))
            {
                ListDictionary eventStatuses = new ListDictionary();

                eventStatuses.Add(eventStatus, template);

                selectedDictionary.Add(userAccountEvent, eventStatuses);

            }
            else
            {
                ListDictionary eventStatuses = (ListDictionary)selectedDictionary[userAccountEvent];

                eventStatuses.Add(eventStatus, template);
            }

        }

        public EMailTemplateData GetTemplate(string EMailSystem, string userAccountEvent, string eventStatus)
        {
            ListDictionary selectedDictionary;
            if (EMailSystem == "SMTP")
            {
                selectedDictionary = m_SMTPUserAccountEvents;
            }
            else
            {
                selectedDictionary = m_MAPIUserAccountEvents;
            }
            // Returns null when the chosen system's dictionary was never created, when the event
            // is unknown, or when the status is unknown. ListDictionary returns null for a missing
            // key.
            ListDictionary eventStatuses = selectedDictionary == null ? null : (ListDictionary)selectedDictionary[userAccountEvent];

            return eventStatuses == null ? null : (EMailTemplateData)eventStatuses[eventStatus];
        }
        #endregion
    }

}
