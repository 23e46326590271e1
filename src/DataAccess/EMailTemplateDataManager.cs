/*
 * Looks up and rewrites one EMailTemplate row, picked by the triple of e-mail system, user account
 * event and event status. Update uses that triple as its key and leaves it unchanged.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The EMailTemplate table: one row for each e-mail system, event and status.
    /// </summary>
    public class EMailTemplateDataManager : BaseDataManager, IEMailTemplateDataManager
    {
        public EMailTemplateDataManager(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// All three values must match for a row to come back. They are bound as VarChar under the
        /// names that the WHERE clause uses.
        /// </summary>
        public DataSet GetEMailTemplate(string eMailSystem, string userAccountEvent, string eventStatus)
        {
            IDataManagerParameters parameters = new DataManagerParameters();
            parameters.Add("EMailSystem", new DataManagerParameter(DataManagerParameterType.VarChar, eMailSystem));
            parameters.Add("UserAccountEvent", new DataManagerParameter(DataManagerParameterType.VarChar, userAccountEvent));
            parameters.Add("EventStatus", new DataManagerParameter(DataManagerParameterType.VarChar, eventStatus));
            return GetDataSet("SELECT Recipient, Subject, Message, EMailSystem, UserAccountEvent, EventStatus, Active FROM EMailTemplate " +
                "WHERE EMailSystem = @EMailSystem AND UserAccountEvent = @UserAccountEvent AND EventStatus = @EventStatus", parameters);
        }

        /// <summary>
        /// The set needs the three key values plus Recipient, Subject, Message and Active. A key
        /// triple with no row updates nothing.
        /// </summary>
        public void Update(IDataManagerParameters parameters)
        {
            ExecuteNonQuery("UPDATE EMailTemplate SET Recipient = @Recipient, Subject = @Subject, Message = @Message, Active = @Active " +
                "WHERE EMailSystem = @EMailSystem AND UserAccountEvent = @UserAccountEvent AND EventStatus = @EventStatus", parameters);
        }
    }
}
