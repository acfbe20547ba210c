// Stand-in for the Revit API: BuiltInParameter enum, only the members that the add-ins name (values are this stand-in's own).
namespace Autodesk.Revit.DB
{
    public enum BuiltInParameter
    {
        INVALID = -1,
        ALL_MODEL_TYPE_MARK = -1000004,
        BASEPOINT_ELEVATION_PARAM = -1000007,
        FAMILY_BASE_LEVEL_OFFSET_PARAM = -1000015,
        FAMILY_BASE_LEVEL_PARAM = -1000016,
        FAMILY_HEIGHT_PARAM = -1000017,
        FAMILY_TOP_LEVEL_OFFSET_PARAM = -1000019,
        FAMILY_TOP_LEVEL_PARAM = -1000020,
        FAMILY_WIDTH_PARAM = -1000021,
        FLOOR_HEIGHTABOVELEVEL_PARAM = -1000022,
        LEGEND_COMPONENT = -1000023,
        LEGEND_COMPONENT_VIEW = -1000024,
        STRUCTURAL_CURVE_LENGTH = -1000037,
        STRUCTURAL_FAMILY_TAKE_OFF_LENGTH_PARAM = -1000038,
        PHASE_CREATED = -1000054,
        ELEM_PARTITION_PARAM = -1000055
    }
}
