/*
 * Loads question entities from the first table of DataSets returned by the question data manager,
 * reading columns 0 to 3 as id, text, order and active flag. It stores a question by turning it
 * into one parameter set for the data manager, and it creates New questions wired back to itself.
 * Questions loaded by Find carry this manager, which lets them save themselves; questions loaded
 * in bulk do not.
 */
using System.Data;
using Quariza.UAMS.DataAccess;


namespace Quariza.UAMS.BusinessLogic
{
    public class QuestionManager : IQuestionManager, IBusinessEntityFactory
    {
        private IQuestionDataManager m_DataManager;
        private Utils.IConfiguration m_Configuration;

        public QuestionManager(Utils.IConfiguration configuration)
        {
            DataManagerFactory factory = new DataManagerFactory(configuration);
            m_DataManager = (IQuestionDataManager)factory.CreateDataManager(DataManagerType.QuestionDataManager);
            m_Configuration = configuration;
        }

        /// <summary>
        /// Returns null rather than an empty list when there are no rows. The questions have no
        /// manager and their status is not set.
        /// </summary>
        public IQuestions GetAllActiveQuestions()
        {
            DataSet dataSet = m_DataManager.GetAllActiveQuestions();
            IQuestions questions = null;

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                questions = new Questions();

                foreach (DataRow dataRow in dataSet.Tables[0].Rows)
                {
                    IQuestion question = new Question();

                    question.Init((int)dataRow[0], (string)dataRow[1], (int)dataRow[2], (bool)dataRow[3]);
                    questions.Add(question);
                }
            }
            return questions;
        }

        /// <summary>
        /// Same as GetAllActiveQuestions but without the active filter, so inactive questions are
        /// included.
        /// </summary>
        public IQuestions GetAllQuestions()
        {
            DataSet dataSet = m_DataManager.GetAllQuestions();
            IQuestions questions = null;

            if(dataSet.Tables[0].Rows.Count > 0)
            {
                questions = new Questions();

                foreach(DataRow dataRow in dataSet.Tables[0].Rows)
                {
                    IQuestion question = new Question();
            
                    question.Init((int)dataRow[0], (string)dataRow[1], (int)dataRow[2], (bool) dataRow[3]);
                    questions.Add(question);
                }
            }
            return questions;
        }

        /// <summary>
        /// Question.SetOrderToLast adds one to this value to place a question at the end.
        /// </summary>
        public int GetLastQuestionIndex()
        {
            return m_DataManager.GetLastQuestionIndex();
        }
        #region IQuestionManager Members

        public int GetNextId()
        {
            return m_DataManager.GetNextId();
        }

        #endregion

        #region IBusinessEntityFactory Members

        /// <summary>
        /// This manager is passed as both factory and manager, and the New status marks the
        /// question for insertion.
        /// </summary>
        public IBusinessEntity Create()
        {
            Question question = new Question(m_Configuration, this, this);
            question._SetPersistanceStatus(PersistanceStatus.New);
            return question;
        }

        /// <summary>
        /// Returns null when no row matches. A found question carries this manager and is Clean, so
        /// once edited it can call Update.
        /// </summary>
        public IQuestion Find(int questionId)
        {
            IQuestion question = null;
            DataSet dataSet = m_DataManager.Find(questionId);
            if (dataSet.Tables[0].Rows.Count > 0)
            {
                question = new Question(m_Configuration, this);
                question.Init((int)dataSet.Tables[0].Rows[0][0],
                                (string)dataSet.Tables[0].Rows[0][1],
                                (int)dataSet.Tables[0].Rows[0][2],
                                (bool)dataSet.Tables[0].Rows[0][3]);
                question._SetPersistanceStatus(PersistanceStatus.Clean);
            }
            return question;
        }

        #endregion

        #region IQuestionManager Members

        /// <summary>
        /// The Id comes from the entity itself, so it must already be set before this call. The
        /// parameter keys are the same as in Update.
        /// </summary>
        public void Insert(IQuestion question)
        {
            IDataManagerParameters parms = new DataManagerParameters();

            parms.Add("Id", new DataManagerParameter(DataManagerParameterType.integer, question.Id));
            parms.Add("Text", new DataManagerParameter(DataManagerParameterType.String, question.Text));
            parms.Add("DisplayOrder", new DataManagerParameter(DataManagerParameterType.integer, question.Order));
            parms.Add("Active", new DataManagerParameter(DataManagerParameterType.integer, question.Active));
            m_DataManager.Insert(parms);
        }

        public void Delete(int questionId)
        {
          
        }

        /// <summary>
        /// Sends every field, whatever has changed, keyed by the question's Id.
        /// </summary>
        public void Update(IQuestion question)
        {
            IDataManagerParameters parms = new DataManagerParameters();

            parms.Add("Id", new DataManagerParameter(DataManagerParameterType.integer, question.Id));
            parms.Add("Text", new DataManagerParameter(DataManagerParameterType.String, question.Text));
            parms.Add("DisplayOrder", new DataManagerParameter(DataManagerParameterType.integer, question.Order));
            parms.Add("Active", new DataManagerParameter(DataManagerParameterType.integer, question.Active));
            m_DataManager.Update(parms);
        }

        #endregion

    }
}
