/*
 * Holds the logging policy's level and log file path for LoggingPolicyManager to load and store.
 * Changing the level marks a Clean policy Dirty, and Update hands the policy to the manager to
 * write. The log file has no setter, so only Init sets it, and Init, which loading uses, leaves
 * the persistence status as it is.
 */
using System;

namespace Quariza.UAMS.BusinessLogic
{
	public class LoggingPolicy : BasePersistable, ILoggingPolicy
	{
		public LoggingPolicy(ILoggingPolicyManager manager) : base()
		{
			m_Manager = manager;
		}

        #region ILoggingPolicy Members

        public LoggingLevel LoggingLevelSetting
        {
            get
            {
                return m_LoggingLevel;
            }
            set
            {
                if (value != m_LoggingLevel)
                {
                    m_LoggingLevel = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public string LogFile
        {
            get
            {
                return m_LogFile;
            }
        }

        public void Init(LoggingLevel loggingLevel, string strLogFile)
        {
            m_LoggingLevel = loggingLevel;
            m_LogFile = strLogFile;
        }

        #endregion

        #region BasePersistable Implementation

        public override void Update()
        {
            m_Manager.Update(this);
        }

        #endregion

        #region Private Members

		private LoggingLevel	m_LoggingLevel;
		private string			m_LogFile;
        private ILoggingPolicyManager m_Manager;
        #endregion
	}
}
