/*
 * A property grid with a right-click menu holding one "apply all" item. The menu opens only when a
 * real property row is selected, and not for the row named "Name".
 */
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using ACSectionView = Autodesk.AutoCAD.DatabaseServices.SectionView;
using ACDB = Autodesk.AutoCAD.DatabaseServices;
using ACAP = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Colors;
using melrorio.Acad;
using NordeRo.Resource;

namespace NordeRo.Acad
{
    public class SectionViewPropertyGrid : PropertyGrid
    {
        public SectionViewPropertyGrid() : base()
        {
            // The menu is built here so every grid of this type gets it.
            ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            var menu = new ToolStripMenuItem(Translate.ApplyAll);
            ContextMenuStrip.Items.Add(menu);
            ContextMenuStrip.Opening += ContextMenuStrip_Opening;
        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // The menu is cancelled when nothing is selected, when the row is a category or other
            // non-property row, when the row has no descriptor, or when the property is "Name".
            if (SelectedGridItem == null || SelectedGridItem.GridItemType != GridItemType.Property || SelectedGridItem.PropertyDescriptor == null || SelectedGridItem.PropertyDescriptor.Name == "Name")
            {
                e.Cancel = true;
                return;
            }
            // Clears any cancel from an earlier opening so the menu shows for valid rows.
            e.Cancel = false;
        }
    }
}
