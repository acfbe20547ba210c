/*
 * Decides which Revit elements the user may pick. An element passes when its name is not on the
 * smooth-side list and either its category's built-in enum name, without the OST_ prefix, or its
 * displayed category name is on the allowed list; references are always rejected.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace NordeRo.Revit
{

    public class PriteVoSelectionFilter : ISelectionFilter
    {
        /// <summary>
        /// Both lists must be assigned before selection starts, because AllowElement calls Contains
        /// on each of them.
        /// </summary>
        List<string> m_families;

        List<string> m_smoothSideFamilyNames;

        public List<string> AllowedFamilies
        { get { return m_families; } set { m_families = value; } }

        public List<string> SmoothSideFamilyNames
        { get { return m_smoothSideFamilyNames; } set { m_smoothSideFamilyNames = value; } }

        public bool AllowElement(Element element)
        {
            bool bolCheck = false;
            if (!m_smoothSideFamilyNames.Contains(element.Name) && element.Category != null)
            {
                string elementCategory = element.Category.Name;
                BuiltInCategory value = (BuiltInCategory)element.Category.Id.IntegerValue;
                if (value != BuiltInCategory.INVALID)
                {
                    string strCategoryEnum = value.ToString();
                    // Built-in names lose the OST_ prefix, so OST_Walls is matched as Walls, while
                    // the category's display name is tried as well.
                    if (strCategoryEnum.Substring(0, 4) == "OST_")
                        strCategoryEnum = strCategoryEnum.Substring(4);
                    if (m_families.Contains(strCategoryEnum) || m_families.Contains(elementCategory))
                        bolCheck = true;
                }
            }

            return bolCheck;
        }

        public bool AllowReference(Reference reference, XYZ pt)
        {
            return false;
        }
    }
}
