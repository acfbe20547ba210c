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
        private Matrix3d m_worldToEye = Matrix3d.Identity;

        /// <summary>
        /// The transformation from world to eye coordinates of the current view.
        /// </summary>
        public Matrix3d WorldToEyeTransform
        {
            get { return m_worldToEye; }
        }

        /// <summary>
        /// Shows the preview in the view given by its matrix and repaints it.
        /// </summary>
        public void ChangeView(Matrix3d viewMatrix)
        {
            m_worldToEye = viewMatrix;
            Invalidate();
        }
    }
}
