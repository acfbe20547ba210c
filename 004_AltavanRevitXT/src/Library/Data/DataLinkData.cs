using Autodesk.Revit.DB;
using Altavan.RevitXT.Family.Controllers;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Library.Data
{
    using View = Autodesk.Revit.DB.View; // the namespace Altavan.RevitXT.View would be found first

    /// <summary>
    /// One cell of a BIM query sheet row: the column (parameter name, group, parameter id) and the
    /// element's value in it. SortParameter keys the column: its sort index first, so the fixed
    /// columns (id, family, type, location, rooms) come before the parameters, then the name and
    /// the parameter id, so two parameters of one name keep their own columns.
    /// </summary>
    public class DataLinkData
    {
        /// <summary>
        /// A fixed column (id, name, family, type, location, room) or a type parameter read by the caller.
        /// </summary>
        public DataLinkData(Document doc, string key, string name, string group, string guid, string value,
            int sortIndex, bool editable, bool isParameter, bool isMaterial)
        {
            Key = key;
            Name = name;
            Group = group;
            GUID = guid;
            Value = value;
            Editable = editable;
            IsMaterial = isMaterial;
            AddToList = true;
            SetSortParameter(sortIndex);
        }

        /// <summary>
        /// The element's parameter p; formatted reads numbers as Revit shows them, with units. A
        /// material parameter gets the list of materials, except on the Materials sheet itself
        /// (inMaterialSheet), whose list is made from that sheet once it is written. Shared
        /// parameters have the higher priority. AddToList tells whether the parameter exports.
        /// </summary>
        public DataLinkData(Document doc, Parameter p, string key, int sortIndex, bool editable, bool formatted, bool inMaterialSheet = false)
        {
            Key = key;
            Editable = editable;
            AddToList = BIMQLController.IsParameterExportable(p, doc);
            if (p.Definition != null)
            {
                Name = p.Definition.Name;
                Group = LabelUtils.GetLabelFor(p.Definition.ParameterGroup);
                GUID = p.GetParameterId();
                Value = p.ParseParameter(doc, formatted);
                IsMaterial = !inMaterialSheet && p.Definition.ParameterType == ParameterType.Material;
                HasHigherPriority = p.IsShared;
            }
            SetSortParameter(sortIndex);
        }

        public string Key { get; }
        public string Name { get; }
        public string Group { get; }
        public string GUID { get; } = string.Empty;
        public string Value { get; }
        public bool Editable { get; }
        public bool IsMaterial { get; }
        public bool AddToList { get; }
        public bool HasHigherPriority { get; }
        public string SortParameter { get; private set; }

        public void SetSortParameter(int sortIndex)
        {
            SortParameter = sortIndex + Name + (GUID.Length > 0 ? "|" + GUID : string.Empty);
        }

        /// <summary>
        /// Views are listed either without the view templates (skipViewTemplates) or as the view
        /// templates alone; other elements are never skipped.
        /// </summary>
        public static bool SkipElement(Element e, bool skipViewTemplates)
        {
            var view = e as View;
            return view != null && view.IsTemplate == skipViewTemplates;
        }
    }
}
