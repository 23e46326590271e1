/*
 * Gets and updates the e-mail template chosen by e-mail system, event and status.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    public interface IEMailTemplateDataManager
    {
        DataSet GetEMailTemplate(string eMailSystem, string userAccountEvent, string eventStatus);
        void Update(IDataManagerParameters parameters);
    }
}
