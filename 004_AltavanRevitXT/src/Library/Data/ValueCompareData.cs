using System.Reflection;
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Library.Data
{
    /// <summary>
    /// A comparison the selection filter offers for a parameter's value: 1 equals, 2 does not equal,
    /// 3 is greater than, 5 is lower than, 7 contains.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ValueCompareData
    {
        public ValueCompareData(string compareName, int compareType)
        {
            CompareName = compareName;
            CompareType = compareType;
        }

        public string CompareName { get; }
        public int CompareType { get; }

        /// <summary>
        /// Whether the element's parameter of that name (its type's, for a type parameter) compares so with
        /// the value. Values are compared as the parameter lists them (ParseParameter), numbers (typed
        /// with the project's decimal symbol) by their value, texts ignoring case. An element without the
        /// parameter never matches.
        /// </summary>
        public bool CheckProperties(Parameter parameter, Element element, string value, ProjectUnitData pud, bool instanceParameter)
        {
            var owner = instanceParameter ? element : element.GetObjectType();
            var p = owner?.GetParameterByName(parameter.Definition.Name);
            if (p == null) return false;
            var text = p.ParseParameter(element);
            var numeric = p.StorageType == StorageType.Double || p.StorageType == StorageType.Integer;
            var number = pud.ToProjectNubmer(value).ToDouble();
            switch (CompareType)
            {
                case 1: return numeric ? text.ToDouble().EQ(number) : text.IsEqualTo(value);
                case 2: return numeric ? !text.ToDouble().EQ(number) : !text.IsEqualTo(value);
                case 3: return numeric ? text.ToDouble() > number : string.Compare(text, value, true) > 0;
                case 5: return numeric ? text.ToDouble() < number : string.Compare(text, value, true) < 0;
                case 7: return text.ContainsIgnoreCase(value);
                default: return false;
            }
        }
    }
}
