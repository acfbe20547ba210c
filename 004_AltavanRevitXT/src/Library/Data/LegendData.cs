/*
 * Pairs a Revit element with a count for legend building, and separately maps a built-in category
 * to the labelled view directions that apply to it. Count starts at 1 and is a settable property,
 * while GetComparisonString gives the element name as the text used to tell entries apart.
 * GetWindowViewDirections is static, uses no instance state and returns a new dictionary on each
 * call.
 */
#region namespaces

using System.Collections.Generic;
using Autodesk.Revit.DB;
using Altavan.Library;

#endregion namespaces

namespace Altavan.RevitXT.Library.Data
{
    using System.Reflection;

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class LegendData
    {
        #region Properties

        public Element RevitElement { get; set; }
        public int Count { get; set; }

        #endregion Properties

        #region Constructor

        public LegendData(Element element)
        {
            RevitElement = element;
            // A new entry counts its element once.
            this.Count = 1;
        }

        #endregion Constructor

        /// <summary>
        /// Two entries whose elements share a name compare equal by this string, even if the
        /// elements differ.
        /// </summary>
        public string GetComparisonString()
        {
            return RevitElement.Name;
        }

        /// <summary>
        /// Keys are label strings passed through _T() and values are the fixed integers listed in
        /// each group; callers receive their own dictionary and may change it.
        /// </summary>
        public static Dictionary<string, int> GetWindowViewDirections(BuiltInCategory bic)
        {
            var directions = new Dictionary<string, int>();

            // Cased categories share one body by falling through; pipes, ducts, cable trays,
            // foundations, ceilings, roofs and floors get a single Section entry.
            switch (bic)
            {
                case BuiltInCategory.OST_CableTray:
                case BuiltInCategory.OST_FlexPipeCurves:
                case BuiltInCategory.OST_PipeCurves:
                case BuiltInCategory.OST_FlexDuctCurves:
                case BuiltInCategory.OST_DuctCurves:
                case (BuiltInCategory)(-2001393):
                case BuiltInCategory.OST_StructuralFoundation:
                case BuiltInCategory.OST_Ceilings:
                case BuiltInCategory.OST_Roofs:
                case BuiltInCategory.OST_Floors:
                    directions.Add("Section"._T(), -5);
                    break;
                // Equipment, structural members and furniture get a plan plus four elevations;
                // e.g. OST_Furniture yields five entries, from Floor Plan with -8 to Elevation:
                // Right with -9.
                case BuiltInCategory.OST_CableTrayFitting:
                case BuiltInCategory.OST_PipeFitting:
                case BuiltInCategory.OST_DuctAccessory:
                case BuiltInCategory.OST_DuctTerminal:
                case BuiltInCategory.OST_DuctFitting:
                case BuiltInCategory.OST_Planting:
                case BuiltInCategory.OST_SpecialityEquipment:
                case BuiltInCategory.OST_StructuralColumns:
                case BuiltInCategory.OST_StructuralFraming:
                case BuiltInCategory.OST_Parking:
                case BuiltInCategory.OST_FurnitureSystems:
                case BuiltInCategory.OST_ElectricalFixtures:
                case BuiltInCategory.OST_Casework:
                case BuiltInCategory.OST_GenericModel:
                case BuiltInCategory.OST_Columns:
                case BuiltInCategory.OST_Furniture:
                    directions.Add("Floor Plan"._T(), -8);
                    directions.Add("Elevation: Front"._T(), -7);
                    directions.Add("Elevation: Back"._T(), -6);
                    directions.Add("Elevation: Left"._T(), -10);
                    directions.Add("Elevation: Right"._T(), -9);
                    break;
                // Fixtures, devices, equipment, doors and windows get the plan and only the front
                // and back elevations, three entries.
                case BuiltInCategory.OST_Sprinklers:
                case BuiltInCategory.OST_LightingDevices:
                case BuiltInCategory.OST_SecurityDevices:
                case BuiltInCategory.OST_NurseCallDevices:
                case BuiltInCategory.OST_PlumbingFixtures:
                case BuiltInCategory.OST_MechanicalEquipment:
                case BuiltInCategory.OST_ElectricalEquipment:
                case BuiltInCategory.OST_Doors:
                case BuiltInCategory.OST_Windows:
                    directions.Add("Floor Plan"._T(), -8);
                    directions.Add("Elevation: Front"._T(), -7);
                    directions.Add("Elevation: Back"._T(), -6);
                    break;
                // Lighting fixtures are the only case keyed to a ceiling plan.
                case BuiltInCategory.OST_LightingFixtures:
                    directions.Add("Ceiling Plan"._T(), -4);
                    break;
                case (BuiltInCategory)(-2003500):
                case BuiltInCategory.OST_Walls:
                    directions.Add("Floor Plan"._T(), -8);
                    directions.Add("Section"._T(), -5);
                    break;
                // Any category not listed falls back to generic top, front and back labels that
                // reuse the plan and elevation numbers -8, -7 and -6.
                default:
                    directions.Add("Top View"._T(), -8);
                    directions.Add("Front View"._T(), -7);
                    directions.Add("Back View"._T(), -6);
                    break;
            }
            return (directions);
        }
    }
}
