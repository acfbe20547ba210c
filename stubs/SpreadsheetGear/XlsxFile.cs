// Stand-in for SpreadsheetGear (file handling): opening and saving a workbook hands on to ClosedXML.
// Kept: sheet order and names, the active sheet, cell values (text, numbers, booleans, dates), number formats,
// bold and coloured fonts, solid fills, list validations, column widths, frozen panes and the autofilter.
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    static class XlsxFile
    {
        internal static void Load(Workbook wb, string path)
        {
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (var x = new XLWorkbook(stream))
            {
                foreach (IXLWorksheet xs in x.Worksheets)
                {
                    var ws = new Worksheet(wb, xs.Name);
                    wb.List.Add(ws);
                    if (xs.TabActive || wb.Active == null) wb.Active = ws;
                    foreach (IXLCell xc in xs.CellsUsed(XLCellsUsedOptions.Contents | XLCellsUsedOptions.NormalFormats))
                    {
                        Cell c = ws.Get(xc.Address.RowNumber - 1, xc.Address.ColumnNumber - 1, true);
                        c.Value = FromXl(xc.HasFormula ? xc.CachedValue : xc.Value);
                        IXLStyle st = xc.Style;
                        if (st.NumberFormat.Format != "" && st.NumberFormat.Format != "General") c.NumberFormat = st.NumberFormat.Format;
                        c.Bold = st.Font.Bold;
                        if (st.Font.FontColor.ColorType == XLColorType.Color) c.FontColor = new Color(st.Font.FontColor.Color);
                        if (st.Fill.PatternType == XLFillPatternValues.Solid && st.Fill.BackgroundColor.ColorType == XLColorType.Color)
                            c.Fill = new Color(st.Fill.BackgroundColor.Color);
                    }
                    foreach (IXLDataValidation dv in xs.DataValidations.Where(v => v.AllowedValues == XLAllowedValues.List))
                        foreach (IXLCell xc in dv.Ranges.SelectMany(r => r.Cells()))
                            ws.Get(xc.Address.RowNumber - 1, xc.Address.ColumnNumber - 1, true).Validation =
                                new Validation { AlertStyle = ValidationAlertStyle.Warning, Formula1 = "=" + dv.Value, ShowError = dv.ShowErrorMessage };
                    foreach (IXLColumn col in xs.ColumnsUsed(XLCellsUsedOptions.All).Where(col => col.Width != xs.ColumnWidth))
                        ws.Widths[col.ColumnNumber() - 1] = col.Width;
                    ws.SplitRows = xs.SheetView.SplitRow;
                    ws.SplitColumns = xs.SheetView.SplitColumn;
                    ws.FreezePanes = ws.SplitRows + ws.SplitColumns > 0;
                    if (xs.AutoFilter.IsEnabled)
                    {
                        var a = xs.AutoFilter.Range.RangeAddress;
                        ws.AutoFilter = new Range(ws, a.FirstAddress.RowNumber - 1, a.FirstAddress.ColumnNumber - 1, a.LastAddress.RowNumber - 1, a.LastAddress.ColumnNumber - 1);
                    }
                }
            }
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
                default: return null;
            }
        }

        internal static void Save(Workbook wb, string path)
        {
            using (var x = new XLWorkbook())
            {
                foreach (Worksheet ws in wb.List)
                {
                    IXLWorksheet xs = x.Worksheets.Add(ws.Name);
                    foreach (var kv in ws.Cells_)
                    {
                        IXLCell xc = xs.Cell(Worksheet.RowOf(kv.Key) + 1, Worksheet.ColOf(kv.Key) + 1);
                        Cell c = kv.Value;
                        if (c.Value is string) xc.Value = (string)c.Value;
                        else if (c.Value is double) xc.Value = (double)c.Value;
                        else if (c.Value is bool) xc.Value = (bool)c.Value;
                        else if (c.Value is DateTime) xc.Value = (DateTime)c.Value;
                        if (c.NumberFormat != null) xc.Style.NumberFormat.Format = c.NumberFormat;
                        if (c.Bold) xc.Style.Font.Bold = true;
                        if (c.FontColor.HasValue) xc.Style.Font.FontColor = XLColor.FromArgb(c.FontColor.Value.Argb);
                        if (c.Fill.HasValue)
                        {
                            xc.Style.Fill.PatternType = XLFillPatternValues.Solid;
                            xc.Style.Fill.BackgroundColor = XLColor.FromArgb(c.Fill.Value.Argb);
                        }
                        if (c.Validation != null)
                        {
                            IXLDataValidation dv = xc.CreateDataValidation();
                            dv.List(c.Validation.Formula1.TrimStart('='), true);
                            dv.ErrorStyle = XLErrorStyle.Warning;
                            dv.ShowErrorMessage = c.Validation.ShowError;
                        }
                    }
                    foreach (var kv in ws.Widths) xs.Column(kv.Key + 1).Width = kv.Value;
                    if (ws.FreezePanes) xs.SheetView.Freeze(ws.SplitRows, ws.SplitColumns);
                    if (ws.AutoFilter != null) xs.Range(ws.AutoFilter.R1 + 1, ws.AutoFilter.C1 + 1, ws.AutoFilter.R2 + 1, ws.AutoFilter.C2 + 1).SetAutoFilter();
                    if (ws == wb.Active) xs.SetTabActive();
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
