/*
 * Reads the database connection string once, from the Data/GeneralSettings section, and builds
 * data managers that all share it. CreateDataManager turns a DataManagerType into a new data
 * manager instance, which the caller casts to the interface it needs, such as
 * IUserAccountDataManager.
 */
using Quariza.Utils;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// Creates the data managers on the database named in Data/GeneralSettings.
    /// </summary>
    public class DataManagerFactory
    {
        private string m_ConnectionString;

        /// <summary>
        /// The section must be a DataConfig, or the cast throws InvalidCastException. If GetConfig
        /// returns null, reading ConnectionString throws NullReferenceException.
        /// </summary>
        public DataManagerFactory(IConfiguration configuration)
        {
            DataConfig dataConfig = (DataConfig)configuration.GetConfig("Data/GeneralSettings");
            m_ConnectionString = dataConfig.ConnectionString;
        }

        /// <summary>
        /// Each call with a known type builds a new instance, and nothing is cached. The return
        /// type is object, so the caller's cast must match, e.g. UserAccount gives a
        /// UserAccountDataManager.
        /// </summary>
        public object CreateDataManager(DataManagerType type)
        {
            switch (type)
            {
                case DataManagerType.UserAccount:
                    return new UserAccountDataManager(m_ConnectionString);
                case DataManagerType.ChallengePolicy:
                    return new ChallengePolicyDataManager(m_ConnectionString);
                case DataManagerType.EMailListener:
                    return new EMailListenerDataManager(m_ConnectionString);
                case DataManagerType.QuestionAnswerDataManager:
                    return new QuestionAnswerDataManager(m_ConnectionString);
                case DataManagerType.QuestionDataManager:
                    return new QuestionDataManager(m_ConnectionString);
                case DataManagerType.UserAccountHistory:
                    return new UserAccountHistoryDataManager(m_ConnectionString);
                case DataManagerType.WorkOrderTemplate:
                    return new WorkOrderTemplateDataManager(m_ConnectionString);
                case DataManagerType.PasswordResetUsagePolicy:
                    return new PasswordResetUsagePolicyDataManager(m_ConnectionString);
                case DataManagerType.LoggingPolicy:
                    return new LoggingPolicyDataManager(m_ConnectionString);
                case DataManagerType.EMailTemplate:
                    return new EMailTemplateDataManager(m_ConnectionString);
            }
            // Reached only by a value outside the enum's ten members, such as (DataManagerType)10,
            // since each member has a case above.
            return null;
        }
    }
}
