/*
 * Persistable, indexable collection of question-answer pairs tied to the user account id given to
 * Init.
 */
using System.Collections;

namespace Quariza.UAMS
{
	public interface IQuestionAnswers :
		ICollection,
		IPersistable
	{
		int UserAccountId { get; }
		void Init( int userAccountId );
		int InitAdd( IQuestionAnswer questionAnswer );

		IQuestionAnswer this[ int index ]
		{
			get;
		}

		int Add( IQuestionAnswer questionAnswer );

		void Remove( int index );
	}
}
