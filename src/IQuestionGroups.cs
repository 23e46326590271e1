/*
 * Indexable collection contract whose items are question collections.
 */
using System.Collections;

namespace Quariza.UAMS
{
	public interface IQuestionGroups
		: ICollection
	{
		IQuestions this[ int index ]
		{
			get;
		}

		int Add( IQuestions questions );

		void Remove( int index );
	}
}
