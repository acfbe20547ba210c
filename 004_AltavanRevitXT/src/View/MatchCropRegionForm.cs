using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Altavan.Library;
using Altavan.RevitXT.Library;

namespace Altavan.RevitXT.View
{
  using View = Autodesk.Revit.DB.View;

  /// <summary>
  /// Gives the active plan view the crop region of another plan view (its box and whether it crops), in the
  /// transaction that the command keeps open.
  /// </summary>
  public class MatchCropRegionForm : Form
  {
    readonly View _view;
    readonly ComboBox _source = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };

    public MatchCropRegionForm(Document doc)
    {
      _view = doc.ActiveView;
      _source.Items.AddRange(Views.GetPlanViews(doc).Values.Where(v => v.Id != _view.Id).OrderBy(v => v.Name).ToArray());
      DialogForm.Build(this, "Match Crop Region", Ok, DialogForm.Caption("Crop region of:"), _source);
    }

    void Ok()
    {
      if (!(_source.SelectedItem is View source))
      {
        Messages.ShowClose(Text, Locale._T("Choose the view whose crop region to match."));
        return;
      }
      _view.CropBox = source.CropBox;
      _view.CropBoxActive = source.CropBoxActive;
      DialogResult = DialogResult.OK;
    }
  }
}
