/*
 * A list view that shows section views as checkable rows, with each row keeping its view object so
 * later code can get back from the row to the view.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop;
using ACSectionView = Autodesk.AutoCAD.DatabaseServices.SectionView;
using ACDB = Autodesk.AutoCAD.DatabaseServices;
using ACAP = Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Colors;

namespace NordeRo.Acad
{
    public class SectionViewListCtrl : ListView
    {
        public SectionViewListCtrl()
        {
        }

        public void AddSectionView(SectionView view)
        {
            // The row text is the view's name, and the image index is 1 when IsView is true and 0
            // otherwise.
            var item = Items.Add(view.Name, view.IsView ? 1 : 0);
            // The tag holds the view itself.
            item.Tag = view;
            // The row's check box starts with the view's own Checked value.
            item.Checked = view.Checked;
        }
    }
}
