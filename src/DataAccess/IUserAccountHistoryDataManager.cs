/*
 * Records actions of user accounts. For an account, action and result, it reads the latest entry,
 * counts the entries since a given time, or deletes them all.
 */
using System;
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    public interface IUserAccountHistoryDataManager
    {
        void Insert(IDataManagerParameters parameters);
        DataSet GetLatestHistoryEntry(int userAccountId, int actionId, int actionResultId);
        int GetHistoryEntryCount(int userAccountId, int actionId, int actionResultId, DateTime lowerTimeBoundary);
        void DeleteAll(int userAccountId, int actionId, int actionResultId);
        int GetNextId();
    }
}
