using System;
using System.Linq;
using System.Windows.Forms;

using Altavan.Library;
using Altavan.Library.Extensions.Windows.Forms;
using Altavan.RevitXT.Annotation.Controllers;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Annotation.UI
{
    /// <summary>
    /// The settings of a marking by room (the controller's UiMarkByRoomModel): the category of the elements
    /// to mark, the separator after the room number, letters or numbers, the active view or the whole model,
    /// the room a door takes its number from, the room number alone for a single element, the order within a
    /// room and whether elements flagged "Ignore Renumber" are skipped. OK checks that a category is chosen,
    /// hands it to the controller as its Bic, keeps the settings and closes the dialog.
    /// </summary>
    class MarkByRoomForm : Form
    {
        readonly ComboBox cmbCategory = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly TextBox txtSeparator = new TextBox();
        readonly CheckBox chkNumeric = new CheckBox { Text = Locale._T("Numbers instead of letters"), AutoSize = true };
        readonly CheckBox chkActiveView = new CheckBox { Text = Locale._T("Active view only"), AutoSize = true };
        readonly ComboBox cmbRoom = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly CheckBox chkOmitIfSingle = new CheckBox { Text = Locale._T("Room number alone for a single element"), AutoSize = true };
        readonly ComboBox cmbSort = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        readonly CheckBox chkIgnore = new CheckBox { Text = Locale._T("Skip elements set to Ignore Renumber"), AutoSize = true };

        public MarkByRoomController Controller { get; set; }

        public MarkByRoomForm()
        {
            Text = Locale._T("Mark by Room");
            var table = this.LayOutDialog(BtnOK_Click);
            table.AddRow("Category", cmbCategory);
            table.AddRow("Separator", txtSeparator);
            table.AddRow(null, chkNumeric);
            table.AddRow(null, chkActiveView);
            table.AddRow("Door number from", cmbRoom).Items.AddRange(new object[] { Locale._T("To Room"), Locale._T("From Room") });
            table.AddRow(null, chkOmitIfSingle);
            table.AddRow("Order in a room", cmbSort).Items.AddRange(new object[] { Locale._T("Mark"), Locale._T("X, then Y"), Locale._T("Y, then X") });
            table.AddRow(null, chkIgnore);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var m = Controller.UiModel;
            cmbCategory.DisplayMember = Controller.DisplayMember;
            cmbCategory.DataSource = Controller.Categories;
            cmbCategory.SelectedItem = Controller.Categories.FirstOrDefault(c => c.CategoryNameProperty == m.SelectedCategory);
            txtSeparator.Text = m.Separator;
            chkNumeric.Checked = m.Numeric;
            chkActiveView.Checked = m.ActiveView;
            cmbRoom.SelectedIndex = m.NumberParameter == 1 ? 1 : 0;
            chkOmitIfSingle.Checked = m.OmitIfSingle;
            cmbSort.SelectedIndex = m.SortMethod >= 0 && m.SortMethod <= 2 ? m.SortMethod : 0;
            chkIgnore.Checked = m.IgnorRenumber;
        }

        void BtnOK_Click(object sender, EventArgs e)
        {
            var category = cmbCategory.SelectedItem as CategoryData;
            if (category == null)
            {
                Messages.ShowWarning(Locale._T("Choose the category of the elements to mark."));
                return;
            }

            var m = Controller.UiModel;
            m.SelectedCategory = category.CategoryNameProperty;
            m.Separator = txtSeparator.Text;
            m.Numeric = chkNumeric.Checked;
            m.ActiveView = chkActiveView.Checked;
            m.NumberParameter = cmbRoom.SelectedIndex;
            m.OmitIfSingle = chkOmitIfSingle.Checked;
            m.SortMethod = cmbSort.SelectedIndex;
            m.IgnorRenumber = chkIgnore.Checked;
            Controller.Bic = category.CategoryObj.ToBuiltinCategory();
            Controller.SaveSettings();
            DialogResult = DialogResult.OK;
        }
    }
}
