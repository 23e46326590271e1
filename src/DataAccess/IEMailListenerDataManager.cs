/*
 * Reads and updates the listener settings of one e-mail system.
 */
using System.Data;

namespace Quariza.UAMS.DataAccess
{
    public interface IEMailListenerDataManager
    {
        DataSet GetSettings(string eMailSystem);
        void UpdateSettings(IDataManagerParameters parameters);
    }
}
