/*
 * A CollectionBase list of user accounts. Add returns the new item's index, and the indexer casts
 * stored objects back to IUserAccount.
 */
using System.Collections;

namespace Quariza.UAMS.BusinessLogic
{
	public class UserAccounts : System.Collections.CollectionBase, IUserAccounts
	{
		public UserAccounts()
		{
		}

		public int Add(IUserAccount userAccount) 
		{
			return List.Add(userAccount);
		}

		public IUserAccount this[int index]
		{
			get
			{
				return (IUserAccount)List[index];
			}
		}
	}
}
