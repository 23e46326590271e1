/*
 * Links a user account to one question, the user's answer to it and a display order. Each setter
 * marks the item Dirty when its value changes and also marks the parent collection Dirty, so the
 * collection knows it must be saved. The parent is attached by the collection through _SetParent.
 * CheckAnswer reloads the stored record through the manager and compares the given answer text
 * with the stored text.
 */
namespace Quariza.UAMS.BusinessLogic
{
	public class QuestionAnswer : BasePersistableBusinessEntity, IQuestionAnswer, IBusinessEntity, IPersistable
	{
		private int						m_UserAccountId;
		private int						m_Order;
		private IQuestion				m_Question;
		private IAnswer					m_Answer;
        /// <summary>
        /// Used only by CheckAnswer, to reload the stored record; it is null when the item was
        /// built with the configuration-only constructor.
        /// </summary>
        private IQuestionAnswerManager  m_Manager;
        /// <summary>
        /// The id is kept apart from m_Question so that the question can be changed by id alone,
        /// without loading the question.
        /// </summary>
        private int                     m_QuestionId;
        /// <summary>
        /// This is the collection that owns this item. It stays null until QuestionAnswers.Add or
        /// InitAdd attaches it, and until then changes do not reach any collection.
        /// </summary>
        private IQuestionAnswers        m_Parent;

        public QuestionAnswer(Utils.IConfiguration configuration)
            : base(configuration)
        {
            m_Manager = null;
            m_Parent = null;
        }

        public QuestionAnswer(Utils.IConfiguration configuration, IQuestionAnswerManager manager)
            : base(configuration)
        {
            m_Manager = manager;
            m_Parent = null;
        }

        public QuestionAnswer(Utils.IConfiguration configuration, IBusinessEntityFactory factory, IQuestionAnswerManager manager)
            : base(configuration, factory)
        {
            m_Manager = manager;
            m_Parent = null;
        }

        /// <summary>
        /// question and answer must be non-null, because question.Id is read and the answer is
        /// linked back to this item. The fields are written directly, so the status is not changed.
        /// </summary>
        public void Init(int id, int userAccountId, int order, IQuestion question, IAnswer answer)
        {
            m_Id = id;
            m_UserAccountId = userAccountId;
            m_Order = order;
            m_Question = question;
            m_QuestionId = question.Id;
            m_Answer = answer;
            m_Answer._SetParent(this);
        }

        public int Order
        {
	        get 
	        {
		       return m_Order;
	        }
	        set 
	        {
                if (value != m_Order)
                {
                    m_Order = value; 
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                    // Pushing Dirty to the collection makes its Save run Update instead of
                    // skipping the save.
                    if (m_Parent != null)
                    {
                        m_Parent._SetPersistanceStatus(PersistanceStatus.Dirty);
                    }
                }
	        }
        }

        public IQuestion Question
        {
            get 
	        {
		       return m_Question;
	        }
        }

        public int QuestionId
        {
	        get 
	        {
		        return m_QuestionId; 
	        }
	        set 
	        {
                if (value != m_QuestionId)
                {
                    m_QuestionId = value;
                    // The cached question no longer matches the new id, so it is dropped, and
                    // Question returns null from then on.
                    m_Question = null;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                    if (m_Parent != null)
                    {
                        m_Parent._SetPersistanceStatus(PersistanceStatus.Dirty);
                    }
                }
	        }
        }

        public IAnswer Answer
        {
            get 
	        {
		       return m_Answer;
	        }
	        set 
	        {
                bool isTheSame = false;

                // Answers are compared by text only. When the new text equals the current one, the
                // old answer object is kept and nothing is marked Dirty. A null value is only
                // accepted while m_Answer is still null.
                if (m_Answer != null && string.Compare(value.Text, m_Answer.Text) == 0)
                {
                    isTheSame = true;
                }
                if (isTheSame == false)
                {
                    m_Answer = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                    if (m_Parent != null)
                    {
                        m_Parent._SetPersistanceStatus(PersistanceStatus.Dirty);
                    }
                }
	        }
        }

        public int UserAccountId
        {
	        get 
	        {
		        return m_UserAccountId; 
	        }
	        set 
	        {
                if (value != m_UserAccountId)
                {
                    m_UserAccountId = value;
                    if (m_PersistanceStatus == PersistanceStatus.Clean)
                    {
                        m_PersistanceStatus = PersistanceStatus.Dirty;
                    }
                    if (m_Parent != null)
                    {
                        m_Parent._SetPersistanceStatus(PersistanceStatus.Dirty);
                    }
                }
	        }
        }

        public void _SetParent(IQuestionAnswers parent)
        {
            m_Parent = parent;
        }

        /// <summary>
        /// Finds the stored record with this item's id and compares the two texts while ignoring
        /// case, so "Blue" matches "blue". Both answers must be Answer instances, and a stored
        /// record must exist.
        /// </summary>
        public bool CheckAnswer()
        {
            bool retValue = false;
            IQuestionAnswer storedQuestionAnswer = m_Manager.Find(m_Id);

            string storedText = ((Answer)(storedQuestionAnswer.Answer))._GetText();
            string givenText = ((Answer)(m_Answer))._GetText();
            if (string.Compare(givenText, storedText, true) == 0)
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Any status passed here is also set on the collection. Because the collection guards only
        /// Dirty, passing Clean or New through an attached item overwrites the whole collection's
        /// status.
        /// </summary>
        public override void _SetPersistanceStatus(PersistanceStatus persistanceStatus)
        {
            base._SetPersistanceStatus(persistanceStatus);
            if (m_Parent != null)
            {
                m_Parent._SetPersistanceStatus(persistanceStatus);
            }
        }
    }
}
