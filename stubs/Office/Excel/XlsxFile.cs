// Stand-in for Microsoft Office Excel (file handling): opening and saving a workbook hands on to ClosedXML.
// Kept: sheets (order, names, visibility, active sheet), cell values and number formats, defined names
// (workbook and sheet level) and each sheet's print area and print titles. Formulas are read as their cached values.
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    internal static class XlsxFile
    {
        internal static void Load(Workbook wb, string path)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (var x = new XLWorkbook(stream))
            {
                foreach (IXLWorksheet xs in x.Worksheets)
                {
                    Worksheet ws = new Worksheet(wb, xs.Name);
                    ws.visible = xs.Visibility == XLWorksheetVisibility.Visible ? XlSheetVisibility.xlSheetVisible
                        : xs.Visibility == XLWorksheetVisibility.Hidden ? XlSheetVisibility.xlSheetHidden : XlSheetVisibility.xlSheetVeryHidden;
                    wb.sheets.Add(ws);
                    if (xs.TabActive) wb.active = ws;
                    foreach (IXLCell xc in xs.CellsUsed(XLCellsUsedOptions.Contents | XLCellsUsedOptions.NormalFormats))
                    {
                        Cell cell = ws.GetCell(xc.Address.RowNumber, xc.Address.ColumnNumber, true);
                        cell.Value = FromXl(xc.HasFormula ? xc.CachedValue : xc.Value);
                        string fmt = xc.Style.NumberFormat.Format;
                        if (!string.IsNullOrEmpty(fmt) && fmt != "General") cell.NumberFormat = fmt;
                    }
                    foreach (IXLPivotTable pt in xs.PivotTables) ws.pivotTables.Add(new PivotTable());
                }
                foreach (IXLWorksheet xs in x.Worksheets)
                {
                    Worksheet ws = wb.sheets.First(s => s.name == xs.Name);
                    foreach (IXLDefinedName dn in xs.DefinedNames) AddName(wb, ws, dn);
                    IXLRange area = xs.PageSetup.PrintAreas.FirstOrDefault();
                    if (area != null) AddName(wb, ws, "Print_Area", area);
                    IXLPageSetup ps = xs.PageSetup;
                    if (ps.FirstRowToRepeatAtTop > 0) ws.pageSetup.PrintTitleRows = "$" + ps.FirstRowToRepeatAtTop + ":$" + ps.LastRowToRepeatAtTop;
                    if (ps.FirstColumnToRepeatAtLeft > 0) ws.pageSetup.PrintTitleColumns = Address.Format(1, ps.FirstColumnToRepeatAtLeft, Worksheet.MaxRows, ps.LastColumnToRepeatAtLeft);
                }
                foreach (IXLDefinedName dn in x.DefinedNames) AddName(wb, null, dn);
            }
        }

        static void AddName(Workbook wb, Worksheet scope, IXLDefinedName dn)
        {
            IXLRange r = dn.Ranges.FirstOrDefault() as IXLRange;
            if (r != null) AddName(wb, scope, dn.Name, r);
        }

        static void AddName(Workbook wb, Worksheet scope, string name, IXLRange r)
        {
            Worksheet ws = wb.sheets.FirstOrDefault(s => s.name == r.Worksheet.Name);
            if (ws == null) return;
            var a = r.RangeAddress;
            Names.Define(wb, (scope == null ? "" : Address.SheetPrefix(scope.name)) + name, ws,
                a.FirstAddress.RowNumber, a.FirstAddress.ColumnNumber, a.LastAddress.RowNumber, a.LastAddress.ColumnNumber);
        }

        static object FromXl(XLCellValue v)
        {
            switch (v.Type)
            {
                case XLDataType.Boolean: return v.GetBoolean();
                case XLDataType.Number: return v.GetNumber();
                case XLDataType.Text: return v.GetText();
                case XLDataType.DateTime: return v.GetDateTime();
                case XLDataType.TimeSpan: return v.GetTimeSpan().TotalDays;
                case XLDataType.Error: return ErrorCode(v.GetError());
                default: return null;
            }
        }

        // Cell errors come out of the spreadsheet program as Int32 error codes (0x800A07D0 + the error number).
        static readonly XLError[] ErrorOrder = { XLError.NullValue, XLError.DivisionByZero, XLError.IncompatibleValue, XLError.CellReference, XLError.NameNotRecognized, XLError.NumberInvalid, XLError.NoValueAvailable };
        static readonly int[] ErrorNumbers = { 2000, 2007, 2015, 2023, 2029, 2036, 2042 };
        static int ErrorCode(XLError e) { return unchecked((int)0x800A0000) + ErrorNumbers[Array.IndexOf(ErrorOrder, e)]; }
        static bool TryError(object v, out XLError e)
        {
            e = XLError.NullValue;
            if (!(v is int)) return false;
            int i = Array.IndexOf(ErrorNumbers, (int)v - unchecked((int)0x800A0000));
            if (i < 0) return false;
            e = ErrorOrder[i];
            return true;
        }

        internal static void Save(Workbook wb, string path)
        {
            using (var x = new XLWorkbook())
            {
                foreach (Worksheet ws in wb.sheets)
                {
                    IXLWorksheet xs = x.Worksheets.Add(ws.name);
                    xs.Visibility = ws.visible == XlSheetVisibility.xlSheetVisible ? XLWorksheetVisibility.Visible
                        : ws.visible == XlSheetVisibility.xlSheetHidden ? XLWorksheetVisibility.Hidden : XLWorksheetVisibility.VeryHidden;
                    int r1, c1, r2, c2;
                    string sheet;
                    if (Address.TryParse(ws.pageSetup.PrintTitleColumns, out r1, out c1, out r2, out c2, out sheet)) xs.PageSetup.SetColumnsToRepeatAtLeft(c1, c2);
                    foreach (var kv in ws.cells)
                    {
                        IXLCell xc = xs.Cell((int)(kv.Key >> 20), (int)(kv.Key & 0xFFFFF));
                        object v = kv.Value.Value;
                        XLError err;
                        if (v is string) xc.Value = (string)v;
                        else if (v is double) xc.Value = (double)v;
                        else if (v is bool) xc.Value = (bool)v;
                        else if (v is DateTime) xc.Value = (DateTime)v;
                        else if (TryError(v, out err)) xc.Value = err;
                        if (kv.Value.NumberFormat != null) xc.Style.NumberFormat.Format = kv.Value.NumberFormat;
                    }
                }
                int active = wb.sheets.IndexOf(wb.active);
                if (active >= 0) { x.Worksheet(active + 1).SetTabActive(); x.Worksheet(active + 1).SetTabSelected(); }
                foreach (DefinedName n in wb.names.Where(n => n.ws != null && wb.sheets.Contains(n.ws)))
                {
                    IXLRange r = x.Worksheet(n.ws.name).Range(n.r1, n.c1, n.r2, n.c2);
                    if (n.scope == null) x.DefinedNames.Add(n.local, r);
                    else if (n.local == "Print_Area") x.Worksheet(n.scope.name).PageSetup.PrintAreas.Add(n.r1, n.c1, n.r2, n.c2);
                    else if (n.local == "Print_Titles") x.Worksheet(n.scope.name).PageSetup.SetRowsToRepeatAtTop(n.r1, n.r2);
                    else x.Worksheet(n.scope.name).DefinedNames.Add(n.local, r);
                }
                using (var stream = new MemoryStream())
                {
                    x.SaveAs(stream);
                    File.WriteAllBytes(path, stream.ToArray());
                }
            }
        }
    }
}
