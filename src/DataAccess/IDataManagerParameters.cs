/*
 * Lets data managers add a named parameter and enumerate the set as name/parameter pairs.
 */
using System.Collections.Generic;

namespace Quariza.UAMS.DataAccess
{
    public interface IDataManagerParameters : IEnumerable<KeyValuePair<string, DataManagerParameter>>
    {
        void Add(string name, DataManagerParameter parameter);
    }
}
