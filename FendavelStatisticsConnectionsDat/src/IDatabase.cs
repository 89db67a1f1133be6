/*
 * Storage contract the manager uses: add, remove and enumerate rows, and save or load them all at
 * a path.
 */
namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System.Collections.Generic;

    /// defines the behavior of a database.
    public interface IDatabase<TData>
    {
        void Save(string path);
        void Load(string path);
        void Add(TData row);
        void Remove(IEnumerable<TData> row);
        IEnumerable<TData> AsEnumerable();
    }
}
