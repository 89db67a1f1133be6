/*
 * Keeps connection records in memory in a dictionary keyed by each record's Guid. It persists the
 * whole dictionary as one DataContractSerializer document at a given path. Load replaces the
 * contents from a file and falls back to an empty table when the file cannot be deserialized. Save
 * overwrites the file with the current contents.
 */
namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;

    using Fendavel.CommonUtils;

    /// a class representing the connection database - current implementation
    /// uses a data contract serializer to save and load from the hdd 
    [Serializable]
    public class ConnectionTable : IDatabase<ConnectionRecord>
    {
        private DoWithLambdaCatch __catcher;
        /// <summary>
        /// Keyed by ConnectionRecord.Key, not by connection key, so one connection can have many
        /// stored records.
        /// </summary>
        private Dictionary<Guid, ConnectionRecord> _records; // use the hashmap
        private ITrace _tracer;
        private ITraceFactory _tFactory;

        private ConnectionTable(ITraceFactory tFactory)
        {
            _records = new Dictionary<Guid, ConnectionRecord>();
            _tFactory = tFactory;
            _tracer = tFactory.GetDebugTracer();
            // Traces exceptions caught during Load through the debug tracer.
            __catcher = LambdaCatchCreator.CreateTraceCatcher(_tracer);
        }

        public static ConnectionTable Create(ITraceFactory tFactory)
        {
            return new ConnectionTable(tFactory);
        }

        /// add a new row to the connection table
        public void Add(ConnectionRecord row)
        {
            // Dictionary.Add throws ArgumentException if a record with the same Key is already
            // stored.
            _records.Add(row.Key, row);
        }

        /// remove rows identified with the provided keys 
        public void Remove(IEnumerable<ConnectionRecord> rows)
        {
            if (rows == null)
                return;
            // The keys are copied into a list first because rows may be a lazy query over this
            // table's own values. Removing entries while that query is still being enumerated
            // would throw. Keys that are not present are ignored by Remove.
            var idsToRemove = new List<Guid>(rows.Select(rec => rec.Key));
            foreach (var id in idsToRemove)
            {
                _records.Remove(id);
            }
        }

        /// return all rows as IEnumerable
        public IEnumerable<ConnectionRecord> AsEnumerable()
        {
            // Returns the dictionary's live value collection, so later adds and removes show
            // through it until Load swaps in a new dictionary.
            return _records.Values;
        }

        /// save the database under the specified path
        public void Save(string path)
        {
            DataContractSerializer f = new DataContractSerializer(typeof(Dictionary<Guid, ConnectionRecord>));
            // StreamWriter creates or truncates the file, so each save replaces the previous
            // contents.
            using (StreamWriter writer = new StreamWriter(path))
            {
                f.WriteObject(writer.BaseStream, _records);
                writer.Close();
            }
        }

        /// load the database from the specified path
        public void Load(string path)
        {
            ParameterTester.TestStringArgumentsOnNullOrEmpty(path);

            // Reset before reading, so a failed deserialization leaves an empty table rather than
            // the old records.
            _records = new Dictionary<Guid, ConnectionRecord>();

            __catcher.Invoke(() =>
            {
                DataContractSerializer f = new DataContractSerializer(typeof(Dictionary<Guid, ConnectionRecord>));
                using (StreamReader reader = new StreamReader(path))
                {
                    _records = (Dictionary<Guid, ConnectionRecord>)f.ReadObject(reader.BaseStream);
                    reader.Close();
                }

            }, ExceptionInfo.Case<SerializationException>(e =>
            {
                
                _tracer.Writeline("Catched serialization exception on load of connection database. Returning empty database.");
                _tracer.TraceException(e);
                
            }));
  
        }

    }
}
