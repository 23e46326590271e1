/*
 * Persistable, indexable collection contract for questions.
 */
using System.Collections;

namespace Quariza.UAMS
{
	public interface IQuestions : 
		ICollection,
		IPersistable
	{
		IQuestion this[ int index ]
		{
			get;
		}

		int Add( IQuestion question );

		void Remove( int index );
	}
}
