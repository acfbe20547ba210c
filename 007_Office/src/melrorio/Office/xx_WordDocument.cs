/*
 * Drives one Word application and one document through COM interop to fill a template with data.
 * The constructor starts Word, Open loads a document into m_doc, and the other public methods then
 * work on that document; Close quits Word. AddKeywords appends a bookmarked placeholder line per
 * keyword, ReplaceKeywords writes values into bookmarks and refreshes the REF fields that cite
 * them, AddTables appends tables whose cells cross-reference bookmarks, and AppendTable adds data
 * rows to the table holding a bookmark. Most methods check m_doc for null, but SaveAs, the
 * AppendTable overloads and the protected helpers need Open to have succeeded first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;

using word = Microsoft.Office.Interop.Word;

namespace melrorio.Office
{
    public class xx_WordDocument
    {
        /// <summary>
        /// Caps the column count of each table AddTables creates; a data table with 70 columns gets
        /// 62 table columns and the rest are dropped.
        /// </summary>
        public const int MAXCOLUMNS = 62;
        /// <summary>
        /// Cell text in AddTables is cut to this many characters before it is looked up as a
        /// bookmark name, so a 50-character value is checked by its first 40.
        /// </summary>
        public const int MAXBOOKMARKLENGTH = 40;

        word.ApplicationClass m_application;
        /// <summary>
        /// Null until Open finds and opens a file.
        /// </summary>
        word.Document m_doc;

        public xx_WordDocument()
        {
            m_application = new word.ApplicationClass();

            if (m_application.NormalTemplate != null)
            {
                // Marks the Normal template as unchanged, so quitting Word in Close does not treat
                // it as modified.
                m_application.NormalTemplate.Saved = true;
            }
        }

        protected word.Document Document { get { return m_doc; } }

        public void Open(string fileName)
        {
            string fileToOpen = fileName;
            // The document is opened only when xx_Path.FindFile returns true, using fileToOpen as
            // it stands after that call; otherwise nothing is thrown and m_doc keeps its earlier
            // value, which is null after a first failed call.
            if (xx_Path.FindFile(ref fileToOpen, SearchOption.AllDirectories))
            {
                // The interop Open takes every argument by ref object, hence the boxed locals;
                // Missing.Value leaves an option at Word's default.
                object fileToOpenObj = fileToOpen;

                object oFalse = false;
                object oVisible = true;
                object oMissing = Missing.Value;

                try
                {
                    m_doc = m_application.Documents.Open(ref fileToOpenObj,
                        ref oMissing, //ConfirmConversions,
                        ref oFalse, //ReadOnly,
                        ref oMissing, //AddToRecentfiles,
                        ref oMissing, //PasswordDocument,
                        ref oMissing, //PasswordTemplate,
                        ref oMissing, //Revert,
                        ref oMissing, //WritePasswordDocument,
                        ref oMissing, //WritePasswordTemplate,
                        ref oMissing, //Format,
                        ref oMissing, //Enconding,
                        ref oVisible //IsVisible
                    );
                }
                catch (Exception ex)
                {
                    xx_Debug.Fail("Could not open document", 1, ex, new object[] { fileName });
                    // The caller gets a plain Exception without the original as inner exception;
                    // that one goes only to xx_Debug along with the requested file name.
                    throw new Exception("Could not open document");
                }
            }

            if (m_doc != null)
            {
                // If the lookup failed on a later call, this activates the document opened by an
                // earlier call.
                m_doc.Activate();
            }
        }

        public void SaveAs(string fileName)
        {
            object oMissing = System.Reflection.Missing.Value;

            // Despite its name this holds the target path, passed as the FileName argument; every
            // other SaveAs option is left at Word's default, and m_doc must already be set.
            object fileFormat = fileName;

            m_doc.SaveAs(ref fileFormat,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                        ref oMissing, ref oMissing);
        }


        public void Close()
        {
            if (m_application != null)
            {
                try
                {
                    object oMissing = System.Reflection.Missing.Value;
                    // Quitting the application ends the document with it; a failure is only
                    // reported to xx_Debug and not rethrown.
                    m_application.Application.Quit(ref oMissing, ref oMissing, ref oMissing);
                }
                catch (Exception e)
                {
                    xx_Debug.Fail("Could not close the application", 1, e);
                }
            }
        }

        /// <summary>
        /// For each key not yet a bookmark, appends a line "Key: &lt;Key&gt;" and puts a bookmark
        /// named Key over "&lt;Key&gt;"; the dictionary values are not used here. ReplaceKeywords
        /// later fills that bookmark, or with clearUnusedKeywords empties it because its text
        /// starts with "&lt;" and ends with "&gt;".
        /// </summary>
        public void AddKeywords(Dictionary<string, object> keywords)
        {
            if (m_doc != null)
            {
                try
                {
                    foreach (var kw in keywords)
                    {
                        if (!m_doc.Bookmarks.Exists(kw.Key))
                        {
                            // Add keyword by text
                            word.Selection s = m_application.Selection;
                            // Selects the document's last character, so the typed text lands at
                            // the very end.
                            s.SetRange(m_doc.Content.End - 1, m_doc.Content.End);
                            s.TypeText(string.Format("{0}: ", kw.Key));

                            // Add Bookmark
                            object start = m_doc.Content.End - 1;
                            s.SetRange(m_doc.Content.End - 1, m_doc.Content.End);

                            string bookmarkText = string.Format("<{0}>", kw.Key);
                            s.TypeText(bookmarkText);

                            // Read after typing, so the range spans exactly the placeholder text.
                            object end = m_doc.Content.End;

                            object range = m_doc.Range(ref start, ref end);

                            m_doc.Bookmarks.Add(kw.Key, ref range);

                            // Ends the line so the next keyword starts on its own paragraph.
                            s.TypeParagraph();
                        }
                    }
                }
                catch (Exception e)
                {
                    // The try wraps the whole loop, so one failure skips all keywords after it.
                    xx_Debug.Fail("Could add bookmark", 1, e);
                }
            }
        }

        /// <summary>
        /// Appends one table per data table that has at least one row and one column, sized rows by
        /// min(columns, MAXCOLUMNS). No plain text is written; a cell gets content only when its
        /// value is a string naming an existing bookmark, and then it shows a hyperlinked
        /// cross-reference to that bookmark's text.
        /// </summary>
        public void AddTables(xx_DataTable[] dataTables)
        {
            // For references check http://blogs.msdn.com/b/vsofficedeveloper/archive/2008/05/15/inserting-ole-objects-into-word-using-c.aspx
            // and  http://www.add-in-express.com/forum/read.php?FID=5&TID=5503

            if (m_doc != null)
            {
                // Shared by every cell: refer to a bookmark, insert as a hyperlink, and add no
                // above/below position text.
                object oReferenceType = word.WdReferenceType.wdRefTypeBookmark;
                object oUseHyperlink = true;
                object oIncludePosition = false;
                object oMissing = Missing.Value;

                foreach (xx_DataTable dt in dataTables)
                {
                    if (dt.Rows.Count > 0 && dt.Columns.Count > 0)
                    {
                        try
                        {
                            // Add Empty Table
                            object start = m_doc.Content.End - 1;
                            object end = m_doc.Content.End;
                            // The range covers the document's last character, so the table is
                            // placed at the end.
                            word.Range firstRange = m_doc.Range(ref start, ref end);

                            int numCols = Math.Min(dt.Columns.Count, MAXCOLUMNS);

                            word.Table firstTable = m_doc.Tables.Add(firstRange, dt.Rows.Count, numCols, ref oMissing, ref oMissing);
                            if (firstTable != null)
                            {
                                firstTable.AllowAutoFit = true;
                                firstTable.Borders.InsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleSingle;
                                firstTable.Borders.OutsideLineStyle = Microsoft.Office.Interop.Word.WdLineStyle.wdLineStyleSingle;

                                int irow = 0;
                                // The row loop only drives irow; cell values are read by index
                                // through dt.Rows[irow][icol].
                                foreach (xx_DataRow row in dt.Rows)
                                {
                                    int icol = 0;
                                    // Walks all data columns but breaks at MAXCOLUMNS, so icol
                                    // never passes the table's column count.
                                    foreach (System.Data.DataColumn column in dt.Columns)
                                    {
                                        try
                                        {
                                            // The as-cast yields null for any non-string value,
                                            // DBNull included, so such cells stay empty.
                                            string value = dt.Rows[irow][icol] as string;

                                            if (!string.IsNullOrEmpty(value))
                                            {
                                                value = value.Substring(0, Math.Min(MAXBOOKMARKLENGTH, value.Length));

                                                if (m_doc.Bookmarks.Exists(value))
                                                {
                                                    // Word cell indexes start at 1, while irow and icol
                                                    // start at 0.
                                                    word.Range plainText = firstTable.Cell(irow + 1, icol + 1).Range;

                                                    // Collapse Range.End. Otherwise, the whole of the next cell would be used as the bookmark.
                                                    object count = -1;
                                                    object unit = word.WdUnits.wdCharacter;
                                                    plainText.MoveEnd(ref unit, ref count);

                                                    object name = value;
                                                    plainText.InsertCrossReference(
                                                        ref oReferenceType,		// ReferenceType
                                                        word.WdReferenceKind.wdContentText,	// ReferenceKind
                                                        ref name,				// ReferenceItem e.g. Name of Bookmark if ReferenceType=Bookmark
                                                        ref oUseHyperlink,		// InsertAsHypterlink
                                                        ref oIncludePosition);	// IncludePosition
                                                }
                                            }
                                        }
                                        catch (Exception eee)
                                        {
                                        }

                                        icol++;
                                        if (icol >= MAXCOLUMNS) break;
                                    }
                                    irow++;
                                }
                            }

                            // Move cursor after table for possible next tables
                            object direction = word.WdCollapseDirection.wdCollapseEnd;
                            firstRange.Collapse(ref direction);
                            firstRange.InsertParagraphAfter();
                            firstRange.Collapse(ref direction);
                        }
                        catch (Exception e)
                        {
                            xx_Debug.Fail("Could not add table", 5802, e);
                            // Logs and rethrows with the cause attached, so tables after a failing
                            // one are not added.
                            throw new Exception("Could not add table", e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan for an exact, case-sensitive name match; returns the first hit or null.
        /// </summary>
        Microsoft.Office.Interop.Word.Bookmark GetBookmark(string bookmarkName)
        {
            Microsoft.Office.Interop.Word.Bookmark bm = null;

            foreach (Microsoft.Office.Interop.Word.Bookmark book in m_doc.Bookmarks)
            {
                if (book.Name == bookmarkName)
                {
                    bm = book;
                    break;
                }
            }
            return bm;
        }

        protected bool BookmarkExists(string name)
        {
            return m_doc.Bookmarks.Exists(name);
        }

        /// <summary>
        /// Writes each keyword value into the bookmark of the same name, optionally empties
        /// leftover "&lt;...&gt;" placeholders, then updates REF fields that cite a replaced
        /// bookmark while keeping their formatting. Proofing and AutoCorrect options are switched
        /// off for the work and set back on at the end.
        /// </summary>
        public void ReplaceKeywords(Dictionary<string, object> keywords, bool clearUnusedKeywords)
        {
            if (m_doc != null)
            {
                // We have to take time, because this function is a bottleneck.
                xx_Timing listTiming = new xx_Timing();
                // Elapsed times are logged per phase through Time and in total through TimeTotal.
                listTiming.Start();

                // Turn off spell checking and grammar check. It takes a lot of time in bigger
                // documents.
                m_doc.SpellingChecked = false;
                m_doc.Application.Options.AllowFastSave = false;

                // Switch to normal view.
                m_doc.ActiveWindow.View.Type = word.WdViewType.wdNormalView;
                m_doc.Application.CheckLanguage = false;
                m_doc.GrammarChecked = false;
                m_doc.Application.AutoCorrect.CorrectCapsLock = false;
                m_doc.Application.AutoCorrect.CorrectDays = false;
                m_doc.Application.AutoCorrect.CorrectHangulAndAlphabet = false;
                m_doc.Application.AutoCorrect.CorrectInitialCaps = false;
                m_doc.Application.AutoCorrect.CorrectKeyboardSetting = false;
                m_doc.Application.AutoCorrect.CorrectSentenceCaps = false;

                // Replace bookmarks
                List<word.Bookmark> bookmarks = new List<word.Bookmark>();

                // A snapshot list is taken because the loop below deletes and re-adds bookmarks;
                // each original bookmark is then visited once.
                foreach (word.Bookmark bookmark in m_doc.Bookmarks)
                {
                    bookmarks.Add(bookmark);
                }
                listTiming.Time("Creating bookmark list");

                List<string> validBookmarks = new List<string>();

                foreach (Microsoft.Office.Interop.Word.Bookmark bookmark in bookmarks)
                {
                    // Tracks the live bookmark: after a re-add it points at the new object, which
                    // the clearing step and the error message then use.
                    word.Bookmark current = bookmark;
                    try
                    {
                        if (keywords.ContainsKey(bookmark.Name))
                        {
                            word.Bookmark bm = bookmark;
                            object name = bm.Name;

                            word.Range newText = m_doc.Bookmarks.Item(ref name).Range;

                            // Formatting through "{0}" turns null into an empty string and
                            // anything else into its ToString text, so 42 becomes "42".
                            newText.Text = string.Format("{0}", keywords[bm.Name]);

                            // Setting Range.Text removes the bookmark, so add it again.
                            object bookmarkRange = newText;
                            current = m_doc.Bookmarks.Add(bm.Name, ref bookmarkRange);

                            // Only bookmarks that received a value are listed; the field pass
                            // below updates only REF fields pointing at these names.
                            validBookmarks.Add(bm.Name);
                        }

                        if (clearUnusedKeywords)
                        {
                            // If bookmark not found, delete bookmark-text
                            if (!string.IsNullOrEmpty(current.Range.Text) && current.Range.Text.StartsWith("<") && current.Range.Text.EndsWith(">"))
                            {
                                // The range and name are saved before the text is cleared, since
                                // clearing removes the bookmark and it is re-added over the same
                                // range.
                                object bookmarkRange = current.Range;
                                string bookmarkName = current.Name;

                                current.Range.Text = System.String.Empty;

                                m_doc.Bookmarks.Add(bookmarkName, ref bookmarkRange);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The failure is reported with the bookmark's name and the loop moves on
                        // to the next bookmark.
                        xx_Debug.Fail("Could not set bookmark '{0}'", 644475222, e, new object[] { current.Name });
                    }
                }
                listTiming.Time("Replacing bookmark content");

                foreach (word.Field field in m_doc.Fields)
                {
                    if (field.Type == word.WdFieldType.wdFieldRef)
                    {
                        string name = GetBookmarkName(field);

                        if (validBookmarks.Contains(name))
                        {
                            // The result's formatting is copied before Update and pasted back
                            // afterwards, so the refreshed text keeps the look the old result had.
                            field.Select();

                            word.Range fieldRange = field.Result;
                            fieldRange.Select();

                            m_doc.Application.Selection.CopyFormat();

                            field.Update();

                            fieldRange.Select();

                            m_doc.Application.Selection.PasteFormat();

                        }
                    }

                }

                // Turn spell checking and grammar check back on.
                m_doc.SpellingChecked = true;
                m_doc.Application.Options.Pagination = true;
                m_doc.ActiveWindow.View.Type = word.WdViewType.wdPrintView;
                m_doc.Application.CheckLanguage = true;
                m_doc.GrammarChecked = true;
                m_doc.Application.AutoCorrect.CorrectCapsLock = true;
                m_doc.Application.AutoCorrect.CorrectDays = true;
                m_doc.Application.AutoCorrect.CorrectHangulAndAlphabet = true;
                m_doc.Application.AutoCorrect.CorrectInitialCaps = true;
                m_doc.Application.AutoCorrect.CorrectKeyboardSetting = true;
                m_doc.Application.AutoCorrect.CorrectSentenceCaps = true;

                listTiming.Time("Adjusting formatting");
                listTiming.TimeTotal("ReplaceKeywords finished");


            }
        }

        /// <summary>
        /// Pulls the bookmark name out of a REF field code, e.g. " REF  IC_LiefState \h " gives
        /// "IC_LiefState"; the name stops at the first character that is not a letter, digit or
        /// underscore. Returns an empty string when the field has no code text or the pattern does
        /// not match.
        /// </summary>
        private static string GetBookmarkName(word.Field o)
        {
            string bookmarkName = string.Empty;

            if (o.Code != null && !string.IsNullOrEmpty(o.Code.Text))
            {
                // Expect ' REF  IC_LiefState \h '. Hint: 'IC_LiefState' must be no reserved keyword!

                var regex = new Regex(@"REF\s+(?<name>[A-Za-z0-9_]*)");
                var match = regex.Match(o.Code.Text);
                if (match.Success)
                {
                    if (match.Groups["name"] != null)
                    {
                        bookmarkName = match.Groups["name"].Value;
                    }
                }
                else
                {
                    // The empty name returned here matches no recorded bookmark, so the field is
                    // left as it is.
                    xx_Debug.Fail(string.Format("Could not get cross referenced object name. Code: {0}", o.Code.Text), 16);
                }
            }
            return bookmarkName;
        }

        public void PrintPreview()
        {
            // Does nothing until both Word and a document are available; otherwise Word is made
            // visible with the document in print preview.
            if (m_application != null && m_doc != null)
            {
                m_application.Visible = true;
                m_doc.PrintPreview();
            }
        }

        /// <summary>
        /// Returns null when the bookmark does not exist or no table contains it.
        /// </summary>
        protected word.Table GetTable(string bookmarkName)
        {
            word.Table table = null;

            word.Bookmark bm = GetBookmark(bookmarkName);
            if (bm != null)
            {
                table = GetTable(bm);
            }

            return table;
        }

        /// <summary>
        /// Picks the first table whose range, bounds included, holds either end of the bookmark; a
        /// bookmark at 100-110 matches a table at 105-300 through its end. A bookmark that encloses
        /// a table without either end inside it matches nothing.
        /// </summary>
        protected word.Table GetTable(word.Bookmark bm)
        {
            word.Table table = null;

            foreach (Microsoft.Office.Interop.Word.Table tbl in m_doc.Tables)
            {
                if ((bm.Range.Start >= tbl.Range.Start && bm.Range.Start <= tbl.Range.End) ||
                    (bm.Range.End >= tbl.Range.Start && bm.Range.End <= tbl.Range.End))
                {
                    table = tbl;
                    break;
                }
            }
            return table;
        }

        /// <summary>
        /// Builds a plain table whose cells are the text each setting yields from
        /// row.ReplaceKeywords, one column per setting, with rows in sort order, then appends it
        /// through the other overload. Every row of dataTable must be an xx_DataRow for the cast
        /// below.
        /// </summary>
        public void AppendTable(string bookmarkName, xx_DataTable dataTable, string sort, string[] contentColumnSettings)
        {
            // We need to replace contents with _really_ displayed values
            System.Data.DataTable tmp = new System.Data.DataTable();
            foreach (string column in contentColumnSettings)
            {
                // Add dummy column
                tmp.Columns.Add();
            }

            // sort is passed to DataTable.Select as the sort order, with no filter.
            foreach (System.Data.DataRow r in dataTable.Select(string.Empty, sort))
            {
                xx_DataRow row = (xx_DataRow)r;

                System.Data.DataRow newRow = tmp.NewRow();

                int colIndex = 0;
                foreach (string columnSetting in contentColumnSettings)
                {
                    string newValue = row.ReplaceKeywords(columnSetting);
                    newRow[colIndex] = newValue;

                    colIndex++;
                }
                tmp.Rows.Add(newRow);
            }
            // The rows are already in final order, so no further sort is passed.
            AppendTable(bookmarkName, tmp, string.Empty);
        }

        /// <summary>
        /// Appends one Word row per data row and fills it from the left, up to the table's column
        /// count. If the data has fewer columns than the table, each missing column is reported to
        /// xx_Debug and that cell stays empty; extra data columns are ignored. Nothing happens when
        /// no table holds the bookmark.
        /// </summary>
        public void AppendTable(string bookmarkName, System.Data.DataTable dataTable, string sort)
        {
            word.Table table = GetTable(bookmarkName);

            if (table != null)
            {
                foreach (System.Data.DataRow row in dataTable.Select(string.Empty, sort))
                {
                    // The new row goes last, so table.Rows.Count is its 1-based index in the Cell
                    // call below.
                    table.Rows.Add();
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        if (dataTable.Columns.Count > i)
                        {
                            word.Range cellRange = table.Cell(table.Rows.Count, i + 1).Range;
                            if (cellRange != null)
                            {
                                // Formatting through "{0}" writes DBNull and null as empty text.
                                cellRange.Text = string.Format("{0}", row[i]);
                            }
                        }
                        else
                        {
                            xx_Debug.Fail("More values defined than column", 15);
                        }
                    }
                }
            }
        }

    }
}
