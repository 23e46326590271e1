/*
 * Holds the challenge policy settings and tracks changes to them for saving. Init loads values
 * without touching the persistence status, each setter that changes a value moves the status from
 * Clean to Dirty, and the question-option setters also raise QuestionOptionsUpdated. Saving a
 * Dirty policy reaches the overridden Update, which passes the object to its manager.
 */
using System;

namespace Quariza.UAMS.BusinessLogic
{
	public class ChallengePolicy : BasePersistable, IChallengePolicy
	{
		public ChallengePolicy(IChallengePolicyManager manager) : base()
		{
			m_Manager = manager;
			// Nothing in this class resets the flag, so it reports whether a question option has
			// changed since construction.
			m_QuestionOptionsUpdated = false;
		}

        #region IChallengePolicy View Members

        #region IChallengePolicyView Implementations

        public bool UserChoosesQuestions
        {
            get
            {
                return m_UserChoosesQuestions;
            }
            set
            {
                // Assigning the current value does nothing, so neither the status nor
                // QuestionOptionsUpdated changes.
                if (value != m_UserChoosesQuestions)
                {
                    m_UserChoosesQuestions = value;
                    m_QuestionOptionsUpdated = true;
                    // The status field is written directly instead of through
                    // _SetPersistanceStatus, with the same rule: only Clean becomes Dirty, so a
                    // New policy stays New.
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public int NumberOfQuestions
        {
            get
            {
                return m_NumberOfQuestions;
            }
            set
            {
                // Example: Clean with 3 questions, setting 5 makes the status Dirty and
                // QuestionOptionsUpdated true; setting 5 again changes nothing.
                if (value != m_NumberOfQuestions)
                {
                    m_NumberOfQuestions = value;
                    m_QuestionOptionsUpdated = true;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public bool LimitNumberOfChallenges
        {
            get
            {
                return m_LimitNumberOfChallenges;
            }
            set
            {
                // The challenge limit, interval and lockout setters mark the policy Dirty but
                // leave QuestionOptionsUpdated alone.
                if (value != m_LimitNumberOfChallenges)
                {
                    m_LimitNumberOfChallenges = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public int MaxNumberOfChallenges
        {
            get
            {
                return m_MaxNumberOfChallenges;
            }
            set
            {
                if (value != m_MaxNumberOfChallenges)
                {
                    m_MaxNumberOfChallenges = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                }
            }
        }

        public int ChallengeTimeInterval
        {
            get
            {
                return m_ChallengeTimeInterval;
            }
            set
            {
                if (value != m_ChallengeTimeInterval)
                {
                    m_ChallengeTimeInterval = value;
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
        /// Set only by Init; changing question options does not update this date.
        /// </summary>
        public DateTime QuestionOptionsLastUpdateDate
        {
            get
            {
                return m_QuestionOptionsLastUpdateDate;
            }
        }

        public bool QuestionOptionsUpdated
        {
            get
            {
                return m_QuestionOptionsUpdated;
            }
        }

        #endregion

        #region Initializers

        /// <summary>
        /// The constructor leaves the status Invalid, so the caller must set it to Clean after Init
        /// for later setter changes to mark the policy Dirty.
        /// </summary>
        public void Init(bool userChoosesQuestions,
                        int numberOfQuestions,
                        bool limitNumberOfChallenges,
                        int maxNumberOfChallenges,
                        int challengeTimeInterval,
                        int lockOutPeriod,
                        DateTime questionOptionsLastUpdateDate)
        {
            m_UserChoosesQuestions = userChoosesQuestions;
            m_NumberOfQuestions = numberOfQuestions;
            m_LimitNumberOfChallenges = limitNumberOfChallenges;
            m_MaxNumberOfChallenges = maxNumberOfChallenges;
            m_ChallengeTimeInterval = challengeTimeInterval;
            m_LockOutPeriod = lockOutPeriod;
            m_QuestionOptionsLastUpdateDate = questionOptionsLastUpdateDate;
        }

        #endregion

        #endregion

        #region BasePersistable Implementation

        /// <summary>
        /// Save calls this only when Dirty; Insert and Delete are not overridden, so saving a New
        /// policy or removing one does nothing here.
        /// </summary>
        public override void Update()
        {
            m_Manager.Update(this);
        }

        #endregion

        #region Private Members

		private bool	m_UserChoosesQuestions;
		private int		m_NumberOfQuestions;
		private bool	m_LimitNumberOfChallenges;
		private int		m_MaxNumberOfChallenges;
		private int		m_ChallengeTimeInterval;
		private int		m_LockOutPeriod;
        /// <summary>
        /// Given at construction and used only by Update.
        /// </summary>
        private IChallengePolicyManager m_Manager;
		private bool		m_QuestionOptionsUpdated;
		private DateTime	m_QuestionOptionsLastUpdateDate;
        #endregion
	}
}
