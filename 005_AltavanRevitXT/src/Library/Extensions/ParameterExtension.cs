using System.Globalization;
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
        /// Sets the current type's value: a value of the parameter's kind as it is; a text holding a number as that
        /// number (feet for a length, as ParseParameter gives it) or an element's id; another text as Revit shows
        /// values (a length with its unit, an element's name).
        /// </summary>
        public static void SetParameter(this FamilyManager fm, Document doc, FamilyParameter p, object value)
        {
            if (value == null) return;
            var text = value.ToString();
            double d;
            int i;
            if (p.StorageType == StorageType.String) fm.Set(p, text);
            else if (p.StorageType == StorageType.Double && (value is double || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) || double.TryParse(text, out d)))
                fm.Set(p, value is double v ? v : text.ToDouble());
            else if (p.StorageType == StorageType.Integer && int.TryParse(text, out i)) fm.Set(p, i);
            else if (p.StorageType == StorageType.ElementId && (value as ElementId ?? (int.TryParse(text, out i) ? doc.GetElement(new ElementId(i))?.Id : null)) is ElementId id) fm.Set(p, id);
            else fm.SetValueString(p, text);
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
