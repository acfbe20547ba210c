using System;
using System.Data;

namespace melrorio
{
    /// <summary>
    /// A row of an xx_DataTable.
    /// </summary>
    public class xx_DataRow : DataRow
    {
        protected internal xx_DataRow(DataRowBuilder builder) : base(builder) { }

        /// <summary>
        /// Replaces each keyword &lt;ColumnName&gt; (column name in any case, as the Word keywords are written) in the text with this
        /// row's value of that column, as it is displayed. Text that names no column stays.
        /// </summary>
        public string ReplaceKeywords(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            foreach (DataColumn column in Table.Columns)
            {
                string keyword = "<" + column.ColumnName + ">";
                int index = text.IndexOf(keyword, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    string value = string.Format("{0}", this[column]);
                    text = text.Substring(0, index) + value + text.Substring(index + keyword.Length);
                    index = text.IndexOf(keyword, index + value.Length, StringComparison.OrdinalIgnoreCase);
                }
            }
            return text;
        }
    }
}
