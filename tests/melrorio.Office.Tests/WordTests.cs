using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using melrorio;
using melrorio.Office;
using Xunit;

namespace melrorio.Office.Tests
{
    public class WordTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "office-tests-" + Guid.NewGuid().ToString("N"));
        public WordTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        string MakeDocx(Body body)
        {
            string file = Path.Combine(dir, "in.docx");
            using (var d = WordprocessingDocument.Create(file, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                d.AddMainDocumentPart().Document = new Document(body);
            return file;
        }

        static Paragraph Para(string text) { return new Paragraph(new Run(new Text(text))); }

        /// <summary>Each paragraph's shown text (field results, no field codes), cells as "|text".</summary>
        static List<string> Read(string file)
        {
            using (var d = WordprocessingDocument.Open(file, false))
                return d.MainDocumentPart.Document.Body.Descendants<Paragraph>()
                    .Select(p => (p.Parent is TableCell ? "|" : "") + string.Concat(p.Descendants<Text>().Select(t => t.Text))).ToList();
        }

        static xx_WordDocument OpenWithKeywords(string file)
        {
            var doc = new xx_WordDocument();
            doc.Open(file);
            doc.AddKeywords(new Dictionary<string, object> { { "Customer", null }, { "City", null } });
            return doc;
        }

        [Fact]
        public void Keywords_TableCrossReference_Replace_Save()
        {
            string file = MakeDocx(new Body(Para("Offer"), Para("")));
            string output = Path.Combine(dir, "out.docx");
            var doc = OpenWithKeywords(file);
            var dt = new xx_DataTable("refs");
            dt.Columns.Add("Ref");
            dt.Rows.Add("Customer");
            doc.AddTables(new[] { dt });
            doc.ReplaceKeywords(new Dictionary<string, object> { { "Customer", "Acme" } }, true);
            doc.SaveAs(output);
            doc.Close();

            Assert.Equal(new[] { "Offer", "Customer: Acme", "City: ", "|Acme", "", "" }, Read(output));
            using (var d = WordprocessingDocument.Open(output, false))
            {
                Assert.Equal(new[] { "City", "Customer" }, d.MainDocumentPart.Document.Body.Descendants<BookmarkStart>().Select(b => b.Name.Value).OrderBy(n => n));
                Assert.Contains("REF Customer", string.Concat(d.MainDocumentPart.Document.Body.Descendants<FieldCode>().Select(c => c.Text)));
            }
        }

        [Fact]
        public void ReplaceKeywords_KeepsUnusedKeywordsUnlessCleared()
        {
            string file = MakeDocx(new Body(Para("Offer"), Para("")));
            string output = Path.Combine(dir, "out.docx");
            var doc = OpenWithKeywords(file);
            doc.ReplaceKeywords(new Dictionary<string, object> { { "Customer", "Acme" } }, false);
            doc.SaveAs(output);
            doc.Close();

            Assert.Equal(new[] { "Offer", "Customer: Acme", "City: <City>", "" }, Read(output));
        }

        [Fact]
        public void AppendTable_AddsARowPerDataRowWithItsKeywordsReplaced()
        {
            var table = new Table(new TableRow(
                new TableCell(new Paragraph(new BookmarkStart { Id = "1", Name = "Items" }, new Run(new Text("Nr")), new BookmarkEnd { Id = "1" })),
                new TableCell(Para("Item"))));
            string file = MakeDocx(new Body(Para("List"), table, Para("")));
            string output = Path.Combine(dir, "out.docx");
            var dt = new xx_DataTable("items");
            dt.Columns.Add("Nr", typeof(int));
            dt.Columns.Add("Name");
            dt.Rows.Add(1, "Bolt");
            dt.Rows.Add(2, "Nut");

            var doc = new xx_WordDocument();
            doc.Open(file);
            doc.AppendTable("Items", dt, "Nr DESC", new[] { "<Nr>", "<name> (<NR>)" });
            doc.SaveAs(output);
            doc.Close();

            Assert.Equal(new[] { "List", "|Nr", "|Item", "|2", "|Nut (2)", "|1", "|Bolt (1)", "" }, Read(output));
        }
    }
}
