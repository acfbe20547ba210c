/*
 * Defines a toolbar button that stands for one preset viewing direction and carries the transform
 * for it. The constructor chooses a case from the xx_View value. It builds three perpendicular
 * unit axes by cross products and stores a Matrix3d from AlignCoordinateSystem, along with the
 * button's image, name and tooltip text from xx_AcadTranslate. The current-view case reads the
 * VIEWDIR system variable at construction time. It also builds a default button to reuse its Top
 * matrix, so it depends on the running AutoCAD session and on Top staying the default.
 */
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;

namespace melrorio.Acad
{
    public class xx_ViewToolStripButton : ToolStripButton
    {
        #region Fields
        /// <summary>
        /// Changing this through the Type setter after construction does not rebuild the matrix,
        /// image, name or tooltip, which are all set once by the constructor's switch.
        /// </summary>
        private xx_View m_type;
        private Matrix3d m_viewMatrix;
        #endregion

        #region Properties
        public xx_View Type
        {
            get { return m_type; }
            set { m_type = value; }
        }
        public Matrix3d ViewMatrix
        {
            get { return m_viewMatrix; }
            set { m_viewMatrix = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default Constructor of xx_ViewToolStripButton Class
        /// </summary>
        public xx_ViewToolStripButton()
            : this(xx_View.Top)
        { }
        /// <summary>
        /// Constructor of xx_ViewToolStripButton Class, with parameterized view
        /// </summary>
        /// <param name="type">enum xx_View</param>
        public xx_ViewToolStripButton(xx_View type)
        {
            m_type = type;
            // Only the image is drawn, so a view with no matching case below gets a button with no
            // image, name, tooltip or computed matrix.
            DisplayStyle = ToolStripItemDisplayStyle.Image;

            // World axes as starting values; every case that uses them overwrites all three before
            // use.
            Vector3d zv = Vector3d.ZAxis;
            Vector3d yv = Vector3d.YAxis;
            Vector3d xv = Vector3d.XAxis;

            switch (type)
            {
                case xx_View.Top:
                    // Top view
                    zv = new Vector3d(0.0, 0.0, -1.0);
                    zv = zv.GetNormal();
                    xv = Vector3d.XAxis;
                    // With zv = (0,0,-1) and xv = X, zv × xv gives yv = (0,-1,0), and yv × zv
                    // gives back xv = (1,0,0).
                    yv = zv.CrossProduct(xv);
                    yv = yv.GetNormal();
                    xv = yv.CrossProduct(zv);
                    Image = xx_AcadTranslate.ImageViewTop;
                    this.Name = "ButtonTop";
                    this.ToolTipText = xx_AcadTranslate.TopView;
                    // Source axes are passed in X, Z, Y order, so world Z goes to zv and world Y
                    // to yv; every orthographic case uses this order, unlike the isometric cases.
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis, Vector3d.YAxis, Point3d.Origin, xv, zv, yv);
                    break;
                case xx_View.Bottom:
                    // Bottom view
                    zv = new Vector3d(0.0, 0.0, 1.0);
                    zv = zv.GetNormal();
                    xv = Vector3d.XAxis;
                    // Here zv × xv gives (0,1,0) and yv × zv gives (1,0,0), so all three target
                    // axes equal their source axes and the matrix is the identity.
                    yv = zv.CrossProduct(xv);
                    yv = yv.GetNormal();
                    xv = yv.CrossProduct(zv);
                    Image = xx_AcadTranslate.ImageViewBottom;
                    this.Name = "ButtonBottom";
                    this.ToolTipText = xx_AcadTranslate.BottomView;
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis, Vector3d.YAxis, Point3d.Origin, xv, zv, yv);
                    break;
                case xx_View.Front:
                    // Front View
                    yv = new Vector3d(0.0, 0.0, 1.0);
                    yv = yv.GetNormal();
                    // In the four side views zv is fixed at -Y and xv comes from yv × zv; for
                    // Front, (0,0,1) × (0,-1,0) gives xv = (1,0,0).
                    zv = -Vector3d.YAxis;
                    xv = yv.CrossProduct(zv);
                    xv = xv.GetNormal();
                    Image = xx_AcadTranslate.ImageViewFront;
                    this.Name = "ButtonFront";
                    this.ToolTipText = xx_AcadTranslate.FrontView;
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis, Vector3d.YAxis, Point3d.Origin, xv, zv, yv);
                    break;
                case xx_View.Back:
                    //Back View
                    yv = new Vector3d(0.0, 0.0, -1.0);
                    yv = yv.GetNormal();
                    zv = -Vector3d.YAxis;
                    // (0,0,-1) × (0,-1,0) gives xv = (-1,0,0).
                    xv = yv.CrossProduct(zv);
                    xv = xv.GetNormal();
                    Image = xx_AcadTranslate.ImageViewBack;
                    this.Name = "ButtonBack";
                    this.ToolTipText = xx_AcadTranslate.BackView;
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis, Vector3d.YAxis, Point3d.Origin, xv, zv, yv);
                    break;
                case xx_View.Left:
                    //Left view
                    yv = new Vector3d(-1.0, 0.0, 0.0);
                    yv = yv.GetNormal();
                    zv = -Vector3d.YAxis;
                    // (-1,0,0) × (0,-1,0) gives xv = (0,0,1).
                    xv = yv.CrossProduct(zv);
                    xv = xv.GetNormal();
                    Image = xx_AcadTranslate.ImageViewLeft;
                    this.Name = "ButtonLeft";
                    this.ToolTipText = xx_AcadTranslate.LeftView;
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis, Vector3d.YAxis, Point3d.Origin, xv, zv, yv);
                    break;
                case xx_View.Right:
                    //Right view
                    yv = new Vector3d(1.0, 0.0, 0.0);
                    yv = yv.GetNormal();
                    zv = -Vector3d.YAxis;
                    // (1,0,0) × (0,-1,0) gives xv = (0,0,-1).
                    xv = yv.CrossProduct(zv);
                    xv = xv.GetNormal();
                    Image = xx_AcadTranslate.ImageViewRight;
                    this.Name = "ButtonRight";
                    this.ToolTipText = xx_AcadTranslate.RightView;
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis, Vector3d.YAxis, Point3d.Origin, xv, zv, yv);
                    break;
                case xx_View.SE:
                    // South-East Isometric view
                    yv = new Vector3d(-1.0, 1.0, -1.0);
                    // yv becomes (-1,1,-1)/√3; X × yv normalized gives zv = (0,1,1)/√2,
                    // perpendicular to yv, and yv × zv gives xv = (2,1,-1)/√6, already of unit
                    // length.
                    yv = yv.GetNormal();
                    xv = Vector3d.XAxis;
                    zv = xv.CrossProduct(yv);
                    zv = zv.GetNormal();
                    xv = yv.CrossProduct(zv);
                    Image = xx_AcadTranslate.ImageViewSE;
                    this.Name = "ButtonSE";
                    this.ToolTipText = xx_AcadTranslate.SEView;
                    // Isometric cases map world X, Y, Z in that order and negate two of the three
                    // computed axes, which keeps the frame right-handed because xv was built as yv
                    // × zv.
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, Point3d.Origin, xv, -yv, -zv);
                    break;
                case xx_View.SW:
                    // South-West Isometric view
                    yv = new Vector3d(1.0, 1.0, -1.0);
                    yv = yv.GetNormal();
                    xv = Vector3d.XAxis;
                    zv = xv.CrossProduct(yv);
                    zv = zv.GetNormal();
                    xv = yv.CrossProduct(zv);
                    Image = xx_AcadTranslate.ImageViewSW;
                    this.Name = "ButtonSW";
                    this.ToolTipText = xx_AcadTranslate.SWView;
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, Point3d.Origin, xv, -yv, -zv);
                    break;
                case xx_View.NE:
                    // North-East Isometric view
                    yv = new Vector3d(1.0, 1.0, -1.0);
                    yv = yv.GetNormal();
                    xv = Vector3d.XAxis;
                    zv = xv.CrossProduct(yv);
                    zv = zv.GetNormal();
                    xv = yv.CrossProduct(zv);
                    Image = xx_AcadTranslate.ImageViewNE;
                    this.Name = "ButtonNE";
                    this.ToolTipText = xx_AcadTranslate.NEView;
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, Point3d.Origin, -xv, yv, -zv);
                    break;
                case xx_View.NW:
                    // North-West Isometric view
                    yv = new Vector3d(-1.0, 1.0, -1.0);
                    yv = yv.GetNormal();
                    xv = Vector3d.XAxis;
                    zv = xv.CrossProduct(yv);
                    zv = zv.GetNormal();
                    xv = yv.CrossProduct(zv);
                    Image = xx_AcadTranslate.ImageViewNW;
                    this.Name = "ButtonNW";
                    this.ToolTipText = xx_AcadTranslate.NWView;
                    m_viewMatrix = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, Point3d.Origin, -xv, yv, -zv);
                    break;
                case xx_View.CV:
                    // Current view, direction taken from the VIEWDIR system variable
                    Point3d varVector = (Point3d)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("VIEWDIR");
                    Vector3d vdir = new Vector3d(varVector[0], varVector[1], varVector[2]);
                    // PlaneToWorld gives a frame whose Z axis lies along vdir; mx then aligns the
                    // world axes with that frame's three axes.
                    Matrix3d mx2 = Matrix3d.PlaneToWorld(vdir);
                    Matrix3d mx = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, Point3d.Origin, mx2.CoordinateSystem3d.Xaxis, mx2.CoordinateSystem3d.Yaxis, mx2.CoordinateSystem3d.Zaxis);
                    Image = xx_AcadTranslate.ImageViewCV;
                    this.Name = "ButtonCV";
                    this.ToolTipText = "Current View";
                    // A default-constructed button is a Top view, so this temporary exists only to
                    // obtain the Top matrix; changing the default constructor's view would change
                    // the current-view result.
                    var tmp1 = new xx_ViewToolStripButton();
                    // The Top matrix is composed with the inverse of the alignment to the current
                    // view frame.
                    m_viewMatrix = tmp1.ViewMatrix * mx.Inverse();
                    break;
            }
        }

        #endregion
    }
}
