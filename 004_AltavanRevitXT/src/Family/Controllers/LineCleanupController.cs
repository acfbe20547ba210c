/*
 * Lists deletable items of one kind, chosen by a CleanupEnum: line patterns, unused text note
 * types, fill patterns, or editable line subcategories. ReadData builds ModelElements sorted by
 * name. FilterData narrows it by a name search, CheckedToSelected copies rows chosen by index from
 * FilteredElements into SelectedElements, and Execute deletes each selected id. The cleanup type
 * is fixed in the constructor and picks the ReadData branch.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Family.Models;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;

using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Altavan.RevitXT.Family.Controllers
{
	internal class LineCleanupController : RvtController
    {
        #region [ Private Variables ]
        /// <summary>
        /// Chosen once in the constructor; decides which branch of ReadData runs.
        /// </summary>
        private CleanupEnum _cleanupType;
        #endregion

        #region [ Properties ]
        public List<LineCleanupModel> ModelElements { get; set; }
        public List<LineCleanupModel> FilteredElements { get; set; }
        public List<LineCleanupModel> SelectedElements { get; set; }
        public string TreeViewDisplayMembers { get; set; }
        public string TreeViewGroupingMembers { get; set; }
        #endregion

        #region [ Constructors ]
        internal LineCleanupController(UIApplication uiapp, CleanupEnum cleanupType) : base(uiapp)
        {
            _cleanupType = cleanupType;
            ModelElements = new List<LineCleanupModel>();
            SelectedElements = new List<LineCleanupModel>();
        }
        #endregion

        #region [ Methods - override ]
        public override void Execute()
        {
            // 1. Delete
            foreach (LineCleanupModel item in SelectedElements)
            {
                // Each delete is tried on its own, so a failure is logged and the remaining items
                // are still processed.
                try
                {
                    Doc.DeleteElement(item.RvtId);
                }
                catch (Exception ex)
                {
                    Logs.Add(new LogModel(ex.Message, LogLevel.Exception));
                }
            }
        }

        public override void ReadData()
        {
            // 1. Line Patterns
            if (_cleanupType == CleanupEnum.LinePattern)
            {
                // Joining element types with non-type elements covers every element in the
                // document, and the cast below keeps only line patterns.
                IEnumerable<Element> elements = new FilteredElementCollector(Doc).WhereElementIsElementType().UnionWith(new FilteredElementCollector(Doc).WhereElementIsNotElementType()).ToElements();
                foreach (Element element in elements)
                {
                    LinePatternElement lce = element as LinePatternElement;
                    if (lce != null)
                    {
                        ModelElements.Add(new LineCleanupModel()
                        {
                            Name = lce.Name,
                            RvtId = element.Id
                        });
                    }
                }
            }
            // 2. Text Types
            else if (_cleanupType == CleanupEnum.TextNoteType)
            {
                // Gathers the type id of every placed text note; a type used by many notes appears
                // many times.
                ICollection<ElementId> notes = new System.Collections.ObjectModel.Collection<ElementId>();
                foreach(TextNote txt in new FilteredElementCollector(Doc).OfClass(typeof(TextNote)))
                {
                    notes.Add(txt.TextNoteType.Id);
                }

                var collector = new FilteredElementCollector(Doc).OfClass(typeof(TextNoteType));
                // The exclusion is skipped when there are no text notes, and then every text type
                // is listed.
                if( 0 < notes.Count)
                {
                    // Excluding narrows this same collector, so only text types that no note uses
                    // remain.
                    collector.Excluding(notes);
                }

                foreach (Element element in collector.ToElements())
                {
                    TextNoteType lce = element as TextNoteType;
                    if (lce != null)
                    {
                        ModelElements.Add(new LineCleanupModel()
                        {
                            Name = lce.Name,
                            RvtId = element.Id
                        });
                    }
                }
            }
            // 3. Fill Patterns
            else if (_cleanupType == CleanupEnum.FillPattern)
            {
                // Same full-document scan as for line patterns, but it keeps fill patterns.
                IEnumerable<Element> elements = new FilteredElementCollector(Doc).WhereElementIsElementType().UnionWith(new FilteredElementCollector(Doc).WhereElementIsNotElementType()).ToElements();
                foreach (Element element in elements)
                {
                    FillPatternElement lce = element as FillPatternElement;
                    if (lce != null)
                    {
                        ModelElements.Add(new LineCleanupModel()
                        {
                            Name = lce.Name,
                            RvtId = element.Id
                        });
                    }
                }
            }
            // 4. Line Types
            else if (_cleanupType == CleanupEnum.LineType)
            {
                // Line types are subcategories of the Lines category, so each entry holds a
                // category id rather than an element id.
                foreach (Category item in Doc.Settings.Categories[BuiltInCategory.OST_Lines].SubCategories.Cast<Category>().ToList())
                {
                    LineCleanupModel linz = new LineCleanupModel()
                    {
                        Name = item.Name,
                        RvtId = item.Id
                    };

                    // Subcategories for which IsReadOnly returns true are skipped, so only
                    // editable line styles are listed.
                    if (!linz.IsReadOnly(Doc))
                    {
                        ModelElements.Add(linz);
                    }
                }
            }

            // Sorting happens after all branches, so every cleanup type is listed by name.
            ModelElements = ModelElements.OrderBy(m => m.Name).ToList();
            TreeViewDisplayMembers = "Name";
        }

        public override void FilterData(string filter)
        {
            // 0. Nofilter
            if (filter.IsEmpty())
            {
                // With no search text, FilteredElements points to the same list object as
                // ModelElements.
                FilteredElements = ModelElements;
                return;
            }

            FilteredElements = ModelElements.Where(m =>
            {
                // The search is a case-insensitive substring match; for example, "dash" matches
                // "Dash Dot".
                return m.Name.ContainsIgnoreCase(filter);
            }).ToList();
        }

        public override void CheckedToSelected(int i)
        {
            // The index refers to FilteredElements. There is no duplicate check, so checking the
            // same row twice adds it twice.
            SelectedElements.Add(FilteredElements[i]);
        }
        #endregion
    }
}
