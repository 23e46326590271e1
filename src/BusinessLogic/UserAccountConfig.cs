/*
 * Reads one of several configuration sections and chooses what to parse by the section's element
 * name, ignoring case. The names it handles are Listeners, AccountManager, Initialization,
 * ChallengePolicy and UsagePolicy. Only the fields for that section are filled; the rest keep
 * their default values, so a caller must read the properties that match the section it loaded.
 * UserAccountConfigHandler builds one object per section. WOTemplate and WOTemplateField hold the
 * work order fields that TrackItListenerConfig reads, and EMailTemplateData holds what
 * EMailListenerConfig reads.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Xml;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// Summary description for UserAccountConfig.
    /// </summary>
    public class UserAccountConfig
    {
        #region Constants

        private static string sm_ListenersXPath = "Listener";
        private static string sm_AccountManagerXPath = "Remoting";

        #endregion

        #region Members

        /// <summary>
        /// Created only for a Listeners section, so GetListeners returns null for any other
        /// section.
        /// </summary>
        private ArrayList m_Listeners;
        private string m_AccountManagerProtocol;
        private string m_AccountManagerPort;
        private string m_AccountManagerServer;

        private bool m_UserChoosesQuestions;
        private int m_NumberOfQuestions;
        private bool m_LimitNumberOfChallenges;
        private int m_MaxNumberOfChallenges;
        private int m_ChallengeTimeInterval;
        private int m_ChallengeLockOutPeriod;
        private DateTime m_LastQuestionOptionsUpdateDate;

        private int m_MaxNumberOfResets;
        private int m_PasswordResetUsageTimeInterval;
        private int m_PasswordResetUsageLockOutPeriod;

        #endregion

        #region static Methods

        public static bool Validate(XmlNode section)
        {
            return true;
        }

        #endregion

        #region Constructors

        public UserAccountConfig(XmlNode section)
        {
            // An Initialization section, or a section with an unknown name, leaves every field at
            // its default.
            if (string.Compare(section.Name, "Listeners", true) == 0) //We are looking at listeners
            {
                m_Listeners = new ArrayList();
                // Each Listener needs id, assembly and type attributes. There is no try block
                // here, so a missing attribute throws NullReferenceException directly.
                foreach (XmlNode listenerNode in section.SelectNodes(sm_ListenersXPath))
                {
                    string listenerName = listenerNode.Attributes["id"].Value;
                    string listenerAssembly = listenerNode.Attributes["assembly"].Value;
                    string listenerType = listenerNode.Attributes["type"].Value;
                    m_Listeners.Add(new ListenerConfig(listenerName, listenerAssembly, listenerType));
                }
            }
            else
            {
                if (string.Compare(section.Name, "AccountManager", true) == 0)
                {
                    // A section with no Remoting child makes remotingNode null, and the next line
                    // throws. The port is kept as text, not parsed.
                    XmlNode remotingNode = section.SelectSingleNode(sm_AccountManagerXPath);
                    m_AccountManagerProtocol = remotingNode.Attributes["protocol"].Value;
                    m_AccountManagerPort = remotingNode.Attributes["port"].Value;
                    m_AccountManagerServer = remotingNode.Attributes["server"].Value;
                }
                else
                {
                    if (string.Compare(section.Name, "Initialization", true) == 0)
                    {
                        
                    }
                    else
                    {
                        if (string.Compare(section.Name, "ChallengePolicy", true) == 0)
                        {
                            m_UserChoosesQuestions = false;
                            // Only "yes", in any case, gives true; any other value keeps false.
                            if (string.Compare(section.Attributes["userChoosesQuestions"].Value, "yes", true) == 0)
                            {
                                m_UserChoosesQuestions = true;
                            }

                            // int.Parse throws FormatException for text that is not a number and
                            // OverflowException for values outside the int range.
                            m_NumberOfQuestions = int.Parse(section.Attributes["numberOfQuestions"].Value);

                            m_LimitNumberOfChallenges = false;
                            if (string.Compare(section.Attributes["limitNumberOfChallenges"].Value, "yes", true) == 0)
                            {
                                m_LimitNumberOfChallenges = true;
                            }      

                            m_MaxNumberOfChallenges = int.Parse(section.Attributes["maxNumberOfChallenges"].Value);
                            m_ChallengeTimeInterval = int.Parse(section.Attributes["timeInterval"].Value);
                            m_ChallengeLockOutPeriod = int.Parse(section.Attributes["lockOutPeriod"].Value);
                            
                            // DateTime.Parse uses the current culture. ToLocalTime treats text
                            // with no zone as UTC and shifts it by the machine's offset. Text that
                            // has an offset is already parsed as local and stays unchanged.
                            DateTime localTime = DateTime.Parse(section.Attributes["lastQuestionOptionsUpdateDate"].Value);
                            m_LastQuestionOptionsUpdateDate = localTime.ToLocalTime();
                        }
                        else
                        {
                            if (string.Compare(section.Name, "UsagePolicy", true) == 0)
                            {
                                // Only the exact, case-sensitive text "Unlimited" maps to 0, so 0
                                // here means no limit. The text "unlimited" goes to int.Parse and
                                // throws FormatException.
                                if ("Unlimited" == section.Attributes["maxNumberOfResets"].Value)
                                {
                                    m_MaxNumberOfResets = 0;
                                }
                                else
                                {
                                    m_MaxNumberOfResets = int.Parse(section.Attributes["maxNumberOfResets"].Value);
                                }
                                // These attribute names match the ChallengePolicy ones but are
                                // stored in separate fields, so the two sections never overwrite
                                // each other.
                                m_PasswordResetUsageTimeInterval = int.Parse(section.Attributes["timeInterval"].Value);
                                m_PasswordResetUsageLockOutPeriod = int.Parse(section.Attributes["lockOutPeriod"].Value);
                            }
                        }
                    }
                }

                    
            }

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the internal list itself, not a copy, so changes made by a caller are seen by
        /// this object.
        /// </summary>
        public ArrayList GetListeners()
        {
            return m_Listeners;
        }

        public string AccountManagerProtocol
        {
            get { return m_AccountManagerProtocol; }
        }

        public string AccountManagerPort
        {
            get { return m_AccountManagerPort; }
        }
        
        public string AccountManagerServer
        {
            get { return m_AccountManagerServer; }
        }

        public bool UserChoosesQuestions
        {
            get { return m_UserChoosesQuestions; }
        }

        public int NumberOfQuestions
        {
            get { return m_NumberOfQuestions; }
        }

        public bool LimitNumberOfChallenges
        {
            get { return m_LimitNumberOfChallenges; }
        }

        public int MaxNumberOfChallenges
        {
            get { return m_MaxNumberOfChallenges; }
        }

        public int ChallengeTimeInterval
        {
            get { return m_ChallengeTimeInterval; }
        }

        public int ChallengeLockOutPeriod
        {
            get { return m_ChallengeLockOutPeriod; }
        }

        public DateTime LastQuestionOptionsUpdateDate
        {
            get { return m_LastQuestionOptionsUpdateDate; }
        }

        public int MaxNumberOfResets
        {
            get { return m_MaxNumberOfResets; }
        }

        public int PasswordResetUsageTimeInterval
        {
            get { return m_PasswordResetUsageTimeInterval; }
        }

        public int PasswordResetUsageLockOutPeriod
        {
            get { return m_PasswordResetUsageLockOutPeriod; }
        }

        #endregion
    }

    /// <summary>
    /// Maps field names to WOTemplateField objects. ListDictionary compares names case-sensitively,
    /// and adding a name twice throws ArgumentException.
    /// </summary>
    public class WOTemplate
    {
        private readonly ListDictionary m_Fields;

        public WOTemplate()
        {
            m_Fields = new ListDictionary();
        }

        public void AddField(string Name, WOTemplateField field)
        {
            m_Fields.Add(Name, field);
        }
        /// <summary>
        /// A name that is not present returns null because the ListDictionary indexer returns null.
        /// </summary>
        public WOTemplateField GetField(string Name)
        {
            return (WOTemplateField)m_Fields[Name];
        }


        /// <summary>
        /// returns the value of the WOTemplateField with given name
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <returns>Empty sting if the field does not exists in the template.
        /// Otherwise returns the wantef field's value</returns>
        public string GetFieldValue(string fieldName)
        {
            // Only Value is returned. A caller that needs the Requestor fallback must read
            // GetField(...).FallBack.
            WOTemplateField field = GetField(fieldName);
            if (field == null)
            {
                return string.Empty;
            }
            else
            {
                return field.Value;
            }
        }
    }

    /// <summary>
    /// A plain holder that EMailListenerConfig fills; Recipient holds only the first address under
    /// Recipients.
    /// </summary>
    public class EMailTemplateData
    {
        private string m_Recipient;
        private string m_Subject;
        private string m_Message;
        private bool m_Active;

        public string Recipient
        {
            get { return m_Recipient; }
            set { m_Recipient = value; }
        }

        public string Subject
        {
            get { return m_Subject; }
            set { m_Subject = value; }
        }

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public bool Active
        {
            get { return m_Active; }
            set { m_Active = value; }
        }
    }
    /// <summary>
    /// An immutable value and fallback pair. FallBack is empty text for every field except
    /// Requestor.
    /// </summary>
    public class WOTemplateField
    {
        private string m_FallBack;
        private string m_Value;

        public WOTemplateField(string fieldValue, string fallBack)
        {
            m_Value = fieldValue;
            m_FallBack = fallBack;
        }
        public string FallBack
        {
            get
            {
                return m_FallBack;
            }
        }

        public string Value
        {
            get
            {
                return m_Value;
            }
        }
    }

}
