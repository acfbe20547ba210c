using Autodesk.Revit.DB;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Analysis
{
    /// <summary>
    /// A heating category of rooms, as the rooms form's list of categories holds it.
    /// </summary>
    public class CategoryCoefficient
    {
    }

    /// <summary>
    /// A room, space or area as the room lists show it: number, name, level, area type (areas only) and
    /// the file it comes from. The rooms form edits its name, number and heating category: until then they are
    /// the room's own; Save writes them to the room.
    /// </summary>
    public class RoomData
    {
        private string _name, _number, _heatingCategory;

        public RoomData(SpatialElement element)
        {
            RvtElement = element;
        }

        public SpatialElement RvtElement { get; }
        public string Name
        {
            get { return _name ?? RvtElement.get_Parameter(BuiltInParameter.ROOM_NAME)?.AsString() ?? string.Empty; }
            set { _name = value; }
        }
        public string Number
        {
            get { return _number ?? RvtElement.Number; }
            set { _number = value; }
        }
        public string HeatingCategory
        {
            get { return _heatingCategory ?? Parameters.get_Parameter(RvtElement, ALTAVAN_Parameters.HEATING_CATEGORY)?.AsString() ?? string.Empty; }
            set { _heatingCategory = value; }
        }
        public string Level => RvtElement.Document.GetElement(RvtElement.LevelId)?.Name ?? string.Empty;
        public string AreaType => RvtElement.get_Parameter(BuiltInParameter.AREA_TYPE)?.AsValueString() ?? string.Empty;
        public string Reference => RvtElement.Document.Title;
        public bool IsLinked => RvtElement.Document.IsLinked;
        public string Description => string.Format("{0} {1}", Number, Name);

        /// <summary>
        /// Needs an open transaction; creates the heating category parameter of rooms when the document has none.
        /// </summary>
        public void Save()
        {
            var uiapp = new Autodesk.Revit.UI.UIApplication(RvtElement.Document.Application);
            RvtElement.SetParameter(BuiltInParameter.ROOM_NAME, Name);
            RvtElement.SetParameter(BuiltInParameter.ROOM_NUMBER, Number);
            Parameters.CreateInstanceParameter(uiapp, ALTAVAN_Parameters.HEATING_CATEGORY, true);
            Parameters.SetParameterValue(Parameters.get_Parameter(RvtElement, ALTAVAN_Parameters.HEATING_CATEGORY), HeatingCategory);
        }
    }
}
