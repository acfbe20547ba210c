using Autodesk.Revit.DB;
using Altavan.Library.Extensions;

namespace Altavan.RevitXT.Library.Extensions
{
    /// <summary>
    /// Values of family parameters in the family types of a family document.
    /// </summary>
    public static class ParameterExtension
    {
        public static bool ParameterExists(this FamilyManager fm, string name) => fm.get_Parameter(name) != null;

        public static bool IsValueReadOnly(this FamilyParameter p) => p.IsReadOnly;

        /// <summary>
        /// The type's value of the parameter: a text, a whole number, a number (feet for a length) or an element
        /// id; the empty value of its kind when the type has none.
        /// </summary>
        public static object ParseParameter(this FamilyType t, FamilyParameter p)
        {
            switch (p.StorageType)
            {
                case StorageType.String: return t.AsString(p) ?? string.Empty;
                case StorageType.Integer: return t.AsInteger(p) ?? 0;
                case StorageType.Double: return t.AsDouble(p) ?? 0.0;
                default: return t.AsElementId(p) ?? ElementId.InvalidElementId;
            }
        }

        /// <summary>
        /// The type's value as Revit shows it (a length in the project's units, an element's name).
        /// </summary>
        public static string ParseParameterString(this FamilyType t, FamilyParameter p) => t.AsValueString(p) ?? string.Empty;

        /// <summary>
        /// Sets the current type's value: a value of the parameter's kind as it is, or a text as Revit shows it.
        /// </summary>
        public static void SetParameter(this FamilyManager fm, Document doc, FamilyParameter p, object value)
        {
            if (value == null) return;
            if (p.StorageType == StorageType.String) fm.Set(p, value.ToString());
            else if (value is double d && p.StorageType == StorageType.Double) fm.Set(p, d);
            else if (value is int i && p.StorageType == StorageType.Integer) fm.Set(p, i);
            else if (value is ElementId id && p.StorageType == StorageType.ElementId) fm.Set(p, id);
            else if (p.StorageType == StorageType.ElementId && doc.GetElement(new ElementId(value.ToString().ToInt())) is Element e) fm.Set(p, e.Id);
            else fm.SetValueString(p, value.ToString());
        }

        /// <summary>
        /// Gives the parameter a constant formula: the value, quoted for a text parameter.
        /// </summary>
        public static void SetFormulaValue(this FamilyManager fm, FamilyParameter p, string value)
        {
            var formula = p.StorageType == StorageType.String && !value.StartsWith("\"") ? "\"" + value + "\"" : value;
            fm.SetFormula(p, formula);
        }
    }
}
