/*
 * Persistable, identified record of an action and its result for a user account, with a date and
 * text.
 */
using System;

namespace Quariza.UAMS
{
	public interface IUserAccountHistory :
		IBusinessEntity,
		IPersistable
	{
		int UserAccountId { get; set; }
        int ActionId { get; set; }
        int ActionResultId { get; set; }

		DateTime ActionDate { get; set; }
		string Text { get; set; }
	}
}
