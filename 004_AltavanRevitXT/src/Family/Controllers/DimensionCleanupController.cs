/*
 * Collects dimensions from the whole model or the active view, then filters, selects, exports,
 * saves or recolours them. ReadData fills ModelElements, and FilterData narrows it into
 * FilteredElements using the option values in UiModel. Execute, ExecuteSaveSelectionSet,
 * ExecuteGraphicsOverride and ExecuteTxtExport then each act on FilteredElements.
 * ExecuteSaveSelectionSet relies on CheckFilterName having run first, because only that method
 * sets _selFilter. UiModel is loaded from application settings at construction and written back by
 * SaveSettings.
 */
using Autodesk.Revit.DB;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Family.Models;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Properties;

using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using UIFramework;

namespace Altavan.RevitXT.Family.Controllers
{
    internal class DimensionCleanupController : RvtController
    {
        /// <summary>
        /// Set only by CheckFilterName, to either an existing filter or a newly created one, and
        /// then filled by ExecuteSaveSelectionSet.
        /// </summary>
        private SelectionFilterElement _selFilter;
        /// <summary>
        /// Holds the view filter that CheckFilterName found under the requested name; that name is
        /// rejected if a view filter already uses it.
        /// </summary>
        private FilterElement _viewFilter;

        public List<DimensionCleanupModel> ModelElements { get; set; }
        public List<DimensionCleanupModel> FilteredElements { get; set; }
		public UiDimensionCleanupModel UiModel { get; set; }

        public DimensionCleanupController(Autodesk.Revit.UI.UIApplication uiapp) : base(uiapp)
        {
            ModelElements = new List<DimensionCleanupModel>();
            FilteredElements = new List<DimensionCleanupModel>();

            LoadSettings();
        }

        public override void LoadSettings()
        {
            // UiModel is rebuilt from JSON kept in user settings, so the dialog options persist
            // between sessions.
            UiModel = UiDimensionCleanupModel.LoadJson(Settings.Default.UiDimensionCleanupModel);
        }

        public override void SaveSettings()
        {
            Settings.Default.UiDimensionCleanupModel = UiModel.GetJson();
            Settings.Default.Save();
        }

        public override void Execute()
        {
            // Clears the selection first, so the UI selection ends up holding exactly the filtered
            // dimensions.
            UiDoc.SelectionSetClear();

            foreach (DimensionCleanupModel item in FilteredElements)
            {
                UiDoc.SelectionSetAdd(item.RvtElement);
            }

            Doc.RegenerateDocument();
        }

        /// <summary>
        /// Returns No when a view filter already has the name, and returns the user's Yes/No/Cancel
        /// answer when a selection filter has it. In the second case the existing filter is left in
        /// _selFilter to be overwritten. Otherwise it creates a new selection filter and returns
        /// OK.
        /// </summary>
        public DialogResult CheckFilterName(string filterName)
        {
            _viewFilter = Doc.GetViewFilterElement(filterName);

            if (_viewFilter != null)
            {
                Messages.ShowInfo(Locale._T("View Filter"), string.Format(Locale._T("View filter {0} already exists. Specify different name."), filterName));
                return DialogResult.No;
            }

            _selFilter = Doc.GetSelectionFilterElement(filterName);

            if (_selFilter != null)
            {
                return Messages.ShowYesNoCancel(Locale._T("Selection Filter"), string.Format(Locale._T("Selection filter {0} already exists. Overwrite?"), filterName));
            }

            if (_selFilter == null)
            {
                _selFilter = SelectionFilterElement.Create(Doc, filterName);
            }

            return DialogResult.OK;
        }

        public void ExecuteSaveSelectionSet()
        {
            // Empties the filter before adding ids, so an overwritten filter keeps none of its old
            // members.
            _selFilter.Clear();

            foreach (DimensionCleanupModel item in FilteredElements)
            {
                _selFilter.AddSingle(item.RvtElement.Id);
            }

            Doc.RegenerateDocument();
        }

        internal void ExecuteGraphicsOverride()
        {
            foreach (DimensionCleanupModel item in FilteredElements)
            {
                // The colour comes from the UI options and is the same for every item.
                Color color = new Color(UiModel.Color.R, UiModel.Color.G, UiModel.Color.B);
                OverrideGraphicSettings graphics = new OverrideGraphicSettings();
                graphics.SetProjectionLineColor(color);
                // The override is set in the view that owns each dimension, not in the active
                // view.
                item.RvtDimension.View.SetElementOverrides(item.RvtElement.Id, graphics);
            }

            Doc.RegenerateDocument();
        }

        internal void ExecuteTxtExport(string fileName)
        {
            using (StreamWriter file = new StreamWriter(fileName))
            {
                // The header is localized. Each row is written with Write rather than WriteLine,
                // so any row separation comes from GetExportString.
                file.WriteLine(Locale._T("Id,Value,Prefix,Suffix,Above,Below,Value,Replaced Value,View Name,Sheet Number,Detail Number,Equality"));
                FilteredElements.ForEach(m =>
                {
                    file.Write(m.GetExportString());
                });
                file.Close();
            }
        }

        public override void ReadData()
        {
            // Clearing first stops repeated reads from duplicating entries.
            ModelElements.Clear();

            List<Element> elements = null;

            // UiModel.Model chooses the scope: true reads dimensions from the whole model, false
            // reads only the active view.
            if (UiModel.Model)
            {
                elements = Selection.GetFromModel(Doc, BuiltInCategory.OST_Dimensions);
            }
            else
            {
                elements = Selection.GetFromView(Doc, Doc.ActiveView, BuiltInCategory.OST_Dimensions);
            }

            foreach (Element rvtElement in elements)
            {
                ModelElements.Add(new DimensionCleanupModel(rvtElement, Pud));
            }
        }

        /// <summary>
        /// The filter text argument is not used; each model is tested against the UiModel options.
        /// The result is a new list, not an edited copy.
        /// </summary>
        public override void FilterData(string filter)
        {
            FilteredElements.Clear();

            FilteredElements = ModelElements.Where(m =>
            {
                return m.CheckFilter(UiModel);
            }).ToList();
        }

        public string GetFormCaption()
        {
            // Appends the current filtered count in brackets; for example, 12 filtered items give
            // "[12 items]" after the localized title.
            return Locale._T("Dimension Cleanup").AddSpace().ConcatWith(new string[] { string.Format("[{0} {1}]", FilteredElements.Count.ToString(), Locale._T("items")) });
        }
    }
}
