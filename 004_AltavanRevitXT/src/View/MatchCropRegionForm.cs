using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Altavan.Library;
using Altavan.Library.Extensions.Windows.Forms;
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
    readonly ComboBox _source = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };

    public MatchCropRegionForm(Document doc)
    {
      _view = doc.ActiveView;
      _source.Items.AddRange(Views.GetPlanViews(doc).Values.Where(v => v.Id != _view.Id).OrderBy(v => v.Name).ToArray());
      Text = Locale._T("Match Crop Region");
      this.LayOutDialog((s, e) => Ok()).AddRow("Crop region of:", _source);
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
