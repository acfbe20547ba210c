using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// Lengths and areas in the project's units. Revit keeps them in feet (square feet); the project shows
    /// them in its display units with its decimal symbol. A "project number" is a number in the project's
    /// units written with a point and no group separators (it may end in a unit).
    /// </summary>
    public class ProjectUnitData
    {
        Units _units;
        UIApplication _uiapp;

        public ProjectUnitData(Units units, UIApplication uiapp = null)
        {
            _units = units;
            _uiapp = uiapp;
        }

        /// <summary>
        /// The project's decimal symbol, "." or ",".
        /// </summary>
        public string DecimalSymbol => _units.DecimalSymbol == Autodesk.Revit.DB.DecimalSymbol.Comma ? "," : ".";

        DisplayUnitType LengthUnits => _units.GetFormatOptions(UnitType.UT_Length).DisplayUnits;

        /// <summary>
        /// The active document, when the data was made with the Revit session.
        /// </summary>
        public Document GetDocument() => _uiapp?.ActiveUIDocument?.Document;

        public bool IsImperial() => LengthUnits != DisplayUnitType.DUT_MILLIMETERS && LengthUnits != DisplayUnitType.DUT_CENTIMETERS && LengthUnits != DisplayUnitType.DUT_METERS;

        public double ConvertLengthFromAPI(double value) => UnitUtils.ConvertFromInternalUnits(value, LengthUnits);

        public double ConvertAreaFromAPI(double value) => UnitUtils.ConvertFromInternalUnits(value, _units.GetFormatOptions(UnitType.UT_Area).DisplayUnits);

        /// <summary>
        /// A length in project units as a project number, rounded to the project's accuracy.
        /// </summary>
        public string FormatLength(double value)
        {
            var accuracy = _units.GetFormatOptions(UnitType.UT_Length).Accuracy;
            return (System.Math.Round(value / accuracy) * accuracy).ToString("0.#########", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A length (feet) as the project shows it.
        /// </summary>
        public string GetProjectLength(double value) => UnitFormatUtils.Format(_units, UnitType.UT_Length, value, false, false);

        /// <summary>
        /// The length (feet) of a text as the project shows lengths; 0 when it is no length.
        /// </summary>
        public double GetProjectLength(string text)
        {
            double value;
            return UnitFormatUtils.TryParse(_units, UnitType.UT_Length, text, out value) ? value : 0.0;
        }

        /// <summary>
        /// A length, given in feet or as a project number, as the project shows it; an empty text stands for
        /// emptyValue (feet), and a text that is no length gives an empty string.
        /// </summary>
        public string GetProjectLength(object value, double emptyValue)
        {
            if (value is double d) return GetProjectLength(d);
            var text = (value as string ?? "").Trim();
            if (text.Length == 0) return GetProjectLength(emptyValue);
            double length;
            return UnitFormatUtils.TryParse(_units, UnitType.UT_Length, ToRegionalNumber(text), out length) ? GetProjectLength(length) : string.Empty;
        }

        /// <summary>
        /// Three lengths as the project shows them, in feet; false when one of them is no length.
        /// </summary>
        public bool GetProjectLength(string x, string y, string z, out double dx, out double dy, out double dz)
        {
            bool ok = UnitFormatUtils.TryParse(_units, UnitType.UT_Length, x, out dx);
            ok &= UnitFormatUtils.TryParse(_units, UnitType.UT_Length, y, out dy);
            return UnitFormatUtils.TryParse(_units, UnitType.UT_Length, z, out dz) && ok;
        }

        /// <summary>
        /// A number as typed (with the project's decimal symbol, spaces or group separators) as a project number.
        /// </summary>
        public string ToProjectNubmer(string text)
        {
            var t = (text ?? "").Trim().Replace(" ", "");
            if (DecimalSymbol == ",") t = t.Replace(".", "").Replace(",", ".");
            else t = t.Replace(",", "");
            return t;
        }

        /// <summary>
        /// A project number written with the project's decimal symbol.
        /// </summary>
        public string ToRegionalNumber(string text) => (text ?? "").Replace(".", DecimalSymbol);

        /// <summary>
        /// Lets go of the units and the session.
        /// </summary>
        public void Cleanup()
        {
            _units = null;
            _uiapp = null;
        }
    }
}
