/*
 * Pairs a Revit ParameterType with its enum name as text. PARAMETER_NAME_PROPERTY holds the
 * ParameterName property's name as a string.
 */
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.BELNETRO.Data
{
    public class ParameterTypeData
    {
        public const string PARAMETER_NAME_PROPERTY = "ParameterName";
        public ParameterType ParameterTypeObj { get; set; }
        public string ParameterName { get; set; }

        public ParameterTypeData(ParameterType type)
        {
            ParameterTypeObj = type;
            ParameterName = type.ToString();
        }
    }
}
