/*
 * Loads a two-column source-to-translation table from the first worksheet of a SpreadsheetGear
 * workbook into a dictionary, then answers lookups through _T. All the reading happens in the
 * constructor while the workbook set's lock is held.
 */
using SpreadsheetGear;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Altavan.RevitXT.BELNETRO.Data
{
    public class ParameterTranslationData
    {
        public bool Init { get; set; }
        public bool HasData { get; set; }

        private Dictionary<string, string> _trans = new Dictionary<string, string>();

        public ParameterTranslationData(string path)
        {
            // Init is set before any check, so it is true even when the file is missing; HasData
            // then stays false.
            Init = true;
            if (!File.Exists(path))
            {
                return;
            }

            IWorkbook wbook = Factory.GetWorkbook(path);
            // The finally block releases this lock on every exit after it, including the early
            // returns.
            wbook.WorkbookSet.GetLock();
            try
            {
                if (wbook == null)
                {
                    return;
                }

                if (wbook.Worksheets.Count == 0)
                {
                    return;
                }

                IWorksheet wsh = wbook.Worksheets[0]; // Assume the first worksheet has a translation index.
                // Reading starts at zero-based row 1, so row 0 is never read. It stops at the
                // first empty column A cell: with rows 1 to 3 filled, three entries are stored.
                int i = 1;
                string org = GetCellValue(wsh, i, 0);
                string trans = GetCellValue(wsh, i, 1);
                while (org.Length > 0)
                {
                    // A repeated source name keeps the last translation read; the lock is
                    // still released by finally.
                    _trans[org] = trans;
                    i++;
                    org = GetCellValue(wsh, i, 0);
                    trans = GetCellValue(wsh, i, 1);
                }
                HasData = true;
            }
            finally
            {
                wbook.WorkbookSet.ReleaseLock();
            }
        }

        private string GetCellValue(IWorksheet wsh, int row, int column)
        {
            return wsh.Cells[row, column].Value != null ? wsh.Cells[row, column].Value.ToString() : string.Empty;
        }

        /// <summary>
        /// Gives the stored translation, or an empty string when the name is not in the table.
        /// </summary>
        public string _T(string original)
        {
            if (_trans.Keys.Contains(original))
            {
                return _trans[original];
            }
            return string.Empty;
        }
    }
}
