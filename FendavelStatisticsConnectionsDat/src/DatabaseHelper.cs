namespace Fendavel.Statistics.ConnectionsDatabase
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;

    using Fendavel.CommonUtils;

    // helpermethod to create DataTable definitions
    public static class DatabaseHelper
    {
        public static void CreateColumnsForPublicProperties(Type type, DataTable tableToAddTo, List<string> uniqueColumns)
        {
            ParameterTester.TestObjectArgumentsOnNull(type, tableToAddTo, uniqueColumns);

            // only take public properties, conventional behavior :)
            foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance))
            {
                var dataCol = CreateColumn(prop, uniqueColumns.Contains(prop.Name));
                tableToAddTo.Columns.Add(dataCol);

                /// we just want to have one primary key. If there is more than one unique columns, 
                /// we take the first to be the primary key
                if (uniqueColumns.Count != 0 && prop.Name == uniqueColumns[0])
                {
                    tableToAddTo.PrimaryKey = new DataColumn[] { dataCol };
                }
            }
        }

        private static DataColumn CreateColumn(PropertyInfo prop, bool unique)
        {     
            // Column type is the property type, so values put in a row must match it.
            return new DataColumn(prop.Name, prop.PropertyType) { Unique = unique };          
        }
    }
}
