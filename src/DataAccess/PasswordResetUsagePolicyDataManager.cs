/*
 * Reads and rewrites the MaxNumberOfResets, TimeInterval and LockOutPeriod values. Neither
 * statement has a WHERE clause, so the table is treated as a single row. Update writes the three
 * values to every row the table holds, and the set must supply all three.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The PasswordResetUsagePolicy table's row: MaxNumberOfResets, TimeInterval, LockOutPeriod.
    /// </summary>
    public class PasswordResetUsagePolicyDataManager : BaseDataManager, IPolicyDataManager
    {
        public PasswordResetUsagePolicyDataManager(string connectionString) : base(connectionString)
        {
        }

        public DataSet GetPolicy()
        {
            return GetDataSet("SELECT MaxNumberOfResets, TimeInterval, LockOutPeriod FROM PasswordResetUsagePolicy", null);
        }

        public void Update(IDataManagerParameters parameters)
        {
            ExecuteNonQuery("UPDATE PasswordResetUsagePolicy SET MaxNumberOfResets = @MaxNumberOfResets, " +
                "TimeInterval = @TimeInterval, LockOutPeriod = @LockOutPeriod", parameters);
        }
    }
}
