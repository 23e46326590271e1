/*
 * Gets and updates the work-order template chosen by user account event and event status.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    public interface IWorkOrderTemplateDataManager
    {
        DataSet GetWorkOrderTemplate(string userAccountEvent, string eventStatus);
        void Update(IDataManagerParameters parameters);
    }
}
