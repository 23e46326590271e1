/*
 * Converts between question-answer records and entities. Loading reads the first table of a
 * DataSet returned by the question-answer data manager and builds a QuestionAnswers collection for
 * one user account; Find builds a single entity. Insert and Update go the other way: they turn a
 * collection into one parameter set per item, encrypt the answer text, and pass the whole batch to
 * the data manager in one call. The class also acts as the factory that creates New
 * question-answer entities wired back to itself.
 */
using System.Data;
using Quariza.UAMS.DataAccess;

namespace Quariza.UAMS.BusinessLogic
{    
    public class QuestionAnswerManager : IQuestionAnswerManager, IBusinessEntityFactory
    {
        private IQuestionAnswerDataManager m_DataManager;
        private Utils.IConfiguration m_Configuration;

        /// <summary>
        /// The factory chooses the data manager by type, and the cast requires it to return an
        /// IQuestionAnswerDataManager.
        /// </summary>
        public QuestionAnswerManager(Utils.IConfiguration configuration)
        {
            DataManagerFactory factory = new DataManagerFactory(configuration);
            m_DataManager = (IQuestionAnswerDataManager)factory.CreateDataManager(DataManagerType.QuestionAnswerDataManager);
            m_Configuration = configuration;
        }

        /// <summary>
        /// Returns null rather than an empty collection when the account has no rows. Columns are
        /// read by position: 0 to 3 are the question's id, text, order and active flag, 4 is the
        /// record id, 5 is the answer text and 6 is the display order.
        /// </summary>
        public IQuestionAnswers GetQuestionsForUserAccount(int userAccountId)
        {
            IQuestionAnswers questionAnswers = null;

            DataSet dataSet = m_DataManager.GetAllQuestionAnswersForUserAccount(userAccountId);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                questionAnswers = new QuestionAnswers();
                questionAnswers.Init(userAccountId);
                // Add moves a Clean collection to Dirty, so a collection built from one or more
                // rows ends up Dirty once the loop has added them.
                questionAnswers._SetPersistanceStatus(PersistanceStatus.Clean);

                foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                {
                    IQuestion question = new Question();
                    question.Init((int)dataRow[0], (string)dataRow[1], (int)dataRow[2], (bool)dataRow[3]);
                    question._SetPersistanceStatus(PersistanceStatus.Clean);

                    IAnswer answer = new Answer();
                    answer.Init((string)dataRow[5]);

                    IQuestionAnswer questionAnswer = new QuestionAnswer(m_Configuration, this);
                    questionAnswer.Init((int)dataRow[4], userAccountId, (int)dataRow[6], question, answer);
                    // Each item is set Clean before Add attaches the parent, so its status
                    // override does not yet reach the collection.
                    questionAnswer._SetPersistanceStatus(PersistanceStatus.Clean);
                    questionAnswers.Add(questionAnswer);
                }
            }
            return questionAnswers;
        }

        /// <summary>
        /// Loads the collection exactly as GetQuestionsForUserAccount does, with the same column
        /// positions and the same statuses.
        /// </summary>
        public IQuestionAnswers GetAnswersForUserAccount(int userAccountId)
        {
            IQuestionAnswers questionAnswers = null;

            DataSet dataSet = m_DataManager.GetAllQuestionAnswersForUserAccount(userAccountId);
            if (dataSet.Tables[0].Rows.Count > 0)
            {  
                questionAnswers = new QuestionAnswers();
                questionAnswers.Init(userAccountId);
                questionAnswers._SetPersistanceStatus(PersistanceStatus.Clean);

                foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                {
                    IQuestion question = new Question();
                    question.Init((int)dataRow[0], (string)dataRow[1], (int)dataRow[2], (bool)dataRow[3]);
                    question._SetPersistanceStatus(PersistanceStatus.Clean);

                    IAnswer answer = new Answer();

                    answer.Init((string)dataRow[5]);

                    IQuestionAnswer questionAnswer = new QuestionAnswer(m_Configuration, this);
                    questionAnswer.Init((int)dataRow[4], userAccountId, (int)dataRow[6], question, answer);
                    questionAnswer._SetPersistanceStatus(PersistanceStatus.Clean);
                    questionAnswers.Add(questionAnswer);
                }
            }
            return questionAnswers;
        }

        public void DeleteAnswersForUserAccount(int userAccountId)
        {
            m_DataManager.DeleteAnswersForUserAccount(userAccountId);
        }

        /// <summary>
        /// Does nothing for an empty collection. Otherwise each item becomes one parameter set, and
        /// every item's answer must be an Answer instance; its text goes through
        /// AnswerSecurity.Encrypt before it is stored.
        /// </summary>
        public void Insert(IQuestionAnswers questionAnswers)
        {
            if (questionAnswers.Count > 0)
            {
                IDataManagerParametersCollection parms = new DataManagerParametersCollection();

                foreach (IQuestionAnswer questionAnswer in questionAnswers)
                {
                    Answer answer = (Answer)(questionAnswer.Answer);
                    IDataManagerParameters parm = new DataManagerParameters();

                    parm.Add("Id", new DataManagerParameter(DataManagerParameterType.integer, questionAnswer.Id));
                    parm.Add("UserAccountId", new DataManagerParameter(DataManagerParameterType.integer, questionAnswer.UserAccountId));
                    parm.Add("ChallengeQuestionId", new DataManagerParameter(DataManagerParameterType.integer, questionAnswer.QuestionId));
                    parm.Add("Text", new DataManagerParameter(DataManagerParameterType.String, new AnswerSecurity().Encrypt(answer._GetText())));
                    parm.Add("DisplayOrder", new DataManagerParameter(DataManagerParameterType.integer, questionAnswer.Order));
                    parms.Add(parm);
                }

                m_DataManager.Insert(parms);
            }
        }

        public void Update(IQuestionAnswers questionAnswers)
        {
            if (questionAnswers.Count > 0)
            {
                IDataManagerParametersCollection parms = new DataManagerParametersCollection();

                // Only items marked Dirty are sent, so New and Clean items are skipped. The data
                // manager is still called, with an empty batch, when no item is Dirty.
                foreach (IQuestionAnswer questionAnswer in questionAnswers)
                {
                    //check this so we can optimize SQL a little bit.
                    if (questionAnswer.PersistanceStatus == PersistanceStatus.Dirty)
                    {
                        Answer answer = (Answer)(questionAnswer.Answer);
                        IDataManagerParameters parm = new DataManagerParameters();

                        parm.Add("Id", new DataManagerParameter(DataManagerParameterType.integer, questionAnswer.Id));
                        parm.Add("UserAccountId", new DataManagerParameter(DataManagerParameterType.integer, questionAnswer.UserAccountId));
                        parm.Add("ChallengeQuestionId", new DataManagerParameter(DataManagerParameterType.integer, questionAnswer.QuestionId));
                        parm.Add("Text", new DataManagerParameter(DataManagerParameterType.String, new AnswerSecurity().Encrypt(answer._GetText())));
                        parm.Add("DisplayOrder", new DataManagerParameter(DataManagerParameterType.integer, questionAnswer.Order));
                        parms.Add(parm);
                    }
                }
                m_DataManager.Update(parms);
            }
        }

        public void Delete(IQuestionAnswers questionAnswers)
        {
        }

        /// <summary>
        /// Uses a column layout that differs from the account loaders: 4 is the record id, 5 the
        /// user account id, 6 the answer text and 7 the display order. Returns null when no row is
        /// found.
        /// </summary>
        public IQuestionAnswer Find(int questionAnswerId)
        {
            DataSet dataSet = m_DataManager.Find(questionAnswerId);
            IQuestionAnswer questionAnswer = null;

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                IQuestion question = new Question();
                IAnswer answer = new Answer();
                // Built without a manager, so the returned item cannot itself run CheckAnswer, and
                // its status is not set here.
                questionAnswer = new QuestionAnswer(m_Configuration);

                DataRow dataRow = dataSet.Tables[0].Rows[0];
                question.Init((int)dataRow[0], (string)dataRow[1], (int)dataRow[2], (bool)dataRow[3]);
                answer.Init((string)dataRow[6]);

                questionAnswer.Init((int)dataRow[4], (int)dataRow[5], (int)dataRow[7], question, answer);
            }
            return questionAnswer;
        }

        public IBusinessEntity Create()
        {
            // This manager is passed as both factory and manager, and the New status makes a later
            // save insert the entity.
            QuestionAnswer questionAnswer = new QuestionAnswer(m_Configuration, this, this);
            questionAnswer._SetPersistanceStatus(PersistanceStatus.New);
            return questionAnswer;
        }
        #region IQuestionAnswerManager Members

        public int GetNextId()
        {
            return m_DataManager.GetNextId();
        }

        #endregion
    }
}
