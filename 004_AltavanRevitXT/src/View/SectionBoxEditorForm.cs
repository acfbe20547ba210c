using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Components;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Properties;
using Altavan.RevitXT.View.Models;
using Newtonsoft.Json;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// Edits the section box of a 3D view as the buttons are pressed (in the transaction that the command keeps
  /// open): each face moves out (+) or in (-) by the step; the box's transparency; the box fitted to the
  /// selected elements or to a room (spaces and the rooms of linked models too, when chosen). The step,
  /// transparency, tab and choices are kept for the next time.
  /// </summary>
  public class SectionBoxEditorForm : Form
  {
    static readonly string[] FaceNames = { "Top", "Bottom", "North", "South", "East", "West" };
    static readonly XYZ[] FaceNormals = { XYZ.BasisZ, -XYZ.BasisZ, XYZ.BasisY, -XYZ.BasisY, XYZ.BasisX, -XYZ.BasisX };

    readonly View3D _view;
    readonly UIApplication _uiapp;
    readonly Document _doc;
    readonly ElementId _sectionBoxId;
    readonly ProjectUnitData _pud;
    readonly UiSectionBoxEditorModel _model;
    readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };
    readonly UnitTextBoxX _step = new UnitTextBoxX { Dock = DockStyle.Fill, TextAlign = HorizontalAlignment.Right };
    readonly TrackBar _transparency = new TrackBar { Maximum = 100, TickFrequency = 10, Dock = DockStyle.Fill };
    readonly CheckBox _spaces = new CheckBox { Text = Locale._T("Include spaces"), AutoSize = true };
    readonly CheckBox _links = new CheckBox { Text = Locale._T("Include links"), AutoSize = true };
    readonly ListBox _rooms = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

    public SectionBoxEditorForm(View3D view3d, UIApplication uiapp, Document doc, int sectionBoxId)
    {
      _view = view3d;
      _uiapp = uiapp;
      _doc = doc;
      _sectionBoxId = new ElementId(sectionBoxId);
      _pud = new ProjectUnitData(doc.MyUnits(), uiapp);
      var json = Settings.Default.UiSectionBoxEditorModel;
      _model = (string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<UiSectionBoxEditorModel>(json)) ?? new UiSectionBoxEditorModel();

      Text = Locale._T("Section Box Editor");
      FormBorderStyle = FormBorderStyle.FixedToolWindow;
      ShowInTaskbar = false;
      ClientSize = new Size(300, 330);

      var box = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, Padding = new Padding(6) };
      box.Controls.Add(Caption("Step:"));
      _step.SetText(_pud, _model.Step);
      box.Controls.Add(_step);
      box.SetColumnSpan(_step, 2);
      for (int i = 0; i < FaceNames.Length; i++)
      {
        box.Controls.Add(Caption(FaceNames[i] + ":"));
        box.Controls.Add(FaceButton(i, -1));
        box.Controls.Add(FaceButton(i, 1));
      }
      box.Controls.Add(Caption("Transparency:"));
      box.Controls.Add(_transparency);
      box.SetColumnSpan(_transparency, 2);
      _transparency.Value = System.Math.Max(0, System.Math.Min(100, _model.SectionBoxTransparency));
      _transparency.ValueChanged += (s, e) => SetTransparency();
      SetTransparency();

      var fitSelection = new Button { Text = Locale._T("Fit to selection"), AutoSize = true };
      fitSelection.Click += (s, e) => Fit(_uiapp.ActiveUIDocument.Selection.GetElements(_doc));
      var fitRoom = new Button { Text = Locale._T("Fit to room"), AutoSize = true };
      fitRoom.Click += (s, e) => Fit(_rooms.SelectedItems.Cast<RoomItem>().Select(r => r.Room));
      var top = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 30 };
      top.Controls.AddRange(new Control[] { _spaces, _links });
      var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
      bottom.Controls.AddRange(new Control[] { fitRoom, fitSelection });
      var fit = new TabPage(Locale._T("Fit"));
      fit.Controls.AddRange(new Control[] { _rooms, top, bottom });
      var edit = new TabPage(Locale._T("Section Box"));
      edit.Controls.Add(box);
      _tabs.TabPages.AddRange(new[] { edit, fit });
      _tabs.SelectedIndex = System.Math.Max(0, System.Math.Min(1, _model.SectionBoxSelectedTab));
      _spaces.Checked = _model.IncludeSpaces;
      _links.Checked = _model.IncludeLinks;
      _spaces.CheckedChanged += (s, e) => ListRooms();
      _links.CheckedChanged += (s, e) => ListRooms();
      ListRooms();

      var close = new Button { Text = Locale._T("Close"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
      Controls.Add(_tabs);
      Controls.Add(close);
      CancelButton = close;
      FormClosed += (s, e) => SaveSettings();
    }

    static Label Caption(string text) => new Label { Text = Locale._T(text), Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight };

    Button FaceButton(int face, int direction)
    {
      var button = new Button { Text = direction > 0 ? "+" : "-", Dock = DockStyle.Fill };
      button.Click += (s, e) => MoveFace(face, direction);
      return button;
    }

    /// <summary>
    /// Moves the face out (direction 1) or in (-1) by the step; a box that would close up stays as it is.
    /// </summary>
    void MoveFace(int face, int direction)
    {
      var step = _step.DoubleValue;
      if (step <= 0)
      {
        Messages.ShowClose(Text, Locale._T("Enter a step greater than zero."));
        return;
      }
      var n = FaceNormals[face];
      var box = _view.GetSectionBox();
      if (n.X + n.Y + n.Z > 0) box.Max = box.Max + n * (step * direction);
      else box.Min = box.Min + n * (step * direction);
      var size = box.Max - box.Min;
      if (size.X <= 0 || size.Y <= 0 || size.Z <= 0)
      {
        Messages.ShowClose(Text, Locale._T("The section box is not that big."));
        return;
      }
      _view.SetSectionBox(box);
    }

    /// <summary>
    /// The section box around the elements (those with an extent); nothing changes when none has one.
    /// </summary>
    void Fit(IEnumerable<Element> elements)
    {
      var box = Library.Selection.GetBoundingBox(elements.ToList(), null);
      if (box.Min.X <= box.Max.X) _view.SetSectionBox(box);
    }

    void SetTransparency()
    {
      if (_doc.GetElement(_sectionBoxId) != null)
        _view.SetElementOverrides(_sectionBoxId, _view.GetElementOverrides(_sectionBoxId).SetSurfaceTransparency(_transparency.Value));
    }

    /// <summary>
    /// The rooms of the model, with its spaces, and with those of the linked models that are open (an open
    /// document whose title is a link's name), when chosen.
    /// </summary>
    void ListRooms()
    {
      var docs = new List<Document> { _doc };
      if (_links.Checked)
        foreach (var link in new FilteredElementCollector(_doc).OfClass(typeof(RevitLinkType)))
          docs.AddRange(_uiapp.Application.Documents.Cast<Document>().Where(d => d != _doc && d.Title == link.Name));
      _rooms.Items.Clear();
      foreach (var d in docs)
        foreach (var e in new FilteredElementCollector(d).OfClass(typeof(SpatialElement)).Cast<SpatialElement>()
          .Where(e => e is Room || (_spaces.Checked && e is Space)).OrderBy(e => e.Number))
          _rooms.Items.Add(new RoomItem(e, d == _doc ? "" : " (" + d.Title + ")"));
    }

    void SaveSettings()
    {
      _model.Step = _step.DoubleValue;
      _model.SectionBoxTransparency = _transparency.Value;
      _model.SectionBoxSelectedTab = _tabs.SelectedIndex;
      _model.IncludeSpaces = _spaces.Checked;
      _model.IncludeLinks = _links.Checked;
      Settings.Default.UiSectionBoxEditorModel = JsonConvert.SerializeObject(_model);
      Settings.Default.Save();
      _pud.Cleanup();
    }

    class RoomItem
    {
      internal RoomItem(SpatialElement room, string source) { Room = room; _text = room.Number + " " + room.Name + source; }
      internal SpatialElement Room { get; }
      readonly string _text;
      public override string ToString() => _text;
    }
  }
}
