/*
 * Logs actions of user accounts in UserAccountHistory. It queries them by the triple of account,
 * action and action result: the latest entry, the number of entries at or after a time, or
 * deleting them all. Every query builds the triple through ActionParameters and appends the shared
 * OfAction filter.
 */
using System;
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The UserAccountHistory table: one row for each recorded action of an account.
    /// </summary>
    public class UserAccountHistoryDataManager : BaseDataManager, IUserAccountHistoryDataManager
    {
        /// <summary>
        /// Starts with WHERE, so it must follow the table name directly. Anything appended after it
        /// must start with AND or ORDER BY.
        /// </summary>
        private const string OfAction = " WHERE UserAccountId = @UserAccountId AND ActionId = @ActionId AND ActionResultId = @ActionResultId";

        public UserAccountHistoryDataManager(string connectionString) : base(connectionString)
        {
        }

        public void Insert(IDataManagerParameters parameters)
        {
            ExecuteNonQuery("INSERT INTO UserAccountHistory (Id, UserAccountId, ActionId, ActionResultId, ActionDate, Text) " +
                "VALUES (@Id, @UserAccountId, @ActionId, @ActionResultId, @ActionDate, @Text)", parameters);
        }

        public DataSet GetLatestHistoryEntry(int userAccountId, int actionId, int actionResultId)
        {
            // Sorting by ActionDate DESC, Id DESC with LIMIT 1 keeps the newest entry. Of two
            // entries with the same time, the higher Id wins, and no match yields no row.
            return GetDataSet("SELECT Id, UserAccountId, ActionId, ActionResultId, ActionDate, Text FROM UserAccountHistory" + OfAction +
                " ORDER BY ActionDate DESC, Id DESC LIMIT 1", ActionParameters(userAccountId, actionId, actionResultId));
        }

        public int GetHistoryEntryCount(int userAccountId, int actionId, int actionResultId, DateTime lowerTimeBoundary)
        {
            IDataManagerParameters parameters = ActionParameters(userAccountId, actionId, actionResultId);
            parameters.Add("LowerTimeBoundary", new DataManagerParameter(DataManagerParameterType.DateTime, lowerTimeBoundary));
            // The lower bound is inclusive. Entries at 10:00, 10:30 and 11:00 with a bound of
            // 10:30 count 2.
            return ExecuteScalar("SELECT COUNT(*) FROM UserAccountHistory" + OfAction + " AND ActionDate >= @LowerTimeBoundary", parameters);
        }

        public void DeleteAll(int userAccountId, int actionId, int actionResultId)
        {
            ExecuteNonQuery("DELETE FROM UserAccountHistory" + OfAction, ActionParameters(userAccountId, actionId, actionResultId));
        }

        public int GetNextId()
        {
            return GetNextId("UserAccountHistory");
        }

        /// <summary>
        /// Builds a new set on every call, so GetHistoryEntryCount can add LowerTimeBoundary to its
        /// own copy.
        /// </summary>
        private static IDataManagerParameters ActionParameters(int userAccountId, int actionId, int actionResultId)
        {
            IDataManagerParameters parameters = new DataManagerParameters();
            parameters.Add("UserAccountId", new DataManagerParameter(DataManagerParameterType.Int, userAccountId));
            parameters.Add("ActionId", new DataManagerParameter(DataManagerParameterType.Int, actionId));
            parameters.Add("ActionResultId", new DataManagerParameter(DataManagerParameterType.Int, actionResultId));
            return parameters;
        }
    }
}
