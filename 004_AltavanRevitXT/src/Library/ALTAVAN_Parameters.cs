/*
 * Builds a fixed catalogue of ALTAVAN_Parameter descriptors, one per public static field, which
 * other code reaches by field name. Entries take one of three shapes: a bare name string, a Revit
 * BuiltInParameter, or a full spec. A full spec gives a name, one of two application groups, a
 * ParameterType, a BuiltInCategory, the BuiltInParameterGroup to display under, and sometimes a
 * trailing boolean. Many entries share a name and differ only in category, so the field identifies
 * an entry and the string alone does not.
 */
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library
{

    /// <summary>
    /// This struct has only static fields, so every instance is empty and all access goes through
    /// the type. The initializers read Application.AltavanParameterGroup and
    /// Application.BimexParameterGroup, so both must be valid before any field here is first
    /// touched.
    /// </summary>
    public struct ALTAVAN_Parameters
    {
      // Legend
      public static ALTAVAN_Parameter LEGEND_DETAIL_ITEM       = new ALTAVAN_Parameter("ALTAVAN_LegendDetailItem", Application.AltavanParameterGroup, ParameterType.YesNo,     BuiltInCategory.OST_LegendComponents,                    BuiltInParameterGroup.PG_DATA);
      /// <summary>
      /// Rooms carry three Altavan-group energy entries: this Text one and the Number one below
      /// pass the trailing flag as true. HEATING_COEFFICIENT is built without that argument.
      /// </summary>
      public static ALTAVAN_Parameter HEATING_CATEGORY         = new ALTAVAN_Parameter("ALTAVAN_HeatingCategory",  Application.AltavanParameterGroup, ParameterType.Text,    BuiltInCategory.OST_Rooms, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true);
      public static ALTAVAN_Parameter ESTIMATED_HEATING_POWER  = new ALTAVAN_Parameter("ALTAVAN_EstimatedHeatingPower", Application.AltavanParameterGroup, ParameterType.Number,  BuiltInCategory.OST_Rooms, BuiltInParameterGroup.PG_ENERGY_ANALYSIS, true);
      /// <summary>
      /// Same category, type and display group as the entry above, but with no trailing flag, so it
      /// goes through the shorter constructor form.
      /// </summary>
      public static ALTAVAN_Parameter HEATING_COEFFICIENT      = new ALTAVAN_Parameter("ALTAVAN_HeatingCoefficient", Application.AltavanParameterGroup, ParameterType.Number,  BuiltInCategory.OST_Rooms, BuiltInParameterGroup.PG_ENERGY_ANALYSIS);
      /// <summary>
      /// This name-only form passes no group, type, category or display group. The two
      /// floor-structure material entries here are the only Altavan-prefixed names built this way.
      /// </summary>
      public static ALTAVAN_Parameter FLOOR_STRUCTURE_MATERIAL_NAME      = new ALTAVAN_Parameter("ALTAVAN_MaterialName");
      /// <summary>
      /// Paired with the material name entry above, it is likewise name-only, with no ParameterType
      /// to say how its value is stored.
      /// </summary>
      public static ALTAVAN_Parameter FLOOR_STRUCTURE_MATERIAL_THICKNESS = new ALTAVAN_Parameter("ALTAVAN_MaterialThickness");

      /// <summary>
      /// The row height and width are looked up by plain names. The legend's overall height and
      /// width below wrap Revit built-ins instead, so the two pairs read different parameters.
      /// </summary>
      public static ALTAVAN_Parameter WINDOW_LEGEND_ROW_HEIGHT = new ALTAVAN_Parameter("Legend Height");
      public static ALTAVAN_Parameter WINDOW_LEGEND_ROW_WIDTH  = new ALTAVAN_Parameter("Legend Width");
      /// <summary>
      /// The BuiltInParameter form names a parameter Revit itself defines, so no name, group or
      /// category is supplied. The next four entries use the same form.
      /// </summary>
      public static ALTAVAN_Parameter WINDOW_LEGEND_HEIGHT             = new ALTAVAN_Parameter(BuiltInParameter.FAMILY_HEIGHT_PARAM);
      public static ALTAVAN_Parameter WINDOW_LEGEND_WIDTH              = new ALTAVAN_Parameter(BuiltInParameter.FAMILY_WIDTH_PARAM);
      /// <summary>
      /// ALL_MODEL_TYPE_MARK is the built-in type mark, read here as the legend symbol.
      /// </summary>
      public static ALTAVAN_Parameter WINDOW_LEGEND_SYMBOL             = new ALTAVAN_Parameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
      /// <summary>
      /// LEGEND_COMPONENT and the view-direction built-in on the next line belong to legend
      /// component elements.
      /// </summary>
      public static ALTAVAN_Parameter WINDOW_LEGEND_COMPONENT_TYPE     = new ALTAVAN_Parameter(BuiltInParameter.LEGEND_COMPONENT);
      public static ALTAVAN_Parameter WINDOW_LEGEND_VIEW_DIRECTION     = new ALTAVAN_Parameter(BuiltInParameter.LEGEND_COMPONENT_VIEW);
      /// <summary>
      /// Only this name-only entry sits between the built-in entries above and the full-spec dialog
      /// entry below.
      /// </summary>
      public static ALTAVAN_Parameter WINDOW_LEGEND_COUNT              = new ALTAVAN_Parameter("Count");
      /// <summary>
      /// Text entry on OST_Viewers with the flag set true. OST_Viewers is a different category from
      /// the OST_Views used by ALTAVAN_VIEW_DATA below.
      /// </summary>
      public static ALTAVAN_Parameter WINDOW_LEGEND_DIALOG_DATA        = new ALTAVAN_Parameter("LegendData", Application.AltavanParameterGroup, ParameterType.Text, BuiltInCategory.OST_Viewers, BuiltInParameterGroup.PG_DATA, true);

      /// <summary>
      /// Text entry on OST_Views under PG_DATA, built without the trailing flag.
      /// </summary>
      public static ALTAVAN_Parameter ALTAVAN_VIEW_DATA = new ALTAVAN_Parameter("ALTAVAN View Data", Application.AltavanParameterGroup, ParameterType.Text, BuiltInCategory.OST_Views, BuiltInParameterGroup.PG_DATA);

      /// <summary>
      /// The name argument is an opaque string rather than a readable label, so anything matching
      /// on it must use it verbatim. As a Length type, its value is held in Revit's internal length
      /// units (feet).
      /// </summary>
      public static ALTAVAN_Parameter ALTAVAN_LENGTH_CONVERSION = new ALTAVAN_Parameter("B51B81BC00AF476F833CE9E7F05C2D47",
         Application.AltavanParameterGroup, ParameterType.Length, BuiltInCategory.OST_ProjectInformation, BuiltInParameterGroup.PG_TEXT);

      /// <summary>
      /// Angle counterpart of the entry above, on project information under PG_TEXT. Revit holds
      /// angle values internally in radians.
      /// </summary>
      public static ALTAVAN_Parameter ALTAVAN_ANGLE_CONVERSION = new ALTAVAN_Parameter("480DDB884B0E4FB0898F96EC60070B80",
         Application.AltavanParameterGroup, ParameterType.Angle, BuiltInCategory.OST_ProjectInformation, BuiltInParameterGroup.PG_TEXT);

      /// <summary>
      /// Integer entry on project information, filed under the analytical model display group and
      /// built without the trailing flag.
      /// </summary>
      public static ALTAVAN_Parameter ALTAVAN_ANALYTICAL_BASE_POINT_TYPE = new ALTAVAN_Parameter("ALTAVAN Base Point Type",
         Application.AltavanParameterGroup, ParameterType.Integer, BuiltInCategory.OST_ProjectInformation, BuiltInParameterGroup.PG_ANALYTICAL_MODEL);

      /// <summary>
      /// Same shape as the base point type entry above; only the name differs.
      /// </summary>
      public static ALTAVAN_Parameter ALTAVAN_ANALYTICAL_BASE_ELEVATION_TYPE = new ALTAVAN_Parameter("ALTAVAN Base Elevation Type",
         Application.AltavanParameterGroup, ParameterType.Integer, BuiltInCategory.OST_ProjectInformation, BuiltInParameterGroup.PG_ANALYTICAL_MODEL);

         /// <summary>
         /// From here on, entries are filed under BimexParameterGroup rather than
         /// AltavanParameterGroup. Moving an entry between the two changes where the definition is
         /// looked up or created.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_SHEET_SCALE = new ALTAVAN_Parameter("Sheet Scale",
            Application.BimexParameterGroup, ParameterType.Text,
            BuiltInCategory.OST_Sheets, BuiltInParameterGroup.PG_DATA ,
            true);

         /// <summary>
         /// Room Size goes to the same OST_Rooms category as the heating entries, but in
         /// BimexParameterGroup, as Text with the flag true.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_ROOM_SIZE = new ALTAVAN_Parameter("Room Size",
            Application.BimexParameterGroup, ParameterType.Text,
            BuiltInCategory.OST_Rooms, BuiltInParameterGroup.PG_DATA,
            true);

         /// <summary>
         /// An Integer entry with the flag explicitly false, paired with the Text
         /// DOOR_SWING_DIRECTION below, which has the flag true. Both are on OST_Doors under
         /// identity data.
         /// </summary>
         public static ALTAVAN_Parameter DOOR_DEFAULT_SWING_DIRECTION = new ALTAVAN_Parameter("Default Door Swing",
            Application.BimexParameterGroup, ParameterType.Integer,
            BuiltInCategory.OST_Doors, BuiltInParameterGroup.PG_IDENTITY_DATA,
            false);

         /// <summary>
         /// Text companion of the Integer default above, on the same category and display group.
         /// </summary>
         public static ALTAVAN_Parameter DOOR_SWING_DIRECTION = new ALTAVAN_Parameter("Door Swing",
            Application.BimexParameterGroup, ParameterType.Text,
            BuiltInCategory.OST_Doors,
            BuiltInParameterGroup.PG_IDENTITY_DATA,
            true);

         /// <summary>
         /// Window version of the door pair: an Integer default with the flag false.
         /// </summary>
         public static ALTAVAN_Parameter WINDOW_DEFAULT_SWING_DIRECTION = new ALTAVAN_Parameter("Default Window Swing",
            Application.BimexParameterGroup, ParameterType.Integer,
            BuiltInCategory.OST_Windows, BuiltInParameterGroup.PG_IDENTITY_DATA,
            false);

         /// <summary>
         /// Text companion of the Integer window default above, with the flag true.
         /// </summary>
         public static ALTAVAN_Parameter WINDOW_SWING_DIRECTION = new ALTAVAN_Parameter("Window Swing",
            Application.BimexParameterGroup, ParameterType.Text,
            BuiltInCategory.OST_Windows, BuiltInParameterGroup.PG_IDENTITY_DATA,
            true);

        /// <summary>
        /// The name "Total Thickness" recurs for walls, floors, structural foundations and roofs.
        /// Each use is a separate field that differs only in its BuiltInCategory.
        /// </summary>
        public static ALTAVAN_Parameter ALTAVAN_WALL_TOTAL_THICKNESS = new ALTAVAN_Parameter("Total Thickness",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Walls, BuiltInParameterGroup.PG_GEOMETRY,
            true);

        /// <summary>
        /// "Top Elevation" and "Bottom Elevation" are used by floors here and again by structural
        /// foundations, with identical type and display group.
        /// </summary>
        public static ALTAVAN_Parameter ALTAVAN_FLOOR_ELEVATION = new ALTAVAN_Parameter("Top Elevation",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Floors, BuiltInParameterGroup.PG_GEOMETRY,
            true);

         /// <summary>
         /// Bottom counterpart of the floor top elevation, differing from it only in name.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_FLOOR_BOTTOM_ELEVATION = new ALTAVAN_Parameter("Bottom Elevation",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Floors, BuiltInParameterGroup.PG_GEOMETRY,
            true);

         /// <summary>
         /// Floor use of the shared "Total Thickness" name.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_FLOOR_TOTAL_THICKNESS = new ALTAVAN_Parameter("Total Thickness",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Floors, BuiltInParameterGroup.PG_GEOMETRY,
            true);

         /// <summary>
         /// These foundation elevation and thickness entries use OST_StructuralFoundation, the same
         /// category as the ALTAVAN_FOUNDATION_* entries further down. That category ends up with
         /// ten entries in total.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_FOUNDATION_ELEVATION = new ALTAVAN_Parameter("Top Elevation",
             Application.BimexParameterGroup, ParameterType.Length,
             BuiltInCategory.OST_StructuralFoundation, BuiltInParameterGroup.PG_GEOMETRY,
             true);

         /// <summary>
         /// Bottom elevation on structural foundations, matching the floor entry of the same name.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_FOUNDATION_BOTTOM_ELEVATION = new ALTAVAN_Parameter("Bottom Elevation",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralFoundation, BuiltInParameterGroup.PG_GEOMETRY,
            true);

         /// <summary>
         /// Structural foundation use of the shared "Total Thickness" name.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_FOUNDATION_TOTAL_THICKNESS = new ALTAVAN_Parameter("Total Thickness",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralFoundation, BuiltInParameterGroup.PG_GEOMETRY,
            true);

         /// <summary>
         /// Roof use of the shared "Total Thickness" name, the only roof entry here.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_ROOF_TOTAL_THICKNESS = new ALTAVAN_Parameter("Total Thickness",
             Application.BimexParameterGroup, ParameterType.Length,
             BuiltInCategory.OST_Roofs, BuiltInParameterGroup.PG_GEOMETRY,
             true);

         /// <summary>
         /// Six coordinate names start here: three base ones spelled with a lowercase "coordinate"
         /// and three top ones with "Coordinate". The same six strings repeat for OST_Columns and
         /// OST_StructuralFoundation.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_COLUMN_INSERTION_X = new ALTAVAN_Parameter("X coordinate",
             Application.BimexParameterGroup, ParameterType.Length,
             BuiltInCategory.OST_StructuralColumns,
             BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Y base coordinate on structural columns, same shape as X.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_COLUMN_INSERTION_Y = new ALTAVAN_Parameter("Y coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralColumns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Z base coordinate on structural columns, completing the lower trio.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_COLUMN_INSERTION_Z = new ALTAVAN_Parameter("Z coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralColumns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// The top trio keeps the same type, category and display group as the base trio and
         /// changes only the name.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_COLUMN_INSERTION_X_TOP = new ALTAVAN_Parameter("X Top Coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralColumns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Y top coordinate on structural columns.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_COLUMN_INSERTION_Y_TOP = new ALTAVAN_Parameter("Y Top Coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralColumns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Z top coordinate on structural columns, completing the upper trio.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_COLUMN_INSERTION_Z_TOP = new ALTAVAN_Parameter("Z Top Coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralColumns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// "Real Length" is reused by structural columns, architectural columns, structural
         /// framing and foundations. Each is a Length entry under PG_GEOMETRY with the flag true.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_COLUMN_LENGTH = new ALTAVAN_Parameter("Real Length",
            Application.BimexParameterGroup,
            ParameterType.Length, BuiltInCategory.OST_StructuralColumns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// The architectural column set repeats the six coordinate names from the structural set,
         /// switching only the category to OST_Columns.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_X = new ALTAVAN_Parameter("X coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Columns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Y base coordinate on architectural columns.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_Y = new ALTAVAN_Parameter("Y coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Columns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Z base coordinate on architectural columns.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_Z = new ALTAVAN_Parameter("Z coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Columns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// X top coordinate on architectural columns.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_X_TOP = new ALTAVAN_Parameter("X Top Coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Columns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Y top coordinate on architectural columns.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_Y_TOP = new ALTAVAN_Parameter("Y Top Coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Columns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Z top coordinate on architectural columns, the last before its length entry.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_Z_TOP = new ALTAVAN_Parameter("Z Top Coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_Columns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// This architectural length entry passes OST_Columns, like the architectural
         /// insertion entries above.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_ARCHITECTURAL_COLUMN_LENGTH = new ALTAVAN_Parameter("Real Length",
            Application.BimexParameterGroup,
            ParameterType.Length, BuiltInCategory.OST_Columns,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// The only entry for OST_StructuralFraming, and it holds just the shared "Real Length"
         /// name.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_STRUCTURAL_FRAMING_LENGTH = new ALTAVAN_Parameter("Real Length",
            Application.BimexParameterGroup,
            ParameterType.Length, BuiltInCategory.OST_StructuralFraming,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// The foundation coordinate set reuses the same six names on OST_StructuralFoundation,
         /// alongside the foundation elevation and thickness entries above.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_FOUNDATION_INSERTION_X = new ALTAVAN_Parameter("X coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralFoundation,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Y base coordinate on structural foundations.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_FOUNDATION_INSERTION_Y = new ALTAVAN_Parameter("Y coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralFoundation,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Z base coordinate on structural foundations.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_FOUNDATION_INSERTION_Z = new ALTAVAN_Parameter("Z coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralFoundation,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// X top coordinate on structural foundations.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_FOUNDATION_INSERTION_X_TOP = new ALTAVAN_Parameter("X Top Coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralFoundation,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Y top coordinate on structural foundations.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_FOUNDATION_INSERTION_Y_TOP = new ALTAVAN_Parameter("Y Top Coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralFoundation,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// Z top coordinate on structural foundations.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_FOUNDATION_INSERTION_Z_TOP = new ALTAVAN_Parameter("Z Top Coordinate",
            Application.BimexParameterGroup, ParameterType.Length,
            BuiltInCategory.OST_StructuralFoundation,
            BuiltInParameterGroup.PG_GEOMETRY, true);

         /// <summary>
         /// This is the last entry and the fourth use of "Real Length". It completes the ten
         /// entries on OST_StructuralFoundation.
         /// </summary>
         public static ALTAVAN_Parameter ALTAVAN_FOUNDATION_LENGTH = new ALTAVAN_Parameter("Real Length",
            Application.BimexParameterGroup,
            ParameterType.Length, BuiltInCategory.OST_StructuralFoundation,
            BuiltInParameterGroup.PG_GEOMETRY, true);

    }
}
