/*
 * Defines three length units numbered 1 to 3, so zero matches none of them.
 */
using System.Windows.Forms;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;


using ExportXMLInfo;

namespace NordeRo.Revit
{
    /// <summary>
    /// Единицы измерения.
    /// </summary>
    public enum PriteVoUnits
    {
        Meter = 1,
        Centimeter = 2,
        Millimeter = 3
    }


}
