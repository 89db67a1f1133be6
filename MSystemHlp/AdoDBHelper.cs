/*
 * Builds, loads, stores and queries ADO.NET DataTables, and reports each outcome as a
 * SystemErrorCodes value instead of an exception. Every operation that produces a table runs
 * through Assign, which uses FileHelper.Do so that an exception becomes an error code and the
 * caller's table is replaced only on success. Tables come from XML files read against a schema,
 * from a binary serialized file, from a left join over a DataRelation, or from a filtered
 * DataView. The DBValTo methods turn cell values, DBNull included, into plain .NET values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Schema;
using Fendavel.MSystemHlp.OS;

namespace Fendavel.MSystemHlp
{
    /// <summary>
    /// Loading, saving and querying ADO.NET tables, answering with error codes.
    /// </summary>
    public static class AdoDBHelper
    {
        /// <summary>
        /// Reads the XML files of a folder into the table the schema beside them defines.
        /// </summary>
        public static SystemErrorCodes LoadXmlsIntoDataTable(string dir, string[] xmlFiles, string schemaFile, ref DataTable table)
        {
            return Assign(() =>
            {
                var set = new DataSet();
                // The schema is read first so the DataSet holds the table definitions. With
                // IgnoreSchema, inline schemas in the data files are skipped, and each file's rows
                // go into those same tables.
                set.ReadXmlSchema(Path.Combine(dir, schemaFile));
                foreach (string file in xmlFiles)
                {
                    set.ReadXml(Path.Combine(dir, file), XmlReadMode.IgnoreSchema);
                }
                // Only the first table the schema defines is returned. It is removed from the set
                // because a DataTable can belong to only one DataSet at a time.
                DataTable loaded = set.Tables[0];
                set.Tables.Remove(loaded);
                return loaded;
            }, ref table);
        }

        /// <summary>
        /// Checks each XML file against the schema; every violation is listed.
        /// </summary>
        public static SystemErrorCodes ValidateXMLs(string dir, string[] xmlFiles, string schemaFile, ref List<string> errors)
        {
            // Violations go into a local list that is handed back even when an exception stops the
            // reading, so errors holds whatever was found up to that point.
            var found = new List<string>();
            SystemErrorCodes rc = FileHelper.Do(() =>
            {
                var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
                settings.Schemas.Add(null, schemaFile);
                settings.ValidationEventHandler += (s, e) => found.Add(string.Format("{0} ({1}:{2})", e.Message, e.Exception.LineNumber, e.Exception.LinePosition));
                foreach (string file in xmlFiles)
                {
                    using (XmlReader reader = XmlReader.Create(Path.Combine(dir, file), settings))
                    {
                        // Reading every node to the end is what makes the reader validate the
                        // whole file.
                        while (reader.Read())
                        {
                        }
                    }
                }
            });
            errors = found;
            // Violations without an exception give ERROR_INVALID_DATA. An exception's code takes
            // precedence over violations, and a clean run gives NO_ERROR.
            return rc == SystemErrorCodes.NO_ERROR && found.Count > 0 ? SystemErrorCodes.ERROR_INVALID_DATA : rc;
        }

        public static SystemErrorCodes LoadBinIntoDataTable(string dir, string file, ref DataTable table)
        {
            return Assign(() =>
            {
                using (FileStream stream = File.OpenRead(Path.Combine(dir, file)))
                {
                    // A file holding another type fails the cast. Assign turns that into
                    // ERROR_INVALID_FUNCTION and leaves the table unchanged.
                    return (DataTable)new BinaryFormatter().Deserialize(stream);
                }
            }, ref table);
        }

        public static SystemErrorCodes SaveDataTableToBin(string dir, string file, DataTable table)
        {
            return FileHelper.Do(() =>
            {
                // Creating the folder does nothing when it already exists and keeps File.Create
                // from failing on a missing one. An existing file is overwritten.
                Directory.CreateDirectory(dir);
                using (FileStream stream = File.Create(Path.Combine(dir, file)))
                {
                    new BinaryFormatter().Serialize(stream, table);
                }
            });
        }

        public static DataColumn CreateColumn(string name, Type type, object defaultValue)
        {
            return new DataColumn(name, type) { DefaultValue = defaultValue };
        }

        public static DataColumn CreateUniqueColumn(string name, Type type, object defaultValue)
        {
            DataColumn column = CreateColumn(name, type, defaultValue);
            column.Unique = true;
            return column;
        }

        /// <summary>
        /// Each child row with the columns of its parent row (empty where it has none); a parent column whose
        /// name the child has too is named "parent table:column".
        /// </summary>
        public static SystemErrorCodes LeftJoin(DataRelation relation, ref DataTable table)
        {
            return Assign(() =>
            {
                DataTable child = relation.ChildTable;
                DataTable parent = relation.ParentTable;
                // Clone copies the child's columns and constraints but no rows. The constraints
                // are cleared so the joined table enforces none of the child's keys.
                DataTable joined = child.Clone();
                joined.Constraints.Clear();
                foreach (DataColumn column in parent.Columns)
                {
                    // Example: child Orders(Id, CustomerId) joined to parent Customers(Id, Name)
                    // gives the columns Id, CustomerId, Customers:Id, Name.
                    string name = joined.Columns.Contains(column.ColumnName) ? parent.TableName + ":" + column.ColumnName : column.ColumnName;
                    joined.Columns.Add(name, column.DataType);
                }
                foreach (DataRow row in child.Rows)
                {
                    DataRow parentRow = row.GetParentRow(relation);
                    var values = new List<object>(row.ItemArray);
                    // Child values come first, then parent values in parent column order, matching
                    // the column layout. A child without a parent row gets nulls, which become
                    // DBNull, the default of the added columns.
                    values.AddRange(parentRow == null ? new object[parent.Columns.Count] : parentRow.ItemArray);
                    joined.Rows.Add(values.ToArray());
                }
                return joined;
            }, ref table);
        }

        /// <summary>
        /// The rows of the view that pass the filter, in the view's sort order, as a table of their own.
        /// </summary>
        public static SystemErrorCodes SelIntoDataTbl(DataView view, string filter, ref DataTable table)
        {
            return Assign(() =>
            {
                // The filter is set on the caller's view and stays there after the call. An
                // invalid filter expression throws and comes back as an error code.
                view.RowFilter = filter;
                return view.ToTable();
            }, ref table);
        }

        /// <summary>
        /// Sets the table to what the function builds; when it throws, the table stays as it was.
        /// </summary>
        private static SystemErrorCodes Assign(Func<DataTable> build, ref DataTable table)
        {
            DataTable built = null;
            SystemErrorCodes rc = FileHelper.Do(() => built = build());
            if (rc == SystemErrorCodes.NO_ERROR)
            {
                table = built;
            }
            return rc;
        }

        public static string DBValToString(object value)
        {
            return value == null || value == DBNull.Value ? null : value.ToString();
        }

        public static ulong? DBValToNullableULong(object value)
        {
            return value == null || value == DBNull.Value ? (ulong?)null : Convert.ToUInt64(value);
        }

        public static Uri DBValToUri(object value)
        {
            // A value that is already a Uri is returned as it is. Any other value is parsed from
            // its text, and new Uri throws on text that is not an absolute URI.
            return value == null || value == DBNull.Value ? null : value as Uri ?? new Uri(value.ToString());
        }
    }
}
