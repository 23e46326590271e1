using System.Collections.Generic;

namespace Quariza.UAMS.DataAccess
{
    /// <summary>
    /// One set of parameters for each row a data manager writes.
    /// </summary>
    public class DataManagerParametersCollection : List<IDataManagerParameters>, IDataManagerParametersCollection
    {
    }
}
