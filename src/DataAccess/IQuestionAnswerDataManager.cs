/*
 * Reads, inserts, updates and deletes the challenge answers of user accounts. Insert and Update
 * take one parameter set for each answer row.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    public interface IQuestionAnswerDataManager
    {
        DataSet GetAllQuestionAnswersForUserAccount(int userAccountId);
        DataSet Find(int questionAnswerId);
        void Insert(IDataManagerParametersCollection parameters);
        void Update(IDataManagerParametersCollection parameters);
        void DeleteAnswersForUserAccount(int userAccountId);
        int GetNextId();
    }
}
