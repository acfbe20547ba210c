using System;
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
            xx_ExcelUtil.CreateDoc(template, null, doc, null, ref app, out wbTemplate, out wbDocument, out ws, true, false, false, false);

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
        public void CreateDoc_OverwriteQuestion_CancelKeepsTheDocumentAndYesReplacesIt()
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
        }
    }
}
