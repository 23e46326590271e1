/*
 * Contract for user account history entries. It finds, inserts, updates and deletes single
 * entries, and works with the entries that match an account, action and action result: counting
 * those from a lower time boundary, recording a new one with text, clearing them, or fetching the
 * latest one.
 */
using System;

namespace Quariza.UAMS
{
	public interface IUserAccountHistoryManager : IBusinessEntityFactory
	{
		IUserAccountHistory Find( int userAccountHistoryId );

		void Insert( IUserAccountHistory userAccountHistory );
		void Delete( int userAccountHistoryId );
		void Update( IUserAccountHistory userAccountHistory );

        int GetHistoryEntryCount(
            int userAccountId,
            int actionId,
            int actionResultId,
            DateTime lowerTimeBoundary);

        void RecordUserAccountAction(
            int userAccountId,
            int actionId,
            int actionResultId,
            string text);

        void CleanUserAccountHistory(
            int userAccountId,
            int actionId,
            int actionResultId);

		IUserAccountHistory GetLatestUserAccountHistoryEntry(
			int userAccountId,
			int actionId,
			int actionResultId);
	}
}
