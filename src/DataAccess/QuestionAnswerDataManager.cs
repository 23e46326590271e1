/*
 * Reads and writes the answers that accounts give to challenge questions. Each read joins an
 * answer to its ChallengeQuestion row, so the question's Id, Text, DisplayOrder and Active come
 * back next to the answer. Insert writes the Id it is given, which callers can take from
 * GetNextId.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The QuestionAnswer table: an account's answer (encrypted) to a challenge question.
    /// </summary>
    public class QuestionAnswerDataManager : BaseDataManager, IQuestionAnswerDataManager
    {
        /// <summary>
        /// The INNER JOIN drops an answer whose ChallengeQuestionId matches no question. Answers to
        /// inactive questions are still returned, and q.Active tells them apart.
        /// </summary>
        private const string FromAnswers = " FROM QuestionAnswer a INNER JOIN ChallengeQuestion q ON q.Id = a.ChallengeQuestionId";

        public QuestionAnswerDataManager(string connectionString) : base(connectionString)
        {
        }

        public DataSet GetAllQuestionAnswersForUserAccount(int userAccountId)
        {
            // Rows come in the answer's DisplayOrder, with ties broken by the answer's Id. An
            // account with no answers yields no rows.
            return GetDataSet("SELECT q.Id, q.Text, q.DisplayOrder, q.Active, a.Id, a.Text, a.DisplayOrder" + FromAnswers +
                " WHERE a.UserAccountId = @UserAccountId ORDER BY a.DisplayOrder, a.Id",
                Parameters("UserAccountId", DataManagerParameterType.Int, userAccountId));
        }

        public DataSet Find(int questionAnswerId)
        {
            return GetDataSet("SELECT q.Id, q.Text, q.DisplayOrder, q.Active, a.Id, a.UserAccountId, a.Text, a.DisplayOrder" + FromAnswers +
                " WHERE a.Id = @Id", Parameters("Id", DataManagerParameterType.Int, questionAnswerId));
        }

        public void Insert(IDataManagerParametersCollection parameters)
        {
            // Every set in the collection must give Id, UserAccountId, ChallengeQuestionId, Text
            // and DisplayOrder.
            ExecuteNonQuery("INSERT INTO QuestionAnswer (Id, UserAccountId, ChallengeQuestionId, Text, DisplayOrder) " +
                "VALUES (@Id, @UserAccountId, @ChallengeQuestionId, @Text, @DisplayOrder)", parameters);
        }

        public void Update(IDataManagerParametersCollection parameters)
        {
            ExecuteNonQuery("UPDATE QuestionAnswer SET UserAccountId = @UserAccountId, ChallengeQuestionId = @ChallengeQuestionId, " +
                "Text = @Text, DisplayOrder = @DisplayOrder WHERE Id = @Id", parameters);
        }

        public void DeleteAnswersForUserAccount(int userAccountId)
        {
            ExecuteNonQuery("DELETE FROM QuestionAnswer WHERE UserAccountId = @UserAccountId",
                Parameters("UserAccountId", DataManagerParameterType.Int, userAccountId));
        }

        public int GetNextId()
        {
            return GetNextId("QuestionAnswer");
        }
    }
}
