using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Components;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.View
{
  /// <summary>
  /// Sets the active plan view's crop region to the box around the selected elements, widened on every
  /// side by the offset. The change is made in the transaction that the command keeps open.
  /// </summary>
  public class BoundingBoxCropRegionForm : Form
  {
    readonly UIApplication _uiapp;
    readonly ProjectUnitData _pud;
    readonly UnitTextBoxX _offset;

    public BoundingBoxCropRegionForm(UIApplication uiapp)
    {
      _uiapp = uiapp;
      _pud = new ProjectUnitData(uiapp.ActiveUIDocument.Document.MyUnits(), uiapp);
      _offset = DialogForm.Length(_pud, 0);
      DialogForm.Build(this, "Bounding Box Crop Region", Ok, DialogForm.Caption("Offset:"), _offset);
      FormClosed += (s, e) => _pud.Cleanup();
    }

    void Ok()
    {
      var doc = _uiapp.ActiveUIDocument.Document;
      var view = doc.ActiveView;
      var boxes = _uiapp.ActiveUIDocument.Selection.GetElements(doc).Select(e => e.get_BoundingBox(view)).Where(b => b != null).ToList();
      if (boxes.Count > 0)
      {
        var d = _offset.DoubleValue;
        var crop = view.CropBox;
        crop.Min = new XYZ(boxes.Min(b => b.Min.X) - d, boxes.Min(b => b.Min.Y) - d, crop.Min.Z);
        crop.Max = new XYZ(boxes.Max(b => b.Max.X) + d, boxes.Max(b => b.Max.Y) + d, crop.Max.Z);
        view.CropBox = crop;
        view.CropBoxActive = true;
      }
      DialogResult = DialogResult.OK;
    }
  }
}
