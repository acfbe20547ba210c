using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.View.Models;
using Newtonsoft.Json;

namespace Altavan.RevitXT.View.Controllers
{
  using View = Autodesk.Revit.DB.View; // the namespace Altavan.RevitXT.View would be found first

  /// <summary>
  /// Makes the views of the chosen rooms or spaces: a copy of the active view cropped to each room's outline
  /// grown by the plan offset, and four elevations of each room (west, north, east, south) from a marker at
  /// its centre in the active plan. Each view is named from the chosen parameters of its room.
  /// </summary>
  internal class RoomViewsController : RvtController
  {
    /// <summary>
    /// The ids of the values a name can take besides the rooms' parameters (see ParameterModel.GetNextValue).
    /// </summary>
    internal static readonly string[] Sequences = { "Numeric Sequence", "Alphabetical Sequence", "Direction" };

    public List<Element> Rooms { get; private set; }

    public UiRoomViewsSettingsModel Settings { get; set; }

    /// <summary>
    /// What a view name can be made of: the rooms' parameters (with the first room's value), then the sequences.
    /// </summary>
    public List<ParameterModel> Parameters { get; private set; }

    public List<ViewFamilyType> ElevationTypes { get; private set; }

    public RoomViewsController(UIApplication uiapp, List<Element> rooms) : base(uiapp)
    {
      Rooms = rooms;
      LoadSettings();
      ReadData();
    }

    public override void LoadSettings()
    {
      var json = RevitXT.Properties.Settings.Default.UiRoomViewsSettingsModel;
      Settings = (json.IsNotEmpty() ? JsonConvert.DeserializeObject<UiRoomViewsSettingsModel>(json) : null) ?? new UiRoomViewsSettingsModel();
    }

    public override void SaveSettings()
    {
      RevitXT.Properties.Settings.Default.UiRoomViewsSettingsModel = JsonConvert.SerializeObject(Settings);
      RevitXT.Properties.Settings.Default.Save();
    }

    public override void ReadData()
    {
      Parameters = Rooms.SelectMany(r => r.Parameters.Cast<Parameter>())
        .GroupBy(p => p.Definition.Name)
        .OrderBy(g => g.Key)
        .Select(g => new ParameterModel { RvtParameter = g.First(), ParameterName = g.Key, Value = g.First().ParseParameter(Doc) })
        .ToList();
      Parameters.AddRange(Sequences.Select(id => new ParameterModel { Id = id, ParameterName = _T(id) }));
      ElevationTypes = new FilteredElementCollector(Doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
        .Where(t => t.ViewFamily == ViewFamily.Elevation).ToList();
    }

    public override void Execute()
    {
      foreach (var p in Settings.PlanSelectedParameters.Concat(Settings.ElevationSelectedParameters))
      {
        p.ResetSequence();
      }

      foreach (var room in Rooms)
      {
        var points = ((SpatialElement)room).GetBoundarySegments(new SpatialElementBoundaryOptions())
          .SelectMany(loop => loop).Select(s => s.GetSegmentCurve().GetEndPoint(0)).ToList();
        if (points.Count == 0)
        {
          continue;
        }

        var min = new XYZ(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z));
        var max = new XYZ(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z));

        if (Settings.ActiveViewRoomViews)
        {
          var offset = new XYZ(Settings.PlanOffset, Settings.PlanOffset, 0);
          var view = (View)Doc.GetElement(ActiveView.Duplicate(ViewDuplicateOption.WithDetailing));
          view.CropBox = new BoundingBoxXYZ { Min = min - offset, Max = max + offset };
          view.Name = ViewName(room, Settings.PlanSelectedParameters, string.Empty);
        }

        // Elevation markers are placed in a plan.
        if (Settings.ElevationRoomViews && ActiveView.IsPlanView())
        {
          foreach (var p in Settings.ElevationSelectedParameters.Where(p => p.IsDirectionParameter()))
          {
            p.ResetSequence();
          }

          var marker = ElevationMarker.CreateElevationMarker(Doc, new ElementId(Settings.SelectedElevationTypeId), (min + max) * 0.5, ActiveView.Scale);
          for (var i = 0; i < marker.MaximumViewCount; i++)
          {
            var elevation = marker.CreateElevation(Doc, ActiveView.Id, i);
            // Without a direction among the parameters the four names would be the same: the number is added.
            var direction = Settings.ElevationSelectedParameters.Any(p => p.IsDirectionParameter()) ? string.Empty : (i + 1).ToString();
            elevation.Name = ViewName(room, Settings.ElevationSelectedParameters, direction);
          }
        }
      }
    }

    /// <summary>
    /// The values of the parameters for the room, in their order, between spaces: a sequence gives its next
    /// value, a room parameter the room's value. With none chosen the room's own name is used.
    /// </summary>
    internal string ViewName(Element room, List<ParameterModel> parameters, string suffix)
    {
      var parts = parameters.Select(p => Sequences.Contains(p.Id) ? p.GetNextValue() : room.LookupParameter(p.Id)?.ParseParameter(Doc))
        .Concat(new[] { suffix }).Where(v => v.IsNotEmpty()).ToList();
      if (parts.Count == (suffix.IsEmpty() ? 0 : 1))
      {
        parts.Insert(0, room.Name);
      }

      return string.Join(" ", parts);
    }
  }
}
