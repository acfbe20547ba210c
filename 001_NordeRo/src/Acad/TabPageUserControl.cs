/*
 * Hosts a preview of one family's components and the sections and views defined on them. At
 * construction, each solid whose name matches the family is copied into a private preview database
 * by Revit id, together with its sub-components and the extra objects
 * Utilities.GetObjectsNearbyIds returns, rotated, and wrapped in its own ViewedObjects entry.
 * Section and view records read from the INI file are then attached to every entry. The horizontal
 * scroll bar picks which entry is shown and rebuilds the list, and the list selection drives the
 * property grid and the highlight in the preview. Grid edits, preview clicks and drags, and the
 * buttons change SectionView objects, regenerate the preview, and can save the records to the INI
 * file or place them in the drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace NordeRo.Acad
{
/// <summary>
/// A tab page for one family. The index in m_viewedObjects is the same number as the scroll bar
/// value, so every handler that reads hScrollBar1.Value assumes the two stay in step.
/// </summary>
public class TabPageUserControl : UserControl
{

    /// <summary>
    /// Draws the preview database. It is created in the constructor and owns none of its database,
    /// so Dispose disposes that database separately.
    /// </summary>
    private SectionViewPreviewCtrl m_previewCtrl;
    /// <summary>
    /// Holds one entry per copied component, in the order CopySolids found them. Only the entry at
    /// hScrollBar1.Value is kept visible, and only its section views are listed.
    /// </summary>
    private List<ViewedObjects> m_viewedObjects;
    /// <summary>
    /// Matched against each solid's Name in CopySolids, and used as the INI section prefix for the
    /// saved records and checked names.
    /// </summary>
    private string m_familyName;

    /// <summary>
    /// Set by a left-button press in the preview and cleared on release. While it is set, mouse
    /// moves drag the selected section.
    /// </summary>
    private bool m_leftMouseButtonDown = false;
    /// <summary>
    /// Holds the last pointer position seen during a drag. MouseMove overwrites it after each step,
    /// so every delta is measured from the previous move and not from the original press.
    /// </summary>
    private System.Drawing.Point m_leftButtonDownPoint;

    /// <summary>
    /// Both toolbar buttons stay null until OnLoad finds a ToolStrip inside the property grid.
    /// Dispose checks them for null for that reason.
    /// </summary>
    private ToolStripButton m_loadDefaultSettingsButton;
    private ToolStripButton m_saveDefaultSettingsButton;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.SplitContainer splitContainer2;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.HScrollBar hScrollBar1;
    private System.Windows.Forms.GroupBox groupBox2;
    private SectionViewPropertyGrid SectionViewPropertyGrid;
    private System.Windows.Forms.SplitContainer splitContainer3;
    /// <summary>
    /// Each item's Tag is the SectionView it shows. The handlers cast Tag back, so items must
    /// always be added with a SectionView attached.
    /// </summary>
    private SectionViewListCtrl SectionViewList;
    /// <summary>
    /// Image 0 marks a section and image 1 a view. The Type handler picks the ImageIndex by this
    /// order.
    /// </summary>
    private System.Windows.Forms.ImageList imageList1;
    /// <summary>
    /// Places the views of the current component into the drawing; see button1_Click.
    /// </summary>
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.Button buttonNewSection;
    private System.Windows.Forms.Button buttonNewView;

    /// <summary>
    /// The order of these steps matters. The controls must exist before the preview is placed in
    /// them. m_viewedObjects must be filled by CopySolids before CreateSectionsViews attaches
    /// records to it. The first scroll must run before the selection handlers are hooked.
    /// </summary>
    public TabPageUserControl(string familyName,
                                ExportXMLInfo.RevitElements revitElements,
                                Database dwg)
    {

        m_familyName = familyName;

        m_viewedObjects = new List<ViewedObjects>();

        InitializeComponent();

        // All AutoCAD work is skipped in design mode, so the designer only builds the empty
        // layout.
        if (!this.DesignMode)
        {

            m_previewCtrl = new SectionViewPreviewCtrl();

            InitializePreview();

            // Fills m_viewedObjects and sets the scroll bar range. It must run before
            // CreateSectionsViews, which loops over the entries it creates.
            CopySolids(revitElements, dwg);

            CreateSectionsViews();

            SectionViewList.ItemChecked += SectionViewList_ItemChecked;

            // hScrollBar1_Scroll indexes m_viewedObjects[0], so it is only called when at least
            // one component was copied. With ScrollEventArgs(First, 0) the old value is -1, so
            // nothing is hidden and entry 0 is shown and listed.
            if (m_viewedObjects.Count > 0)
                hScrollBar1_Scroll(null, new ScrollEventArgs(ScrollEventType.First, 0));

            SectionViewList.SelectedIndexChanged += SectionViewList_SelectedIndexChanged;
            SectionViewPropertyGrid.PropertyValueChanged += SectionViewPropertyGrid_PropertyValueChanged;

            m_previewCtrl.MouseDown += m_previewCtrl_MouseDown;
            m_previewCtrl.MouseMove += m_previewCtrl_MouseMove;
            m_previewCtrl.MouseUp += m_previewCtrl_MouseUp;

            // The first item of the grid's context menu is wired as "apply to all". When the menu
            // has no items, nothing is wired.
            if (SectionViewPropertyGrid.ContextMenuStrip.Items.Count > 0)
            {
                SectionViewPropertyGrid.ContextMenuStrip.Items[0]
                    .Click += ApplyAll_Click;
            }

            SectionViewList.KeyDown += SectionViewList_KeyDown;
        }
    }

    /// <summary>
    /// Delete removes every selected list item, disposes its SectionView, and removes it from the
    /// current component's list. The list is then rebuilt from that component.
    /// </summary>
    private void SectionViewList_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete
            && SectionViewList.SelectedItems.Count > 0)
        {
            // Work with the selected indices instead of SectionViewList.SelectedItems,
            // slower but safer while items are being removed
            var ids = SectionViewList.SelectedIndices;

            var viewedObject = m_viewedObjects[hScrollBar1.Value];

            // The loop walks from the last selected index to the first. Removing an item shifts
            // only the items after it, so the indices still to be processed stay valid. For
            // selections 1 and 3, item 3 goes first and item 1 is still at index 1.
            for (int i = ids.Count - 1; i >= 0; --i)
            {
                var sectionView = (SectionView)SectionViewList
                    .Items[ids[i]].Tag;

                if (sectionView != null)
                {
                    // The view is disposed before its list item is removed. The same reference is
                    // then taken out of ViewsAndSections, so no collection keeps a disposed view.
                    sectionView.Dispose();
                }


                SectionViewList.Items.RemoveAt(ids[i]);

                if (viewedObject != null)
                {
                    viewedObject.ViewsAndSections.Remove(sectionView);
                }
            }

            // Rebuilds the list from ViewsAndSections, which also clears the grid's selected
            // object.
            refreshSectionViewList(hScrollBar1.Value);
        }
    }

    /// <summary>
    /// Copies the value of the grid row that is currently selected to every other view, in any
    /// component, that has the same name as the edited view. Each changed view then recalculates
    /// its points.
    /// </summary>
    private void ApplyAll_Click(object sender, EventArgs e)
    {
        if (SectionViewPropertyGrid.SelectedGridItem != null)
        {
            var sectionView = (SectionView)SectionViewPropertyGrid.SelectedObject;

            if (sectionView != null)
            {
                var sectionViewName = sectionView.Name;

                foreach (var viewsAndSection in m_viewedObjects)
                {
                    foreach (var view in viewsAndSection.ViewsAndSections)
                    {
                        // The comparison is by reference, so the source view is skipped, and names
                        // must match exactly.
                        if (view != sectionView
                            && view.Name == sectionViewName)
                        {
                            // The chain of checks tests the property's Name, except for Type,
                            // which is matched by DisplayName. A property outside these five cases
                            // is not copied.
                            if (SectionViewPropertyGrid.SelectedGridItem.PropertyDescriptor.Name
                                == "RoundedAbsoluteOffset")
                            {
                                view.RoundedAbsoluteOffset 
                                    = sectionView.RoundedAbsoluteOffset;

                                view.RecalculatePoints();
                            }
                            else if (SectionViewPropertyGrid.SelectedGridItem.PropertyDescriptor.Name
                                == "RoundedRelativeOffset")
                            {

                                // For the RoundedRelativeOffset row, the value carried over is
                                // Depth.
                                view.Depth = sectionView.Depth;

                                view.RecalculatePoints();
                            }
                            else if (SectionViewPropertyGrid.SelectedGridItem.PropertyDescriptor.DisplayName
                                == "Type")
                            {

                                view.Type = sectionView.Type;

                                view.RecalculatePoints();
                            }
                            else if (SectionViewPropertyGrid.SelectedGridItem.PropertyDescriptor.Name
                                .Contains("Flipped"))
                            {

                                view.Flipped = sectionView.Flipped;

                                view.RecalculatePoints();
                            }
                            else if (SectionViewPropertyGrid.SelectedGridItem.PropertyDescriptor.Name
                                == "RoundedAbsoluteViewDepth")
                            {

                                view.RoundedAbsoluteViewDepth =
                                    sectionView.RoundedAbsoluteViewDepth;

                                view.RecalculatePoints();
                            }
                        }
                    }
                }
            }
        }
    }

    private void m_previewCtrl_MouseUp(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            m_leftMouseButtonDown = false;
        }
    }

    /// <summary>
    /// While the left button is held and exactly one item is selected, a drag moves a section along
    /// its own direction. The preview then regenerates and the grid shows the new offset.
    /// </summary>
    private void m_previewCtrl_MouseMove(object sender, MouseEventArgs e)
    {
        if (m_leftMouseButtonDown
            && SectionViewList.SelectedIndices.Count == 1)
        { 
            var item = SectionViewList.Items[SectionViewList.SelectedIndices[0]];

            if (item != null)
            {
                var sectionView = (SectionView)item.Tag;

                if (sectionView != null
                    && sectionView.IsSection)
                {
                    // Eye-space -Z, taken back to world space, is the viewing direction. When it
                    // is parallel to the section direction, the section's movement along that
                    // direction has no on-screen component, so the drag is ignored.
                    Autodesk.AutoCAD.Geometry.Vector3d viewVector = new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, -1);

                    viewVector = viewVector.TransformBy(
                        m_previewCtrl.WorldToEyeTransform.Inverse());

                    viewVector = viewVector.GetNormal();

                    if (!viewVector.IsParallelTo(sectionView.Direction))
                    {

                        var deltaY = e.Y - m_leftButtonDownPoint.Y;
                        var deltaX = e.X - m_leftButtonDownPoint.X;

                        var delta = new Autodesk.AutoCAD.Geometry.Vector3d(deltaX, deltaY, 0);

                        Autodesk.AutoCAD.Geometry.Vector3d normal;

                        var length = sectionView.Direction;

                        // The section direction is taken into eye space and normalised. Projecting
                        // it onto the eye XY plane gives the on-screen axis that the pointer delta
                        // is measured along.
                        length = length.TransformBy(
                            m_previewCtrl.WorldToEyeTransform);

                        normal = length.GetNormal();

                        normal = normal.ProjectTo(
                            Autodesk.AutoCAD.Geometry.Vector3d.ZAxis,
                            Autodesk.AutoCAD.Geometry.Vector3d.ZAxis);

                        // Gives the pointer delta along that axis, divided by the transform scale
                        // to turn screen units into world units. For example, a 10-unit horizontal
                        // drag with the normal at (1,0,0) and a scale of 2 gives 5.
                        var projectedDelta = delta.DotProduct(normal) / m_previewCtrl.WorldToEyeTransform.GetScale();


                        // A zero step skips the recalculation and the redraws, so a move across
                        // the axis costs nothing.
                        if (projectedDelta != 0)
                        {
                            // The world step is multiplied by UnitConversion before it is added.
                            // With UnitConversion 1000, the step of 5 above raises
                            // RoundedAbsoluteOffset by 5000.
                            sectionView.RoundedAbsoluteOffset
                                += projectedDelta * sectionView.UnitConversion;

                            sectionView.RecalculatePoints();

                            m_previewCtrl.Regenerate(false);
                            m_previewCtrl.Refresh();
                            m_previewCtrl.Update();
                            SectionViewPropertyGrid.Refresh();
                            SectionViewPropertyGrid.Update();
                        }
                    }
                }
            }

            // Stored on every move while the button is held, even when no offset changed, so the
            // next delta starts from here.
            m_leftButtonDownPoint = new System.Drawing.Point(e.X, e.Y);
        }
    }

    /// <summary>
    /// A left press starts a drag and also picks the checked view whose outline lies nearest the
    /// click, across all components. That view is then selected in the list.
    /// </summary>
    private void m_previewCtrl_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            m_leftMouseButtonDown = true;
            m_leftButtonDownPoint = new System.Drawing.Point(e.X, e.Y);

            double distance = double.MaxValue;

            // Builds a segment through the click along eye-space Z and takes it into world space.
            // The plane through the origin, normal to that ray, is what every outline is flattened
            // onto before distances are measured.
            Ray3d ray = new Ray3d(new Point3d(e.X, e.Y, 10), new Point3d(e.X, e.Y, -10));
            ray.TransformBy(m_previewCtrl.WorldToEyeTransform.Inverse());

            Plane plane = new Plane(Point3d.Origin, ray.Direction);


            SectionView clickedView = null;

            foreach (var viewsAndSection in m_viewedObjects)
            {
                foreach (var view in viewsAndSection.ViewsAndSections)
                {
                    if (view != null && view.Checked)
                    {
                        var points = view.GetCalculatedPoints();

                        // Only the first four calculated points are used, as a closed
                        // quadrilateral. Views with fewer than four points can never be picked.
                        if (points.Count > 3)
                        {
                            LineSegment3d lineSegment1 = new LineSegment3d(points[0].OrthoProject(plane), points[1].OrthoProject(plane));
                            LineSegment3d lineSegment2 = new LineSegment3d(points[1].OrthoProject(plane), points[2].OrthoProject(plane));
                            LineSegment3d lineSegment3 = new LineSegment3d(points[2].OrthoProject(plane), points[3].OrthoProject(plane));
                            LineSegment3d lineSegment4 = new LineSegment3d(points[3].OrthoProject(plane), points[0].OrthoProject(plane));

                            var d0 = ray.GetDistanceTo(lineSegment1);
                            var d1 = ray.GetDistanceTo(lineSegment2);
                            var d2 = ray.GetDistanceTo(lineSegment3);
                            var d3 = ray.GetDistanceTo(lineSegment4);

                            // Strict comparisons mean that when two views have equal distances,
                            // the view found first wins. distance keeps the smallest edge distance
                            // seen so far, starting at double.MaxValue so the first candidate
                            // always qualifies.
                            if (d0 < distance
                                || d1 < distance
                                || d2 < distance
                                || d3 < distance)
                            {
                                clickedView = view;

                                distance = Math.Min(Math.Min(d0, d1),
                                    Math.Min(d2, d3));
                            }
                        }
                    }
                }
            }

            if (clickedView != null)
            {
                foreach (ListViewItem item in SectionViewList.Items)
                {
                    if (item.Tag == (object)clickedView)
                    {
                        // The selection is only reset when it is not already exactly this item.
                        // This avoids firing SelectedIndexChanged, and its regeneration, when
                        // nothing changes.
                        if (SectionViewList.SelectedIndices.Count != 1
                            || SectionViewList.SelectedIndices[0] != item.Index)
                        {
                            SectionViewList.SelectedIndices.Clear();
                            SectionViewList.SelectedIndices.Add(item.Index);
                        }

                        SectionViewList.Focus();

                        return;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Adds tooltips and moves the default-settings buttons into the property grid's own tool
    /// strip. The search stops after the first ToolStrip among the grid's child controls.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e); 

        ToolTip toolTip1 = new ToolTip();

        toolTip1.SetToolTip(button1, "Instant Manual Placement");
        toolTip1.SetToolTip(buttonNewView, "Add View");
        toolTip1.SetToolTip(buttonNewSection, "Add Section");

        // Add buttons to the property grid tool strip to load and save the default settings
        bool passed = false;
        foreach (Control ctrl in this.SectionViewPropertyGrid.Controls)
        {
            // The grid's tool strip, which some frameworks derive from ToolStrip.
            if (ctrl is ToolStrip)
            {
                var toolStrip = ctrl as ToolStrip;

                if (toolStrip != null)
                {
                    passed = true;

                    // Allowing overflow keeps the two added buttons reachable when the grid is too
                    // narrow to show them.
                    toolStrip.CanOverflow = true;

                    // First hide the items of the ToolStrip that are not needed
                    foreach (ToolStripItem item in toolStrip.Items)
                    {
                        // Only items whose type is exactly ToolStripSeparator are matched, along
                        // with the item whose text is "Property Pages". Both are hidden, not
                        // removed.
                        if (item.GetType() == typeof(ToolStripSeparator)
                           || item.Text == "Property Pages")
                        {
                            item.Visible = false;
                        }
                    }

                    m_loadDefaultSettingsButton
                        = new ToolStripButton(
                            NordeRo.Resource.Translate.LoadDefaultSettings);
                    m_saveDefaultSettingsButton
                        = new ToolStripButton(
                            NordeRo.Resource.Translate.SaveDefaultSettings);

                    m_loadDefaultSettingsButton
                        .Click += LoadDefaultSettingsButton_Click;

                    // Add the event handler to the save button
                    m_saveDefaultSettingsButton
                        .Click += SaveDefaultSettingsButton_Click;

                    m_loadDefaultSettingsButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    m_saveDefaultSettingsButton.DisplayStyle = ToolStripItemDisplayStyle.Text;

                    // Add the buttons to the ToolStrip
                    toolStrip.Items.Add(m_loadDefaultSettingsButton);
                    toolStrip.Items.Add(m_saveDefaultSettingsButton);
                }
            }

            if (passed)
            {
                break;  
            }
        }
    }

    /// <summary>
    /// Writes the listed records and the checked names under keys prefixed with the family name.
    /// Nothing is written if the INI file does not open. The list holds only the current
    /// component's views, so those are what get saved.
    /// </summary>
    private void SaveDefaultSettingsButton_Click(object sender, EventArgs e)
    {
        string buffer = "";
        string bufferChecked = "";

        var iniFile 
            = new melrorio.Settings.Legacy
            .xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
        if (iniFile.Open() == true)
        {
            foreach (ListViewItem it in SectionViewList.Items)
            {
                var s = it.Tag as SectionView;

                if (s != null)
                {
                    // Records are joined with "|", the separator that CreateSectionsViews splits
                    // on when reading them back.
                    if (buffer != "")
                        { buffer += "|"; }
                    var rev = s.Flipped;
                    // Flipped is cleared while the record is built, so the direction fields are
                    // read with the view unflipped. The flip is written as the last field and
                    // restored afterwards.
                    s.Flipped = false;
                    // The record layout is name, a kind flag (0 section, 1 view), direction X;Y;Z,
                    // Depth, AbsoluteViewDepth and the flip flag. For example, section A with
                    // direction (0,0,1), depth 5, view depth 1000, not flipped gives
                    // "A,0,0;0;1,5,1000,0". The invariant culture keeps "." as the decimal point.
                    buffer += string.Format
                        (CultureInfo.InvariantCulture, "{0},{1},{2};{3};{4},{5},{6},{7}",
                        s.Name, s.IsSection ? "0" : "1",
                        s.Direction.X, s.Direction.Y, s.Direction.Z,
                        s.Depth, s.AbsoluteViewDepth, 
                        rev ? "1" : "0");

                    if (rev)
                    {
                        s.Flipped = true;
                    }
                }

                // Checked item texts are joined with commas. Checked items A and C give "A,C".
                if (it.Checked)
                {
                    if (bufferChecked == "")
                        { bufferChecked = it.Text; }
                    else
                        { bufferChecked += "," + it.Text; }
                }
            }
            iniFile.WriteString("[" + m_familyName + "]Checked", bufferChecked);
            iniFile.WriteString("[" + m_familyName + "]ViewsSections", buffer);
            iniFile.Close();
        }
    }

    /// <summary>
    /// Discards every component's views, disposing each one, and rebuilds them from the INI
    /// records. The list is then refilled for the component at the current scroll position.
    /// </summary>
    private void LoadDefaultSettingsButton_Click(object sender, EventArgs e)
    {
        foreach (var viewedObject in m_viewedObjects)
        {
            foreach (var view in viewedObject.ViewsAndSections)
            {
                if (view != null)
                {
                    view.Dispose();
                }
            }

            viewedObject.ViewsAndSections.Clear();
        }

        SectionViewList.Items.Clear();

        CreateSectionsViews();
        refreshSectionViewList(hScrollBar1.Value);
    }

    /// <summary>
    /// With exactly one item selected, shows it in the grid and marks only that view as selected.
    /// Any other selection count clears the grid and unmarks every view. The preview is regenerated
    /// either way so the highlight follows.
    /// </summary>
    private void SectionViewList_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (SectionViewPropertyGrid != null)
        {
            if (SectionViewList.SelectedIndices.Count == 1 
                && SectionViewList.SelectedIndices[0] < SectionViewList.Items.Count)
            {
                SectionViewPropertyGrid.SelectedObject
                    = SectionViewList
                    .Items[SectionViewList.SelectedIndices[0]].Tag;

                ((SectionView)SectionViewList.Items[SectionViewList.SelectedIndices[0]].Tag).SetSelected(true);
                for (int i = 0; i < SectionViewList.Items.Count; ++i)
                {
                    if (i != SectionViewList.SelectedIndices[0])
                    {
                        ((SectionView)SectionViewList.Items[i].Tag).SetSelected(false);
                    }
                }
            }
            else
            {
                SectionViewPropertyGrid.SelectedObject = null;

                foreach (var o in SectionViewList.Items)
                {
                    ((SectionView)((ListViewItem)o).Tag).SetSelected(false);
                }
            }
        }

        m_previewCtrl.Regenerate(false);
        m_previewCtrl.Refresh();
        m_previewCtrl.Update();
    }

    /// <summary>
    /// The checked state is applied to every listed view with the same name as the clicked item, so
    /// items with the same name are shown or hidden together. The preview is then redrawn.
    /// </summary>
    private void SectionViewList_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
        var name = e.Item.Text;
        var isChecked = e.Item.Checked;

        foreach (var o in SectionViewList.Items)
        {
            var view = (SectionView)((ListViewItem)o).Tag;

            if (view != null
                && view.Name == name)
            {
                view.SetVisible(isChecked);
                view.Checked = isChecked;
            }
        }

        m_previewCtrl.Regenerate(false);
        m_previewCtrl.Refresh();
        m_previewCtrl.Update();
    }

    /// <summary>
    /// Keeps the list and the preview in step with grid edits. A Name change renames the selected
    /// items. Type, offset, flip and view-depth changes recalculate the view and regenerate the
    /// preview.
    /// </summary>
    private void SectionViewPropertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
    {
        if (e.ChangedItem.Label == "Name")
        {
            foreach (int i in SectionViewList.SelectedIndices)
            {
                SectionViewList.Items[i].Text =
                    e.ChangedItem.Value.ToString();
            }
        }
        else if (e.ChangedItem.PropertyDescriptor.DisplayName == "Type"
            || e.ChangedItem.PropertyDescriptor.Name == "RoundedAbsoluteOffset"
            || e.ChangedItem.PropertyDescriptor.Name.Contains("Flipped")
            || e.ChangedItem.PropertyDescriptor.Name == "RoundedAbsoluteViewDepth")
        { 
            var view = (SectionView)SectionViewPropertyGrid.SelectedObject;

            if (view != null)
            {
                if (e.ChangedItem.PropertyDescriptor.DisplayName == "Type")
                {
                    foreach (int i in SectionViewList.SelectedIndices)
                    {
                        // Image index 1 is the view icon and 0 the section icon, in the order
                        // imageList1 holds them.
                        SectionViewList.Items[i].ImageIndex
                            = view.IsView ? 1 : 0;
                    } 

                    // The grid is refreshed after a Type or offset change, so it shows any other
                    // values that change with it.
                    SectionViewPropertyGrid.Refresh();
                    SectionViewPropertyGrid.Update();
                }
                else if (e.ChangedItem.PropertyDescriptor.Name == 
                    "RoundedAbsoluteOffset")
                {
                    SectionViewPropertyGrid.Refresh();
                    SectionViewPropertyGrid.Update();
                }


                // Guards the regeneration against a scroll value with no component behind it.
                if (hScrollBar1.Value < m_viewedObjects.Count)
                {
                    view.RecalculatePoints();
                    m_previewCtrl.Regenerate(false);
                    m_previewCtrl.Refresh();
                    m_previewCtrl.Update();
                }
            }
        }
    }

    /// <summary>
    /// Gives the preview a new, separate database and docks it beside a view tool strip that starts
    /// in the top view. If the INI file names a mass-centre image, it is loaded from the folder of
    /// this assembly.
    /// </summary>
    private void InitializePreview()
    {
        // A new in-memory drawing holds the copied geometry, so the user's drawing is never edited
        // by the preview.
        m_previewCtrl.Database = new Autodesk.AutoCAD.DatabaseServices.Database(true, true);
        // The control is told not to dispose this database. Dispose closes it explicitly before
        // disposing the control.
        m_previewCtrl.DisposeDatabase = false;

        m_previewCtrl.Dock = DockStyle.Fill;
        m_previewCtrl.BackColor = Color.White;

        m_previewCtrl.ShowCentroid = true;

        splitContainer1.Panel2.Controls.Add(m_previewCtrl);

        var viewToolStrip
            = new melrorio.Acad.xx_ViewToolStrip();

        splitContainer1.Panel1.Controls.Add(viewToolStrip);

        viewToolStrip.PreviewControl = m_previewCtrl;

        viewToolStrip.Dock = DockStyle.Fill;

        viewToolStrip.View
            = melrorio.Acad.xx_View.Top;

        melrorio.Settings.Legacy.xx_IniEdit iniFile
            = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName("NordeRo.ini"));

        String img = "";
        if (iniFile.Open() == true)
        {
            img = iniFile.GetString("MassCenterImage", true);
            iniFile.Close();
        }

        String executableLocationFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        String imgFile = Path.Combine(executableLocationFolder, img);

        // The centroid image is only set when the resolved path names an existing file. Otherwise
        // the preview keeps its default.
        if (File.Exists(imgFile))
        {
            m_previewCtrl.CentroidImage = System.Drawing.Image.FromFile(imgFile);
        }
    }
    
    /// <summary>
    /// For each solid named after the family, copies its objects into the preview database and adds
    /// one ViewedObjects entry. It then sizes the scroll bar to the number of entries.
    /// </summary>
    private void CopySolids(ExportXMLInfo.RevitElements revitElements,
        Database dwg)
    {
        foreach (var revitElementsSolid in revitElements.Solids)
        {
            if (revitElementsSolid.Name == m_familyName)
            {
                List<int> revitIds 
                    = new List<int> { revitElementsSolid.RevitId };

                if (revitElementsSolid.SubComponents != null)
                {
                    foreach (var solidSubComponent in revitElementsSolid.SubComponents)
                    {
                        revitIds.Add(solidSubComponent.RevitId);
                    }
                        
                }

                // Revit ids are the link between the two databases. The source ObjectIds are found
                // from them here, and after the Wblock the copies are found again by the same ids,
                // since ObjectIds belong to one database.
                ObjectIdCollection objIds =
                  Utilities.GetObjectIdsFromRevitIds(revitIds, dwg);

                ObjectIdCollection extraIds 
                    = Utilities.GetObjectsNearbyIds(objIds, dwg);

                // The Revit ids of the extra objects are read before copying, so their copies can
                // be found in the preview database afterwards.
                List<int> extraRevitIds =
                    Utilities.GetRevitIdsFromObjectIds(extraIds);

                // Nothing to process without the main elements
                if (objIds.Count > 0)
                {
                    if (extraIds.Count > 0)
                    {
                        foreach (ObjectId id in extraIds)
                        {
                            objIds.Add(id);
                        }
                    }

                    // Copies the main and extra objects into the preview database.
                    // DuplicateRecordCloning.Ignore keeps any table record that is already there.
                    dwg.Wblock(m_previewCtrl.Database, objIds,
                        Point3d.Origin, DuplicateRecordCloning.Ignore);

                    ObjectIdCollection ids =
                      Utilities.GetObjectIdsFromRevitIds
                    (revitIds, m_previewCtrl.Database);

                    ObjectIdCollection extraWBlockIds =
                      Utilities.GetObjectIdsFromRevitIds
                    (extraRevitIds, m_previewCtrl.Database);

                    ObjectIdCollection rotationIds =
                       new ObjectIdCollection();

                    foreach (ObjectId id in ids)
                    {
                        rotationIds.Add(id);
                    }

                    foreach (ObjectId id in extraWBlockIds)
                    {
                        rotationIds.Add(id);
                    }

                    // The main and extra copies are rotated together by the solid's rotation
                    // matrix, so they keep their relative placement.
                    Utilities.RotateEntities
                        (rotationIds, m_previewCtrl.Database,
                        new Matrix3d(revitElementsSolid.RotationMatrix));


                    // A component is only kept when at least one of its main objects was found
                    // after the copy. Extra objects alone do not make an entry.
                    if (ids.Count > 0)
                    {
                        var viewObject = new ViewedObjects(ids,
                            extraWBlockIds);

                        viewObject.ShowSmoothSide
                            = revitElementsSolid.ShowSmoothSide;

                        m_viewedObjects.Add(viewObject);

                        using (var tr 
                            = m_previewCtrl.Database.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                foreach (ObjectId id in ids)
                                {
                                    var ent = tr.GetObject(
                                        id,
                                        OpenMode.ForWrite)
                                        as Autodesk.AutoCAD.DatabaseServices.Entity;

                                    if (ent != null)
                                    {
                                        // Only the first component stays visible and sets the
                                        // preview centroid. Each later one is hidden until the
                                        // scroll bar selects it.
                                        if (m_viewedObjects.Count > 1)
                                        {
                                            ent.Visible = false;
                                        }
                                        else
                                        {
                                            m_previewCtrl.Centroid
                                                = Utilities.GetCentroid(ent);
                                        }

                                        // Colour 7 and a 0.18 mm line weight are applied to the
                                        // main objects only.
                                        ent.ColorIndex = 7;
                                        ent.LineWeight = LineWeight.LineWeight018;
                                    }
                                }

                                tr.Commit();
                            }
                            catch (System.Exception ex)
                            {
                                // On an exception the message goes to the editor, and the
                                // transaction is disposed without Commit, so its changes are
                                // rolled back. The entry was already added to m_viewedObjects.
                                melrorio.Acad.xx_Editor.WriteMessage(ex.Message);
                            }
                        }
                    }
                }
            }
        }

        // The caption shows position/count, for example "1/3" for three components.
        groupBox1.Text = string.Format("1/{0}", m_viewedObjects.Count);
        hScrollBar1.Minimum = 0;
        // With no components found, Maximum becomes -1 and the "1/0" caption is shown;
        // the constructor then skips hScrollBar1_Scroll.
        hScrollBar1.Maximum = m_viewedObjects.Count - 1;
        hScrollBar1.SmallChange = 1;
        // One step per click or page moves exactly one component, so Value always lands on a whole
        // index.
        hScrollBar1.LargeChange = 1;
    }

    /// <summary>
    /// Rebuilds the list from the views of the component at position, which must be a valid index.
    /// It also recentres the preview on that component and clears the grid.
    /// </summary>
    private void refreshSectionViewList(int position)
    {
        SectionViewList.Clear();

        var viewedObject = m_viewedObjects[position];

        m_previewCtrl.Centroid = Utilities.GetCentroid(viewedObject.ObjectIds);

        // ItemChecked is detached while items are added. Otherwise each added checked item would
        // run the handler, setting visibility and regenerating the preview once per item.
        SectionViewList.ItemChecked -= SectionViewList_ItemChecked;

        foreach (var view in viewedObject.ViewsAndSections)
        {
            SectionViewList.AddSectionView(view);
        }

        SectionViewList.ItemChecked += SectionViewList_ItemChecked;

        // true is passed here, while the other callers pass false, because the set of shown
        // objects has just changed.
        m_previewCtrl.Regenerate(true);
        m_previewCtrl.Refresh();
        m_previewCtrl.Update();
        SectionViewPropertyGrid.SelectedObject = null;
    }

    /// <summary>
    /// Hides the previous component and shows the new one, then relists its views. For a move to
    /// index 2 of 5, the caption reads "3/5". An OldValue below zero, as in the constructor's first
    /// call, means there is nothing to hide.
    /// </summary>
    private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
    {
        ViewedObjects oldViewedObject =
            e.OldValue >= 0 ? m_viewedObjects[e.OldValue] : null;

        ViewedObjects newViewObject = m_viewedObjects[e.NewValue];

        groupBox1.Text = string.Format("{0}/{1}", e.NewValue + 1, m_viewedObjects.Count);

        // Nothing is rebuilt when the value did not change, for example on the end-of-scroll
        // event.
        if (oldViewedObject != newViewObject)
        {
            if (oldViewedObject != null)
            {
                oldViewedObject.setVisibility(false);
            }

            newViewObject.setVisibility(true);

            refreshSectionViewList(e.NewValue);
        }
    }

    /// <summary>
    /// Parses the family's saved records and attaches each one to every component. It then sets the
    /// list checks and unit conversion per component and hides every component except the current
    /// one. If the INI file does not open, no records are added, but the rest still runs.
    /// </summary>
    private void CreateSectionsViews()
    {
        double? unit = new double?();

        var iniFile = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName("NordeRo.ini"));

        if (iniFile.Open() == true)
        {
            double? offset = iniFile.GetDouble("Offset");
            unit = iniFile.GetDouble("DialogUnits");

            var buffer = Constants.GetIniLANString(iniFile,
                m_familyName, "ViewsSections", true);

            String[] strings = new String[0];

            // Records are "|"-separated, in the layout SaveDefaultSettingsButton_Click writes.
            // Empty pieces, such as those from "A...||B...", are skipped below.
            if (buffer != null)
            {
                strings = buffer.Split(new[] { "|" },
                    StringSplitOptions.None);
            }

            foreach (var s in strings)
            {
                if (s != "")
                {
                    foreach (var views in m_viewedObjects)
                    {
                        // The same record is added to every component, so all components share the
                        // same set of named views. ApplyAll_Click and the name-based check
                        // handling rely on this.
                        views.CreateSectionViews(s,
                            offset != null ? offset.Value : 0);
                    }
                }
            }

            iniFile.Close();
        }

        foreach (var views in m_viewedObjects)
        {
            views.SetListChecks(m_familyName);

            // A zero or missing DialogUnits leaves each view's UnitConversion unchanged.
            if (unit != null
                && unit.Value != 0)
            {
                foreach (var view in views.ViewsAndSections)
                {
                    view.UnitConversion = unit.Value;
                }
            }
        }

        // Only the component at the scroll position is left visible.
        var active = hScrollBar1.Value;

        for (int i = 0; i < m_viewedObjects.Count; ++i)
        {
            if (i != active)
            {
                m_viewedObjects[i].setVisibility(false);
            }
        }
    }

    /// <summary>
    /// Places the views of all components at drawPt using the preview database, and returns the
    /// point Utilities.GenerateViewSection gives back.
    /// </summary>
    public Point3d generateViews(Autodesk.AutoCAD.Geometry.Point3d drawPt)
    {
        return generateViews(drawPt, m_viewedObjects);
    }

    public Point3d generateViews(Point3d drawPt,
        List<ViewedObjects> objectsViewed)
    {
        return Utilities.GenerateViewSection(drawPt, objectsViewed,
            m_previewCtrl.Database, false);
    }

    /// <summary>
    /// Places the current component's views into the drawing. The tab is hidden while AutoCAD
    /// prompts for the insertion point, and shown again whether or not a point was picked.
    /// </summary>
    private void button1_Click(object sender, EventArgs e)
    {
        bool? promptEachPoint = false;

        melrorio.Settings.Legacy.xx_IniEdit 
            iniFile = new melrorio.Settings.Legacy.xx_IniEdit
            (Constants.GetFileName("NordeRo.ini"));

        if (iniFile.Open() == true)
        {
            promptEachPoint = iniFile.GetBool("PromptPointEachView");

            iniFile.Close();
        }

        if (hScrollBar1.Value < m_viewedObjects.Count)
        {
            Hide();

            bool pointSelected = false;

            Autodesk.AutoCAD.Geometry.Point3d point
                = new Autodesk.AutoCAD.Geometry.Point3d();

            // Only ask for a point when the settings do not say otherwise
            if ((promptEachPoint != null
                && promptEachPoint == false)
                || promptEachPoint == null)
            {
                PromptPointResult result =
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument
                    .Editor.GetPoint(string.Format("\n" + NordeRo.Resource.Translate.SpecifyPoint
                    , NordeRo.Resource.Translate.ViewsSections 
                    , ""));

                // A cancelled or failed prompt places nothing.
                if (result.Status == PromptStatus.OK)
                {
                    pointSelected = true;
                    point = result.Value;
                }
            } 
            else
            {
                pointSelected = true;
            }

            if (pointSelected)
            {
                // Only the component at the scroll position is passed, not every component.
                var l = new List<ViewedObjects>();

                l.Add(m_viewedObjects[hScrollBar1.Value]);

                generateViews(point, l);

                Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
            }

            Show();
        }
    }

    /// <summary>
    /// Adds a new section or view to the current component, facing the current preview direction,
    /// then selects it and focuses its name in the grid for editing. The defaults 0, 1 and 1000 are
    /// used when the INI file does not open.
    /// </summary>
    private void newViewSection(bool isView)
    {
        double? offset = 0;
        double? unit = 1;
        double? viewDepth = 1000;

        melrorio.Settings.Legacy.xx_IniEdit iniFile
             = new melrorio.Settings.Legacy.xx_IniEdit(Constants.GetFileName("NordeRo.ini"));

        if (iniFile.Open() == true)
        {
            offset = iniFile.GetDouble("Offset");
            unit = iniFile.GetDouble("DialogUnits");
            viewDepth = iniFile.GetDouble("SectionViewDepth");

            iniFile.Close();
        }

        var viewSectionName
            = isView ? NordeRo.Resource.Translate.NewView
            : NordeRo.Resource.Translate.NewSection;

        // Builds a record in the same layout that the INI file uses. For a view with the eye
        // direction (0,0,1) and depth 1000, it gives "NewView,1,0;0;1,0,1000,0": depth 0, not
        // flipped.
        string buffer = viewSectionName + (isView ? ",1" : ",0");

        Autodesk.AutoCAD.Geometry.Vector3d vector = new Autodesk.AutoCAD.Geometry.Vector3d(0.0, 0.0, 1.0);
        // Eye-space +Z taken into world space points from the model toward the viewer, so the new
        // item faces the current view.
        vector = vector.TransformBy(m_previewCtrl.WorldToEyeTransform.Inverse());

        // The INI may return null for SectionViewDepth, which falls back to 1000 here.
        buffer += string.Format(CultureInfo.InvariantCulture, ",{0};{1};{2},0,{3},0"
          , vector.X, vector.Y, vector.Z
          , viewDepth != null ? viewDepth.Value
        : 1000);

        var viewObject = m_viewedObjects[hScrollBar1.Value];

        viewObject.CreateSectionViews(buffer, offset != null ? offset.Value : 0);

        // CreateSectionViews appends, so the last entry is the one just created.
        SectionView section = viewObject.ViewsAndSections.Last();

        if (section != null)
        {
            if (unit != null)
            {
                section.UnitConversion = (double)unit;
            }

            SectionViewList.AddSectionView(section);

            // Selects only the new item. Selected is changed only where it differs, to avoid extra
            // selection events.
            foreach (ListViewItem item in SectionViewList.Items)
            {
                if (item.Tag == (object)section)
                {
                    if (!item.Selected)
                    {
                        item.Selected = true;
                    }
                }
                else if (item.Selected)
                {
                    item.Selected = false;
                }
            }

            SectionViewPropertyGrid.SelectedObject = section;

            SectionViewPropertyGrid.Select();

            // Finds the grid's internal in-place editor by its type names and selects its text
            // when it still holds the default name. Typing then replaces that name directly.
            if (SectionViewPropertyGrid.HasChildren)
            {
                foreach (Control c1 in SectionViewPropertyGrid.Controls)
                {
                    if (c1.GetType().Name == "PropertyGridView")
                    {
                        foreach (Control c2 in c1.Controls)
                        {
                            if (c2.GetType().Name == "GridViewEdit")
                            {
                                c2.Select();
                                var tb = (TextBox)c2;
                                if (tb != null 
                                    && tb.Text == viewSectionName) 
                                {
                                    tb.SelectAll();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void buttonNewView_Click(object sender, EventArgs e)
    {
        newViewSection(true);
    }

    private void buttonNewSection_Click(object sender, EventArgs e)
    {
        newViewSection(false);
    }

    /// <summary>
    /// Unhooks every handler wired in the constructor, the designer and OnLoad. When disposing with
    /// a component container, it also disposes all views, the preview database and the preview
    /// control. base.Dispose always runs, even after an error.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try
        {
            button1.Click -= button1_Click;
            hScrollBar1.Scroll -= hScrollBar1_Scroll;
            buttonNewView.Click -= buttonNewView_Click;
            buttonNewSection.Click -= buttonNewSection_Click;

            SectionViewList.ItemChecked -= SectionViewList_ItemChecked;
            SectionViewList.SelectedIndexChanged -= SectionViewList_SelectedIndexChanged;
            SectionViewPropertyGrid.PropertyValueChanged
                -= SectionViewPropertyGrid_PropertyValueChanged;


            m_previewCtrl.MouseDown -= m_previewCtrl_MouseDown;
            m_previewCtrl.MouseMove -= m_previewCtrl_MouseMove;
            m_previewCtrl.MouseUp -= m_previewCtrl_MouseUp;

            SectionViewPropertyGrid.ContextMenuStrip.Items[0]
                .Click -= ApplyAll_Click;

            SectionViewList.KeyDown -= SectionViewList_KeyDown;

            if (m_loadDefaultSettingsButton != null)
            {
                m_loadDefaultSettingsButton.Click
                    -= LoadDefaultSettingsButton_Click;
            }

            if (m_saveDefaultSettingsButton != null)
            {
                m_saveDefaultSettingsButton.Click
                    -= SaveDefaultSettingsButton_Click;
            }

            // All views are disposed before the preview database they draw into. The database is
            // disposed explicitly because DisposeDatabase was set to false.
            if (disposing && components != null)
            {
                foreach (var views in m_viewedObjects)
                {
                    if (views != null
                        && views.ViewsAndSections != null
                        && views.ViewsAndSections.Count > 0)
                    {
                        foreach (var view in views.ViewsAndSections)
                        {
                            if (view != null)
                            {
                                view.Dispose();
                            }
                        }

                        views.ViewsAndSections.Clear();
                    }
                }

                SectionViewList.Items.Clear();

                if (m_previewCtrl != null)
                {
                    if (m_previewCtrl.Database != null)
                    {
                        m_previewCtrl.Database.Dispose();
                    }

                    m_previewCtrl.Dispose();
                }

                components.Dispose();
            }
        }
        catch (System.Exception)
        {
            // Any exception during teardown is shown as a message instead of being thrown, so
            // base.Dispose in the finally block still runs.
            MessageBox.Show("Error while closing tabPage");
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TabPageUserControl));
        this.splitContainer2 = new System.Windows.Forms.SplitContainer();
        this.splitContainer1 = new System.Windows.Forms.SplitContainer();
        this.groupBox2 = new System.Windows.Forms.GroupBox();
        this.splitContainer3 = new System.Windows.Forms.SplitContainer();
        this.SectionViewList = new SectionViewListCtrl();
        this.imageList1 = new System.Windows.Forms.ImageList(this.components);
        this.SectionViewPropertyGrid = new SectionViewPropertyGrid();
        this.groupBox1 = new System.Windows.Forms.GroupBox();
        this.button1 = new System.Windows.Forms.Button();
        this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
        this.buttonNewView = new System.Windows.Forms.Button();
        this.buttonNewSection = new System.Windows.Forms.Button();
        this.splitContainer2.Panel1.SuspendLayout();
        this.splitContainer2.Panel2.SuspendLayout();
        this.splitContainer2.SuspendLayout();
        this.splitContainer1.SuspendLayout();
        this.groupBox2.SuspendLayout();
        this.splitContainer3.Panel1.SuspendLayout();
        this.splitContainer3.Panel2.SuspendLayout();
        this.splitContainer3.SuspendLayout();
        this.groupBox1.SuspendLayout();
        this.SuspendLayout();
        // 
        // splitContainer2
        // 
        this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer2.Location = new System.Drawing.Point(0, 0);
        this.splitContainer2.Name = "splitContainer2";
        // 
        // splitContainer2.Panel1
        // 
        this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
        // 
        // splitContainer2.Panel2
        // 
        this.splitContainer2.Panel2.Controls.Add(this.groupBox2);
        this.splitContainer2.Panel2.Controls.Add(this.groupBox1);
        this.splitContainer2.Size = new System.Drawing.Size(338, 351);
        this.splitContainer2.SplitterDistance = 160;
        this.splitContainer2.TabIndex = 2;
        // 
        // splitContainer1
        // 
        this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
        this.splitContainer1.Location = new System.Drawing.Point(0, 0);
        this.splitContainer1.Name = "splitContainer1";
        this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
        this.splitContainer1.Size = new System.Drawing.Size(160, 351);
        this.splitContainer1.SplitterDistance = 26;
        this.splitContainer1.TabIndex = 0;
        // 
        // groupBox2
        // 
        this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox2.Controls.Add(this.splitContainer3);
        this.groupBox2.Location = new System.Drawing.Point(0, 51);
        this.groupBox2.Name = "groupBox2";
        this.groupBox2.Size = new System.Drawing.Size(174, 300);
        this.groupBox2.TabIndex = 1;
        this.groupBox2.TabStop = false;
        this.groupBox2.Text = NordeRo.Resource.Translate.ViewsSections;
        // 
        // splitContainer3
        // 
        this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
        this.splitContainer3.Location = new System.Drawing.Point(3, 16);
        this.splitContainer3.Name = "splitContainer3";
        this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
        // 
        // splitContainer3.Panel1
        // 
        this.splitContainer3.Panel1.Controls.Add(this.buttonNewSection);
        this.splitContainer3.Panel1.Controls.Add(this.buttonNewView);
        this.splitContainer3.Panel1.Controls.Add(this.SectionViewList);
        // 
        // splitContainer3.Panel2
        // 
        this.splitContainer3.Panel2.Controls.Add(this.SectionViewPropertyGrid);
        this.splitContainer3.Size = new System.Drawing.Size(168, 281);
        this.splitContainer3.SplitterDistance = 104;
        this.splitContainer3.TabIndex = 2;
        // 
        // SectionViewList
        // 
        this.SectionViewList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.SectionViewList.CheckBoxes = true;
        this.SectionViewList.FullRowSelect = true;
        this.SectionViewList.Location = new System.Drawing.Point(3, 29);
        this.SectionViewList.Name = "SectionViewList";
        this.SectionViewList.Size = new System.Drawing.Size(162, 75);
        this.SectionViewList.SmallImageList = this.imageList1;
        this.SectionViewList.TabIndex = 0;
        this.SectionViewList.UseCompatibleStateImageBehavior = false;
        this.SectionViewList.View = System.Windows.Forms.View.List;
        // 
        // imageList1
        // 
        this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
        this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
        this.imageList1.Images.SetKeyName(0, "Section.bmp");
        this.imageList1.Images.SetKeyName(1, "View.bmp");
        // 
        // SectionViewPropertyGrid
        // 
        this.SectionViewPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
        this.SectionViewPropertyGrid.Location = new System.Drawing.Point(0, 0);
        this.SectionViewPropertyGrid.Name = "SectionViewPropertyGrid";
        this.SectionViewPropertyGrid.Size = new System.Drawing.Size(168, 173);
        this.SectionViewPropertyGrid.TabIndex = 1;
        // 
        // groupBox1
        // 
        this.groupBox1.Controls.Add(this.button1);
        this.groupBox1.Controls.Add(this.hScrollBar1);
        this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
        this.groupBox1.Location = new System.Drawing.Point(0, 0);
        this.groupBox1.Name = "groupBox1";
        this.groupBox1.Size = new System.Drawing.Size(174, 45);
        this.groupBox1.TabIndex = 0;
        this.groupBox1.TabStop = false;
        this.groupBox1.Text = "1/1";
        // 
        // button1
        // 
        this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.button1.Image = global::NordeRo.Acad.Properties.Resources.Viewport;
        this.button1.Location = new System.Drawing.Point(142, 15);
        this.button1.Name = "button1";
        this.button1.Size = new System.Drawing.Size(24, 23);
        this.button1.TabIndex = 3;
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new System.EventHandler(this.button1_Click);
        // 
        // hScrollBar1
        // 
        this.hScrollBar1.Location = new System.Drawing.Point(10, 17);
        this.hScrollBar1.Name = "hScrollBar1";
        this.hScrollBar1.Size = new System.Drawing.Size(34, 19);
        this.hScrollBar1.TabIndex = 2;
        this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar1_Scroll);
        // 
        // buttonNewView
        // 
        System.Drawing.Bitmap buttonNewViewImage
            = global::NordeRo.Acad.Properties.Resources.NewView;

        buttonNewViewImage.MakeTransparent(System.Drawing.Color.White);

        this.buttonNewView.Image = buttonNewViewImage;
        this.buttonNewView.Location = new System.Drawing.Point(3, 3);
        this.buttonNewView.Name = "buttonNewView";
        this.buttonNewView.Size = new System.Drawing.Size(24, 24);
        this.buttonNewView.TabIndex = 1;
        this.buttonNewView.UseVisualStyleBackColor = true;
        this.buttonNewView.Click += new System.EventHandler(this.buttonNewView_Click);
        // 
        // buttonNewSection
        // 
        System.Drawing.Bitmap buttonNewSectionImage
            = global::NordeRo.Acad.Properties.Resources.NewSection;

        buttonNewSectionImage.MakeTransparent(System.Drawing.Color.White);

        this.buttonNewSection.Image = buttonNewSectionImage;
        this.buttonNewSection.Location = new System.Drawing.Point(32, 3);
        this.buttonNewSection.Name = "buttonNewSection";
        this.buttonNewSection.Size = new System.Drawing.Size(24, 24);
        this.buttonNewSection.TabIndex = 2;
        this.buttonNewSection.UseVisualStyleBackColor = true;
        this.buttonNewSection.Click += new System.EventHandler(this.buttonNewSection_Click);
        // 
        // TabPageUserControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.splitContainer2);
        this.Name = "TabPageUserControl";
        this.Size = new System.Drawing.Size(338, 351);
        this.splitContainer2.Panel1.ResumeLayout(false);
        this.splitContainer2.Panel2.ResumeLayout(false);
        this.splitContainer2.ResumeLayout(false);
        this.splitContainer1.ResumeLayout(false);
        this.groupBox2.ResumeLayout(false);
        this.splitContainer3.Panel1.ResumeLayout(false);
        this.splitContainer3.Panel2.ResumeLayout(false);
        this.splitContainer3.ResumeLayout(false);
        this.groupBox1.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion
}
}
