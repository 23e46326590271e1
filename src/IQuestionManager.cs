/*
 * Contract for finding, inserting, updating and deleting questions, listing all questions or only
 * the active ones, and reading the last question index.
 */
namespace Quariza.UAMS
{
	public interface IQuestionManager :
		IBusinessEntityFactory
	{
		IQuestion Find( int questionId );
		void Insert( IQuestion question );
		void Delete( int questionId );
		void Update( IQuestion question );
		IQuestions GetAllQuestions();
		IQuestions GetAllActiveQuestions();
		int GetLastQuestionIndex();
	}
}
