/*
 * Drives Excel through COM interop to build named-range templates from DataTables, open or create
 * documents from those templates, and write values or 2-D arrays into named ranges. A template
 * maps each DataColumn to a workbook name built by GetRangeName. FindRanges, UpdateTemplate and
 * the keyword Fill later look up those same names to place data. CreateDoc and OpenDoc share one
 * Excel.Application passed by ref, which is created on first use, and CloseAppSafe is the matching
 * teardown. Operations that select, insert or delete first activate the owning window and sheet
 * through FixActiveSheet.
 */
namespace melrorio.Office {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using Excel = Microsoft.Office.Interop.Excel;
    
    /// <salute />
    public static class xx_ExcelUtil {
        
        /// <summary>
        /// Compared with COMException.ErrorCode in DeleteSheetSafe and SafeSelect. A match there
        /// triggers a single retry, after the workbook is saved or Excel is made visible; any other
        /// error code is rethrown.
        /// </summary>
        private static readonly System.Int32 HRESULT_0x800A03EC = -2146827284;

        /// <summary>
        /// Type.Missing is passed for every optional COM argument that is left out. It is the same
        /// object as System.Reflection.Missing.Value, which several methods declare locally under
        /// this same name.
        /// </summary>
        private static readonly Object missing = Type.Missing;

        /// <salute />
        public static Excel.Workbook CreateTemplate(System.Data.DataSet ds, String prefix, Boolean transpose, params System.String[] tableNames) {
            // The names are copied into a list so Contains can be used. An empty params array
            // means no filter, so every table of the DataSet is taken, in ds.Tables order. Names
            // that match no table are ignored.
            List<String> list = new List<string>(tableNames);
            List<System.Data.DataTable> tables = new List<System.Data.DataTable>();
            foreach (System.Data.DataTable dt in ds.Tables) {
                if ((list.Count == 0) || list.Contains(dt.TableName)) {
                    tables.Add(dt);
                }
            }
            // The filtered tables go to the overload below. If the filter matches no table, the
            // workbook keeps only its default sheets.
            return CreateTemplate(prefix, transpose, tables.ToArray());
        }
        
        /// <salute />
        public static Excel.Workbook CreateTemplate(String prefix, Boolean transpose, params System.Data.DataTable[] tables) {
            // wb stays null when Excel or the workbook cannot be created. That failure is only
            // logged through xx_Debug.Fail, so callers must check the returned value rather than
            // expect an exception.
            Excel.Workbook wb = null;
            using (new xx_ExcelFixCurrentCulture()) {
                try {

                    // excel 
                    Excel.Application app = new Excel.Application();
                    wb = app.Workbooks.Add("");
                    // Tables are processed only when the new workbook comes back with at least one
                    // sheet.
                    if ((wb != null) && (wb.Worksheets.Count > 0)) {

                        // loop tables
                        foreach (System.Data.DataTable dt in tables) {

                            // nieuwe worksheet
                            Excel.Worksheet ws = wb.Worksheets.Add(missing, missing, 1, missing) as Excel.Worksheet;
                            if (ws != null) {
                                // The sheet takes the DataTable's name. Column headers then go
                                // into row 1, one cell per column, or into column 1 when
                                // transposed.
                                ws.Name = dt.TableName;

                                // table
                                Int32 colIndex = 0;
                                foreach (System.Data.DataColumn dc in dt.Columns) {
                                    colIndex = (colIndex + 1);
                                    // colIndex is 1-based and ends equal to the column count. For
                                    // columns Id, Name and Date it runs 1, 2, 3, so DefineName
                                    // writes headers to A1, B1 and C1. When transposed it writes
                                    // them to A1, A2 and A3, with the named value cells in column
                                    // B.
                                    DefineName(ws, prefix, dc, 1, colIndex, transpose);
                                }

                                // define naam
                                Excel.Range range = ws.get_Range(ws.Cells[1, 1], ws.Cells[2, colIndex]);
                                // The table name covers the header row plus one row below it, e.g.
                                // A1:C2 for three columns. Transposed, it covers two columns by
                                // colIndex rows, e.g. A1:B3.
                                if (transpose == true) {
                                    range = ws.get_Range(ws.Cells[1, 1], ws.Cells[colIndex, 2]);
                                }
                                if (range != null) {
                                    // The block name comes from GetRangeName(prefix, dt), the same
                                    // call UpdateTemplate uses to find the block again.
                                    range.Name = GetRangeName(prefix, dt);
                                }
                            }
                        }
                    }
                    // Excel is shown at the end and the application is not closed here. The caller
                    // owns the returned workbook and its application.
                    app.Visible = true;
                }
                catch (Exception ex) {
                    xx_Debug.Fail("Unable to create template", 1318, ex);
                }
            }
            return wb;
        }

        /// <summary>
        /// Builds the table-level name from TableName alone; prefix and an underscore separator are
        /// handed to xx_String.Prefix. A null table throws ArgumentNullException.
        /// </summary>
        public static String GetRangeName(String prefix, System.Data.DataTable table) {
            if (table == null) {
                throw new System.ArgumentNullException("table cannot be null");
            }
            return xx_String.Prefix(prefix, "_", table.TableName);
        }
        
        public static String GetRangeName(String prefix, System.Data.DataColumn column) {
            if (column == null) {
                throw new ArgumentNullException("column cannot be null");
            }
            if (column.Table == null) {
                throw new ArgumentException("column doens't belong to a table");
            }
            // Table and column are joined with an underscore before the prefix is applied; e.g.
            // table Orders and column Total give Orders_Total. Two tables can therefore hold equal
            // column names without their workbook names clashing.
            String name = String.Format("{0}_{1}", column.Table.TableName, column.ColumnName);
            name = xx_String.Prefix(prefix, "_", name);
            return name;
        }

        /// <param name="rowIndex">row index of column output</param>
        /// <param name="transpose"><transpose /></param>
        /// <exclude />
        public static void DefineName(Excel.Worksheet ws, String prefix, System.Data.DataColumn column, Int32 rowIndex, Int32 columnIndex, Boolean transpose) {
            // Writes one header cell for a column and defines the column's workbook name on the
            // cell where its values belong. A null sheet, a null column or a column outside any
            // table throws before anything is written.
            if (ws == null) {
                throw new ArgumentNullException("Worksheet cannot be null");
            }
            if (column == null) {
                throw new ArgumentNullException("column cannot be null");
            }
            if (column.Table == null) {
                throw new ArgumentException("column doens't belong to a table");
            }
            using (new xx_ExcelFixCurrentCulture()) {
                System.Data.DataTable dt = column.Table;

                // get rows/cols
                Int32 rowStart = rowIndex;
                // Without transpose, the header cell and the named cell are the same cell, at
                // (rowIndex, columnIndex).
                Int32 colStart = columnIndex;
                Int32 colEnd = columnIndex;
                // Transpose swaps row and column and moves the named cell one column to the right.
                // For example, rowIndex 1 and columnIndex 3 put the header in A3 and put the name
                // and number format on B3.
                if (transpose == true) {
                    rowStart = columnIndex;
                    colStart = rowIndex;
                    colEnd = rowIndex + 1;
                }

                // get range
                Excel.Range rangeStart = ws.Cells[rowStart, colStart] as Excel.Range;
                Excel.Range rangeEnd = ws.Cells[rowStart, colEnd] as Excel.Range;
                // Nothing is written if either Cells lookup fails to cast to Range.
                if ((rangeStart != null) && (rangeEnd != null)) {
                    String colName = GetRangeName(prefix, column);
                    // The header text is always the plain ColumnName, whatever prefix is used for
                    // the name.
                    rangeStart.Value = column.ColumnName;
                    // Transposed, the name sits on the value cell beside the header. Otherwise it
                    // sits on the header cell itself, so data written through the name starts at
                    // the header position.
                    if (transpose == true) {
                        rangeEnd.Name = colName;
                    } else {
                        rangeStart.Name = colName;
                    }

                    // format
                    if (column.DataType == typeof(System.String)) {
                        rangeEnd.NumberFormat = "@";
                    } else if (column.DataType == typeof(DateTime)) {
                        rangeEnd.NumberFormatLocal = "dd/mm/yyyy;@";
                    } else if ((column.DataType == typeof(Int16)) || (column.DataType == typeof(Int32)) || (column.DataType == typeof(Int64))) {
                        rangeEnd.NumberFormatLocal = "0";
                    } else if ((column.DataType == typeof(Single)) || (column.DataType == typeof(Double))) {
                        rangeEnd.NumberFormat = "0.00";
                    }
                }
            }
        }

        /// <summary>
        /// get document or template
        /// </summary>
        public static void CreateDoc(String templateFile, String templateTabName, String documentFile, String documentTabName, 
        ref Excel.Application app, out Excel.Workbook wbTemplate, out Excel.Workbook wbDocument, out Excel.Worksheet wsDocument, 
        Boolean overwriteDoc, Boolean overwriteDocAsk, Boolean overwriteTab, Boolean overwriteTabAsk) {
            // This local missing equals the class field; it is passed to SaveAs and Copy below.
            Object missing = System.Reflection.Missing.Value;
            using (new xx_ExcelFixCurrentCulture()) {
                // All out values are reset first, so each is assigned before any of the exceptions
                // below can leave the method.
                wbTemplate = null;
                wbDocument = null;
                wsDocument = null;

                // app
                CreateAppIfNotExists(ref app);

                // document
                if (!String.IsNullOrEmpty(documentFile)) {

                    // remove if indicated
                    if (overwriteDoc == true) {
                        // With overwriteDoc, an existing file is deleted so that OpenDoc finds
                        // nothing and the document is rebuilt from the template. xx_Path.FindFile
                        // receives documentFile by ref, so the path used afterwards is whatever it
                        // leaves there.
                        if (xx_Path.FindFile(ref documentFile, System.IO.SearchOption.TopDirectoryOnly) == true) {
                            Boolean isOk = false;
                            if (overwriteDocAsk == true) {
                                DialogResult dr = MessageBox.Show(String.Format(xx_Translate.ExcelFileExists_AskOverwrite, documentFile), xx_GlobalInfo.ActiveInstance.ApplicationName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                                // Yes deletes the existing file, No keeps and opens it, and Cancel
                                // aborts with an exception.
                                switch (dr) {
                                    case DialogResult.Yes:
                                        isOk = true;
                                        break;
                                    case DialogResult.No:
                                        isOk = false;
                                        break;
                                    case DialogResult.Cancel:
                                        throw new InvalidOperationException("Document file already exists, user aborted the operation");
                                }
                            } else {
                                // Without asking, overwriteDoc alone is enough to delete the found
                                // file.
                                isOk = true;
                            }
                            if (isOk == true) {
                                System.IO.File.Delete(documentFile);
                            }
                        }
                    }

                    // open existing document
                    wbDocument = OpenDoc(documentFile, ref app);
                    // A null result means no document file was found, or it was just deleted. The
                    // target directory is then prepared so the SaveAs further down can write
                    // there.
                    if (wbDocument == null) {

                        // create?
                        String pad = System.IO.Path.GetDirectoryName(documentFile);
                        String bestand = System.IO.Path.GetFileName(documentFile);
                        System.IO.DirectoryInfo di = null;
                        // CreateDirectory is called only when the folder is missing; both branches
                        // yield the DirectoryInfo used below.
                        if (System.IO.Directory.Exists(pad) == true) {
                            di = new System.IO.DirectoryInfo(pad);
                        }else {
                            di = System.IO.Directory.CreateDirectory(pad);
                        }
                        // A relative document path is made absolute against the prepared
                        // directory, so later SaveAs and FindFile calls get a full path.
                        if (System.IO.Path.IsPathRooted(documentFile) == false) {
                            documentFile = System.IO.Path.Combine(di.FullName, bestand);
                        }
                    }
                }

                // read template and fix page setup
                if (xx_Path.FindFile(ref templateFile, System.IO.SearchOption.TopDirectoryOnly) == true) {
                    wbTemplate = app.Workbooks.Add(templateFile);
                    FixPageSetup(wbTemplate);

                    // save
                    if (wbDocument == null) {
                        if (!String.IsNullOrEmpty(documentFile)) {
                            Object fileFormatExcel = missing;
                            String ext = System.IO.Path.GetExtension(documentFile);
                            // A file format is chosen only for Excel version 12.0 or later, and
                            // only for .xlsm and .xlsx, compared case-sensitively. For example,
                            // version 14.0 with out.xlsx gives xlOpenXMLWorkbook (51), while .xls
                            // or .XLSX keep Missing.
                            if (new Version(wbTemplate.Application.Version) >= new System.Version("12.0")) {
                                if (ext == ".xlsm") {
                                    fileFormatExcel = XlFileFormat2007.xlOpenXMLWorkbookMacroEnabled;
                                }else if (ext == ".xlsx") {
                                    fileFormatExcel = XlFileFormat2007.xlOpenXMLWorkbook;
                                }
                            }
                            wbTemplate.SaveAs(documentFile, fileFormatExcel, missing, missing, missing, missing, Excel.XlSaveAsAccessMode.xlNoChange, missing, missing, missing, missing);
                        }
                        // Without a documentFile, the unsaved template copy still becomes the
                        // document.
                        wbDocument = wbTemplate;
                        wbTemplate = app.Workbooks.Add(templateFile);
                    }
                }
                // Throws only when a template was named but no workbook was built from it. An
                // empty templateFile is allowed as long as a document exists.
                if (!String.IsNullOrEmpty(templateFile) && (wbTemplate == null)) {
                    throw new InvalidOperationException("Template workbook not found");
                }
                if (wbDocument == null) {
                    throw new InvalidOperationException("Document workbook not found");
                }

                // tab
                if (String.IsNullOrEmpty(documentTabName)) {
                    // With no tab name, the first sheet of the document is used and nothing is
                    // copied from the template.
                    if (wbDocument.Sheets.Count > 0) {
                        wsDocument = wbDocument.Sheets[1] as Excel.Worksheet;
                    }
                } else {
                    // FindWorkSheet matches the tab name exactly, case included.
                    wsDocument = FindWorkSheet(wbDocument, documentTabName);
                    // A template tab name makes the method copy that template sheet into the
                    // document under documentTabName. Without one, the document tab must already
                    // exist.
                    if (String.IsNullOrEmpty(templateTabName) == false) {
                        Excel.Worksheet wsRename1 = null;
                        Excel.Worksheet wsTemplate = FindWorkSheet(wbTemplate, templateTabName);
                        if (wsTemplate == null) {
                            throw new xx_ExcelException("Template tabname '{0}' not found in template workbook '{1}'", templateTabName, templateFile);
                        }
                        // An existing document tab is replaced only with overwriteTab; otherwise
                        // the method throws. Answering No to the prompt keeps the existing tab and
                        // copies nothing.
                        if (wsDocument != null) {
                            if (overwriteTab == true) {
                                Boolean isOk = true;
                                if (overwriteTabAsk == true) {
                                    DialogResult dr = MessageBox.Show(String.Format(xx_Translate.ExcelWorksheetExists_AskOverwrite, documentTabName), xx_GlobalInfo.ActiveInstance.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                                    isOk = (dr == DialogResult.Yes);
                                }
                                if (isOk == true) {
                                    wsRename1 = wsDocument;
                                    // The old sheet is renamed to "its" followed by the current
                                    // time as year-to-second digits plus a tenths digit. This
                                    // frees documentTabName for the copy, and the old sheet is
                                    // deleted only after the copy exists.
                                    wsRename1.Name = string.Format("its{0:yyyyMMddHHmmssF}", DateTime.Now);
                                    wsDocument = null;
                                }
                            } else {
                                throw new xx_ExcelException("Document tab '{0}' already exists", documentTabName);
                            }
                        }
                        if (wsDocument == null) {
                            // Copy with After set to the last sheet appends the template sheet at
                            // the end, so the last sheet is read back as the new one.
                            wsTemplate.Copy(missing, wbDocument.Sheets[wbDocument.Sheets.Count]);
                            wsDocument = wbDocument.Sheets[wbDocument.Sheets.Count] as Excel.Worksheet;
                            if (wsDocument == null) {
                                throw new InvalidOperationException("New document tab not found, did something go wrong in the creation procces?");
                            }
                            wsDocument.Name = documentTabName;
                        }

                        // rename?
                        if (wsRename1 != null) {
                            // DeleteSheetSafe clears and deletes the renamed old sheet, and throws
                            // if the sheet count did not drop.
                            DeleteSheetSafe(wsRename1);
                            wsRename1 = null;
                        }

                    }
                }
            }
            // Any path that ends without a worksheet ends in this exception, for example a tab
            // name that is not in the document when no template tab is given.
            if (wsDocument == null) {
                throw new xx_ExcelException(String.Format("Worksheet '{0}' not found", documentTabName));
            }
        }

        /// <exclude />
        private static void CreateAppIfNotExists(ref Excel.Application app) {
            // An application is created only when the caller passed null, so one instance can be
            // reused across CreateDoc, OpenDoc and ImportCsv. Alerts are turned off so that saves
            // and deletes run without prompts.
            if (app == null) {
                app = new Excel.Application();
                if (app != null) {
                    app.DisplayAlerts = false;
                    xx_Debug.Message("xx_ExcelUtil.CreateAppIfNotExists: using excel version {0} (build: {1}) on {2}", app.Version, app.Build, app.OperatingSystem);
                }
            }
        }

        /// <exclude />
        public static Excel.Workbook OpenDoc(string documentFile, ref Excel.Application app) {
            // Returns null when the file is not found; CreateDoc then treats the document as new.
            Excel.Workbook wb = null;
            using (new xx_ExcelFixCurrentCulture()) {

                // app
                CreateAppIfNotExists(ref app);
                xx_Debug.Message("xx_ExcelUtil.OpenDoc: using excel version {0} (build: {1}) on {2}", app.Version, app.Build, app.OperatingSystem);

                // get existing workbook
                if (xx_Path.FindFile(ref documentFile, System.IO.SearchOption.TopDirectoryOnly) == true) {
                    // The workbook is opened requesting write access.
                    wb = app.Workbooks.Open(documentFile, missing, false, missing, missing, missing, missing, missing, missing, true, missing, missing, missing);

                    // read-only? close it in read-only mode!
                    if ((wb != null) && (wb.ReadOnly)) {
                        wb.Close(false, null, null);
                        wb = null;

                        // open with MS Excel
                        // if MS Excel opens the file "for write" (!ReadOnly) 
                        // save the workbook
                        // wb.ReadOnly will still be false after this save, but when you close the document you reopen it
                        // in "read-only" mode (as you opened it)
                        wb = Marshal.BindToMoniker(documentFile) as Excel.Workbook;
                        // BindToMoniker returns the workbook for this file from whichever instance
                        // holds it. If that copy is writable, it is saved and closed so app can
                        // reopen it for writing.
                        if (!wb.ReadOnly) {
                            wb.Save();
                            wb.Close(false, null, null);
                            wb = null;
                            wb = app.Workbooks.Open(documentFile, missing, false, missing, missing, missing, missing, missing, missing, true, missing, missing, missing);
                        }

                        // not opened "for write"?
                        if ((wb != null) && (wb.ReadOnly)) {
                            throw new xx_ExcelException("Excel workbook cannot be edited in readonly mode. It is possible the file is already opened\n by another application/user or you do not have write access.");
                        }
                    }

                    // page setup
                    if (wb != null) {
                        // Every opened document has its print area and print titles rewritten by
                        // FixPageSetup before it is returned.
                        FixPageSetup(wb);
                    }
                }
            }
            return wb;
        }

        /// <exclude />
        public static Object ToSafeObject(Object val) {
            // Converts a value into something a cell accepts. Dates before ExcelMinDate become
            // text and images become an empty string. Strings lose their carriage returns, and the
            // listed primitive types pass through unchanged. Anything else, null included, becomes
            // its String.Format text.
            Object result = val;

            // date, short-date?
            DateTime? dt = null;
            if (val is DateTime) {
                dt = (DateTime)val;
            }
            // A DateTime even one tick before 1900-01-01 is written as its default string form.
            // 1900-01-01 itself stays a DateTime.
            if ((dt.HasValue == true) && (dt.Value < new DateTime(1900, 1, 1))) {
                result = String.Format("{0}", dt.Value);
            }else if (val is System.Drawing.Image) {
                result = "";
            }else if ((val is String) || (val is Boolean) || (val is Int16) || (val is Int32) || (val is Int64) || (val is UInt16) || (val is UInt32) || (val is UInt64) || (val is Single) || (val is Double) || (val is Decimal) || (val is DateTime) || (val is Char)) {
                if (val is String) {
                    // Only carriage returns are stripped, so "a\r\nb" becomes "a\nb" and keeps its
                    // line break inside the cell.
                    result = String.Format("{0}", val).Replace("\r", "");
                } else {
                    result = val;
                }
            } else {
                // String.Format turns null into an empty string, so a null value clears the cell
                // rather than being skipped.
                result = String.Format("{0}", val);
            }
            return result;
        }

        /// <summary>
        /// oldest time for excel
        /// </summary>
        /// <salute />
        public static DateTime ExcelMinDate {
            get {
                // Returns the same 1900-01-01 boundary that ToSafeObject uses to decide which
                // dates are written as text.
                return new DateTime(1900, 1, 1);
            }
        }

        /// <summary>
        /// get range (boundaries)
        /// </summary>
        /// <salute />
        public static Excel.Range GetBoundaryRange(Excel.Worksheet ws, params System.String[] names) {
            // Stays null when none of the names resolve; names not found on ws are skipped.
            Excel.Range result = null;
            using (new xx_ExcelFixCurrentCulture()) {
                foreach (String s in names) {
                    Excel.Name range = FindName(ws, s);
                    if (range != null) {
                        if (result == null) {
                            // The first found name seeds the result, so on its own pass it is
                            // merged with itself.
                            result = range.RefersToRange;
                        }

                        // calculate row/col values
                        Excel.Range prevRange = range.RefersToRange;
                        // Each array holds the first and last row (or column) of the running
                        // result and of the current name. After sorting, element 0 is the smallest
                        // start and element 3 the largest end. For example, result B2:C3 and a
                        // name on E5 give rows 2,3,5,5 and columns 2,3,5,5, so the new result is
                        // B2:E5.
                        Int32[] rows = new Int32[4];
                        Int32[] cols = new Int32[4];
                        rows[0] = result.Row;
                        cols[0] = result.Column;
                        rows[1] = (rows[0] + result.Rows.Count) - 1;
                        cols[1] = (cols[0] + result.Columns.Count) - 1;
                        rows[2] = prevRange.Row;
                        cols[2] = prevRange.Column;
                        rows[3] = (rows[2] + prevRange.Rows.Count) - 1;
                        cols[3] = (cols[2] + prevRange.Columns.Count) - 1;
                        System.Array.Sort(rows);
                        System.Array.Sort(cols);
                        int rowStart = rows[0];
                        int rowEnd = rows[3];
                        int colStart = cols[0];
                        int colEnd = cols[3];
                        // The result is always the full rectangle between these corners, so cells
                        // lying between non-adjacent names are included.
                        result = ws.get_Range(ws.Cells[rowStart, colStart], ws.Cells[rowEnd, colEnd]);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps only the named columns when old rows are removed, not entire sheet rows.
        /// </summary>
        public static void Fill(Excel.Name name, Object[,] data, Excel.XlInsertShiftDirection? shift) {
            Fill(name, data, shift, false);
        }

        public static void Fill(Excel.Name name, Object[,] data, Excel.XlInsertShiftDirection? shift, Boolean entireRow) {
            using (new xx_ExcelFixCurrentCulture()) {
                // Nothing happens when the name no longer refers to a range.
                Excel.Range range = name.RefersToRange;
                if (range != null) {

                    // find range 
                    Excel.Range resize = Fill(range, data, shift, entireRow);

                    // reset range
                    if (resize != null) {
                        // After filling, the sheet is activated again and the name is pointed at
                        // the returned block. The name thus grows or shrinks to the new data size
                        // for the next Fill.
                        FixActiveSheet(range);
                        name.RefersTo = resize;
                    }
                }
            }
        }

        public static Excel.Range Fill(Excel.Range range, object[,] data, Excel.XlInsertShiftDirection? shift) {
            return Fill(range, data, shift, false);
        }
        
        /// <summary>
        /// Defaults to sorting the filled block on its first column.
        /// </summary>
        public static Excel.Range Fill(Excel.Range range, Object[,] data, Excel.XlInsertShiftDirection? shift, Boolean entireRow) {
            return Fill(range, data, shift, entireRow, true);
        }

        /// <summary>
        /// Replaces a range's contents with a 2-D array. It clears and shrinks the old block, sizes
        /// a new block to the data, and optionally inserts sheet rows so that content below moves
        /// down. It then writes the values, optionally sorts them, and restores the selection, the
        /// sheet's visibility and the active sheet. The filled block is returned, and the Name
        /// overload uses it to redefine the name.
        /// </summary>
        public static Excel.Range Fill(Excel.Range range, Object[,] data, Excel.XlInsertShiftDirection? shift, Boolean entireRow, Boolean sort) {
            // Stays null when data has no rows or no columns, and is then also the return value.
            Excel.Range unionRange = null;

            using (new xx_ExcelFixCurrentCulture()) {
                // Lengths come from the upper bounds, so data is read as a zero-based [rows,
                // columns] array; an array with zero rows gives len1 0.
                Int64 len1 = data.GetUpperBound(0) + 1;
                Int64 len2 = data.GetUpperBound(1) + 1;
                if ((range != null) && (range.Worksheet != null)) {
                    // Rejects data that would run past the sheet's last row or column. For
                    // example, a range starting at row 10 on a sheet with 100 rows cannot take 91
                    // rows, since 10 + 91 > 100.
                    if ((range.Row + len1) > range.Worksheet.Rows.Count) {
                        throw new System.ArgumentException(String.Format("Max Worksheet size ({0}) exceeded. Inserting {1} rows.", range.Worksheet.Rows.Count, len1));
                    }
                    if ((range.Column + len2) > range.Worksheet.Columns.Count) {
                        throw new System.ArgumentException(String.Format("Max Worksheet size ({0}) exceeded. Inserting {1} columns.", range.Worksheet.Columns.Count, len2));
                    }
                }

                // werkt niet indien niet zichtbaar
                Excel.Worksheet wsActive = null;
                Excel.XlSheetVisibility? wsVisible = null;
                // A hidden sheet is made visible here, and its old state is kept in wsVisible. The
                // previously active sheet is remembered in wsActive so it can be restored at the
                // end.
                if (range.Worksheet != null) {
                    Excel.Workbook wb = range.Worksheet.Parent as Excel.Workbook;
                    if (wb != null) {
                        wsActive = wb.ActiveSheet as Excel.Worksheet;
                    }
                    if (range.Worksheet.Visible != Excel.XlSheetVisibility.xlSheetVisible) {
                        wsVisible = range.Worksheet.Visible;
                        range.Worksheet.Visible = Excel.XlSheetVisibility.xlSheetVisible;
                    }
                }

                // oude data opruimen
                Excel.Range prevRange = null;

                // fix active worksheet
                FixActiveSheet(range);

                // selection
                Excel.Window window = GetWindow(range);
                if (window == null) {
                    throw new xx_ExcelException("window not found for specified range");
                }
                // The user's current selection is saved so it can be selected again after Fill has
                // moved the selection around.
                prevRange = window.Selection as Excel.Range;

                // Columns / Rows !!
                if (range.Rows.Rows.Count > 0) {
                    // Bug in COM Object interop !? aantal kolommen aanpassen lukt niet, dus eerst rijen en kolommen resetten naar 1 1
                    range.ClearContents();

                    // remove rows
                    if (range.Rows.Rows.Count > 1) {
                        // The block's top Rows.Count - 1 rows are deleted with shift up; a 5-row
                        // block loses 4 rows, so old data rows do not stay behind. With entireRow,
                        // whole sheet rows are deleted rather than only the block's columns.
                        FixActiveSheet(range);
                        Excel.Range resizeRange = range.get_Resize(range.Rows.Count - 1, range.Columns.Count);
                        if (resizeRange != null) {
                            if (entireRow) {
                                resizeRange = resizeRange.EntireRow;
                            }
                            resizeRange.Delete(Excel.XlDeleteShiftDirection.xlShiftUp);
                        }
                    }
                }

                // fill range vullen en einde range teruggeven
                if ((len1 > 0) && (len2 > 0)) {

                    // fix setactive
                    // create resized range again (!)
                    unionRange = range.get_Resize(len1, len2);
                    // unionRange starts at the range's top-left and is sized to the data, e.g. 3
                    // rows by 4 columns for an Object[3,4].
                    if (unionRange != null) {

                        // selecteer alvast range
                        SafeSelect(unionRange);

                        // insert rows
                        if (shift != null) {
                            // With a shift direction, entire rows are inserted at the range's top
                            // for the size difference; a 1-row range and 6 data rows insert 5
                            // rows. Without a shift, the data overwrites the cells below.
                            Int32 rowInsert = unionRange.Rows.Count - range.Rows.Count;
                            if (rowInsert > 0) {
                                Excel.Range rangeInsertAt = range.get_Resize(rowInsert, len2);
                                if (rangeInsertAt != null) {
                                    rangeInsertAt.EntireRow.Insert(shift.Value);
                                }
                            }
                            Excel.Window window2 = GetWindow(unionRange);
                            if (window2 == null) {
                                throw new xx_ExcelException("window not found for specified range");
                            }
                            // After the insert, the block is read back from the window selection,
                            // which SafeSelect set to unionRange before the rows were inserted.
                            unionRange = window2.Selection as Excel.Range;
                        }

                        // insert data
                        if (unionRange != null) {
                            // Formats of the target block are cleared before values are written.
                            unionRange.ClearFormats();
                            // Large arrays are written in slices of at most 10000 rows. 25000 rows
                            // go as 10000 at offset 0, 10000 at offset 10000, and a 5000-row array
                            // at offset 20000. Smaller arrays are assigned in a single Value call.
                            Int64 maxLen = 10000;
                            if (len1 > maxLen) {
                                Object[,] dataSplit = new Object[maxLen, len2];
                                Int64 pos1 = 0;
                                while (pos1 < len1) {
                                    Int64 tmplen = System.Math.Min(maxLen, len1 - pos1);
                                    // Only the last, shorter slice gets a smaller buffer; full
                                    // slices reuse the same array.
                                    if (tmplen < maxLen) {
                                        dataSplit = new Object[tmplen, len2];
                                    }

                                    // create splitted range
                                    Excel.Range fillRangeSplit = unionRange.get_Offset(pos1, 0).get_Resize(tmplen, len2);
                                    for (Int64 i = 0; i < tmplen; i++) {
                                        for (Int64 j = 0; j < len2; j++) {
                                            dataSplit[i, j] = data[pos1 + i, j];
                                        }
                                    }
                                    if (fillRangeSplit != null) {
                                        fillRangeSplit.Value = dataSplit;
                                    }

									// slice to fit range
                                    pos1 += maxLen;
                                }
                            } else {
                                unionRange.Value = data;
                            }

                            // sort
                            if (sort == true) {
                                // The sort is ascending on the block's first column only and
                                // assumes no header row, so the first data row takes part in the
                                // sort.
                                Excel.Range sortKey = range.Application.get_Range(unionRange.Cells[1, 1], unionRange.Cells[1, 1]);
                                unionRange.Sort(sortKey, Excel.XlSortOrder.xlAscending, missing, missing, Excel.XlSortOrder.xlAscending, missing, Excel.XlSortOrder.xlAscending, Excel.XlYesNoGuess.xlNo, missing, false, Excel.XlSortOrientation.xlSortColumns, Excel.XlSortMethod.xlStroke);
                                ReleaseComObject(sortKey);
                                sortKey = null;
                            }
                        }
                    }

                    // reselect range
                    if (prevRange != null) {
                        try {
                            // Restoring the user's selection is best effort: a failure is logged
                            // and Fill carries on.
                            SafeSelect(prevRange);
                        }
                            catch (Exception ex) {
                            xx_Debug.Fail("Excel util - Could not safe select initial selection", 76431, ex);
                        }
                        ReleaseComObject(prevRange);
                        prevRange = null;
                    }

                    // set visible again if needed
                    if ((wsVisible != null) && (range.Worksheet != null)) {
                        // The sheet's former hidden state and the former active sheet are put
                        // back, and the remembered wrappers are released.
                        range.Worksheet.Visible = wsVisible.Value;
                    }
                    if (wsActive != null) {
                        FixActiveSheet(wsActive);
                        ReleaseComObject(wsActive);
                        wsActive = null;
                    }
                }
            }
            return unionRange;
        }

        public static void Fill(Excel.Worksheet sheet, Dictionary<String, Object> keywords, Dictionary<String, Excel.Name> nameCache) {
            // Writes each keyword value into the cell its key names, with no offset.
            Fill(sheet, keywords, 0, 0, nameCache);
        }
        
        /// <param name="rowOffset">Row offset from range name</param>
        /// <param name="columnOffset">Column offset from range name</param>
        public static void Fill(Excel.Worksheet sheet, Dictionary<String, Object> keywords, Int32 rowOffset, Int32 columnOffset, Dictionary<String, Excel.Name> nameCache) {
            // Keys are workbook names; a key with no matching name on the sheet is skipped.
            foreach (KeyValuePair<String, Object> kvp in keywords) {
                Excel.Range range = null;
                // Without a cache, each key is looked up on the sheet. With one, missed keys are
                // looked up and added, null results included, so a missing name is not searched
                // for again.
                if (nameCache == null) {
                    range = xx_ExcelUtil.FindRange(sheet, kvp.Key as String);
                } else {
                    Excel.Name name = FindNameInCache(nameCache, kvp.Key, sheet, true);
                    if (name != null) {
                        using (new xx_ExcelFixCurrentCulture()) {
                            range = name.RefersToRange;
                        }
                    }
                }
                if (range != null) {
                    // Values pass through ToSafeObject first, so a null clears the cell and early
                    // dates are written as text.
                    Object val = ToSafeObject(kvp.Value as Object);
                    using (new xx_ExcelFixCurrentCulture()) {

                        // apply offset
                        if ((rowOffset > 0) || (columnOffset > 0)) {
                            Excel.Range rangeOffset = range.get_Offset(rowOffset, columnOffset);
                            ReleaseComObject(range);
                            range = rangeOffset;
                        }

                        // If the name covers several cells, the same value is written to each of
                        // them.
                        range.Value = val;
                    }
                    // Each range wrapper is released right after use, so repeated fills do not
                    // keep COM references alive.
                    ReleaseComObject(range);
                    range = null;
                }
            }
        }

        /// <exclude />
        public static Dictionary<String, Excel.Name> CreateNameCache(Excel.Worksheet sheet, Dictionary<String, Object> keywords) {
            // Maps each keyword to the Name found on the sheet, or to null when none matches. The
            // keys come from a Dictionary, so Add never meets a duplicate.
            Dictionary<String, Excel.Name> cache = new Dictionary<string, Microsoft.Office.Interop.Excel.Name>();
            foreach (KeyValuePair<String, Object> kvp in keywords) {
                Excel.Name name = FindName(sheet, kvp.Key as String);
                cache.Add(kvp.Key, name);
            }
            return cache;
        }

        /// <exclude />
        public static Dictionary<String, Excel.Name> CreateNameCache(Excel.Workbook wb) {
            if (wb == null) {
                throw new ArgumentNullException("wb cannot be null");
            }
            Dictionary<String, Excel.Name> cache = new Dictionary<string, Microsoft.Office.Interop.Excel.Name>();
            using (new xx_ExcelFixCurrentCulture()) {

                // get names
                AddNameToNameCache(wb.Names, cache);
                foreach (Object o in wb.Sheets) {
                    Excel.Worksheet ws = o as Excel.Worksheet;
                    if (ws != null) {
                        AddNameToNameCache(ws.Names, cache);
                    }
                }
            }
            return cache;
        }

        /// <exclude />
        private static void AddNameToNameCache(Excel.Names names, Dictionary<String, Excel.Name> cache) {
            foreach (Excel.Name name in names) {
                String s = GetNameCacheKey(name);
                // Duplicate keys are skipped rather than overwritten.
                if (!cache.ContainsKey(s)) {
                    cache.Add(s, name);
                }
            }
        }

        /// <exclude />
        private static String GetNameCacheKey(Excel.Name name) {
            // Strips a sheet qualifier, so a name reported as Sheet2!Total is keyed as Total; a
            // name without '!' is kept whole.
            String s = name.Name;
            Int32 i = s.IndexOf('!');
            if (i != -1) {
                s = s.Substring(i + 1);
            }
            return s;
        }

        /// <exclude />
        public static Excel.Name FindNameInCache(Dictionary<String, Excel.Name> nameCache, String name) {
            // Lookup without adding: returns null for an empty name, a null cache or a miss, and
            // returns whatever the cache stores for a hit, which can itself be null.
            return FindNameInCache(nameCache, name, null, false);
        }
        
        /// <exclude />
        private static Excel.Name FindNameInCache(Dictionary<String, Microsoft.Office.Interop.Excel.Name> nameCache, String name, Excel.Worksheet sheet, Boolean addIfNotFound) {
            Excel.Name result = null;
            if (!String.IsNullOrEmpty(name) && (nameCache != null)) {
                if (nameCache.ContainsKey(name) == true) {
                    result = nameCache[name];
                }else if ((addIfNotFound == true) && (sheet != null)) {
                    result = FindName(sheet, name);
                    nameCache.Add(name, result);
                }
            }
            return result;
        }

        /// <exclude />
        public static Excel.Range FindRange(Excel.Worksheet sheet, String name) {
            Excel.Range range = null;
            using (new xx_ExcelFixCurrentCulture()) {
                try {
                    // get_Range accepts a defined name or an address. When Excel cannot resolve
                    // it, the COMException is swallowed and callers get null.
                    range = sheet.get_Range(name, Type.Missing);
                } catch (System.Runtime.InteropServices.COMException) {
                }
            }
            return range;
        }

        /// <exclude />
        public static Excel.Range FindRange(Excel.Worksheet sheet, Int32 rowIndex, Int32 columnIndex) {
            Excel.Range range = null;
            using (new xx_ExcelFixCurrentCulture()) {
                try {
                    // Cells is 1-based; an index that Excel rejects with a COMException yields
                    // null.
                    range = sheet.Cells[rowIndex, columnIndex] as Excel.Range;
                } catch (System.Runtime.InteropServices.COMException) {
                }
            }
            return range;
        }

        /// <exclude />
        public static Excel.Name FindName(Excel.Workbook wb, String name) {
            Excel.Name result = null;
            using (new xx_ExcelFixCurrentCulture()) {
                // Sheets are searched in order, and the loop stops at the first sheet where the
                // name resolves. Sheets that are not worksheets fail the cast and are skipped.
                for (Int32 i = 1; (i <= wb.Sheets.Count) && (result == null); i++) {
                    Excel.Worksheet ws = wb.Sheets[i] as Excel.Worksheet;
                    if (ws != null) {
                        result = FindName(ws, name);
                    }
                }
            }
            return result;
        }

        /// <exclude />
        public static Excel.Name FindName(Excel.Worksheet sheet, String name) {
            Excel.Name result = null;
            using (new xx_ExcelFixCurrentCulture()) {
                try {
                    // The name is first resolved to a range, and Range.Name then gives the Name
                    // object defined on it. A COMException from either step leaves the result
                    // null.
                    Excel.Range range = xx_ExcelUtil.FindRange(sheet, name);
                    if (range != null) {
                        result = range.Name as Excel.Name;
                    }
                } catch (System.Runtime.InteropServices.COMException) {
                }
            }
            return result;
        }

        /// <exclude />
        public static void DeleteSheetSafe(Excel.Worksheet ws) {
            Object missing = System.Reflection.Missing.Value;
            // Deletes a worksheet with alerts off, retries once on the COM error held in
            // HRESULT_0x800A03EC, and then checks that the workbook has one sheet fewer.
            if (ws != null) {

                // set active
                xx_ExcelUtil.FixActiveSheet(ws);

                using (new xx_ExcelFixCurrentCulture()) {
                    // The sheet count before deleting is kept for the check at the end; it stays
                    // null when the parent is not a Workbook.
                    Int32? sheetCount1 = null;
                    Excel.Workbook wb = ws.Parent as Excel.Workbook;
                    if (wb != null) {
                        Excel.Sheets sheets = wb.Sheets;
                        sheetCount1 = sheets.Count;
                        ReleaseComObject(sheets);
                        xx_Debug.Message("SheetCountBeforeDelete{0}", sheetCount1);
                    }
                    Excel.Application app = ws.Application;
                    // DisplayAlerts is switched off so Delete shows no confirmation prompt. The
                    // old value is restored in the finally block whatever happens.
                    Boolean old = app.DisplayAlerts;
                    ws.Application.DisplayAlerts = false;

                    try {
                        {
                            // verwijder cel
                            Excel.Range range = ws.UsedRange;
                            // The sheet's used cells are cleared of content and formats before the
                            // sheet itself is deleted.
                            if (range != null) {
                                range.Clear();
                            }

                            // verwijder alles
                            range.Delete(missing);
                            ReleaseComObject(range);
                            // ws.Cells covers the whole sheet, so every cell's contents are
                            // cleared as well.
                            Excel.Range range2 = ws.Cells;
                            range2.ClearContents();
                            ReleaseComObject(range2);

                            // close empty
                            try {
                                ws.Delete();
                                // After a successful delete, the wrapper is released down to zero.
                                FinalReleaseComObject(ws);
                            }catch (System.Runtime.InteropServices.COMException ex) {

                                // delete fail?
                                if (ex.ErrorCode == HRESULT_0x800A03EC) {

                                    // resend, options
                                    Boolean v = app.Visible;
                                    // Before the retry, a workbook that is writable and exists on
                                    // disk under a rooted path is saved. Otherwise Excel is made
                                    // visible instead, and the inner finally block puts visibility
                                    // back.
                                    if ((wb != null) && (wb.ReadOnly == false) && (!String.IsNullOrEmpty(wb.FullName)) && (System.IO.Path.IsPathRooted(wb.FullName)) && System.IO.File.Exists(wb.FullName)) {
                                        wb.Save();
                                    }else {
                                        app.Visible = true;
                                    }
                                    try {
                                        ws.Delete();
                                    } catch (Exception ex2) {
                                        throw ex2;
                                    } finally {
                                        if (app.Visible != v) {
                                            app.Visible = v;
                                        }
                                    }
                                }else {
                                    // Other COM errors are rethrown.
                                    throw ex;
                                }
                            }
                        }
                    } catch (Exception ex) {

                        // let op: worksheet niet meer bruikbaar
                        throw ex;
                    } finally {
                        app.DisplayAlerts = old;
                    }

                    // controle
                    Excel.Sheets sheets2 = wb.Sheets;
                    Int32 sheetCount2 = sheets2.Count;
                    ReleaseComObject(sheets2);
                    xx_Debug.Message("SheetCountAfterDelete{0}", sheetCount2);
                    // The sheet count is read again. If it did not drop below the earlier count,
                    // the delete is treated as failed and an exception is thrown.
                    if ((wb != null) && (sheetCount1 != null) && (sheetCount2 >= sheetCount1)) {
                        throw new xx_ExcelException("The sheetcount of a workbook cannot be the same of before the delete of a sheet");
                    }
                }
            }
        }

        /// <exclude />
        public static Excel.Worksheet FindWorkSheet(Excel.Workbook workbook, String name) {
            // Returns the first worksheet whose Name equals the given name exactly, or null.
            // Wrappers of non-matching sheets and of the Sheets collection are released along the
            // way.
            Excel.Worksheet sheet = null;
            using (new xx_ExcelFixCurrentCulture()) {
                Excel.Sheets sheets = workbook.Sheets;
                for (int i = 1; (i <= sheets.Count); i++) {
                    Excel.Worksheet sheetTmp = sheets[i] as Excel.Worksheet;
                    if (sheetTmp != null) {
                        if (Object.Equals(sheetTmp.Name, name)) {
                            sheet = sheetTmp;
                            break;
                        } else {
                            ReleaseComObject(sheetTmp);
                        }
                    }
                }
                ReleaseComObject(sheets);
            }
            return sheet;
        }

        /// <summary>
        /// Releases the runtime callable wrapper of a COM object; an object that is not a COM
        /// object has none, and is left alone.
        /// </summary>
        /// <exclude />
        private static Int32 ReleaseComObject(Object o) {
            // Returns the wrapper's remaining reference count from Marshal.ReleaseComObject, or 0
            // for a non-COM object.
            return Marshal.IsComObject(o) ? Marshal.ReleaseComObject(o) : 0;
        }

        /// <exclude />
        private static Int32 FinalReleaseComObject(Object o) {
            // FinalReleaseComObject drops the count to zero at once; non-COM objects also give 0.
            return Marshal.IsComObject(o) ? Marshal.FinalReleaseComObject(o) : 0;
        }

        /// <exclude />
        public static void CloseAppSafe(Excel.Application app) {
            xx_Debug.Message("ExportExcel.CloseAppSafe");
            Object missing = System.Reflection.Missing.Value;
            if (app != null) {
                using (new xx_ExcelFixCurrentCulture()) {
                    try {
                        // Workbooks are closed from the last to the first without saving, so
                        // unsaved changes are discarded; the loop ends when the collection is
                        // empty.
                        while (app.Workbooks.Count > 0) {
                            (app.Workbooks[app.Workbooks.Count] as Excel.Workbook).Close(false, missing, missing);
                        }
                        // The Workbooks collection and then, after Quit, the application wrapper
                        // are fully released, and each returned count is logged.
                        Int32 c = FinalReleaseComObject(app.Workbooks);
                        xx_Debug.Message("ExportExcel.CloseAppSafe: FinalReleaseComObject (app.Workbooks): {0}", c);
                        app.Quit();
                        c = FinalReleaseComObject(app);
                        xx_Debug.Message("ExportExcel.CloseAppSafe: FinalReleaseComObject (app): {0}", c);
                    } catch (Exception ex) {
                        // Any failure is only logged, so callers such as the finally block in
                        // ImportCsv get no exception from here.
                        xx_Debug.Fail("Unable to close Excel Application", 1203, ex);
                    } finally {
                        // Setting app to null only clears this parameter; the caller's variable
                        // still holds its reference.
                        app = null;
                    }
                }
            }
        }

        /// <exclude />
        public static Int32 CopyAndInsertRange(Excel.Range range, Int32 rowOffset, String rangeToCopy) {
            if (range != null) {
                using (new xx_ExcelFixCurrentCulture()) {
                    Excel.Range rangeCopy = xx_ExcelUtil.FindRange(range.Worksheet, rangeToCopy);
                    if (rangeCopy != null) {
                        // Rows are inserted with shift down, starting one row below rowOffset and
                        // sized like the source block. The source is then copied to rowOffset. For
                        // example, rowOffset 2 and a 3-row source give an insert at offset 3 and a
                        // copy at offset 2, and 5 is returned for the next call.
                        Excel.Range range1 = range.get_Offset(rowOffset + 1, 0);
                        Excel.Range range2 = range1.get_Resize(rangeCopy.Rows.Count, rangeCopy.Columns.Count);
                        range2.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
                        Excel.Range range0 = range.get_Offset(rowOffset, 0);
                        rangeCopy.Copy(range0);
                        rowOffset += rangeCopy.Rows.Count;
                        ReleaseComObject(range1);
                        ReleaseComObject(range2);
                        ReleaseComObject(range0);
                    }
                }
            }
            // Returns rowOffset unchanged when range is null or rangeToCopy does not resolve on
            // its sheet.
            return rowOffset;
        }

        /// <exclude />
        public static void FixPageSetup(Excel.Worksheet ws) {
            using (new xx_ExcelFixCurrentCulture()) {
                if (ws == null) {
                    throw new ArgumentNullException("Worksheet cannot be null");
                }
                xx_Debug.Message("xx_ExcelUtil.FixPageSetup: work sheet: {0}", ws.Name);

                // afdrukbereik
                Excel.Name nameAfdrukbereik = FindName(ws, "Print_Area");
                // Print_Area is read as an absolute A1 address and the name is deleted. The
                // address is then assigned again through this sheet's PageSetup.PrintArea.
                if (nameAfdrukbereik != null && nameAfdrukbereik.RefersToRange != null) {
                    string range = nameAfdrukbereik.RefersToRange.get_Address(true, true, Excel.XlReferenceStyle.xlA1, null, null);
                    xx_Debug.Message("xx_ExcelUtil.FixPageSetup: printArea: {0}", range);
                    nameAfdrukbereik.Delete();
                    nameAfdrukbereik = null;
                    ws.PageSetup.PrintArea = range;
                } else {
                    xx_Debug.Message("xx_ExcelUtil.FixPageSetup: no print area found");
                }      
                              
                // rijen en kolommkoppen
                Excel.Name nameRijenEnKolomKoppen = FindName(ws, "Print_Titles");
                // Print_Titles can hold a row block and a column block joined by ',' or ';'. For
                // example, $1:$2,$A:$A splits into $1:$2, which spans every column and becomes
                // PrintTitleRows, and $A:$A, which spans every row and becomes PrintTitleColumns.
                if ((nameRijenEnKolomKoppen != null) && (nameRijenEnKolomKoppen.RefersToRange != null)) {
                    String titles = nameRijenEnKolomKoppen.RefersToRange.get_Address(true, true, Excel.XlReferenceStyle.xlA1, null, null);
                    xx_Debug.Message("xx_ExcelUtil.FixPageSetup: printTitles: {0}", titles);

                    // multiple properties?
                    String[] parts = titles.Split(new Char[]{';', ','}, System.StringSplitOptions.RemoveEmptyEntries);
                    Excel.Range rowTitles = null;
                    Excel.Range colTitles = null;
                    foreach (String s in parts) {
                        Excel.Range rng = FindRange(ws, s);
                        if (rng != null) {
                            // Parts that span neither all columns nor all rows are ignored; when
                            // several parts of one kind qualify, the last one wins.
                            if (rng.Columns.Count == ws.Columns.Count) {
                                rowTitles = rng;
                            }else if (rng.Rows.Count == ws.Rows.Count) {
                                colTitles = rng;
                            }
                        }
                    }

                    // delete and add excel property
                    nameRijenEnKolomKoppen.Delete();
                    nameRijenEnKolomKoppen = null;

                    // add again
                    if (rowTitles != null) {
                        titles = rowTitles.get_Address(true, true, Excel.XlReferenceStyle.xlA1, null, null);
                        xx_Debug.Message("xx_ExcelUtil.FixPageSetup: re-assign printTitleRows: {0}", titles);
                        ws.PageSetup.PrintTitleRows = titles;
                    } else {
                        xx_Debug.Message("xx_ExcelUtil.FixPageSetup: no PrintTitleRows to be set");
                    }
                    if (colTitles != null) {
                        titles = colTitles.get_Address(true, true, Excel.XlReferenceStyle.xlA1, null, null);
                        xx_Debug.Message("xx_ExcelUtil.FixPageSetup: re-assign printTitleCols: {0}", titles);
                        ws.PageSetup.PrintTitleColumns = titles;
                    } else {
                        xx_Debug.Message("xx_ExcelUtil.FixPageSetup: no PrintTitleColumns to be set");
                    }
                }else {
                    xx_Debug.Message("xx_ExcelUtil.FixPageSetup: no print titles found");
                }
            }
        }
        
        public static void FixPageSetup(Excel.Workbook wb) {
            if (wb == null) {
                throw new ArgumentNullException("Workbook cannot be null");
            }
            // Every worksheet of the workbook is fixed, in sheet order; other sheet types fail the
            // cast and are skipped.
            for (int i = 1; i <= wb.Sheets.Count; i++) {
                Excel.Worksheet ws = wb.Sheets[i] as Excel.Worksheet;
                if (ws != null) {
                    FixPageSetup(ws);
                }
            }
        }

        /// <exclude />
        public static Dictionary<Excel.Range, System.Data.DataColumn[]> FindRanges(xx_DataTable dt, Excel.Worksheet ws, String namePrefix) {
            // Defaults to including the table name in the looked-up names.
            return FindRanges(dt, ws, namePrefix, true);
        }
        
        /// <exclude />
        public static Dictionary<Excel.Range, System.Data.DataColumn[]> FindRanges(xx_DataTable dt, Excel.Worksheet ws, String namePrefix, Boolean includeTableName) {

            // result
            Dictionary<Excel.Range, System.Data.DataColumn[]> range_columns = new Dictionary<Excel.Range, System.Data.DataColumn[]>();

            using (new xx_ExcelFixCurrentCulture()) {

                // lookup name columns
                String[] columnNames = dt.GetColumnNames(namePrefix, includeTableName, "_");
                // Both lookups come from xx_DataTable with the same prefix, table-name flag and
                // underscore separator, so each looked-up name can be mapped back to its
                // DataColumn.
                Dictionary<String, System.Data.DataColumn> columnNames2 = dt.GetColumnNamesAsDictionary(namePrefix, includeTableName, "_");
                // namesFound1 keeps every looked-up name, with null for misses; namesFound2
                // collects only the names that exist on the sheet.
                Dictionary<String, Excel.Name> namesFound1 = new Dictionary<string, Excel.Name>(dt.Columns.Count);
                List<Excel.Name> namesFound2 = new List<Excel.Name>();

                // find names
                foreach (String s in columnNames) {
                    Excel.Name rng = xx_ExcelUtil.FindName(ws, s);
                    if (namesFound1.ContainsKey(s)) {
                        namesFound1[s] = rng;
                    } else {
                        namesFound1.Add(s, rng);
                    }
                    if (rng != null) {
                        namesFound2.Add(rng);
                    }
                }

                // sort columns oopsies, maak aaneengesloten blokken van
                namesFound2.Sort(SortByStartColumn);

                // combine rows to range
                Int32 startIndex = 0;
                // Names are grouped into runs. A run ends when there is no next name, or the next
                // name is not in the following column or lies on another row. For example, names
                // on B1, C1, D1 and F1 give two runs: B1:D1 with three columns and F1 with one.
                for (Int32 i = 0; (i < namesFound2.Count); i++) {
                    Excel.Name currName = namesFound2[i];
                    Excel.Name nextName = null;
                    if (i < namesFound2.Count - 1) {
                        nextName = namesFound2[i + 1];
                    }
                    if (currName != null) {
                        Excel.Range currRange = currName.RefersToRange;
                        Excel.Range nextRange = null;
                        if (nextName != null) {
                            nextRange = nextName.RefersToRange;
                        }
                        if (currRange != null) {

                            // check next cell
                            if ((nextRange == null) || (nextRange == null) || (currRange.Column + 1 != nextRange.Column) || (currRange.Row != nextRange.Row)) {

                                // find columns
                                List<System.Data.DataColumn> cols = new List<System.Data.DataColumn>();
                                // The run's columns are collected from startIndex to i; a name
                                // whose text is not a key of columnNames2 adds no column.
                                for (int j = startIndex; j <= i; j++) {
                                    String cn = namesFound2[j].Name;
                                    if (columnNames2.ContainsKey(cn)) {
                                        cols.Add(columnNames2[cn]);
                                    }
                                }

                                // find complete range from start to end cell
                                Excel.Range range3 = GetBoundaryRange(ws, namesFound2[startIndex].Name, currName.Name);
                                if (range3 != null) {
                                    if (cols.Count > 0) {
                                        range_columns.Add(range3, cols.ToArray());
                                    }
                                }
                                // The next run starts after the current name.
                                startIndex = i + 1;
                            }
                        }
                    }
                }
            }
            return range_columns;
        }

        /// <exclude />
        private static Int32 SortByStartColumn(Excel.Name x, Excel.Name y) {
            // Orders names by the starting column of the range each refers to. A null name, or a
            // name with no range, compares as equal to anything.
            Int32 result = 0;
            if ((x != null) && (y != null)) {
                Excel.Range rangeX = x.RefersToRange;
                Excel.Range rangeY = y.RefersToRange;
                if ((rangeX != null) && (rangeY != null)) {
                    result = rangeX.Column.CompareTo(rangeY.Column);
                }
            }
            return result;
        }

        /// <exclude />
        public static void RefreshPivotTables(Excel.Workbook wb) {
            // Refreshes pivot tables on every worksheet of the workbook; other sheet types are
            // skipped.
            foreach (Object o in wb.Sheets) {
                Excel.Worksheet ws = o as Excel.Worksheet;
                if (ws != null) {
                    RefreshPivotTables(ws);
                }
            }
        }

        /// <exclude />
        public static void RefreshPivotTables(Excel.Worksheet ws) {
            using (new xx_ExcelFixCurrentCulture()) {
                // PivotTables called with Missing returns the sheet's whole collection, and each
                // table in it is refreshed in turn.
                Excel.PivotTables pts = ws.PivotTables(System.Reflection.Missing.Value) as Excel.PivotTables;
                if (pts != null) {
                    foreach (Excel.PivotTable pt in pts) {
                        pt.RefreshTable();
                    }
                }
            }
        }

        /// <exclude />
        private static Boolean FindRange(Excel.Workbook workbook, String range_name, ref Excel.Range range, ref Excel.Worksheet sheet) {
            Object missing = Type.Missing;
            range = null;
            // Searches the sheets in order for the first one that resolves range_name, and sets
            // range and sheet from it. A COMException on a sheet is ignored and the search goes
            // on. sheet is left untouched when nothing is found.
            for (int i = 1; range == null && i <= workbook.Sheets.Count; i++) {
                try {
                    Excel.Worksheet wsh = workbook.Sheets[i] as Excel.Worksheet;
                    if (wsh != null) {
                        range = wsh.get_Range(range_name, missing);
                        if (range != null) {
                            sheet = wsh;
                        }
                    }
                } catch (System.Runtime.InteropServices.COMException ex) {
                    string err = ex.Message + ";";
                }
            }
            return (range != null);
        }

        /// <exclude />
        public static Boolean ImportCsv(string csv_file, char seperator, string excel_template, string output_file, string csv_range, string data_range) {
            // Builds output_file from the template and loads csv_file into the area named
            // csv_range through a text query table. It optionally copies the values into
            // data_range, saves the document and closes Excel in every case.
            Boolean result = false;
            using (new xx_ExcelFixCurrentCulture()) {
                Excel.Application app = null;
                try {
                    // Open Excel template.
                    Excel.Workbook wbTemplate;
                    Excel.Workbook wbDocument;
                    Excel.Worksheet wsDocument;
                    // The document is built with overwriteDoc set and no prompt, so an existing
                    // output_file is deleted first. No tab names are passed, so wsDocument is the
                    // first sheet.
                    CreateDoc(excel_template, null, output_file, null, ref app, out wbTemplate, out wbDocument, out wsDocument, true, false, false, false);
                    if ((app != null) && (wbDocument != null)) {
                        Object missingValue = System.Reflection.Missing.Value;
                        Object fileFormat = missingValue;
                        Excel.Range csv_range1 = null;
                        Excel.Range data_range1 = null;
                        Excel.Worksheet csv_sheet1 = null;
                        Excel.Worksheet data_sheet1 = null;
                        if (!String.IsNullOrEmpty(csv_range)) {
                            // Both the csv range and the data range are looked up across all
                            // sheets of the document, by name or address.
                            if (FindRange(wbDocument, csv_range, ref csv_range1, ref csv_sheet1)) {
                                // create query, total text to output range
                                int r = 1;
                                int c = 1;
                                if (System.IO.File.Exists(csv_file)) {
                                    // file name
                                    String name = System.IO.Path.GetFileNameWithoutExtension(csv_file);
                                    
                                    // QueryTable exists?
                                    Excel.QueryTable qt = null;
                                    try {
                                        // An existing query table is looked up by csv_file. If
                                        // none exists, the indexer throws, that is ignored, and a
                                        // new one is added below.
                                        qt = csv_sheet1.QueryTables[csv_file];
                                    } catch (Exception) {
                                    }

                                    // create new
                                    if (qt == null) {
                                        // The TEXT; connection prefix makes the query table import
                                        // the file as text, with its top-left cell at csv_range1.
                                        String url = String.Format("TEXT;{0}", csv_file);
                                        qt = csv_sheet1.QueryTables.Add(url, csv_range1, missingValue);
                                    }
                                    if (qt != null) {
                                        qt.Name = name;
                                        // The first line holds field names, and cells are
                                        // overwritten in place. Fields are delimited and quoted
                                        // with double quotes, and the decimal and thousands
                                        // separators are set explicitly to '.' and ','.
                                        qt.FieldNames = true;
                                        qt.RowNumbers = false;
                                        qt.FillAdjacentFormulas = false;
                                        qt.PreserveFormatting = true;
                                        qt.RefreshOnFileOpen = false;
                                        qt.RefreshStyle = Microsoft.Office.Interop.Excel.XlCellInsertionMode.xlOverwriteCells;
                                        qt.TextFileParseType = Excel.XlTextParsingType.xlDelimited;
                                        qt.TextFileTextQualifier = Excel.XlTextQualifier.xlTextQualifierDoubleQuote;
                                        qt.TextFileDecimalSeparator = ".";
                                        qt.TextFileThousandsSeparator = ",";
                                        qt.TextFileConsecutiveDelimiter = false;
                                        // Semicolon, tab, space and comma switch on Excel's
                                        // built-in delimiters. Any other character is passed as
                                        // the custom delimiter; e.g. '|' becomes the text "|".
                                        if (seperator == ';') {
                                            qt.TextFileSemicolonDelimiter = true;
                                        } else if (seperator == '\t') {
                                            qt.TextFileTabDelimiter = true;
                                        } else if (seperator == ' ') {
                                            qt.TextFileSpaceDelimiter = true;
                                        } else if (seperator == ',') {
                                            qt.TextFileCommaDelimiter = true;
                                        } else {
                                            qt.TextFileOtherDelimiter = String.Format("{0}", seperator);
                                        }
                                        qt.SaveData = true;
                                        // Refresh(false) imports synchronously, so ResultRange
                                        // holds the imported block when the next line reads it.
                                        qt.Refresh(false);
                                        csv_range1 = qt.ResultRange;
                                        // result becomes true here only when a data range is also
                                        // named.
                                        if (!String.IsNullOrEmpty(data_range)) {
                                            result = true;
                                        }
                                    } else {
                                        xx_Debug.Fail("Cannot import Csv-file", 1318);
                                    }
                                }

                                // copy range
                                if (!String.IsNullOrEmpty(data_range) && FindRange(wbDocument, data_range, ref data_range1, ref data_sheet1)) {
                                    try {
                                        csv_range1.Copy(Type.Missing);
                                        data_range1 = data_range1.get_Resize(r, c);
                                        data_range1.PasteSpecial(Excel.XlPasteType.xlPasteValues, Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone, false, false);
                                        result = true;
                                    } catch (System.Runtime.InteropServices.COMException ex) {
                                        xx_Debug.Fail("Error Pasting", 1319, ex);
                                    }
                                }
                            }
                            // save as target
                            wbDocument.SaveAs(output_file, fileFormat, missingValue, missingValue, missingValue, missingValue, Excel.XlSaveAsAccessMode.xlNoChange, missingValue, missingValue, missingValue, missingValue);
                        }
                    } else {
                        // When CreateDoc returns without a document, a message box tells the user;
                        // exceptions, by contrast, are only logged below.
                        xx_MessageBox.Show(String.Format("Cannot create file {0}", output_file), xx_Translate.Error, xx_MessageBoxIcon.Error);
                    }
                }
                catch (Exception ex) {
                    xx_Debug.Fail("Eror importing CSV-file", 1320, ex);
                } finally {
                    // close
                    CloseAppSafe(app);
                }
            }
            // Returns false when a step fails or nothing was imported; Excel is closed by the
            // finally block either way.
            return result;
        }

        /// <summary>
        /// IsCVErr
        /// </summary>
        /// <salute />
        public static Boolean IsCVErr(Object cellValue) {
            // Forwards the check to xx_CVErr.IsCVErr.
            return xx_CVErr.IsCVErr(cellValue);
        }
        
        /// <exclude />
        private static void SafeSelect(Excel.Range range) {
            if (range == null) {
                throw new ArgumentNullException("range cannot be null");
            }
            using (new xx_ExcelFixCurrentCulture()) {
                // Visibility is saved before selecting, because the retry path shows Excel and
                // must put the old state back.
                Boolean v = range.Application.Visible;
                try {

                    // fix active worksheet
                    FixActiveSheet(range);

                    // select range
                    range.Select();
                } catch (System.Runtime.InteropServices.COMException ex) {
                    // On this COM error, Excel is made visible, given 200 ms, and the select is
                    // tried once more. The finally block restores the original visibility whether
                    // or not the retry works.
                    if (ex.ErrorCode == HRESULT_0x800A03EC) {
                        try {

                            // directly set excel to visible and re-select...
                            range.Application.Visible = true;
                            System.Threading.Thread.Sleep(200);
                            range.Select();
                        } catch (Exception ex2) {
                            throw ex2;
                        } finally {
                            range.Application.Visible = v;
                        }
                    } else {
                        throw ex;
                    }
                }
            }
        }

        /// <exclude />
        private static Excel.Window GetWindow(Excel.Range range) {
            Excel.Window window = null;
            if (range != null) {
                // The window is found through the range's worksheet and then its workbook.
                window = GetWindow(range.Worksheet);
            }
            return window;
        }

        /// <exclude />
        private static Excel.Window GetWindow(Excel.Worksheet ws) {
            Excel.Window window = null;
            if (ws != null) {
                window = GetWindow(ws.Parent as Excel.Workbook);
            }
            return window;
        }
        
        /// <exclude />
        private static Excel.Window GetWindow(Excel.Workbook wb) {
            Excel.Window window = null;
            using (new xx_ExcelFixCurrentCulture()) {
                if (wb != null) {
                    // Returns the first application window whose active sheet is a worksheet
                    // belonging to wb, or null when there is none.
                    foreach (Excel.Window o in wb.Application.Windows) {
                        Excel.Worksheet ws = o.ActiveSheet as Excel.Worksheet;
                        if ((ws != null) && Object.Equals(wb, ws.Parent)) {
                            window = o;
                            break;
                        }
                    }
                }
            }
            return window;
        }

        /// <exclude />
        private static void FixActiveWindow(Excel.Range range) {
            using (new xx_ExcelFixCurrentCulture()) {
                Excel.Window window = GetWindow(range);
                if (window != null) {
                    // Activates the window found for the range, if any.
                    window.Activate();
                }
            }
        }

        /// <exclude />
        private static void FixActiveWindow(Excel.Worksheet ws) {
            using (new xx_ExcelFixCurrentCulture()) {
                Excel.Window window = GetWindow(ws);
                if (window != null) {
                    window.Activate();
                }
            }
        }
        
        /// <exclude />
        private static void FixActiveWindow(Excel.Workbook wb) {
            using (new xx_ExcelFixCurrentCulture()) {
                Excel.Window window = GetWindow(wb);
                if (window != null) {
                    window.Activate();
                }
            }
        }
        
        /// <exclude />
        private static void FixActiveSheet(Excel.Range range) {
            Excel.Worksheet ws = null;
            if (range != null) {
                using (new xx_ExcelFixCurrentCulture()) {
                    // Resolves the range's worksheet, whose window and sheet are then activated.
                    ws = range.Worksheet;
                }
            }
            if (ws != null) {
                FixActiveSheet(ws);
            }
        }

        /// <exclude />
        public static void FixActiveSheet(Excel.Worksheet ws) {
            // The workbook's window is activated before the sheet itself, so the sheet is the
            // active one in the foreground window before Select, Insert or Delete runs on it.
            FixActiveWindow(ws);
            if (ws != null) {
                using (new xx_ExcelFixCurrentCulture()) {
                    ws.Activate();
                }
            }
        }

        /// <exclude />
        public static String GetExcelColumnName(Int32 columnNumber) {
            // Converts a 1-based column number to letters, counting in base 26 without a zero
            // digit. For 28, modulo 1 gives B and dividend becomes 1; modulo 0 then gives A, so
            // the result is AB. 26 gives Z, 27 gives AA, and 0 or a negative number gives an empty
            // string.
            Int32 dividend = columnNumber;
            String columnName = String.Empty;
            while (dividend > 0) {
                Int32 modulo = (dividend - 1) % 26;
                columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
                dividend = ((dividend - modulo) / 26);
            }
            return columnName;
        }
        
        /// <summary>
        /// Adds headers and names for DataColumns that a template does not have yet. Each is placed
        /// to the right of its table's named block, and that block name is then widened to cover
        /// them.
        /// </summary>
        public static void UpdateTemplate(Excel.Workbook wb, String prefix, params System.Data.DataTable[] dataTables) {
            if (wb == null) {
                throw new ArgumentNullException("Workbook cannot be null");
            }
            using (new xx_ExcelFixCurrentCulture()) {

                // voeg columns toe
                foreach (System.Data.DataTable dt in dataTables) {
                    // Each table's block is found anywhere in the workbook by its GetRangeName
                    // name; tables without such a name are skipped.
                    Excel.Name nameRng = FindName(wb, GetRangeName(prefix, dt));
                    if (nameRng != null && nameRng.RefersToRange != null) {
                        Excel.Worksheet ws = nameRng.RefersToRange.Worksheet;
                        if (ws != null) {
                            int row = nameRng.RefersToRange.Row;
                            // maxColIndex starts at the first column right of the block; a block
                            // B1:D2 gives 2 + 3 = 5, column E.
                            int maxColIndex = (nameRng.RefersToRange.Column + nameRng.RefersToRange.Columns.Count);
                            foreach (System.Data.DataColumn dc in dt.Columns) {
                                Excel.Range rng2 = FindRange(ws, GetRangeName(prefix, dc));
                                // Columns whose name already resolves on the sheet are left alone.
                                // Each missing one gets a header and name through DefineName, in
                                // the block's first row and the next free column.
                                if (rng2 == null) {
                                    DefineName(ws, prefix, dc, row, maxColIndex, false);
                                    maxColIndex = maxColIndex + 1;
                                }
                            }
                            // The block name is redefined to cover the added columns. With two
                            // columns added to B1:D2, maxColIndex reaches 7 and the block becomes
                            // 7 - 2 = 5 columns wide, B1:F2. With none added, it is redefined at
                            // its old size.
                            if (maxColIndex >= (nameRng.RefersToRange.Column + nameRng.RefersToRange.Columns.Count)) {
                                Excel.Range rng1 = nameRng.RefersToRange.get_Resize(nameRng.RefersToRange.Rows.Count, maxColIndex - nameRng.RefersToRange.Column);
                                if (rng1 != null) {
                                    // Giving the resized range the Name object's name text moves
                                    // that name onto the wider block.
                                    rng1.Name = nameRng.Name;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <exclude />
        public enum XlFileFormat2007 {

            /// <exclude />
            xlCurrentPlatformText = -4158,

            /// <exclude />
            xlWorkbookNormal = -4143,

            /// <exclude />
            xlSYLK = 2,

            /// <exclude />
            xlWKS = 4,

            /// <exclude />
            xlWK1 = 5,

            /// <exclude />
            xlCSV = 6,

            /// <exclude />
            xlDBF2 = 7,

            /// <exclude />
            xlDBF3 = 8,

            /// <exclude />
            xlDIF = 9,

            /// <exclude />
            xlDBF4 = 11,

            /// <exclude />
            xlWJ2WD1 = 14,

            /// <exclude />
            xlWK3 = 15,

            /// <exclude />
            xlExcel2 = 16,

            /// <exclude />
            xlTemplate = 17,

            /// <exclude />
            xlAddIn = 18,

            /// <exclude />
            xlTextMac = 19,

            /// <exclude />
            xlTextWindows = 20,

            /// <exclude />
            xlTextMSDOS = 21,

            /// <exclude />
            xlCSVMac = 22,

            /// <exclude />
            xlCSVWindows = 23,

            /// <exclude />
            xlCSVMSDOS = 24,

            /// <exclude />
            xlIntlMacro = 25,

            /// <exclude />
            xlIntlAddIn = 26,

            /// <exclude />
            xlExcel2FarEast = 27,

            /// <exclude />
            xlWorks2FarEast = 28,

            /// <exclude />
            xlExcel3 = 29,

            /// <exclude />
            xlWK1FMT = 30,

            /// <exclude />
            xlWK1ALL = 31,

            /// <exclude />
            xlWK3FM3 = 32,

            /// <exclude />
            xlExcel4 = 33,

            /// <exclude />
            xlWQ1 = 34,

            /// <exclude />
            xlExcel4Workbook = 35,

            /// <exclude />
            xlTextPrinter = 36,

            /// <exclude />
            xlWK4 = 38,

            /// <exclude />
            xlExcel7 = 39,

            /// <exclude />
            xlExcel5 = 39,

            /// <exclude />
            xlWJ3 = 40,

            /// <exclude />
            xlWJ3FJ3 = 41,

            /// <exclude />
            xlUnicodeText = 42,

            /// <exclude />
            xlExcel9795 = 43,

            /// <exclude />
            xlHtml = 44,

            /// <exclude />
            xlOpenXMLWorkbook = 51,

            /// <exclude />
            xlOpenXMLWorkbookMacroEnabled = 52,

            /// <exclude />
            xlOpenXMLTemplateMacroEnabled = 53,

            /// <exclude />
            xlOpenXMLTemplate = 54,

            /// <exclude />
            xlOpenXMLAddIn = 55,
        }
    }
}
