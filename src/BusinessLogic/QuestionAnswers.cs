/*
 * Keeps a user account's question-answers together with one persistence status for the whole set.
 * Add refuses a second item with the same QuestionId and attaches itself as the item's parent, so
 * later edits to any item mark the collection Dirty. Save checks again for duplicate question ids,
 * then sends the set to the manager as a batch insert when it is New or as an update when it is
 * Dirty, and finally marks it Clean.
 */
using System.Collections;

namespace Quariza.UAMS.BusinessLogic
{
    public class QuestionAnswers : CollectionBase, IQuestionAnswers, IPersistable
    {
        /// <summary>
        /// Only the configuration constructor creates a manager. An instance built with the
        /// parameterless constructor, as QuestionAnswerManager builds it, has none, so Save,
        /// Insert, Update and Delete need the other constructor.
        /// </summary>
        private IQuestionAnswerManager m_Manager;
        private Utils.IConfiguration m_Configuration;
        private int m_UserAccountId;
        protected PersistanceStatus m_PersistanceStatus;

        public QuestionAnswers()
        {
        }

        public QuestionAnswers(Utils.IConfiguration configuration)
        {
            m_Manager = new QuestionAnswerManager(configuration);
            m_Configuration = configuration;
        }

        public void Init(int userAccountId)
        {
            m_UserAccountId = userAccountId;
        }

        /// <summary>
        /// Appends an item without the duplicate check and without changing the collection's
        /// status, and still sets its account id and parent.
        /// </summary>
        public int InitAdd(IQuestionAnswer questionAnswer)
        {
            questionAnswer.UserAccountId = m_UserAccountId;
            questionAnswer._SetParent(this);
            return List.Add(questionAnswer);
        }

        public IQuestionAnswer this[int index]
        {
            get
            {
                return (IQuestionAnswer)List[index];
            }
        }

        public void Remove(int index)
        {
        }

        /// <summary>
        /// Scans the list for the same QuestionId and throws DuplicateQuestion on a match.
        /// Otherwise it sets the account id and the parent, marks a Clean collection Dirty and
        /// returns the new index.
        /// </summary>
        public int Add(IQuestionAnswer questionAnswer)
        {
            bool duplicate = false;
            int elementIndex = -1;

            foreach (object obj in List)
            {
                if (((IQuestionAnswer)obj).QuestionId == questionAnswer.QuestionId)
                {
                    duplicate = true;
                    break;
                }
            }
            if (duplicate == false)
            {
                // The account id is set before the parent is attached, so this change dirties the
                // item but not the collection through it.
                questionAnswer.UserAccountId = m_UserAccountId;
                questionAnswer._SetParent(this);
                if (m_PersistanceStatus == PersistanceStatus.Clean)
                {
                    m_PersistanceStatus = PersistanceStatus.Dirty;
                }
                elementIndex = List.Add(questionAnswer);
            }
            else
            {
                BusinessLogicLayerException e = new
                    BusinessLogicLayerException(BLLErrorCode.DuplicateQuestion);
                throw (e);
            }
            return elementIndex;
        }

        public int UserAccountId
        {
            get
            {
                return m_UserAccountId;
            }
        }

        /// <summary>
        /// A Clean collection does nothing. The duplicate check is repeated because an item's
        /// QuestionId can change after Add: with ids 3 and 5, changing the second to 3 makes Save
        /// throw. After any save the status becomes Clean.
        /// </summary>
        public void Save()
        {
            if (m_PersistanceStatus != PersistanceStatus.Clean)
            {
                if (CheckForDuplicates() == true)
                {
                    BusinessLogicLayerException e = new
                        BusinessLogicLayerException(BLLErrorCode.DuplicateQuestion);
                    throw (e);
                }

                if (m_PersistanceStatus == PersistanceStatus.New)
                {
                    Insert();
                }
                else if (m_PersistanceStatus == PersistanceStatus.Dirty)
                {
                    Update();
                }
                m_PersistanceStatus = PersistanceStatus.Clean;
            }
        }

        /// <summary>
        /// Compares every pair of positions, skipping each item against itself, and stops at the
        /// first shared QuestionId.
        /// </summary>
        private bool CheckForDuplicates()
        {
            bool retValue = false;
            bool isDup = false;
            for (int index = 0; index < List.Count; index++)
            {
                int baseId = ((IQuestionAnswer)List[index]).QuestionId;
                for (int innerIndex = 0; innerIndex < List.Count; innerIndex++)
                {
                    if (((IQuestionAnswer)List[innerIndex]).QuestionId == baseId && index != innerIndex)
                    {
                        isDup = true;
                        break;
                    }
                }
                if (isDup == true)
                    break;
            }
            if (isDup == true)
            {
                retValue = true;
            }
            return retValue;
        }

        /// <summary>
        /// Deletes all stored answers for the account through the manager; the items in this list
        /// stay where they are.
        /// </summary>
        public void Remove()
        {
            Delete();
        }

        public void Insert()
        {
            m_Manager.Insert(this);
        }

        public void Update()
        {
            m_Manager.Update(this);
        }

        public void Delete()
        {
            m_Manager.DeleteAnswersForUserAccount(m_UserAccountId);
        }

        /// <summary>
        /// Dirty is only taken from Clean, so a New set stays New and is still inserted. Every
        /// other status overwrites the current one.
        /// </summary>
        public void _SetPersistanceStatus(PersistanceStatus persistanceStatus)
        {
            if (persistanceStatus == PersistanceStatus.Dirty)
            {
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
        public PersistanceStatus PersistanceStatus
        {
            get
            {
                return m_PersistanceStatus;
            }
        }
    }
}
