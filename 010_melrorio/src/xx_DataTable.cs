using System;
using System.Collections.Generic;
using System.Data;

namespace melrorio
{
    /// <summary>
    /// A DataTable whose rows are xx_DataRow, so a row taken from Rows or Select can replace
    /// keywords with its own values.
    /// </summary>
    public class xx_DataTable : DataTable
    {
        public xx_DataTable(string tableName) : base(tableName) { }

        protected override Type GetRowType()
        {
            return typeof(xx_DataRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new xx_DataRow(builder);
        }

        /// <summary>
        /// The name of each column as "[prefix_][table_]column", joined with the separator, in
        /// column order.
        /// </summary>
        public string[] GetColumnNames(string prefix, bool includeTableName, string separator)
        {
            List<string> names = new List<string>();
            foreach (DataColumn column in Columns)
            {
                names.Add(GetColumnName(column, prefix, includeTableName, separator));
            }
            return names.ToArray();
        }

        /// <summary>
        /// The same names as GetColumnNames, each mapped to its column.
        /// </summary>
        public Dictionary<string, DataColumn> GetColumnNamesAsDictionary(string prefix, bool includeTableName, string separator)
        {
            Dictionary<string, DataColumn> names = new Dictionary<string, DataColumn>();
            foreach (DataColumn column in Columns)
            {
                names[GetColumnName(column, prefix, includeTableName, separator)] = column;
            }
            return names;
        }

        private string GetColumnName(DataColumn column, string prefix, bool includeTableName, string separator)
        {
            string name = column.ColumnName;
            if (includeTableName)
            {
                name = xx_String.Prefix(TableName, separator, name);
            }
            return xx_String.Prefix(prefix, separator, name);
        }
    }
}
