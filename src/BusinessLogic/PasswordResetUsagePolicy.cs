/*
 * Holds the password reset usage policy's three integers (maximum number of resets, usage time
 * interval and lock-out period) as PasswordResetUsagePolicyManager loads them and writes them
 * back. A setter that changes its value marks a Clean policy Dirty, while a New or already Dirty
 * policy keeps its status. Init sets all three directly and marks nothing. Update passes the whole
 * policy to the manager, which stores the interval under the name TimeInterval.
 */
using System;

namespace Quariza.UAMS.BusinessLogic
{
	public class PasswordResetUsagePolicy : BasePersistable, IPasswordResetUsagePolicy
	{
		public PasswordResetUsagePolicy(IPasswordResetUsagePolicyManager manager) : base()
		{
			m_Manager = manager;
		}

        #region IPasswordResetUsagePolicy Members

        public int MaxNumberOfResets
        {
            get
            {
                return m_MaxNumberOfResets;
            }
            set
            {
                // Compared by value: setting 3 over 3 leaves a Clean policy Clean, and only a
                // change such as 3 to 4 marks it Dirty.
                if (value != m_MaxNumberOfResets)
                {
                    m_MaxNumberOfResets = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public int UsageTimeInterval
        {
            get
            {
                return m_UsageTimeInterval;
            }
            set
            {
                if (value != m_UsageTimeInterval)
                {
                    m_UsageTimeInterval = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public int LockOutPeriod
        {
            get
            {
                return m_LockOutPeriod;
            }
            set
            {
                if (value != m_LockOutPeriod)
                {
                    m_LockOutPeriod = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        /// <summary>
        /// The argument order matches the columns the manager reads by position: 0, 1 and 2 of the
        /// policy row.
        /// </summary>
        public void Init(int nMaxNumberOfResets, int nUsageTimeInterval, int nLockOutPeriod)
        {
            m_MaxNumberOfResets = nMaxNumberOfResets;
            m_UsageTimeInterval = nUsageTimeInterval;
            m_LockOutPeriod = nLockOutPeriod;
        }

        #endregion

        #region BasePersistable Implementation

        /// <summary>
        /// Sends all three values whatever the status; the manager writes them as one update.
        /// </summary>
        public override void Update()
        {
            m_Manager.Update(this);
        }

        #endregion

        #region Private Members

		private int		m_MaxNumberOfResets;
		private int		m_UsageTimeInterval;
		private int		m_LockOutPeriod;
        private IPasswordResetUsagePolicyManager m_Manager;
        #endregion
	}
}
