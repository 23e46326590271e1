/*
 * Contract for reading a user account's questions or answers as a collection, inserting or
 * updating whole collections, finding one pair by id, and deleting an account's answers.
 */
namespace Quariza.UAMS
{
	public interface IQuestionAnswerManager
		: IBusinessEntityFactory
	{
		IQuestionAnswers GetQuestionsForUserAccount( int userAccountId );
		IQuestionAnswers GetAnswersForUserAccount( int userAccountId );

		void Insert( IQuestionAnswers questionAnswers );
		void Update( IQuestionAnswers questionAnswers );

		IQuestionAnswer Find( int questionAnswerId );
		void DeleteAnswersForUserAccount( int userAccountId );
	}
}
