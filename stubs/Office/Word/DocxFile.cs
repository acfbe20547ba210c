// Stand-in for Microsoft Office Word (file handling): opening and saving a document hands on to
// DocumentFormat.OpenXml. Kept: paragraphs and their text (tabs, line breaks), tables (rows, cells, single or
// no borders), bookmarks and fields (code and result). Character and paragraph formatting are not kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    internal static class DocxFile
    {
        internal static void Load(Document doc, string path)
        {
            var sb = new StringBuilder();
            var starts = new Dictionary<string, KeyValuePair<string, int>>();
            var marks = new List<Tuple<string, int, int>>();
            var tableStarts = new List<Tuple<int, WdLineStyle, WdLineStyle, bool>>();
            using (var stream = new MemoryStream(File.ReadAllBytes(path)))
            using (var w = WordprocessingDocument.Open(stream, false))
            {
                W.Body body = w.MainDocumentPart?.Document?.Body;
                if (body != null) Blocks(body, sb, starts, marks, tableStarts);
            }
            if (sb.Length == 0 || sb[sb.Length - 1] != '\r') sb.Append('\r');
            doc.text.Clear().Append(sb.ToString());
            foreach (var m in marks)
                if (!doc.bookmarks.ContainsKey(m.Item1)) doc.bookmarks[m.Item1] = new Range(doc, m.Item2, Math.Min(m.Item3, doc.Length - 1));
            foreach (var t in tableStarts)
                doc.tables.Add(new TableData { anchor = new Range(doc, t.Item1, t.Item1 + 1), outside = t.Item2, inside = t.Item3, autoFit = t.Item4 });
        }

        static void Blocks(OpenXmlElement parent, StringBuilder sb, Dictionary<string, KeyValuePair<string, int>> starts, List<Tuple<string, int, int>> marks,
            List<Tuple<int, WdLineStyle, WdLineStyle, bool>> tableStarts)
        {
            foreach (OpenXmlElement e in parent.ChildElements)
            {
                if (e is W.Paragraph) { Inline(e, sb, starts, marks); sb.Append('\r'); }
                else if (e is W.Table)
                {
                    var borders = e.GetFirstChild<W.TableProperties>()?.TableBorders;
                    bool autoFit = e.GetFirstChild<W.TableProperties>()?.TableLayout?.Type?.Value != W.TableLayoutValues.Fixed;
                    tableStarts.Add(Tuple.Create(sb.Length, Style(borders?.TopBorder), Style(borders?.InsideHorizontalBorder), autoFit));
                    foreach (W.TableRow row in e.Elements<W.TableRow>())
                    {
                        sb.Append(Document.RowStart);
                        foreach (W.TableCell cell in row.Elements<W.TableCell>())
                        {
                            int before = sb.Length;
                            Blocks(cell, sb, starts, marks, new List<Tuple<int, WdLineStyle, WdLineStyle, bool>>());
                            if (sb.Length > before && sb[sb.Length - 1] == '\r') sb[sb.Length - 1] = Document.CellMark;
                            else sb.Append(Document.CellMark);
                        }
                        sb.Append(Document.RowEnd);
                    }
                    if (!(e.NextSibling() is W.Paragraph)) sb.Append('\r');
                }
                else if (e is W.BookmarkStart || e is W.BookmarkEnd) Inline(new[] { e }, sb, starts, marks);
                else if (e is W.SdtBlock) Blocks(e.GetFirstChild<W.SdtContentBlock>() ?? (OpenXmlElement)e, sb, starts, marks, tableStarts);
            }
        }

        static WdLineStyle Style(W.BorderType b)
        {
            return b?.Val == null || b.Val.Value == W.BorderValues.None || b.Val.Value == W.BorderValues.Nil ? WdLineStyle.wdLineStyleNone : WdLineStyle.wdLineStyleSingle;
        }

        static void Inline(IEnumerable<OpenXmlElement> elements, StringBuilder sb, Dictionary<string, KeyValuePair<string, int>> starts, List<Tuple<string, int, int>> marks)
        {
            foreach (OpenXmlElement e in elements)
            {
                if (e is W.Text || e is W.FieldCode) sb.Append(e.InnerText);
                else if (e is W.TabChar) sb.Append('\t');
                else if (e is W.Break) sb.Append('\v');
                else if (e is W.FieldChar)
                {
                    var t = ((W.FieldChar)e).FieldCharType?.Value;
                    sb.Append(t == W.FieldCharValues.Begin ? Document.FieldBegin : t == W.FieldCharValues.Separate ? Document.FieldSeparator : Document.FieldEnd);
                }
                else if (e is W.SimpleField)
                {
                    sb.Append(Document.FieldBegin).Append(((W.SimpleField)e).Instruction?.Value).Append(Document.FieldSeparator);
                    Inline(e.ChildElements, sb, starts, marks);
                    sb.Append(Document.FieldEnd);
                }
                else if (e is W.BookmarkStart)
                {
                    var b = (W.BookmarkStart)e;
                    if (b.Id?.Value != null && b.Name?.Value != null) starts[b.Id.Value] = new KeyValuePair<string, int>(b.Name.Value, sb.Length);
                }
                else if (e is W.BookmarkEnd)
                {
                    var b = (W.BookmarkEnd)e;
                    KeyValuePair<string, int> s;
                    if (b.Id?.Value != null && starts.TryGetValue(b.Id.Value, out s)) marks.Add(Tuple.Create(s.Key, s.Value, sb.Length));
                }
                else if (!(e is W.ParagraphProperties || e is W.RunProperties || e is W.DeletedRun || e is W.DeletedText)) Inline(e.ChildElements, sb, starts, marks);
            }
        }

        internal static void Save(Document doc, string path)
        {
            string t = doc.text.ToString();
            var bmStarts = doc.bookmarks.Where(b => b.Value.end > b.Value.start).ToLookup(b => b.Value.start);
            var bmEnds = doc.bookmarks.Where(b => b.Value.end > b.Value.start).ToLookup(b => b.Value.end);
            var bmEmpty = doc.bookmarks.Where(b => b.Value.end == b.Value.start).ToLookup(b => b.Value.start);
            var ids = doc.bookmarks.Keys.Select((k, i) => new { k, i }).ToDictionary(x => x.k, x => x.i.ToString(), StringComparer.OrdinalIgnoreCase);

            var body = new W.Body();
            var pending = new List<OpenXmlElement>();
            W.Table table = null;
            W.TableRow row = null;
            W.TableCell cell = null;
            W.Paragraph para = null;
            var run = new StringBuilder();
            int fieldState = 0;

            Func<W.Paragraph> Para = () =>
            {
                if (para == null)
                {
                    para = new W.Paragraph();
                    foreach (var p in pending) para.Append(p);
                    pending.Clear();
                }
                return para;
            };
            Action Flush = () =>
            {
                if (run.Length == 0) return;
                OpenXmlElement leaf = fieldState == 1 ? (OpenXmlElement)new W.FieldCode(run.ToString()) { Space = SpaceProcessingModeValues.Preserve }
                    : new W.Text(run.ToString()) { Space = SpaceProcessingModeValues.Preserve };
                Para().Append(new W.Run(leaf));
                run.Clear();
            };
            Action<OpenXmlElement> Add = e =>
            {
                Flush();
                if (para == null && (cell == null && row != null)) pending.Add(e);
                else Para().Append(e);
            };
            Action EndPara = () =>
            {
                Flush();
                Para();
                if (cell != null) cell.Append(para); else body.Append(para);
                para = null;
            };

            for (int i = 0; i < t.Length; i++)
            {
                foreach (var b in bmEnds[i]) Add(new W.BookmarkEnd { Id = ids[b.Key] });
                foreach (var b in bmEmpty[i]) { Add(new W.BookmarkStart { Id = ids[b.Key], Name = b.Key }); Add(new W.BookmarkEnd { Id = ids[b.Key] }); }
                foreach (var b in bmStarts[i]) Add(new W.BookmarkStart { Id = ids[b.Key], Name = b.Key });
                char c = t[i];
                switch (c)
                {
                    case '\r':
                        EndPara();
                        break;
                    case Document.RowStart:
                        Flush();
                        if (table == null)
                        {
                            TableData data = doc.tables.FirstOrDefault(x => x.Alive && x.anchor.start == i);
                            table = new W.Table(TableProps(data));
                            body.Append(table);
                        }
                        row = new W.TableRow();
                        table.Append(row);
                        cell = new W.TableCell();
                        break;
                    case Document.CellMark:
                        EndPara();
                        row.Append(cell);
                        cell = new W.TableCell();
                        break;
                    case Document.RowEnd:
                        cell = null;
                        if (i + 1 >= t.Length || t[i + 1] != Document.RowStart) { table = null; row = null; }
                        break;
                    case Document.FieldBegin:
                    case Document.FieldSeparator:
                    case Document.FieldEnd:
                        Flush();
                        var type = c == Document.FieldBegin ? W.FieldCharValues.Begin : c == Document.FieldSeparator ? W.FieldCharValues.Separate : W.FieldCharValues.End;
                        Para().Append(new W.Run(new W.FieldChar { FieldCharType = type }));
                        fieldState = c == Document.FieldBegin ? 1 : c == Document.FieldSeparator ? 2 : 0;
                        break;
                    case '\t':
                        Flush(); Para().Append(new W.Run(new W.TabChar()));
                        break;
                    case '\v':
                        Flush(); Para().Append(new W.Run(new W.Break()));
                        break;
                    default:
                        run.Append(c);
                        break;
                }
            }
            W.Paragraph last = body.Elements<W.Paragraph>().LastOrDefault();
            foreach (var b in bmEnds[t.Length]) (last ?? body.AppendChild(new W.Paragraph())).Append(new W.BookmarkEnd { Id = ids[b.Key] });

            using (var stream = new MemoryStream())
            {
                using (var w = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
                {
                    w.AddMainDocumentPart().Document = new W.Document(body);
                }
                File.WriteAllBytes(path, stream.ToArray());
            }
        }

        static W.TableProperties TableProps(TableData data)
        {
            var props = new W.TableProperties(new W.TableWidth { Type = W.TableWidthUnitValues.Auto, Width = "0" });
            if (data == null) return props;
            props.Append(new W.TableBorders(
                Border<W.TopBorder>(data.outside), Border<W.LeftBorder>(data.outside), Border<W.BottomBorder>(data.outside), Border<W.RightBorder>(data.outside),
                Border<W.InsideHorizontalBorder>(data.inside), Border<W.InsideVerticalBorder>(data.inside)));
            props.Append(new W.TableLayout { Type = data.autoFit ? W.TableLayoutValues.Autofit : W.TableLayoutValues.Fixed });
            return props;
        }

        static T Border<T>(WdLineStyle style) where T : W.BorderType, new()
        {
            return new T { Val = style == WdLineStyle.wdLineStyleSingle ? W.BorderValues.Single : W.BorderValues.None, Size = 4U };
        }
    }
}
