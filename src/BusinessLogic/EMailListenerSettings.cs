/*
 * Holds one e-mail listener's settings as an entity that tracks whether it needs saving. Each
 * setter stores a value only when it differs from the current one. It then changes the status from
 * Clean to Dirty, while a New object stays New. Init fills the fields without touching the status,
 * so a loader calls Init and then _SetPersistanceStatus(Clean), as
 * EMailListenerSettingsManager.GetEMailListener does. Save acts on the status: New goes to Insert,
 * and Dirty goes to Update, which passes this object to the manager given at construction.
 */
using System;
using Quariza.UAMS.DataAccess;
using Quariza.UAMS;
using Quariza.Utils;

namespace Quariza.UAMS.BusinessLogic
{
    /// <summary>
    /// EMailListenerSettings contains information about the e-mail listener settings
    /// </summary>			
    public class EMailListenerSettings : IEMailListenerSettings, IPersistable
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="manager">The manager that persists the settings.</param>		
        public EMailListenerSettings(IEMailListenerSettingsManager manager)
        {   
            // Update depends on this manager, so a null manager makes Update throw.
            m_Manager = manager;
        }
        #endregion

        #region Public API method implementation
        public string EMailSystem
        {
            get
            {
                return m_EMailSystem;
            }
            set
            {
                // The string != operator compares by value. Assigning an equal string, for example
                // "mail" when Server is already "mail", leaves the status as it was.
                if (value != m_EMailSystem)
                {
                    m_EMailSystem = value;

                    // Only Clean moves to Dirty. A New object stays New so that Save still takes
                    // the insert path.
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public string Server
        {
            get
            {
                return m_Server;
            }
            set
            {
                if (value != m_Server)
                {
                    m_Server = value;

                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public string ServerUserName
        {
            get
            {
                return m_ServerUserName;
            }
            set
            {
                if (value != m_ServerUserName)
                {
                    m_ServerUserName = value;

                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public string ServerUserPassword
        {
            get
            {
                return m_ServerUserPassword;
            }
            set
            {
                if (value != m_ServerUserPassword)
                {
                    m_ServerUserPassword = value;

                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public string Mailbox
        {
            get
            {
                return m_Mailbox;
            }
            set
            {
                if (value != m_Mailbox)
                {
                    m_Mailbox = value;

                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                if (value != m_Password)
                {
                    m_Password = value;

                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public string FromName
        {
            get
            {
                return m_FromName;
            }
            set
            {
                if (value != m_FromName)
                {
                    m_FromName = value;

                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public string FromAddress
        {
            get
            {
                return m_FromAddress;
            }
            set
            {
                if (value != m_FromAddress)
                {
                    m_FromAddress = value;

                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public bool Active
        {
            get
            {
                return m_Active;
            }
            set
            {
                // Booleans follow the same rule: only a real change from true to false, or back,
                // can mark the object Dirty.
                if (value != m_Active)
                {
                    m_Active = value;

                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        ///<summary>
        /// stores any changes to the data.
        ///</summary>
        ///<exception cref="Quariza.Exceptions.Exception">
        /// requested action failed, full description is localized in the exception message.
        ///</exception>
        public void Update()
        {
            // Sends the current values to the manager whatever the status is. The status is not
            // changed here, so an object that was Dirty is still Dirty after Save returns.
            m_Manager.Update(this);
        }

        /// <summary>
        /// Gets the persistance status of the object.
        /// </summary>
        /// <value>The persistance status.</value>
        /// <returns>The persistance status of the object.</returns>
        public PersistanceStatus PersistanceStatus
        {
            get
            {
                return m_PersistanceStatus;
            }
        }

        /// <summary>
        /// Persists the object according to its state.
        /// </summary>
        public void Save()
        {
            // Clean, and any status other than New or Dirty, matches no case, so Save does
            // nothing.
            switch (m_PersistanceStatus)
            {
                case PersistanceStatus.New:
                    Insert();
                    break;

                case PersistanceStatus.Dirty:
                    Update();
                    break;
            }
        }

        /// <summary>
        /// Removes this object from the cache.
        /// </summary>
        public void Remove()
        {
        }

        /// <summary>
        /// Persist the new object.
        /// </summary>
        public void Insert()
        {

        }

        /// <summary>
        /// Deletes the object.
        /// </summary>
        public void Delete()
        {
        }

        /// <summary>
        /// Initializes an object with the specified values.
        /// The object is not persisted yet.
        /// </summary>
        public void Init(string Server,
                         string ServerUserName,
                         string ServerUserPassword,
                         string Mailbox,
                         string Password,
                         string FromName,
                         string FromAddress,
                         string EMailSystem,
                         bool Active)
        {
            // Fields are assigned directly and not through the setters, so Init never changes the
            // status. EMailSystem comes eighth here, after FromAddress, which matches the column
            // order that GetEMailListener reads.
            m_Server = Server;
            m_ServerUserName = ServerUserName;
            m_ServerUserPassword = ServerUserPassword;
            m_Mailbox = Mailbox;
            m_Password = Password;
            m_FromName = FromName;
            m_FromAddress = FromAddress;
            m_EMailSystem = EMailSystem;
            m_Active = Active;
        }

        /// <summary>
        /// Sets the object's persistence status.
        /// This function is not to be used by external clients.
        /// </summary>
        /// <param name="persistanceStatus">The new object status</param>
        public void _SetPersistanceStatus(PersistanceStatus persistanceStatus)
        {              
            //in order to sustain the object status of a new object we should not set it to dirty
            if (persistanceStatus == PersistanceStatus.Dirty)
            {
                // A request for Dirty is applied only when the object is Clean; a New object keeps
                // New. Any other requested status, such as Clean or New, is applied at once.
                if (m_PersistanceStatus == PersistanceStatus.Clean)
                {
                    m_PersistanceStatus = persistanceStatus;
                }
            }
            else
            {
                m_PersistanceStatus = persistanceStatus;
            }
        }

        #endregion

        #region private members
        /// <summary>
        /// The manager given to the constructor; Update sends this object to it.
        /// </summary>
        private IEMailListenerSettingsManager m_Manager;
        /// <summary>
        /// Protected, so derived types can change the status directly. It holds the enum's default
        /// value until a setter or _SetPersistanceStatus changes it.
        /// </summary>
        protected PersistanceStatus m_PersistanceStatus;
        private string m_Server;
        private string m_ServerUserName;
        private string m_ServerUserPassword;
        private string m_Mailbox;
        private string m_Password;
        private string m_FromName;
        private string m_FromAddress;
        private string m_EMailSystem;
        private bool m_Active;
        #endregion
    }
}
