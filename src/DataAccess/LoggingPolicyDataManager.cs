/*
 * Reads and rewrites the logging level and log file. Neither statement has a WHERE clause, so the
 * table is treated as one row, and Update sets both columns on every row it holds.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The LoggingPolicy table's row: LoggingLevel, LogFile.
    /// </summary>
    public class LoggingPolicyDataManager : BaseDataManager, IPolicyDataManager
    {
        public LoggingPolicyDataManager(string connectionString) : base(connectionString)
        {
        }

        public DataSet GetPolicy()
        {
            return GetDataSet("SELECT LoggingLevel, LogFile FROM LoggingPolicy", null);
        }

        public void Update(IDataManagerParameters parameters)
        {
            ExecuteNonQuery("UPDATE LoggingPolicy SET LoggingLevel = @LoggingLevel, LogFile = @LogFile", parameters);
        }
    }
}
