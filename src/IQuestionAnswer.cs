/*
 * Persistable, identified contract linking a user account and a position to a question and its
 * answer. _SetParent attaches it to an owning collection, and CheckAnswer returns a boolean
 * result.
 */
namespace Quariza.UAMS
{
	public interface IQuestionAnswer : 
		IBusinessEntity, 
		IPersistable
	{
		int                     UserAccountId       { get; set; }
		int                     Order               { get; set; }
		int                     QuestionId          { get; set; }
		IQuestion               Question            { get; }
		IAnswer                 Answer              { get; set; }

		void Init( int id, int userAccountId, int order, IQuestion question, IAnswer answer );
		void _SetParent( IQuestionAnswers parent );
		bool CheckAnswer();
	}
}
