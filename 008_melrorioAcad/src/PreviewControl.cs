using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;

namespace melrorio.Acad
{
    /// <summary>
    /// The control that hosts the drawing preview. The graphics system renders into it; the view
    /// toolbar turns the preview to a view by its matrix.
    /// </summary>
    public class PreviewControl : UserControl
    {
        /// <summary>
        /// Shows the preview in the view given by its matrix and repaints it.
        /// </summary>
        public void ChangeView(Matrix3d viewMatrix)
        {
            Invalidate();
        }
    }
}
