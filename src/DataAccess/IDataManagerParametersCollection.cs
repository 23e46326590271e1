/*
 * A sequence of parameter sets, one for each row to write, grown by Add.
 */
using System.Collections.Generic;

namespace Quariza.UAMS.DataAccess
{
    public interface IDataManagerParametersCollection : IEnumerable<IDataManagerParameters>
    {
        void Add(IDataManagerParameters parameters);
    }
}
