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
  /// <summary>
  /// Sets the active plan view's crop region to the box around the selected elements, widened on every
  /// side by the offset (unchanged when none of them has an extent). The change is made in the transaction that the command keeps open.
  /// </summary>
  public class BoundingBoxCropRegionForm : Form
  {
    readonly UIApplication _uiapp;
    readonly ProjectUnitData _pud;
    readonly UnitTextBoxX _offset = new UnitTextBoxX { TextAlign = HorizontalAlignment.Right };

    public BoundingBoxCropRegionForm(UIApplication uiapp)
    {
      _uiapp = uiapp;
      _pud = new ProjectUnitData(uiapp.ActiveUIDocument.Document.MyUnits(), uiapp);
      _offset.SetText(_pud, 0);
      Text = Locale._T("Bounding Box Crop Region");
      this.LayOutDialog((s, e) => Ok()).AddRow("Offset:", _offset);
      FormClosed += (s, e) => _pud.Cleanup();
    }

    void Ok()
    {
      var doc = _uiapp.ActiveUIDocument.Document;
      var view = doc.ActiveView;
      var box = doc.GetBoundingBox(_uiapp.ActiveUIDocument.Selection);
      if (box.Min.X <= box.Max.X)
      {
        var d = _offset.DoubleValue;
        var crop = view.CropBox;
        crop.Min = new XYZ(box.Min.X - d, box.Min.Y - d, crop.Min.Z);
        crop.Max = new XYZ(box.Max.X + d, box.Max.Y + d, crop.Max.Z);
        view.CropBox = crop;
        view.CropBoxActive = true;
      }
      DialogResult = DialogResult.OK;
    }
  }
}
