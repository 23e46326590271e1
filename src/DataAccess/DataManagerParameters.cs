using System.Collections.Generic;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// Parameters by name; a data manager binds each to @name in its SQL.
    /// </summary>
    public class DataManagerParameters : Dictionary<string, DataManagerParameter>, IDataManagerParameters
    {
    }
}
