using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Extensions.Windows.Forms;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Components;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.View
{
  using View = Autodesk.Revit.DB.View;

  /// <summary>
  /// The size of the active plan view's crop region: a rectangle of the given width and height about the
  /// centre of the present one. OK takes the size; Execute sets it (in the command's transaction) and turns the crop on.
  /// </summary>
  public class DefineCropRegion2DForm : Form
  {
    readonly View _view;
    readonly ProjectUnitData _pud;
    readonly UnitTextBoxX _width = new UnitTextBoxX { TextAlign = HorizontalAlignment.Right };
    readonly UnitTextBoxX _height = new UnitTextBoxX { TextAlign = HorizontalAlignment.Right };
    double _w, _h;

    public DefineCropRegion2DForm(UIApplication uiapp)
    {
      var doc = uiapp.ActiveUIDocument.Document;
      _view = doc.ActiveView;
      _pud = new ProjectUnitData(doc.MyUnits(), uiapp);
      var crop = _view.CropBox;
      _width.SetText(_pud, crop.Max.X - crop.Min.X);
      _height.SetText(_pud, crop.Max.Y - crop.Min.Y);
      Text = Locale._T("Crop Region");
      var rows = this.LayOutDialog((s, e) => Ok());
      rows.AddRow("Width:", _width);
      rows.AddRow("Height:", _height);
      FormClosed += (s, e) => _pud.Cleanup();
    }

    void Ok()
    {
      _w = _width.DoubleValue;
      _h = _height.DoubleValue;
      if (_w <= 0 || _h <= 0)
        Messages.ShowClose(Text, Locale._T("Width and height must be greater than zero."));
      else
        DialogResult = DialogResult.OK;
    }

    public void Execute()
    {
      var crop = _view.CropBox;
      double x = (crop.Min.X + crop.Max.X) / 2, y = (crop.Min.Y + crop.Max.Y) / 2, w = _w / 2, h = _h / 2;
      crop.Min = new XYZ(x - w, y - h, crop.Min.Z);
      crop.Max = new XYZ(x + w, y + h, crop.Max.Z);
      _view.CropBox = crop;
      _view.CropBoxActive = true;
    }
  }
}
