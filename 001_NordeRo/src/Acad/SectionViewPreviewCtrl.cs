/*
 * A preview control that draws a marker image over the centroid point after the base class has
 * painted the preview. The marker shows only when ShowCentroid is true and CentroidImage is set.
 * The centroid is given in world coordinates and is mapped with the base's WorldToEyeTransform on
 * each paint.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using melrorio.Acad;
using melrorio;

namespace NordeRo.Acad
{
    class SectionViewPreviewCtrl : xx_PreviewCtrlHlr
    {
        /// <summary>
        /// Centroid in world coordinates, mapped on each paint.
        /// </summary>
        Point3d mCentroid = Point3d.Origin;
        bool mShowCentroid = false;
        /// <summary>
        /// The marker image is null until a caller sets it, and no marker is drawn while it is
        /// null.
        /// </summary>
        Image mCentroidImage = null;

        public bool ShowCentroid
        {
            get { return mShowCentroid; }
            set { mShowCentroid = value; }
        }

        public Point3d Centroid
        {
            get { return mCentroid; }
            set { mCentroid = value; }
        }

        public Image CentroidImage
        {
            get { return mCentroidImage; }
            set { mCentroidImage = value; }
        }

        public override bool CustomDrawEntity(Autodesk.AutoCAD.DatabaseServices.Entity ent, Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd, Autodesk.AutoCAD.GraphicsInterface.ViewportDraw vpd)
        {
            // Returns false for every entity.
            return false;
        }

        protected override void PostPaint(PaintEventArgs e)
        {
            // The base paints first, so the marker is drawn on top of the preview.
            base.PostPaint(e);

            if (mShowCentroid && mCentroidImage != null)
            {
                // The half sizes center the image on the point. For a 16×16 image with the mapped
                // centroid at (100, 50), the image is drawn at (92, 42).
                var offsetX = mCentroidImage.Width * 0.5;
                var offsetY = mCentroidImage.Height * 0.5;

                var centroid = mCentroid.TransformBy(WorldToEyeTransform);
                // The image is drawn at its own size, and the int casts truncate fractional
                // positions.
                e.Graphics.DrawImageUnscaled(mCentroidImage, (int)(centroid.X - offsetX), (int)(centroid.Y - offsetY));
            }
        }

    }
}
