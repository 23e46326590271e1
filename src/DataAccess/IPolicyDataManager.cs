using System.Data;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// A policy kept in one row of its table.
    /// </summary>
    public interface IPolicyDataManager
    {
        DataSet GetPolicy();
        void Update(IDataManagerParameters parameters);
    }
}
