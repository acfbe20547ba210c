using System.Collections.Generic;
using Autodesk.Revit.DB;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Analysis
{
    /// <summary>
    /// A heating category of rooms and its heating coefficient.
    /// </summary>
    internal class CategoryCoefficient
    {
        public string Name { get; set; }

        public double Coefficient { get; set; }
    }

    /// <summary>
    /// One room of the rooms form: its name, number and heating category, grouped by level. Save writes them to the
    /// room, with the coefficient of its category.
    /// </summary>
    internal class RoomData
    {
        private readonly Dictionary<string, CategoryCoefficient> _categories;

        public Element Entity { get; }

        public string Name { get; set; }

        public string Number { get; set; }

        public string HeatingCategory { get; set; }

        public string Level { get; }

        public RoomData(Element room, Dictionary<string, CategoryCoefficient> categories)
        {
            Entity = room;
            _categories = categories;
            Name = room.GetParameter(BuiltInParameter.ROOM_NAME);
            Number = room.GetParameter(BuiltInParameter.ROOM_NUMBER);
            HeatingCategory = Parameters.get_Parameter(room, ALTAVAN_Parameters.HEATING_CATEGORY)?.AsString() ?? "";
            Level = room.Document.GetElement(room.LevelId)?.Name ?? "";
        }

        /// <summary>
        /// Needs an open transaction; creates the heating parameters of rooms when the document has none.
        /// </summary>
        public void Save()
        {
            var uiapp = new Autodesk.Revit.UI.UIApplication(Entity.Document.Application);
            Entity.SetParameter(BuiltInParameter.ROOM_NAME, Name);
            Entity.SetParameter(BuiltInParameter.ROOM_NUMBER, Number);
            Parameters.CreateInstanceParameter(uiapp, ALTAVAN_Parameters.HEATING_CATEGORY, true);
            Parameters.CreateInstanceParameter(uiapp, ALTAVAN_Parameters.HEATING_COEFFICIENT, true);
            Parameters.SetParameterValue(Parameters.get_Parameter(Entity, ALTAVAN_Parameters.HEATING_CATEGORY), HeatingCategory);
            CategoryCoefficient category;
            if (HeatingCategory != null && _categories.TryGetValue(HeatingCategory, out category))
            {
                Parameters.set_Parameter(Entity, ALTAVAN_Parameters.HEATING_COEFFICIENT, category.Coefficient);
            }
        }
    }
}
