/*
 * Filters a list of Revit elements down to those whose category matches a given name. A match is
 * either the category's display name or its BuiltInCategory enum name with the OST_ prefix
 * dropped. Both AcadUpdate and Utilities use it to group the selection per configured family
 * entry.
 */
using System.Collections.Generic;

namespace NordeRo.Revit
{
    using Autodesk.AutoCAD.Interop;
    using Autodesk.Revit.DB;

    public class FamilyFilter
    {
        public static List<Autodesk.Revit.DB.Element> getFamilyElements(List<Autodesk.Revit.DB.Element> refs, string catName)
        {
            List<Autodesk.Revit.DB.Element> retList = new List<Autodesk.Revit.DB.Element>();
            foreach (Autodesk.Revit.DB.Element el in refs)
            {
                if (el != null && el.Category != null)
                {
                    // Elements without a category are skipped. A custom
                    // category id does not map to a named built-in value.
                    Autodesk.Revit.DB.BuiltInCategory cat = (Autodesk.Revit.DB.BuiltInCategory)el.Category.Id.IntegerValue;
                    if (cat != Autodesk.Revit.DB.BuiltInCategory.INVALID)
                    {
                        string catsName = cat.ToString();
                        // For example OST_Walls becomes Walls, so a configured name of Walls
                        // matches whether it equals the enum name or the display name.
                        if (catsName.Substring(0, 4) == "OST_")
                        {
                            catsName = catsName.Substring(4);
                        }
                        if (el.Category.Name == catName || catsName == catName)
                        {
                            retList.Add(el);
                        }
                    }
                }
            }
            return retList;
        }
    }
}
