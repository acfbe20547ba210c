using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using melrorio;
using melrorio.Office;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace melrorio.Office.Tests
{
    public class ExcelTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "office-tests-" + Guid.NewGuid().ToString("N"));
        public ExcelTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        static xx_DataTable Orders()
        {
            var dt = new xx_DataTable("Orders");
            dt.Columns.Add("Nr", typeof(int));
            dt.Columns.Add("Customer", typeof(string));
            dt.Rows.Add(2, "Bolt");
            dt.Rows.Add(1, "Acme");
            return dt;
        }

        string MakeTemplate()
        {
            Excel.Workbook wb = xx_ExcelUtil.CreateTemplate("p", false, Orders());
            string file = Path.Combine(dir, "template.xlsx");
            wb.SaveAs(file, Type.Missing, null, null, null, null, Excel.XlSaveAsAccessMode.xlNoChange, null, null, null, null);
            xx_ExcelUtil.CloseAppSafe(wb.Application);
            return file;
        }

        [Fact]
        public void TemplateFromDataTable_MakesDocumentWhoseNamesFindTheColumns()
        {
            string template = MakeTemplate();
            string doc = Path.Combine(dir, "out", "orders.xlsx");
            Excel.Application app = null;
            Excel.Workbook wbTemplate, wbDocument;
            Excel.Worksheet ws;
            xx_ExcelUtil.CreateDoc(template, null, doc, "Orders", ref app, out wbTemplate, out wbDocument, out ws, true, false, false, false);

            Assert.Equal("Orders", ws.Name);
            var ranges = xx_ExcelUtil.FindRanges(Orders(), ws, "p");
            var block = Assert.Single(ranges);
            Assert.Equal("$A$1:$B$1", block.Key.get_Address(true, true, Excel.XlReferenceStyle.xlA1, null, null));
            Assert.Equal(new[] { "Nr", "Customer" }, block.Value.Select(c => c.ColumnName));

            using (var x = new XLWorkbook(doc))
            {
                Assert.Equal("Customer", x.Worksheet("Orders").Cell(1, 2).GetString());
                Assert.Equal("@", x.Worksheet("Orders").Cell(1, 2).Style.NumberFormat.Format);
                Assert.Contains(x.DefinedNames, n => n.Name == "p_Orders_Customer");
                Assert.Contains(x.DefinedNames, n => n.Name == "p_Orders");
            }
        }

        [Fact]
        public void CreateDoc_OverwriteTab_CopiesTheTemplateTabAndDeletesTheOldOne()
        {
            string template = MakeTemplate();
            string doc = Path.Combine(dir, "doc.xlsx");
            Excel.Application app = null;
            Excel.Workbook wbTemplate, wbDocument;
            Excel.Worksheet old, ws;
            xx_ExcelUtil.CreateDoc(template, null, doc, null, ref app, out wbTemplate, out wbDocument, out old, true, false, false, false);
            xx_ExcelUtil.CreateDoc(template, "Orders", doc, "Orders", ref app, out wbTemplate, out wbDocument, out ws, false, false, true, false);

            Assert.NotSame(old, ws);
            Assert.Equal(new[] { "Sheet1", "Orders" }, wbDocument.Sheets.Cast<Excel.Worksheet>().Select(s => s.Name));
        }

        static Excel.Worksheet Sheet() { return (Excel.Worksheet)new Excel.Application().Workbooks.Add("").Sheets[1]; }
        static string Address(object range) { return ((Excel.Range)range).get_Address(true, true, Excel.XlReferenceStyle.xlA1, null, null); }

        /// <summary>The cells that hold a value, as "A1=text", once the workbook is saved.</summary>
        string[] Saved(Excel.Worksheet ws)
        {
            string file = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".xlsx");
            ((Excel.Workbook)ws.Parent).SaveAs(file, Type.Missing, null, null, null, null, Excel.XlSaveAsAccessMode.xlNoChange, null, null, null, null);
            using (var x = new XLWorkbook(file))
                return x.Worksheet(ws.Name).CellsUsed().Select(c => c.Address + "=" + c.GetString()).ToArray();
        }

        [Fact]
        public void FillName_WritesSortedRowsAndTheNameCoversThem_RefillKeepsTheRowBelow()
        {
            Excel.Worksheet ws = Sheet();
            ws.get_Range("A2", "B2").Name = "Block";
            ((Excel.Range)ws.Cells[3, 1]).Value = "Below";
            Excel.Name name = xx_ExcelUtil.FindName(ws, "Block");
            xx_ExcelUtil.Fill(name, new object[,] { { 3, "c" }, { 1, "a" }, { 2, "b" } }, Excel.XlInsertShiftDirection.xlShiftDown);
            Assert.Equal("$A$2:$B$4", Address(name.RefersToRange));
            Assert.Equal(new[] { "A2=1", "B2=a", "A3=2", "B3=b", "A4=3", "B4=c", "A5=Below" }, Saved(ws));

            xx_ExcelUtil.Fill(name, new object[,] { { 9, "z" }, { 8, "y" } }, Excel.XlInsertShiftDirection.xlShiftDown);
            Assert.Equal("$A$2:$B$3", Address(name.RefersToRange));
            Assert.Equal(new[] { "A2=8", "B2=y", "A3=9", "B3=z", "A4=Below" }, Saved(ws));
        }

        [Fact]
        public void FillRange_OnAHiddenSheet_ItsVisibilityTheActiveSheetAndItsSelectionComeBack()
        {
            Excel.Worksheet ws = Sheet();
            Excel.Workbook wb = (Excel.Workbook)ws.Parent;
            ws.get_Range("D9", Type.Missing).Select();
            object other = wb.Worksheets.Add(Type.Missing, Type.Missing, 1, Type.Missing);
            ws.Visible = Excel.XlSheetVisibility.xlSheetHidden;

            Assert.Equal("$A$1:$A$2", Address(xx_ExcelUtil.Fill(ws.get_Range("A1", Type.Missing), new object[,] { { 2 }, { 1 } }, null)));
            Assert.Equal(Excel.XlSheetVisibility.xlSheetHidden, ws.Visible);
            Assert.Same(other, wb.ActiveSheet);
            ws.Visible = Excel.XlSheetVisibility.xlSheetVisible;
            ws.Activate();
            Assert.Equal("$D$9", Address(wb.Windows[1].Selection));
        }

        [Fact]
        public void FillKeywords_EachNamedCellGetsItsValue_AlsoAtAnOffsetThroughTheNameCache()
        {
            Excel.Worksheet ws = Sheet();
            ((Excel.Range)ws.Cells[1, 1]).Name = "Customer";
            ((Excel.Range)ws.Cells[1, 2]).Name = "City";
            var keywords = new Dictionary<string, object> { { "Customer", "Acme" }, { "City", "Gent" }, { "Unnamed", "x" } };
            xx_ExcelUtil.Fill(ws, keywords, null);
            xx_ExcelUtil.Fill(ws, keywords, 1, 0, xx_ExcelUtil.CreateNameCache(ws, keywords));

            Assert.Equal(new[] { "A1=Acme", "B1=Gent", "A2=Acme", "B2=Gent" }, Saved(ws));
        }

        [Fact]
        public void CopyAndInsertRange_PastesTheBlockAtTheOffsetAndReturnsTheNextOffset()
        {
            Excel.Worksheet ws = Sheet();
            ((Excel.Range)ws.Cells[1, 1]).Value = "Item";
            ws.get_Range("A1", "B1").Name = "Line";
            ((Excel.Range)ws.Cells[5, 1]).Value = "Total";
            Excel.Range at = ws.get_Range("A4", Type.Missing);

            Assert.Equal(2, xx_ExcelUtil.CopyAndInsertRange(at, xx_ExcelUtil.CopyAndInsertRange(at, 0, "Line"), "Line"));
            Assert.Equal(new[] { "A1=Item", "A4=Item", "A5=Item", "A7=Total" }, Saved(ws));
        }

        [Theory]
        [InlineData(702, "ZZ")]
        [InlineData(0, "")]
        public void GetExcelColumnName_CountsInBase26WithoutZero(int column, string name)
        {
            Assert.Equal(name, xx_ExcelUtil.GetExcelColumnName(column));
        }

        class Document : xx_ExcelDocument
        {
            public Document(string file) : base(file) { }
            public Excel.Workbook Open() { return GetWorkbook(); }
        }

        [Fact]
        public void Culture_EnUsForExcelThenTheOldOne_ExcelDocumentRestoresTheCultureOfConstruction()
        {
            string template = MakeTemplate();
            var old = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("nl-NL");
                using (new xx_ExcelFixCurrentCulture())
                    Assert.Equal("en-US", System.Threading.Thread.CurrentThread.CurrentCulture.Name);
                Assert.Equal("nl-NL", System.Threading.Thread.CurrentThread.CurrentCulture.Name);
                using (var doc = new Document(template))
                {
                    Assert.NotEqual(template, doc.Open().FullName);
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                    doc.CloseWorkBook();
                    Assert.Equal("nl-NL", System.Threading.Thread.CurrentThread.CurrentCulture.Name);
                }
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = old; }
        }

        /// <summary>Runs the action, answering the message box it shows with the given button.</summary>
        static void Answer(DialogResult answer, Action action)
        {
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (box != null) { timer.Stop(); box.DialogResult = answer; }
                };
                timer.Start();
                action();
            }
        }

        [Fact]
        public void CreateDoc_OverwriteQuestion_CancelAndNoKeepTheDocumentAndYesReplacesIt()
        {
            string template = MakeTemplate();
            string doc = Path.Combine(dir, "existing.xlsx");
            File.WriteAllText(doc, "old");
            Excel.Application app = null;
            Excel.Workbook wbTemplate, wbDocument;
            Excel.Worksheet ws;

            Answer(DialogResult.Cancel, () => Assert.Throws<InvalidOperationException>(() =>
                xx_ExcelUtil.CreateDoc(template, null, doc, null, ref app, out wbTemplate, out wbDocument, out ws, true, true, false, false)));
            Assert.Equal("old", File.ReadAllText(doc));

            Answer(DialogResult.Yes, () =>
                xx_ExcelUtil.CreateDoc(template, null, doc, null, ref app, out wbTemplate, out wbDocument, out ws, true, true, false, false));
            using (var x = new XLWorkbook(doc)) Assert.Equal("Nr", x.Worksheet("Orders").Cell(1, 1).GetString());

            using (var x = new XLWorkbook()) { x.AddWorksheet("Mine"); x.SaveAs(doc); }
            Answer(DialogResult.No, () =>
                xx_ExcelUtil.CreateDoc(template, null, doc, null, ref app, out wbTemplate, out wbDocument, out ws, true, true, false, false));
            using (var x = new XLWorkbook(doc)) Assert.Equal("Mine", Assert.Single(x.Worksheets).Name);
        }
    }
}
