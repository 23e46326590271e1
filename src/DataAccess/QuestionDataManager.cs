/*
 * Keeps the ChallengeQuestion table. It lists all or only the active questions in display order,
 * finds one by Id, inserts and updates rows, and reports the highest DisplayOrder. Insert writes
 * the Id it is given, which callers can take from GetNextId.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The ChallengeQuestion table; a row is Id, Text, DisplayOrder, Active.
    /// </summary>
    public class QuestionDataManager : BaseDataManager, IQuestionDataManager
    {
        private const string SelectColumns = "SELECT Id, Text, DisplayOrder, Active FROM ChallengeQuestion";

        public QuestionDataManager(string connectionString) : base(connectionString)
        {
        }

        public DataSet GetAllQuestions()
        {
            return GetDataSet(SelectColumns + " ORDER BY DisplayOrder, Id", null);
        }

        public DataSet GetAllActiveQuestions()
        {
            // Active = 1 leaves out rows whose Active is 0 or NULL. Ties in DisplayOrder are
            // broken by Id.
            return GetDataSet(SelectColumns + " WHERE Active = 1 ORDER BY DisplayOrder, Id", null);
        }

        public DataSet Find(int questionId)
        {
            return GetDataSet(SelectColumns + " WHERE Id = @Id", Parameters("Id", DataManagerParameterType.Int, questionId));
        }

        public void Insert(IDataManagerParameters parameters)
        {
            ExecuteNonQuery("INSERT INTO ChallengeQuestion (Id, Text, DisplayOrder, Active) VALUES (@Id, @Text, @DisplayOrder, @Active)", parameters);
        }

        public void Update(IDataManagerParameters parameters)
        {
            // Id is only the key here and is not rewritten, so the set must hold Id, Text,
            // DisplayOrder and Active.
            ExecuteNonQuery("UPDATE ChallengeQuestion SET Text = @Text, DisplayOrder = @DisplayOrder, Active = @Active WHERE Id = @Id", parameters);
        }

        public int GetLastQuestionIndex()
        {
            // MAX over an empty table is NULL, which IFNULL turns into 0. Display orders 1, 2 and
            // 5 give 5.
            return ExecuteScalar("SELECT IFNULL(MAX(DisplayOrder), 0) FROM ChallengeQuestion", null);
        }

        public int GetNextId()
        {
            return GetNextId("ChallengeQuestion");
        }
    }
}
