/*
 * Reads and rewrites a WorkOrderTemplate row, picked by the pair of user account event and event
 * status. Update uses that pair as its key and leaves it unchanged.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// The WorkOrderTemplate table: one row for each event and status.
    /// </summary>
    public class WorkOrderTemplateDataManager : BaseDataManager, IWorkOrderTemplateDataManager
    {
        public WorkOrderTemplateDataManager(string connectionString) : base(connectionString)
        {
        }

        public DataSet GetWorkOrderTemplate(string userAccountEvent, string eventStatus)
        {
            IDataManagerParameters parameters = new DataManagerParameters();
            parameters.Add("UserAccountEvent", new DataManagerParameter(DataManagerParameterType.VarChar, userAccountEvent));
            parameters.Add("EventStatus", new DataManagerParameter(DataManagerParameterType.VarChar, eventStatus));
            // Both values must match for a row to come back. They are bound as VarChar under the
            // names that the WHERE clause uses.
            return GetDataSet("SELECT Requestor, AssignedTechnician, Priority, Type, SubType, Category, Summary, Description, Hours, " +
                "Resolution, UserAccountEvent, EventStatus, Active, RequestorFallback FROM WorkOrderTemplate " +
                "WHERE UserAccountEvent = @UserAccountEvent AND EventStatus = @EventStatus", parameters);
        }

        public void Update(IDataManagerParameters parameters)
        {
            // The set needs all twelve SET values, Requestor through RequestorFallback, plus the
            // two key values. A pair with no row changes nothing.
            ExecuteNonQuery("UPDATE WorkOrderTemplate SET Requestor = @Requestor, AssignedTechnician = @AssignedTechnician, " +
                "Priority = @Priority, Type = @Type, SubType = @SubType, Category = @Category, Summary = @Summary, " +
                "Description = @Description, Hours = @Hours, Resolution = @Resolution, Active = @Active, RequestorFallback = @RequestorFallback " +
                "WHERE UserAccountEvent = @UserAccountEvent AND EventStatus = @EventStatus", parameters);
        }
    }
}
