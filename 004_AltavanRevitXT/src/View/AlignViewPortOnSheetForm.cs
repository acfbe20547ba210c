/*
 * A dialog that moves the selected viewports on the active sheet so that their combined extents
 * line up with one edge of the sheet outline, inset by the offset typed for that edge. Each edge
 * button first calls SetMaximums to rebuild the shared _left/_right/_top/_bottom extents from the
 * current selection. It then works out a shift along one axis and passes it to MoveElements, which
 * applies it to every selected viewport. Finally it saves the offset to user settings and
 * refreshes the views. The constructor fills the four boxes with the last saved offsets.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Altavan.Library;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Properties;
using Ctl = Altavan.RevitXT.Library.Components;
using Selection = Autodesk.Revit.UI.Selection.Selection;

namespace Altavan.RevitXT.View
{
    public partial class AlignViewPortOnSheetForm : Form
    {
        UIApplication _uiapp;
        Document _doc;
        Selection _ss;
        ViewSheet _view;
        ProjectUnitData _pud;
        //Boundaries of the set of selected elements
        double _left = 32767;
        double _right = -32768;
        double _top = -32768;
        double _bottom = 32767;

        public AlignViewPortOnSheetForm(UIApplication app)
        {
            InitializeComponent();
            ControlLocalizator.Localize(this);
            WindowHandle.FixDisplayScaling(this);
            _uiapp = app;
            _doc = app.ActiveUIDocument.Document;
            UIDocument uidoc = app.ActiveUIDocument;
            _ss = uidoc.Selection;
            _view = _doc.ActiveView as ViewSheet;
            _pud = new ProjectUnitData(_doc.MyUnits(), _uiapp);
            LoadSettings();
        }
        private void LoadSettings()
        {
            txtOffsetBottom.SetText(_pud, Settings.Default.OffsetBottom);
            txtOffsetLeft.SetText(_pud, Settings.Default.OffsetLeft);
            txtOffsetRight.SetText(_pud, Settings.Default.OffsetRight);
            txtOffsetTop.SetText(_pud, Settings.Default.OffsetTop);
        }

        /// <summary>
        /// Resets the extents to inverted sentinels so the first viewport's box replaces all four
        /// values; without the reset, extents from an earlier click would leak into this one. Only
        /// viewports count; other selected elements are ignored.
        /// </summary>
        private void SetMaximums()
        {
            _left = 32767;
            _right = -32768;
            _top = -32768;
            _bottom = 32767;
            foreach (Element elem in _ss.GetElements(_doc))
            {
                // Elements without a category are skipped before reading Category.Id.
                if (elem.Category == null)
                    continue;
                if (elem.Category.Id.IntegerValue.Equals((int)BuiltInCategory.OST_Viewports))
                {
                    BoundingBoxXYZ bb = elem.get_BoundingBox(_doc.ActiveView);
                    if (bb.Min.X < _left)
                        _left = bb.Min.X;
                    if (bb.Max.X > _right)
                        _right = bb.Max.X;
                    if (bb.Min.Y < _bottom)
                        _bottom = bb.Min.Y;
                    if (bb.Max.Y > _top)
                        _top = bb.Max.Y;
                }
            }
        }

        /// <summary>
        /// Applies the same translation to every selected viewport, so the group keeps its internal
        /// layout and moves as one block.
        /// </summary>
        private void MoveElements(XYZ tv)
        {
            foreach (Element elem in _ss.GetElements(_doc))
            {
                if (elem.Category == null)
                    continue;
                if (elem.Category.Id.IntegerValue.Equals((int)BuiltInCategory.OST_Viewports))
                {
                    elem.MoveElement(_doc, tv);
                }
            }
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnTop_Click(object sender, EventArgs e)
        {
            // With an empty selection nothing is moved or saved; the extents would otherwise stay
            // at their sentinels.
            if (_ss.GetCount() > 0)
            {
                SetMaximums();
                double ofs = txtOffsetTop.DoubleValue;
                // Example: outline Max.V = 2, _top = 1.5, offset 0.1 gives 2 - 1.5 - 0.1 = 0.4, so
                // the group's top lands at 1.9.
                double yt = _view.Outline.Max.V - _top - ofs;
                XYZ tv = new XYZ(0, yt, 0);
                MoveElements(tv);
                // The offset is saved only after a move, so the next opening of the dialog shows
                // it.
                Settings.Default.OffsetTop = ofs;
                Settings.Default.Save();
                Views.RefreshViews(_uiapp);
            }
        }

        private void btnLeft_Click(object sender, EventArgs e)
        {
            if (_ss.GetCount() > 0)
            {
                SetMaximums();
                double ofs = txtOffsetLeft.DoubleValue;
                // Example: outline Min.U = 0, _left = 0.5, offset 0.1 gives 0 - 0.5 + 0.1 = -0.4,
                // leaving the left edge at 0.1.
                XYZ tv = new XYZ(_view.Outline.Min.U - _left + ofs, 0, 0);
                MoveElements(tv);
                Settings.Default.OffsetLeft = ofs;
                Settings.Default.Save();
                Views.RefreshViews(_uiapp);
            }
        }

        private void btnBottom_Click(object sender, EventArgs e)
        {
            if (_ss.GetCount() > 0)
            {
                SetMaximums();
                double ofs = txtOffsetBottom.DoubleValue;
                // The offset is added, so a positive value raises the group above the outline's
                // bottom edge.
                double yt = _view.Outline.Min.V - _bottom + ofs;
                XYZ tv = new XYZ(0, yt, 0);
                MoveElements(tv);
                Settings.Default.OffsetBottom = ofs;
                Settings.Default.Save();
                Views.RefreshViews(_uiapp);
            }
        }

        private void btnRight_Click(object sender, EventArgs e)
        {
            if (_ss.GetCount() > 0)
            {
                SetMaximums();
                double ofs = txtOffsetRight.DoubleValue;
                // The offset is subtracted, so a positive value keeps the group's right edge
                // inside the outline's right edge.
                XYZ tv = new XYZ(_view.Outline.Max.U - _right - ofs, 0, 0);
                MoveElements(tv);
                Settings.Default.OffsetRight = ofs;
                Settings.Default.Save();
                Views.RefreshViews(_uiapp);
            }
        }

        private void AlignViewPortOnSheetForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _pud.Cleanup();
        }
    }
}
