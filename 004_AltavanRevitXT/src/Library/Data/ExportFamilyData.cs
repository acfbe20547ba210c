/*
 * Wraps a Revit family for export, keeping the family element, its name and a category name, and
 * joins the category and name into a key so two families can be compared as text.
 */
#region namespaces

using Autodesk.Revit.DB;

#endregion namespaces

namespace Altavan.RevitXT.Library.Data
{
    using System.Reflection;
    using Family = Autodesk.Revit.DB.Family;

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class ExportFamilyData
    {
        #region Properties

        public string FamilyDescriptionProperty { get; set; }
        public string FamilyCategoryProperty { get; set; }
        public Family FamilyElement { get; set; }

        #endregion Properties

        #region Constructor

        public ExportFamilyData(Family family)
        {
            this.FamilyElement = family;

            // The category falls back from FamilyCategory to Category and stays empty when both
            // are null.
            this.FamilyDescriptionProperty = family.Name;
            this.FamilyCategoryProperty = "";
            if (family.FamilyCategory != null)
            {
                this.FamilyCategoryProperty = family.FamilyCategory.Name;
            }
            else if (family.Category != null)
            {
                this.FamilyCategoryProperty = family.Category.Name;
            }
        }

        #endregion Constructor

        /// <summary>
        /// These constants spell the two property names as strings.
        /// </summary>
        public const string FAMILY_DESCRIPTION_PROPERTY = "FamilyDescriptionProperty";
        public const string FAMILY_CATEGORY_PROPERTY = "FamilyCategoryProperty";

        /// <summary>
        /// The key is category, slash, name; e.g. category Doors and name Single-Flush give
        /// "Doors/Single-Flush", and a family with neither category gives "/Single-Flush".
        /// </summary>
        public string GetComparisonKey()
        {
            return string.Concat(
                this.FamilyCategoryProperty,
                "/",
                this.FamilyDescriptionProperty);
        }
    }
}
