/*
 * Presents a Revit dialog for building a material legend: the user picks a plan view, text styles,
 * a row spacing and the list of materials, and OK draws the legend into the active view. The first
 * element that the active view's Elements() yields serves as a template: it is moved under a
 * header note, then copied once per row. Each row gets a type named after its material and
 * pattern, plus a label note placed beside it. The order of lstLegend is driven by each
 * MaterialListViewItem's SortIndex, which the add and move handlers rewrite before calling SortMe.
 * Choices persist through Properties.Settings.Default between runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Components;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Annotation
{
    public partial class MaterialLegendForm : Form
    {
        private Document _doc;
        private UIApplication _uiapp;
        /// <summary>
        /// Materials found by the last ReloadMaterials call, either from the selected view or from
        /// the whole document.
        /// </summary>
        private Dictionary<string, Autodesk.Revit.DB.Material> _viewMaterials;
        /// <summary>
        /// Created in the constructor and used to format the distance box; it is released in
        /// MaterialLegendForm_FormClosed.
        /// </summary>
        private ProjectUnitData _pud = null;

        public MaterialLegendForm(UIApplication uiapp, Document doc)
        {
            InitializeComponent();
            // Localizing and display fixing need the controls that InitializeComponent has just
            // built.
            ControlLocalizator.Localize(this);
            WindowHandle.FixDisplayScaling(this);
            _doc = doc;
            _uiapp = uiapp;
            _pud = new ProjectUnitData(_doc.MyUnits(), _uiapp);
            // Must come after _doc, _uiapp and _pud are set, because it queries the document and
            // formats values through _pud.
            PrepareDialog();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The spacing entered in the box is multiplied by the active view's scale; an entry of
            // 2 at scale 50 gives a row distance of 100.
            double dy = txtDistanceBetweenRows.DoubleValue * _doc.ActiveView.Scale;
            var point = new XYZ(0, 0, 0);

            // With an empty legend list nothing is drawn, but the settings are still saved.
            if (lstLegend.Items.Count > 0)
            {
                CreateLegend(txtHeaderText.Text, dy, point);
            }
            SaveSettings();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void LoadTextTypes()
        {
            // Each text note type goes into both combo boxes, so the header and label styles are
            // chosen from the same set.
            foreach (var type in _doc.GetTextNoteTypes())
            {
                cmbHeaderTextStyle.Items.Add(type);
                // A saved style is restored by matching its name.
                if (type.Name == Properties.Settings.Default.HeaderTextStyle)
                {
                    cmbHeaderTextStyle.SelectedItem = type;
                }
                cmbLabelTextStyle.Items.Add(type);
                if (type.Name == Properties.Settings.Default.LabelTextStyle)
                {
                    cmbLabelTextStyle.SelectedItem = type;
                }
            }

            cmbHeaderTextStyle.DisplayMember = "Name";
            cmbLabelTextStyle.DisplayMember = "Name";

            // Falls back to the first type when no saved name matched.
            if (cmbHeaderTextStyle.SelectedIndex < 0)
            {
                cmbHeaderTextStyle.SelectedIndex = 0;
            }
            if (cmbLabelTextStyle.SelectedIndex < 0)
            {
                cmbLabelTextStyle.SelectedIndex = 0;
            }
        }

        private void SaveSettings()
        {
            // Only the type names are stored, so a later run matches them by name again in
            // LoadTextTypes.
            Properties.Settings.Default.HeaderTextStyle = ((TextNoteType)cmbHeaderTextStyle.SelectedItem).Name;
            Properties.Settings.Default.LabelTextStyle = ((TextNoteType)cmbLabelTextStyle.SelectedItem).Name;
            Properties.Settings.Default.DistanceBetweenRow = txtDistanceBetweenRows.DoubleValue;
            Properties.Settings.Default.MaterialLegendIncludeSurfacePattern = chkIncludeSurfacePattern.Checked;
            Properties.Settings.Default.IncludeUnplacedMaterials = chkIncludeUnplaced.Checked;
            Properties.Settings.Default.Save();
        }

        private void PrepareDialog()
        {
            cmbView.DataSource = Views.GetPlanViews(_doc).Values.ToArray();
            cmbView.DisplayMember = "Name";
            cmbView.SelectedIndexChanged += cmbView_SelectedIndexChanged;
            // The selection-changed handler is attached before this assignment.
            cmbView.SelectedIndex = 0;
            // Display only: the scale box is disabled, and at view scale 100 it shows "1 : 100".
            cmbScale.Text = "1 : " + _doc.ActiveView.Scale;

            txtHeaderText.Text = string.Format(Locale._T(
                    "{0}: Material Legend"), 
                    ((Autodesk.Revit.DB.View)this.cmbView.SelectedItem).Name);
            
            // Must run before the distance default below, which reads the selected label style.
            LoadTextTypes();

            // A saved distance of 0 is treated as unset, and the label style's text size is used
            // instead.
            if (Properties.Settings.Default.DistanceBetweenRow == 0)
            {
                txtDistanceBetweenRows.SetText(_pud,
                    ((TextNoteType)cmbLabelTextStyle.SelectedItem).get_Parameter(BuiltInParameter.TEXT_SIZE).AsDouble());
                
            }
            else
            {
                txtDistanceBetweenRows.SetText(_pud, Properties.Settings.Default.DistanceBetweenRow);
            }

            // Changing these boxes can already fire their CheckedChanged reloads; the explicit
            // ReloadMaterials call below covers the case where neither value changes.
            chkIncludeSurfacePattern.Checked = Properties.Settings.Default.MaterialLegendIncludeSurfacePattern;
            chkIncludeUnplaced.Checked = Properties.Settings.Default.IncludeUnplacedMaterials;
            ReloadMaterials();
        }

        private string GenerateLegendViewTitlte()
        {
            return "";
        }

        private void ReloadMaterials()
        {
            if (cmbView.SelectedItem == null) return;
            lstLegend.BeginUpdate();
            lstAvailable.BeginUpdate();
            // Both lists are rebuilt from scratch, so any manual adds, removals or reordering are
            // discarded.
            lstAvailable.Items.Clear();
            lstLegend.Items.Clear();
            // Unplaced materials means every material in the document; otherwise only those the
            // selected view returns.
            if (chkIncludeUnplaced.Checked)
            {
                _viewMaterials = Library.Material.GetAllMaterialsFromDocument(_doc);
            }
            else
            {
                _viewMaterials =
                    Library.Material.GetMaterialsFromView(_doc, (Autodesk.Revit.DB.View)cmbView.SelectedItem);
            }

            MaterialLegendData data = null;
            int count = 0;
            foreach (var mat in _viewMaterials.Values)
            {
                // The surface-pattern flag is passed in, so UseInLegend can change when that
                // checkbox is toggled.
                data = new MaterialLegendData(mat, chkIncludeSurfacePattern.Checked);
                if (data.UseInLegend)
                {
                    MaterialListViewItem item =
                        new MaterialListViewItem(data);
                    // SortIndex follows enumeration order (0, 1, 2...), which gives SortMe its
                    // starting order.
                    item.SortIndex = count++;
                    lstLegend.Items.Add(item);
                }
            }
            lstAvailable.EndUpdate();

            lstLegend.EndUpdate();
            lstLegend.SortMe();
        }

        private void cmbView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the view replaces any header text the user typed with the default title for
            // that view.
            var view = (Autodesk.Revit.DB.View)cmbView.SelectedItem;
            
            txtHeaderText.Text = string.Format(Locale._T(
                "{0}: Material Legend"), view.Name);
            
            ReloadMaterials();
        }

        private void CreateLegend(string headerText, double rowDistance, XYZ point)
        {
            // The first element the active view yields becomes the row template; ProcessNodes
            // moves it and changes its type.
            IEnumerator<Element> enumerator = _doc.ActiveView.Elements().GetEnumerator();
            enumerator.MoveNext();
            Element sample = enumerator.Current;

            TextNoteOptions options = new TextNoteOptions();
            options.HorizontalAlignment = HorizontalTextAlignment.Left;
            // The header is placed at the origin, and the rows are then laid out below it.
            TextNote text = TextNote.Create(_doc, _doc.ActiveView.Id, new XYZ(0, 0, 0), headerText, options);
            text.TextNoteType = cmbHeaderTextStyle.SelectedItem as TextNoteType;
            // Regeneration lets the bounding box reflect the newly assigned header type.
            _doc.Regenerate();

            // The bottom Y of the header's box becomes the starting Y for the first row.
            double tnHeight = text.get_BoundingBox(_doc.ActiveView).Min.Y;
            ResizeTextBox(text);

            ProcessNodes(rowDistance, tnHeight, sample);
            Library.Zoom.ToFit();
        }

        private void ProcessNodes(double rowDistance, double y, Element el)
        {
            int count = 0;
            Element legendItem = el;
            // dx is half the template's width and dy its full height; both are reused for every
            // row's offset and label gap.
            double dx = Library.Math.GetWidth(_doc, el) / 2;
            double dy = Library.Math.GetHeight(_doc, el);
            // Puts the template half its width to the right of the origin, at the header's bottom
            // edge, before the rows step down from there.
            legendItem.MoveElement(_doc, new XYZ(dx, y, 0));

            foreach (MaterialListViewItem item in lstLegend.Items)
            {
                // CreateLegendItem offsets the increment when it returns early for a missing
                // pattern, so only the first created row reuses the template in place.
                CreateLegendItem(item, ref legendItem, ref count, ref el, ref dx, ref dy, ref rowDistance,
                    item.Data.MaterialNameProperty + "_cut", true);
                // Each material produces a cut row, and also a projection row when surface
                // patterns are included.
                count++;
                if (chkIncludeSurfacePattern.Checked)
                {
                    CreateLegendItem(item, ref legendItem, ref count, ref el, ref dx, ref dy, ref rowDistance,
                        item.Data.MaterialNameProperty + "_projection", false);
                    count++;
                }
            }
        }

        private void CreateLegendItem(MaterialListViewItem item, ref Element legendItem, ref int count, ref Element el,
            ref double dx, ref double dy, ref double rowDistance, string hatchName, bool createCutPattern)
        {
            FillPatternElement pattern = null;
            if (createCutPattern)
            {
                // The pattern is chosen by the flag: cut pattern for true, surface pattern for
                // false.
                pattern = item.Data.Material.GetCutPattern();
            }
            else
            {
                pattern = item.Data.Material.GetSurfacePattern();
            }
            // With no pattern, no row is made; the decrement cancels the caller's count++.
            if (null == pattern) { count--; return; }

            TextNote text = null;
            BoundingBoxXYZ legendItemBoundingBox = null;

            // Only the first created row (count 0) reuses the template itself; later rows copy the
            // previous row in place.
            if (count > 0)
            {
                // Copy the previous item for the next row
                legendItem = Library.Geometry.Copy(_doc, legendItem, new XYZ(0, 0, 0));
            }
            else
            {
                legendItem = el;
            }
            // Each row drops one template height plus the spacing below the previous position;
            // with dy 2 and rowDistance 1, every row sits 3 lower.
            legendItem.MoveElement(_doc, new XYZ(0, -dy - rowDistance, 0));
            legendItemBoundingBox = legendItem.get_BoundingBox(_doc.ActiveView);

            // The label starts a quarter of the template width to the right of the row's right
            // edge, at its top.
            XYZ textPoint = new XYZ(legendItemBoundingBox.Max.X + dx / 2, legendItemBoundingBox.Max.Y, legendItemBoundingBox.Max.Z);

            TextNoteOptions options = new TextNoteOptions();
            options.HorizontalAlignment = HorizontalTextAlignment.Left;
            text = TextNote.Create(_doc, _doc.ActiveView.Id, textPoint, item.Data.DescriptionProperty, options);
            text.TextNoteType = cmbLabelTextStyle.SelectedItem as TextNoteType;
            _doc.Regenerate();

            BoundingBoxXYZ textBoundingBox = text.get_BoundingBox(_doc.ActiveView);
            XYZ legendItemMidPoint = Library.Math.GetMidPoint(legendItemBoundingBox);
            XYZ textMidPoint = Library.Math.GetMidPoint(textBoundingBox);
            // Centres the label vertically on the row: a row mid Y of 10 and a label mid Y of 10.4
            // move the label by -0.4.
            text.MoveElement(_doc, new XYZ(0, legendItemMidPoint.Y - textMidPoint.Y, 0));
            ResizeTextBox(text);

            text.UpdateGraphics(_doc);

            string symName = hatchName;
            FilteredElementCollector col = new FilteredElementCollector(_doc)
                .OfClass(typeof(LineAndTextAttrSymbol));

            // Looks up an existing type by name, ignoring case, so repeated runs reuse
            // "<name>_cut" or "<name>_projection" types.
            ElementType existingType = col.ToElements().Where<Element>(
            delegate(Element sym)
            {
                return string.Compare(sym.Name, symName, true) == 0;
            }

            ).FirstOrDefault() as ElementType;

            ElementType legendType;
            if (existingType == null)
            {
                // The new type is duplicated from the row's current type, which for copied rows is
                // the type the previous row was given.
                legendType = (Library.Selection.GetById(_doc, legendItem.GetTypeId()) as ElementType).Duplicate(hatchName);
                Parameter patternParam = legendType.get_Parameter(BuiltInParameter.ANY_PATTERN_ID_PARAM_NO_NO);
                FilledRegionType frt;
                // The pattern is set only when the duplicated type exposes that parameter.
                if (patternParam != null)
                {
                    ElementId patternId = pattern.Id;
                    patternParam.Set(patternId);
                }

                frt = legendType as FilledRegionType;
                if (frt != null)
                {
                    // An exception while setting the color is caught and ignored, leaving the
                    // duplicated type's existing color.
                    try
                    {
                        frt.Color = createCutPattern ? item.Data.Material.CutPatternColor : item.Data.Material.SurfacePatternColor;
                    }
                    catch (Exception)
                    { }
                }
            }
            else
            {
                // An existing type is reused as it is, with no change to its pattern or color.
                legendType = existingType;
            }
            legendItem.ChangeTypeId(legendType.Id);
        }

        /// <summary>
        /// Fits a text note to its contents
        /// </summary>
        /// <param name="text">The <see cref="TextNote"/> to fit</param>
        private void ResizeTextBox(TextNote text)
        {
            var b = text.TextNoteType.get_Parameter(BuiltInParameter.TEXT_FONT);
            // The target height is the text size scaled by the active view's scale.
            var width = text.TextNoteType.get_Parameter(BuiltInParameter.TEXT_SIZE).AsDouble() * _doc.ActiveView.Scale;
            // Measures the text in the type's font at 12 points, with no wrapping and no padding,
            // to get its width-to-height ratio.
            var ts = System.Windows.Forms.TextRenderer.MeasureText(text.Text,
                new Font(b.AsString(), 12),
                new Size(int.MaxValue, int.MaxValue),
                TextFormatFlags.NoPadding);
            // Scales the measured ratio to the note: text size 0.01 at scale 100 gives 1, and a
            // 150 by 20 measurement gives 1 / 20 * 150 * 2 = 15.
            text.Width = width / ts.Height * ts.Width * 2;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (lstAvailable.SelectedItems.Count > 0)
            {
                int count = 0;
                if (lstLegend.Items.Count > 0)
                {
                    // Renumbers the current legend items 0..n-1 so the appended items, numbered
                    // after them, sort to the end.
                    foreach (MaterialListViewItem item in lstLegend.Items)
                    {
                        item.SortIndex = count++;
                    }
                }

                // The selection is copied to a list first, because removing items changes
                // SelectedItems while it is being iterated.
                List<MaterialListViewItem> items =
                    lstAvailable.SelectedItems.Cast<MaterialListViewItem>().ToList();
                foreach (MaterialListViewItem item in items)
                {
                    item.SortIndex = count++;
                    lstAvailable.Items.Remove(item);
                    lstLegend.Items.Add(item);
                }
                lstLegend.SortMe();
                foreach (var item in items)
                {
                    // Indexes are looked up after SortMe, since sorting changes item positions.
                    lstLegend.SetSelected(lstLegend.Items.IndexOf(item), true);
                }


            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lstLegend.SelectedItems.Count > 0)
            {
                List<MaterialListViewItem> items =
                    lstLegend.SelectedItems.Cast<MaterialListViewItem>().ToList();
                foreach (var item in items)
                {
                    lstLegend.Items.Remove(item);
                    // lstAvailable is Sorted, so the item's index is looked up after it has been
                    // inserted.
                    lstAvailable.Items.Add(item);
                    lstAvailable.SetSelected(lstAvailable.Items.IndexOf(item), true);

                }
                lstLegend.SortMe();
            }
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (lstLegend.SelectedItems.Count > 0)
            {
                int min = lstLegend.SelectedIndices.Min();
                int max = lstLegend.SelectedIndices.Max();
                // Requires room above the selected block; the block is assumed contiguous, which
                // lstLegend_SelectedIndexChanged enforces by disabling the buttons.
                if (min > 0)
                {
                    var prevItem = (MaterialListViewItem)lstLegend.Items[min - 1];
                    var maxItem = (MaterialListViewItem)lstLegend.Items[max];
                    // Only the item above the block is renumbered past the block's last index;
                    // with A0, B1, C2 and B, C selected, A becomes 3 and the order becomes B, C,
                    // A.
                    prevItem.SortIndex = maxItem.SortIndex + 1;

                    // Clearing and reselecting raise SelectedIndexChanged repeatedly, so the
                    // handler is detached until the selection is restored.
                    lstLegend.SelectedIndexChanged -= lstLegend_SelectedIndexChanged;
                    int[] selected = new int[lstLegend.SelectedIndices.Count];
                    lstLegend.SelectedIndices.CopyTo(selected, 0);
                    lstLegend.SelectedIndices.Clear();
                    lstLegend.SortMe();
                    for (int i = 0; i < selected.Length; i++)
                    {
                        // Every selected index shifts up by one, matching the block's new
                        // position.
                        lstLegend.SetSelected(--selected[i], true);
                    }
                    lstLegend.SelectedIndexChanged += lstLegend_SelectedIndexChanged;
                }
            }
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (lstLegend.SelectedItems.Count > 0)
            {
                int min = lstLegend.SelectedIndices.Min();
                int max = lstLegend.SelectedIndices.Max();
                if (max < lstLegend.Items.Count - 1)
                {
                    var nextItem = (MaterialListViewItem)lstLegend.Items[max + 1];
                    var minItem = (MaterialListViewItem)lstLegend.Items[min];
                    // Mirrors the up move: the item below is numbered before the block; with A0,
                    // B1, C2 and A, B selected, C becomes -1 and the order becomes C, A, B.
                    nextItem.SortIndex = minItem.SortIndex - 1;

                    lstLegend.SelectedIndexChanged -= lstLegend_SelectedIndexChanged;
                    int[] selected = new int[lstLegend.SelectedIndices.Count];
                    lstLegend.SelectedIndices.CopyTo(selected, 0);
                    lstLegend.SelectedIndices.Clear();
                    lstLegend.SortMe();
                    for (int i = 0; i < selected.Length; i++)
                    {
                        // Every selected index shifts down by one, following the block.
                        lstLegend.SetSelected(++selected[i], true);
                    }
                    lstLegend.SelectedIndexChanged += lstLegend_SelectedIndexChanged;
                }
            }
        }

        private void lstLegend_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstLegend.SelectedIndices.Count > 1)
            {
                bool canMove = true;
                int[] selected = new int[lstLegend.SelectedIndices.Count];
                lstLegend.SelectedIndices.CopyTo(selected, 0);
                Array.Sort(selected);
                // Any gap between sorted selected indices disables moving; for example, {1, 3} has
                // a gap of 2.
                for (int i = 0; i < selected.Length - 1; i++)
                {
                    if (selected[i + 1] - selected[i] > 1)
                    {
                        canMove = false;
                    }
                }
                if (!canMove)
                {
                    btnMoveDown.Enabled = false;
                    btnMoveUp.Enabled = false;
                    return;
                }
            }
            // With zero or one item selected, or a contiguous block, both move buttons are
            // enabled.
            btnMoveDown.Enabled = true;
            btnMoveUp.Enabled = true;
            
        }

        private void MaterialLegendForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _pud.Cleanup();
        }

        private void chkIncludeSurfacePattern_CheckedChanged(object sender, EventArgs e)
        {
            // The surface-pattern flag feeds into UseInLegend, so the list is rebuilt.
            ReloadMaterials();
        }

        private void chkIncludeUnplaced_CheckedChanged(object sender, EventArgs e)
        {
            // Switches between materials from the whole document and from the view, so the list is
            // rebuilt.
            ReloadMaterials();
        }
    }
}
