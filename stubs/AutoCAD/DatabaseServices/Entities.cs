// Stand-in for AutoCAD's entities (Autodesk.AutoCAD.DatabaseServices): layer, colour, linetype,
// line weight and plain geometry only. Not the real AutoCAD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Entity : DBObject
    {
        internal string m_layer = "0";
        private int m_colorIndex = 256;
        private string m_linetype = "ByLayer";
        private LineWeight m_lineWeight = LineWeight.ByLayer;
        private bool m_visible = true;

        /// <summary>The layer must exist in the entity's database (or the working one).</summary>
        public string Layer
        {
            get { return m_layer; }
            set
            {
                Database db = Database ?? HostApplicationServices.WorkingDatabase;
                if (db != null && !db.LayerTableRecords.Any(l => string.Equals(l.Name, value, StringComparison.OrdinalIgnoreCase)))
                    throw new ArgumentException("eKeyNotFound: layer '" + value + "'");
                Modify(); m_layer = value;
            }
        }

        public ObjectId LayerId
        {
            get
            {
                Database db = Database ?? HostApplicationServices.WorkingDatabase;
                var l = db == null ? null : db.LayerTableRecords.FirstOrDefault(r => string.Equals(r.Name, m_layer, StringComparison.OrdinalIgnoreCase));
                return l == null ? ObjectId.Null : l.ObjectId;
            }
            set
            {
                var l = value.Target as LayerTableRecord;
                if (l == null) throw new ArgumentException("eNotThatKindOfClass: not a layer");
                Modify(); m_layer = l.Name;
            }
        }

        /// <summary>256 is ByLayer, 0 ByBlock, 1..255 the colour index.</summary>
        public int ColorIndex
        {
            get { return m_colorIndex; }
            set { if (value < 0 || value > 256) throw new ArgumentOutOfRangeException("value"); Modify(); m_colorIndex = value; }
        }

        public Color Color
        {
            get { return Color.FromColorIndex(ColorMethod.ByAci, (short)m_colorIndex); }
            set { ColorIndex = value.ColorIndex; }
        }

        public EntityColor EntityColor { get { return new EntityColor(ColorMethod.ByAci, (short)m_colorIndex); } }
        /// <summary>No materials in the stand-in.</summary>
        public ObjectId MaterialId { get { return ObjectId.Null; } }
        public string Linetype { get { return m_linetype; } set { Modify(); m_linetype = value; } }
        public LineWeight LineWeight { get { return m_lineWeight; } set { Modify(); m_lineWeight = value; } }

        public void SetPropertiesFrom(Entity other)
        {
            Modify();
            m_layer = other.m_layer; m_colorIndex = other.m_colorIndex; m_linetype = other.m_linetype; m_lineWeight = other.m_lineWeight;
        }

        /// <summary>Current layer (CLAYER, here "0"), ByLayer colour, linetype and weight.</summary>
        public void SetDatabaseDefaults()
        {
            Modify();
            m_layer = "0"; m_colorIndex = 256; m_linetype = "ByLayer"; m_lineWeight = LineWeight.ByLayer;
        }

        public bool Visible { get { return m_visible; } set { Modify(); m_visible = value; } }

        /// <summary>The entity is drawn highlighted; nothing is drawn here.</summary>
        public void Highlight() { }

        public void TransformBy(Matrix3d transform) { Modify(); Transform(transform); }

        /// <summary>Moves the entity's geometry; an entity without geometry stays as it is.</summary>
        internal virtual void Transform(Matrix3d m) { }

        /// <summary>A transformed copy that is in no database.</summary>
        public Entity GetTransformedCopy(Matrix3d transform)
        {
            var c = (Entity)CloneDetached();
            var r = c as BlockReference;
            if (r != null) r.m_attributes = new List<ObjectId>();
            var p3 = c as Polyline3d;
            if (p3 != null) p3.m_vertices = p3.m_vertices.Select(v => new PolylineVertex3d(v.Position)).ToList();
            c.Transform(transform);
            return c;
        }

        /// <summary>The points that bound the entity's geometry; none for an entity without geometry.</summary>
        internal virtual IEnumerable<Point3d> ExtentPoints() { return Enumerable.Empty<Point3d>(); }

        /// <summary>The geometric extents, or null for an entity without geometry.</summary>
        public Extents3d? Bounds { get { return ExtentPoints().Any() ? GeometricExtents : (Extents3d?)null; } }

        public Extents3d GeometricExtents
        {
            get
            {
                var ext = new Extents3d();
                foreach (Point3d p in ExtentPoints()) ext.AddPoint(p);
                if (ext.IsEmpty) throw new InvalidOperationException("eNullExtents");
                return ext;
            }
        }

        /// <summary>Adds the simpler entities this one is made of (not in the database); eNotApplicable where there are none.</summary>
        public void Explode(DBObjectCollection entitySet)
        {
            foreach (Entity e in ExplodeParts()) entitySet.Add(e);
        }

        internal virtual IEnumerable<Entity> ExplodeParts() { throw new InvalidOperationException("eNotApplicable"); }

        internal static double AngleAfter(double angle, Matrix3d m)
        {
            Vector3d d = new Vector3d(Math.Cos(angle), Math.Sin(angle), 0).TransformBy(m);
            return Math.Atan2(d.Y, d.X);
        }
    }

    public class Line : Curve
    {
        private Point3d m_start, m_end;
        public Line(Point3d start, Point3d end) { m_start = start; m_end = end; }
        public Point3d StartPoint { get { return m_start; } set { Modify(); m_start = value; } }
        public Point3d EndPoint { get { return m_end; } set { Modify(); m_end = value; } }
        internal override Point3d Start { get { return m_start; } }
        internal override Point3d End { get { return m_end; } }
        internal override void Transform(Matrix3d m) { m_start = m_start.TransformBy(m); m_end = m_end.TransformBy(m); }
        internal override IEnumerable<Point3d> ExtentPoints() { return new[] { m_start, m_end }; }
        public override bool WorldDraw(WorldDraw wd) { return wd.Geometry.WorldLine(m_start, m_end); }
    }

    public enum TextVerticalMode { TextTop = 3 }
    public enum TextHorizontalMode { TextCenter = 1 }

    public class DBText : Entity
    {
        private Point3d m_position;
        private string m_text = "";
        private double m_height = 2.5, m_rotation, m_widthFactor = 1.0;

        public Point3d Position { get { return m_position; } set { Modify(); m_position = value; } }
        public string TextString { get { return m_text; } set { Modify(); m_text = value ?? ""; } }
        public double Height { get { return m_height; } set { Modify(); m_height = value; } }
        public double Rotation { get { return m_rotation; } set { Modify(); m_rotation = value; } }
        public double WidthFactor { get { return m_widthFactor; } set { Modify(); m_widthFactor = value; } }
        /// <summary>The alignment is kept, not applied: the text is drawn from Position.</summary>
        public TextVerticalMode VerticalMode { get { return m_vertical; } set { Modify(); m_vertical = value; } }
        public TextHorizontalMode HorizontalMode { get { return m_horizontal; } set { Modify(); m_horizontal = value; } }
        public Point3d AlignmentPoint { get { return m_alignment; } set { Modify(); m_alignment = value; } }
        public ObjectId TextStyleId { get { return m_style; } set { Modify(); m_style = value; } }
        private TextVerticalMode m_vertical;
        private TextHorizontalMode m_horizontal;
        private Point3d m_alignment;
        private ObjectId m_style;

        internal override void Transform(Matrix3d m) { m_rotation = AngleAfter(m_rotation, m); m_position = m_position.TransformBy(m); }
        /// <summary>The insertion point only (no glyph sizes here).</summary>
        internal override IEnumerable<Point3d> ExtentPoints() { return new[] { m_position }; }

        /// <summary>Draws the text along its rotation in a style of its height and width factor.</summary>
        public override bool WorldDraw(WorldDraw wd)
        {
            using (var style = new TextStyle { TextSize = m_height, XScale = m_widthFactor })
                return wd.Geometry.Text(m_position, Vector3d.ZAxis, new Vector3d(Math.Cos(m_rotation), Math.Sin(m_rotation), 0), m_text, false, style);
        }
    }

    /// <summary>The tag and field length that attribute definitions and references share.</summary>
    public abstract class AttributeText : DBText
    {
        private string m_tag = "";
        private int m_fieldLength;
        public string Tag { get { return m_tag; } set { Modify(); m_tag = (value ?? "").ToUpperInvariant(); } }
        public int FieldLength { get { return m_fieldLength; } set { Modify(); m_fieldLength = value; } }
    }

    public class AttributeDefinition : AttributeText
    {
        private bool m_invisible;
        public bool Invisible { get { return m_invisible; } set { Modify(); m_invisible = value; } }
    }
    public class AttributeReference : AttributeText
    {

        /// <summary>Takes the definition's tag, text and text properties, placed by the block transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition definition, Matrix3d blockTransform)
        {
            Tag = definition.Tag; TextString = definition.TextString; Height = definition.Height;
            WidthFactor = definition.WidthFactor; FieldLength = definition.FieldLength;
            Position = definition.Position.TransformBy(blockTransform);
            Rotation = AngleAfter(definition.Rotation, blockTransform);
            SetPropertiesFrom(definition);
        }
    }

    /// <summary>The attribute references that a block reference owns.</summary>
    public class AttributeCollection : IEnumerable
    {
        private readonly BlockReference m_owner;
        internal AttributeCollection(BlockReference owner) { m_owner = owner; }
        public int Count { get { return m_owner.m_attributes.Count; } }
        public ObjectId this[int index] { get { return m_owner.m_attributes[index]; } }

        /// <summary>The reference must be in a database; the attribute joins it, owned by the reference.</summary>
        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            if (m_owner.Database == null) throw new InvalidOperationException("eNoDatabase");
            m_owner.UpgradeOpen();
            ObjectId id = m_owner.Database.AddObject(attribute, m_owner.ObjectId);
            m_owner.m_attributes.Add(id);
            return id;
        }

        public IEnumerator GetEnumerator() { return m_owner.m_attributes.ToList().GetEnumerator(); }
    }

    public class BlockReference : Entity
    {
        private Point3d m_position;
        private double m_rotation;
        private Scale3d m_scale = new Scale3d(1, 1, 1);
        private ObjectId m_block;
        internal List<ObjectId> m_attributes = new List<ObjectId>();
        private List<DynamicBlockReferenceProperty> m_dynamic;

        /// <summary>The dynamic properties start with the values of the block definition.</summary>
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            m_position = position;
            m_block = blockTableRecord;
            var btr = blockTableRecord.Target as BlockTableRecord;
            m_dynamic = btr == null ? new List<DynamicBlockReferenceProperty>() : btr.m_dynamic.Select(p => p.Clone(this)).ToList();
        }

        public Point3d Position { get { return m_position; } set { Modify(); m_position = value; } }
        public double Rotation { get { return m_rotation; } set { Modify(); m_rotation = value; } }
        public Scale3d ScaleFactors { get { return m_scale; } set { Modify(); m_scale = value; } }
        public ObjectId BlockTableRecord { get { return m_block; } set { Modify(); m_block = value; } }
        public string Name { get { var b = m_block.Target as BlockTableRecord; return b == null ? "" : b.Name; } }
        public AttributeCollection AttributeCollection { get { return new AttributeCollection(this); } }
        public bool IsDynamicBlock { get { return m_dynamic.Count > 0; } }
        public ObjectId DynamicBlockTableRecord { get { return m_block; } }
        internal List<DynamicBlockReferenceProperty> DynamicProperties { get { return m_dynamic; } }

        public DynamicBlockReferencePropertyCollection DynamicBlockReferencePropertyCollection
        {
            get { return new DynamicBlockReferencePropertyCollection(m_dynamic); }
        }

        /// <summary>Position, then rotation about Z, then scale.</summary>
        public Matrix3d BlockTransform
        {
            get
            {
                var s = new Matrix3d(new double[] { m_scale.X, 0, 0, 0, 0, m_scale.Y, 0, 0, 0, 0, m_scale.Z, 0, 0, 0, 0, 1 });
                return Matrix3d.Displacement(m_position.GetAsVector()) * Matrix3d.Rotation(m_rotation, Vector3d.ZAxis, Point3d.Origin) * s;
            }
            set
            {
                Modify();
                m_position = new Point3d(value[0, 3], value[1, 3], value[2, 3]);
                m_rotation = Math.Atan2(value[1, 0], value[0, 0]);
                m_scale = new Scale3d(Len(value, 0), Len(value, 1), Len(value, 2));
            }
        }

        /// <summary>The insertion point and the block's entities where the reference puts them.</summary>
        internal override IEnumerable<Point3d> ExtentPoints()
        {
            var btr = m_block.Target as BlockTableRecord;
            var parts = btr == null ? Enumerable.Empty<Point3d>() : btr.Entities.SelectMany(e => e.ExtentPoints()).Select(p => p.TransformBy(BlockTransform));
            return new[] { m_position }.Concat(parts).ToList();
        }

        /// <summary>Copies of the block's entities (attribute definitions left out), placed by the reference.</summary>
        internal override IEnumerable<Entity> ExplodeParts()
        {
            var btr = m_block.Target as BlockTableRecord;
            if (btr == null) return Enumerable.Empty<Entity>();
            return btr.Entities.Where(e => !(e is AttributeDefinition)).Select(e => e.GetTransformedCopy(BlockTransform)).ToList();
        }

        private static double Len(Matrix3d m, int c) { return Math.Sqrt(m[0, c] * m[0, c] + m[1, c] * m[1, c] + m[2, c] * m[2, c]); }

        internal override void Transform(Matrix3d m)
        {
            BlockTransform = m * BlockTransform;
            foreach (ObjectId id in m_attributes)
            {
                var a = id.Target as AttributeReference;
                if (a != null) a.TransformBy(m);
            }
        }
    }

    public struct Extents2d
    {
        public Extents2d(double minX, double minY, double maxX, double maxY) { MinPoint = new Point2d(minX, minY); MaxPoint = new Point2d(maxX, maxY); }
        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }

    /// <summary>A box from a minimum to a maximum point; empty until a point is added.</summary>
    public struct Extents3d
    {
        private bool m_set;
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        internal bool IsEmpty { get { return !m_set; } }
        public Extents3d(Point3d min, Point3d max) : this() { Set(min, max); }
        public void Set(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; m_set = true; }

        public void AddPoint(Point3d p)
        {
            if (!m_set) { Set(p, p); return; }
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }

        /// <summary>Grows the box to take in its corner moved by the vector.</summary>
        public void ExpandBy(Vector3d vector)
        {
            AddPoint(MinPoint + vector); AddPoint(MaxPoint + vector);
        }

        public void AddExtents(Extents3d other)
        {
            if (other.IsEmpty) return;
            AddPoint(other.MinPoint); AddPoint(other.MaxPoint);
        }
    }

    public struct Scale3d
    {
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>One dynamic property of a block: name, value, allowed values.</summary>
    public class DynamicBlockReferenceProperty : ICloneable
    {
        private readonly BlockReference m_owner;
        private object m_value;

        public DynamicBlockReferenceProperty(string propertyName, object value, object[] allowedValues, bool show, bool readOnly)
            : this(null, propertyName, value, allowedValues, show, readOnly) { }

        private DynamicBlockReferenceProperty(BlockReference owner, string propertyName, object value, object[] allowedValues, bool show, bool readOnly)
        {
            m_owner = owner; PropertyName = propertyName; m_value = value;
            AllowedValues = allowedValues ?? new object[0]; Show = show; ReadOnly = readOnly;
        }

        public string PropertyName { get; }
        public bool Show { get; }
        public bool ReadOnly { get; }
        private object[] AllowedValues { get; }

        /// <summary>A value must be of the property's type and, where values are listed, one of them.</summary>
        public object Value
        {
            get { return m_value; }
            set
            {
                if (ReadOnly) throw new InvalidOperationException("eNotApplicable: " + PropertyName + " is read-only");
                if (m_value != null && value != null && value.GetType() != m_value.GetType()) throw new ArgumentException("eInvalidInput: type of " + PropertyName);
                if (AllowedValues.Length > 0 && !AllowedValues.Contains(value)) throw new ArgumentException("eInvalidInput: " + value + " not allowed for " + PropertyName);
                if (m_owner != null) m_owner.UpgradeOpen();
                m_value = value;
            }
        }

        public object[] GetAllowedValues() { return (object[])AllowedValues.Clone(); }

        object ICloneable.Clone() { return Clone(m_owner); }

        internal DynamicBlockReferenceProperty Clone(BlockReference owner = null)
        {
            return new DynamicBlockReferenceProperty(owner, PropertyName, m_value, AllowedValues, Show, ReadOnly);
        }
    }

    public class DynamicBlockReferencePropertyCollection : IEnumerable, IDisposable
    {
        private readonly List<DynamicBlockReferenceProperty> m_items;
        internal DynamicBlockReferencePropertyCollection(List<DynamicBlockReferenceProperty> items)
        {
            m_items = items;
        }
        public IEnumerator GetEnumerator() { return m_items.ToList().GetEnumerator(); }
        public void Dispose() { }
    }

    internal struct PolylineVertex
    {
        internal Point2d Point; internal double Bulge, StartWidth, EndWidth;
    }

    public enum SegmentType { Line = 0, Arc = 1 }

    public class Polyline : Entity
    {
        private List<PolylineVertex> m_vertices = new List<PolylineVertex>();
        private bool m_closed;
        private double m_elevation;
        private Vector3d m_normal = Vector3d.ZAxis;

        public Polyline() { }
        public int NumberOfVertices { get { return m_vertices.Count; } }
        public bool Closed { get { return m_closed; } set { Modify(); m_closed = value; } }
        public double Elevation { get { return m_elevation; } set { Modify(); m_elevation = value; } }
        public Vector3d Normal { get { return m_normal; } set { Modify(); m_normal = value; } }

        public void AddVertexAt(int index, Point2d point, double bulge, double startWidth, double endWidth)
        {
            if (index < 0 || index > m_vertices.Count) throw new ArgumentOutOfRangeException("index");
            Modify();
            m_vertices.Insert(index, new PolylineVertex { Point = point, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }

        public Point3d StartPoint { get { return GetPoint3dAt(0); } }
        public Point3d EndPoint { get { return GetPoint3dAt(m_closed ? 0 : m_vertices.Count - 1); } }

        /// <summary>The length along straight and arc (bulged) segments, with the closing one.</summary>
        public double Length
        {
            get
            {
                double len = 0;
                int n = m_vertices.Count, segments = m_closed ? n : n - 1;
                for (int i = 0; i < segments; i++)
                {
                    double chord = m_vertices[i].Point.GetDistanceTo(m_vertices[(i + 1) % n].Point);
                    double angle = 4 * Math.Atan(Math.Abs(m_vertices[i].Bulge));
                    len += angle < 1e-12 ? chord : chord * angle / (2 * Math.Sin(angle / 2));
                }
                return len;
            }
        }

        public void SetBulgeAt(int index, double bulge)
        {
            Check(index); Modify();
            var v = m_vertices[index]; v.Bulge = bulge; m_vertices[index] = v;
        }

        public void RemoveVertexAt(int index) { Check(index); Modify(); m_vertices.RemoveAt(index); }

        public void SetPointAt(int index, Point2d point)
        {
            Check(index); Modify();
            var v = m_vertices[index]; v.Point = point; m_vertices[index] = v;
        }

        public Point2d GetPoint2dAt(int index) { Check(index); return m_vertices[index].Point; }
        public Point3d GetPoint3dAt(int index) { Check(index); var p = m_vertices[index].Point; return new Point3d(p.X, p.Y, m_elevation); }
        public double GetBulgeAt(int index) { Check(index); return m_vertices[index].Bulge; }
        public double GetStartWidthAt(int index) { Check(index); return m_vertices[index].StartWidth; }
        public double GetEndWidthAt(int index) { Check(index); return m_vertices[index].EndWidth; }

        private void Check(int index) { if (index < 0 || index >= m_vertices.Count) throw new ArgumentOutOfRangeException("index"); }

        private int Next(int index) { return m_closed || index < m_vertices.Count - 1 ? (index + 1) % m_vertices.Count : -1; }

        /// <summary>Arc where the vertex has a bulge and a segment follows it, else Line.</summary>
        public SegmentType GetSegmentType(int index) { Check(index); return m_vertices[index].Bulge != 0 && Next(index) >= 0 ? SegmentType.Arc : SegmentType.Line; }

        /// <summary>The arc from the vertex to the next, through the point the bulge puts at the middle.</summary>
        public CircularArc3d GetArcSegmentAt(int index)
        {
            if (GetSegmentType(index) != SegmentType.Arc) throw new InvalidOperationException("eNotApplicable: no arc segment at " + index);
            Point3d p = GetPoint3dAt(index), q = GetPoint3dAt(Next(index));
            double b = m_vertices[index].Bulge;
            Point3d mid = new Point3d((p.X + q.X + b * (q.Y - p.Y)) / 2, (p.Y + q.Y - b * (q.X - p.X)) / 2, m_elevation);
            return new CircularArc3d(p, mid, q);
        }

        public override bool WorldDraw(WorldDraw wd) { return wd.Geometry.Polyline(this, 0, m_vertices.Count); }

        /// <summary>Takes the vertices of a Polyline2d (its Z becomes the elevation).</summary>
        public void ConvertFrom(Entity entity, bool transferId)
        {
            var p2 = entity as Polyline2d;
            if (p2 == null) throw new ArgumentException("eNotThatKindOfClass");
            Modify();
            m_vertices = p2.Points.Select(p => new PolylineVertex { Point = new Point2d(p.X, p.Y) }).ToList();
            m_elevation = p2.Points.Count > 0 ? p2.Points[0].Z : 0;
            m_closed = p2.Closed;
            SetPropertiesFrom(p2);
        }

        /// <summary>The vertices (arcs are not bulged out here).</summary>
        internal override IEnumerable<Point3d> ExtentPoints() { return Enumerable.Range(0, m_vertices.Count).Select(GetPoint3dAt).ToList(); }

        /// <summary>One line per straight segment; the stand-in has no arcs, so a bulged segment cannot be exploded.</summary>
        internal override IEnumerable<Entity> ExplodeParts()
        {
            var lines = new List<Entity>();
            int n = m_vertices.Count, segments = m_closed ? n : n - 1;
            for (int i = 0; i < segments; i++)
            {
                if (m_vertices[i].Bulge != 0) throw new NotSupportedException("Arc segments are not exploded in this stand-in");
                var line = new Line(GetPoint3dAt(i), GetPoint3dAt((i + 1) % n));
                line.SetPropertiesFrom(this);
                lines.Add(line);
            }
            return lines;
        }

        internal override void Transform(Matrix3d m)
        {
            for (int i = 0; i < m_vertices.Count; i++)
            {
                var v = m_vertices[i];
                Point3d p = new Point3d(v.Point.X, v.Point.Y, m_elevation).TransformBy(m);
                v.Point = new Point2d(p.X, p.Y);
                m_vertices[i] = v;
            }
        }
    }

    /// <summary>The older 2D polyline: its vertices as points.</summary>
    public class Polyline2d : Entity
    {
        private List<Point3d> m_points = new List<Point3d>();
        private bool m_closed;
        public Polyline2d() { }
        internal List<Point3d> Points { get { return m_points; } }
        public bool Closed { get { return m_closed; } set { Modify(); m_closed = value; } }
        internal override void Transform(Matrix3d m) { m_points = m_points.Select(p => p.TransformBy(m)).ToList(); }
        internal override IEnumerable<Point3d> ExtentPoints() { return m_points.ToList(); }
    }

    public enum HatchPatternType { PreDefined = 1 }

    /// <summary>A hatch: its pattern, scale, angle and colours (no boundary geometry here).</summary>
    public class Hatch : Entity
    {
        private string m_patternName = "SOLID";
        private double m_scale = 1.0, m_angle;
        private Color m_background = Color.FromColorIndex(ColorMethod.ByAci, 257);

        public Hatch() { }
        public string PatternName { get { return m_patternName; } }
        public double PatternScale { get { return m_scale; } set { if (value <= 0) throw new ArgumentOutOfRangeException("value"); Modify(); m_scale = value; } }
        public double PatternAngle { get { return m_angle; } set { Modify(); m_angle = value; } }
        public Color BackgroundColor { get { return m_background; } set { Modify(); m_background = value; } }

        public void SetHatchPattern(HatchPatternType type, string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("eInvalidInput: pattern name");
            Modify(); m_patternName = name.ToUpperInvariant();
        }
    }
}
