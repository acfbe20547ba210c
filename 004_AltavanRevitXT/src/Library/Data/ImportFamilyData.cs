/*
 * Holds a family's name, file path and type for import, plus a display description built once from
 * the name and type.
 */
#region namespaces

#endregion namespaces

namespace Altavan.RevitXT.Library.Data
{
    using System.Reflection;

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ImportFamilyData
    {
        #region Properties

        public string FamilyName { get; set; }
        public string FamilyPath { get; set; }
        public string FamilyType { get; set; }
        public string FamilyDescription { get; set; }

        #endregion Properties

        #region Constructor

        public ImportFamilyData(string famName, string famPath, string famType)
        {
            this.FamilyName = famName;
            this.FamilyType = famType;
            this.FamilyPath = famPath;
            // The description is built only here, so later changes to FamilyName or FamilyType do
            // not update it; e.g. "Desk" and "1200x600" give "Desk : 1200x600".
            this.FamilyDescription = string.Concat(
                this.FamilyName,
                " : ",
                this.FamilyType);
        }

        #endregion Constructor
    }
}
