/*
 * Lists, finds, inserts and updates challenge questions, and reports the highest display order and
 * the next Id to use.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    public interface IQuestionDataManager
    {
        DataSet GetAllQuestions();
        DataSet GetAllActiveQuestions();
        DataSet Find(int questionId);
        void Insert(IDataManagerParameters parameters);
        void Update(IDataManagerParameters parameters);
        int GetLastQuestionIndex();
        int GetNextId();
    }
}
