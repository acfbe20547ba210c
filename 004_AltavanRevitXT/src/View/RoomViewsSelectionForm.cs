using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Components;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// The placed rooms and spaces of the model, by number ("number name (level)"), each with a check box;
  /// OK hands the checked ones on as SelectedElements.
  /// </summary>
  public class RoomViewsSelectionForm : Form
  {
    readonly CheckedListBox _list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
    readonly List<Element> _rooms;

    public List<Element> SelectedElements { get; private set; } = new List<Element>();

    public RoomViewsSelectionForm(UIApplication uiapp)
    {
      var doc = uiapp.ActiveUIDocument.Document;
      Text = Locale._T("Select rooms");
      StartPosition = FormStartPosition.CenterScreen;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      ClientSize = new Size(320, 400);

      _rooms = Selection.GetFromModel(doc, new[] { BuiltInCategory.OST_Rooms, BuiltInCategory.OST_MEPSpaces })
        .Where(r => !r.IsUnplacedRoomOrSpace())
        .OrderBy(r => r.ParseParameter(BuiltInParameter.ROOM_NUMBER), new NaturalSortComparer<string>(true))
        .ToList();
      foreach (var room in _rooms)
      {
        _list.Items.Add($"{room.ParseParameter(BuiltInParameter.ROOM_NUMBER)} {room.Name} ({room.GetLevel()?.Name})");
      }

      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
      var cancel = new Button { Text = Locale._T("Cancel"), DialogResult = DialogResult.Cancel };
      var ok = new Button { Text = Locale._T("OK"), DialogResult = DialogResult.OK };
      ok.Click += (s, e) => SelectedElements = _list.CheckedIndices.Cast<int>().Select(i => _rooms[i]).ToList();
      buttons.Controls.AddRange(new Control[] { cancel, ok });
      Controls.Add(_list);
      Controls.Add(buttons);
      AcceptButton = ok;
      CancelButton = cancel;
    }
  }
}
