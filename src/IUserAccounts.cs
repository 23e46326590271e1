/*
 * Indexable collection contract of user accounts that supports adding.
 */
using System.Collections;

namespace Quariza.UAMS
{
	public interface IUserAccounts : ICollection
	{
		IUserAccount this[int index]
		{
			get;
		}

		int Add( IUserAccount UserAccount );
	}
}
