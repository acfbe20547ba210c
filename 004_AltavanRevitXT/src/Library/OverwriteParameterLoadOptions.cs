using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// Load options for a family that is already in the document: it is always loaded again (its graphics
    /// replaced); the parameter values of its types are overwritten only when asked, for the family and for
    /// the shared families nested in it. A shared family keeps the version being loaded.
    /// </summary>
    public class OverwriteParameterLoadOptions : IFamilyLoadOptions
    {
        readonly bool _overwriteParameterValues;
        readonly bool _overwriteSharedParameterValues;

        public OverwriteParameterLoadOptions(bool overwriteParameterValues, bool overwriteSharedParameterValues)
        {
            _overwriteParameterValues = overwriteParameterValues;
            _overwriteSharedParameterValues = overwriteSharedParameterValues;
        }

        public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues)
        {
            overwriteParameterValues = _overwriteParameterValues;
            return true;
        }

        public bool OnSharedFamilyFound(Autodesk.Revit.DB.Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues)
        {
            source = FamilySource.Family;
            overwriteParameterValues = _overwriteSharedParameterValues;
            return true;
        }
    }
}
