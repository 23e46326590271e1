/*
 * Reads and updates the EMailListenerSettings row of one e-mail system, with the system's name as
 * the key both ways.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The EMailListenerSettings table: one row for each e-mail system (SMTP, MAPI).
    /// </summary>
    public class EMailListenerDataManager : BaseDataManager, IEMailListenerDataManager
    {
        public EMailListenerDataManager(string connectionString) : base(connectionString)
        {
        }

        public DataSet GetSettings(string eMailSystem)
        {
            return GetDataSet("SELECT Server, ServerUserName, ServerUserPassword, Mailbox, Password, FromName, FromAddress, EMailSystem, Active " +
                "FROM EMailListenerSettings WHERE EMailSystem = @EMailSystem", Parameters("EMailSystem", DataManagerParameterType.String, eMailSystem));
        }

        public void UpdateSettings(IDataManagerParameters parameters)
        {
            ExecuteNonQuery("UPDATE EMailListenerSettings SET Server = @Server, ServerUserName = @ServerUserName, " +
                "ServerUserPassword = @ServerUserPassword, Mailbox = @Mailbox, Password = @Password, FromName = @FromName, " +
                "FromAddress = @FromAddress, Active = @Active WHERE EMailSystem = @EMailSystemType", parameters);
        }
    }
}
