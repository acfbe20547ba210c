using Autodesk.Revit.DB;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Analysis
{
    /// <summary>
    /// A room, space or area as the room lists show it: number, name, level, area type (areas only) and
    /// the file it comes from.
    /// </summary>
    public class RoomData
    {
        public RoomData(SpatialElement element)
        {
            RvtElement = element;
        }

        public SpatialElement RvtElement { get; }
        public string Name => RvtElement.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? string.Empty;
        public string Number => RvtElement.Number;
        public string Level => RvtElement.Document.GetElement(RvtElement.LevelId)?.Name ?? string.Empty;
        public string AreaType => RvtElement.get_Parameter(BuiltInParameter.AREA_TYPE)?.AsValueString() ?? string.Empty;
        public string Reference => RvtElement.Document.Title;
        public bool IsLinked => RvtElement.Document.IsLinked;
        public string Description => string.Format("{0} {1}", Number, Name);
    }
}
