using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace melrorio.Acad
{
    /// <summary>
    /// The control that hosts the drawing preview. Each entity of the database's model space draws
    /// itself into the Custom* geometry and traits, which hand the pieces to AddNewElement; the
    /// control keeps them in world coordinates and paints them with GDI+ through
    /// WorldToEyeTransform, fitted to the control, then calls PostPaint. The view toolbar turns the
    /// preview to a view by its matrix.
    /// </summary>
    public class PreviewControl : UserControl
    {
        private class Element
        {
            public Point3d[] Points;
            public DrawTextInfo Text;
            public bool Fill;
            public short ColorIndex;
        }

        private static readonly Color[] s_colors = { Color.Red, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue, Color.Magenta };

        private readonly List<Element> m_elements = new List<Element>();
        private readonly CustomContext m_context;
        private Database m_database;
        // World to view axes (eye X right, Y down, Z away from the viewer); the top view at first.
        private Matrix3d m_view = new Matrix3d(new double[] { 1, 0, 0, 0, 0, -1, 0, 0, 0, 0, -1, 0, 0, 0, 0, 1 });
        // Pixels per drawing unit, and the point of the view axes shown in the middle of the control.
        private double m_scale = 1, m_centerX, m_centerY;

        public PreviewControl()
        {
            Geometry = new CustomGeometry(this);
            Traits = new CustomTraits();
            Draw = new DrawSettings(this);
            m_context = new CustomContext(this);
            WorldDraw = new PreviewWorldDraw(this);
            ViewportDraw = new PreviewViewportDraw(this);
            RegenType = RegenType.StandardDisplay;
            DoubleBuffered = true;
        }

        /// <summary>The drawing shown; setting it draws its model space fitted to the control.</summary>
        public Database Database
        {
            get { return m_database; }
            set { m_database = value; Regenerate(true); }
        }

        /// <summary>Whether disposing the control disposes the database too.</summary>
        public bool DisposeDatabase { get; set; } = true;

        public CustomGeometry Geometry { get; }
        public CustomTraits Traits { get; }
        public DrawSettings Draw { get; }
        public WorldDraw WorldDraw { get; }
        public ViewportDraw ViewportDraw { get; }
        public RegenType RegenType { get; set; }

        /// <summary>From world coordinates to the control's pixels (Y down) in the current view.</summary>
        public Matrix3d WorldToEyeTransform
        {
            get
            {
                double s = m_scale;
                return new Matrix3d(new double[] { s, 0, 0, ClientSize.Width / 2.0 - s * m_centerX, 0, s, 0, ClientSize.Height / 2.0 - s * m_centerY, 0, 0, s, 0, 0, 0, 0, 1 }) * m_view;
            }
        }

        /// <summary>
        /// Shows the preview in the view given by its matrix (from world to the view's axes),
        /// fitted to the control, and repaints it.
        /// </summary>
        public void ChangeView(Matrix3d viewMatrix)
        {
            m_view = viewMatrix;
            Fit();
            Invalidate();
        }

        /// <summary>Draws the model space again; fit also fits the drawing to the control.</summary>
        public void Regenerate(bool fit)
        {
            m_elements.Clear();
            if (m_database != null && !m_database.BlockTableId.IsNull)
            {
                using (Transaction tr = m_database.TransactionManager.StartTransaction())
                {
                    var blocks = (BlockTable)tr.GetObject(m_database.BlockTableId, OpenMode.ForRead);
                    var modelSpace = (BlockTableRecord)tr.GetObject(blocks[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                    foreach (ObjectId id in modelSpace)
                    {
                        var entity = tr.GetObject(id, OpenMode.ForRead) as Entity;
                        if (entity != null && !CustomDrawEntity(entity, WorldDraw, ViewportDraw))
                            Geometry.Draw(entity);
                    }
                    tr.Commit();
                }
            }
            if (fit)
                Fit();
            Invalidate();
        }

        /// <summary>Lets a derived control draw an entity itself; false draws it as usual.</summary>
        public virtual bool CustomDrawEntity(Entity entity, WorldDraw worldDraw, ViewportDraw viewportDraw)
        {
            return false;
        }

        /// <summary>Paints over the drawn preview.</summary>
        protected virtual void PostPaint(PaintEventArgs e)
        {
        }

        /// <summary>A polyline, or a polygon when filled, in model coordinates.</summary>
        public void AddNewElement(Point3dCollection points, bool fill)
        {
            Add(points.Cast<Point3d>(), null, fill);
        }

        public void AddNewElement(CircularArc3d circle, bool fill)
        {
            Add(circle.GetSamplePoints(65).Select(p => p.Point), null, fill);
        }

        /// <summary>A text; its contour, or else its left edge, counts for fitting the view.</summary>
        public void AddNewElement(DrawTextInfo text, bool fill)
        {
            Add(text.ContourPoints ?? new[] { Point3d.Origin, new Point3d(0, text.Height, 0) }.Select(p => p.TransformBy(text.Position)).ToArray(), text, fill);
        }

        private void Add(IEnumerable<Point3d> points, DrawTextInfo text, bool fill)
        {
            Matrix3d toWorld = Geometry.ModelToWorldTransform;
            if (text != null)
                text.Position = toWorld * text.Position;
            short color = Traits.TrueColor.ColorIndex;
            if (color == 256 && Traits.Layer.IsValid)
                using (Transaction tr = Traits.Layer.Database.TransactionManager.StartTransaction())
                    color = ((LayerTableRecord)tr.GetObject(Traits.Layer, OpenMode.ForRead)).ColorIndex;
            m_elements.Add(new Element { Points = points.Select(p => p.TransformBy(toWorld)).ToArray(), Text = text, Fill = fill, ColorIndex = color });
        }

        /// <summary>Scales and centres the view so that all that is drawn fills nine tenths of the control.</summary>
        private void Fit()
        {
            List<Point3d> points = m_elements.SelectMany(e => e.Points).Select(p => p.TransformBy(m_view)).ToList();
            if (points.Count == 0 || ClientSize.Width <= 0 || ClientSize.Height <= 0)
                return;
            double x0 = points.Min(p => p.X), x1 = points.Max(p => p.X), y0 = points.Min(p => p.Y), y1 = points.Max(p => p.Y);
            m_centerX = (x0 + x1) / 2;
            m_centerY = (y0 + y1) / 2;
            if (x1 > x0 || y1 > y0)
                m_scale = 0.9 * Math.Min(x1 > x0 ? ClientSize.Width / (x1 - x0) : double.MaxValue, y1 > y0 ? ClientSize.Height / (y1 - y0) : double.MaxValue);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Fit();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Matrix3d toEye = WorldToEyeTransform;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Element element in m_elements)
            {
                Color color = element.ColorIndex >= 1 && element.ColorIndex <= s_colors.Length ? s_colors[element.ColorIndex - 1] : ForeColor;
                using (var brush = new SolidBrush(color))
                using (var pen = new Pen(color))
                {
                    if (element.Text != null)
                    {
                        PaintText(e.Graphics, brush, element.Text, toEye);
                        continue;
                    }
                    PointF[] points = element.Points.Select(p => p.TransformBy(toEye)).Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();
                    if (element.Fill && points.Length > 2)
                        e.Graphics.FillPolygon(brush, points);
                    else if (points.Length > 1)
                        e.Graphics.DrawLines(pen, points);
                }
            }
            PostPaint(e);
        }

        /// <summary>The text's outline, placed by its position matrix (Y down, one height above the baseline) into the view.</summary>
        private static void PaintText(Graphics g, Brush brush, DrawTextInfo text, Matrix3d toEye)
        {
            Matrix3d m = toEye * text.Position;
            FontStyle style = (text.Bold ? FontStyle.Bold : FontStyle.Regular) | (text.Italic ? FontStyle.Italic : FontStyle.Regular);
            using (var font = new Font(string.IsNullOrEmpty(text.Font) ? FontFamily.GenericSansSerif.Name : text.Font, 1f))
            using (var path = new GraphicsPath())
            {
                path.AddString(text.TextString, font.FontFamily, (int)style, (float)text.Height, PointF.Empty, StringFormat.GenericTypographic);
                path.Transform(new System.Drawing.Drawing2D.Matrix((float)(m[0, 0] * text.WidthFactor), (float)(m[1, 0] * text.WidthFactor),
                    (float)m[0, 1], (float)m[1, 1], (float)m[0, 3], (float)m[1, 3]));
                g.FillPath(brush, path);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (DisposeDatabase && m_database != null)
                    m_database.Dispose();
                m_context.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>What world and viewport drawing share: the kind of regeneration and how closely curves are followed.</summary>
        public class DrawSettings
        {
            private readonly PreviewControl m_owner;

            internal DrawSettings(PreviewControl owner)
            {
                m_owner = owner;
            }

            public RegenType RegenType { get; set; }

            /// <summary>Half a pixel at the current scale, in drawing units.</summary>
            public double Deviation(DeviationType deviationType, Point3d pointOnCurve)
            {
                return 0.5 / m_owner.m_scale;
            }
        }

        private class PreviewWorldDraw : WorldDraw
        {
            private readonly PreviewControl m_owner;
            private readonly WorldGeometry m_geometry;

            internal PreviewWorldDraw(PreviewControl owner)
            {
                m_owner = owner;
                m_geometry = new CustomWorldGeometry(owner);
            }

            public override WorldGeometry Geometry { get { return m_geometry; } }
            public override Context Context { get { return m_owner.m_context; } }
        }

        private class PreviewViewportDraw : ViewportDraw
        {
            private readonly PreviewControl m_owner;
            private readonly ViewportGeometry m_geometry;
            private readonly Viewport m_viewport;

            internal PreviewViewportDraw(PreviewControl owner)
            {
                m_owner = owner;
                m_geometry = new CustomViewportGeometry(owner);
                m_viewport = new CustomViewport(owner);
            }

            public override ViewportGeometry Geometry { get { return m_geometry; } }
            public override Viewport Viewport { get { return m_viewport; } }
            public override Context Context { get { return m_owner.m_context; } }
        }
    }

    /// <summary>
    /// A text the preview paints: Position maps the text's own frame (X along the text, Y down,
    /// origin one height above the baseline) to model coordinates.
    /// </summary>
    public class DrawTextInfo
    {
        public Matrix3d Position { get; set; }
        public double Height { get; set; }
        public string TextString { get; set; }
        public double WidthFactor { get; set; }
        public Point3d[] ContourPoints { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public string Font { get; set; }
    }
}
