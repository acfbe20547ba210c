/*
 * Keeps one section or view marker in an AutoCAD drawing: a closed 3D polyline rectangle, four
 * corner arrow block references and, for sections, four view-depth block references, and exposes
 * its settings to a property grid. The extents of the modelled entities are rotated so the viewing
 * direction becomes the Y axis. The rectangle is built in that frame, at a percentage depth for
 * sections or on the low-Y face for views, and then transformed back to world coordinates.
 * RecalculatePoints writes the corners into the polyline and places the blocks, while SetSelected,
 * SetVisible and Dispose each open their own transaction on the same stored object ids. The
 * ICustomTypeDescriptor part hides the offset properties for views and shows only the Type and
 * Flipped variant that matches the language code read from the ini file.
 */
using System;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using melrorio.Acad;
using melrorio.Settings.Legacy;

namespace NordeRo.Acad
{
    using Resource = NordeRo.Resource.Translate;

    /// <summary>
    /// ICustomTypeDescriptor is implemented so a property grid asks GetProperties for a filtered
    /// list; every other descriptor member returns null or an empty collection.
    /// </summary>
    public class SectionView : ICustomTypeDescriptor
    {
        private bool m_checked = true;

        #region Public properties

        [Browsable(false)]
        public bool Checked
        {
            get { return m_checked; }
            set { m_checked = value; }
        }
        #endregion

        /// <summary>
        /// A new instance starts as a section (m_isView false) with direction along world X, zero
        /// depth and zero margin. If the ini file does not open, the block names stay empty and the
        /// language stays "E". CreatePolyline has to run after the ini read because it uses
        /// m_arrowBlock and m_viewDepthBlock to find the block files.
        /// </summary>
        public SectionView(Database db)
        {
            m_checked = true;
            m_margin = 0;
            m_direction = Vector3d.XAxis;
            m_isView = false;
            m_depth = 0;
            m_arrowBlockRefIds = new List<ObjectId>();
            m_viewDepthBlockRefIds = new List<ObjectId>();

            // Only the ArrowBlock, ViewDepthBlock and Language entries are read from NordeRo.ini.
            xx_IniEdit ini = new xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
            if (ini.Open())
            {
                m_arrowBlock = ini.GetString("ArrowBlock", true);
                m_viewDepthBlock = ini.GetString("ViewDepthBlock", true);
                m_language = ini.GetString("Language", false);
                ini.Close();
            }

            CreatePolyline(db);
        }

        /// <summary>
        /// Adds a closed placeholder polyline with five vertices, all at the origin, to model
        /// space; RecalculatePoints later moves them to p0, p1, p2, p3 and p0 again. PolylineId is
        /// stored before the try block, so the polyline stays tracked even when loading a block
        /// file throws and the error is only written to the editor.
        /// </summary>
        private void CreatePolyline(Database db)
        {
            Polyline3d poly = new Polyline3d(Poly3dType.SimplePoly, new Point3dCollection(new Point3d[] { Point3d.Origin, Point3d.Origin, Point3d.Origin, Point3d.Origin, Point3d.Origin }), true);
            ObjectId polyId = xx_Database.AddEntityToModelSpace(db, poly);
            PolylineId = polyId;
            try
            {
                // Block files are looked up in a Blocks folder inside the directory of the
                // executing assembly.
                string dllFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string blockFolder = Path.Combine(dllFile, "Blocks");

                // place template arrows
                ObjectId btrId = xx_Database.GetBlockRecordId(db, Path.Combine(blockFolder, m_arrowBlock));
                // When the block record cannot be obtained, no arrow references are created and
                // every later loop over m_arrowBlockRefIds does nothing.
                if (btrId != ObjectId.Null)
                {
                    // One reference per rectangle corner; RecalculatePoints assigns them to
                    // pt0..pt3 by list position, so the order of this list matters.
                    m_arrowBlockRefIds.Add(xx_Database.CreateBlockReference(btrId, Point3d.Origin));
                    m_arrowBlockRefIds.Add(xx_Database.CreateBlockReference(btrId, Point3d.Origin));
                    m_arrowBlockRefIds.Add(xx_Database.CreateBlockReference(btrId, Point3d.Origin));
                    m_arrowBlockRefIds.Add(xx_Database.CreateBlockReference(btrId, Point3d.Origin));
                }

                // During construction m_isView has just been set to false, so this branch runs
                // here and the view-depth blocks are created up front.
                if (IsSection)
                {
                    CreateViewDepthBlocks(db);
                }
            }
            catch (Exception e)
            {
                xx_Editor.WriteMessage(e.Message);
            }
        }

        /// <summary>
        /// Creates four view-depth references at the origin, one per corner in the same order as
        /// the arrows, then hides them. They become visible only through SetSelected(true) on a
        /// section. RecalculatePoints calls this again when the list is still empty at the time a
        /// section is recalculated.
        /// </summary>
        private void CreateViewDepthBlocks(Database db)
        {
            string dllFile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string blockFolder = Path.Combine(dllFile, "Blocks");

            // place template view depth block
            ObjectId btrId = xx_Database.GetBlockRecordId(db, Path.Combine(blockFolder, m_viewDepthBlock));
            if (btrId != ObjectId.Null)
            {
                m_viewDepthBlockRefIds.Add(xx_Database.CreateBlockReference(btrId, Point3d.Origin));
                m_viewDepthBlockRefIds.Add(xx_Database.CreateBlockReference(btrId, Point3d.Origin));
                m_viewDepthBlockRefIds.Add(xx_Database.CreateBlockReference(btrId, Point3d.Origin));
                m_viewDepthBlockRefIds.Add(xx_Database.CreateBlockReference(btrId, Point3d.Origin));

                // Hiding uses its own transaction. If it throws, the transaction is disposed
                // without commit, so the new references keep their default visibility and the
                // message goes to the editor.
                Transaction tr = db.TransactionManager.StartTransaction();
                try
                {
                    foreach (var vdId in m_viewDepthBlockRefIds)
                    {
                        BlockReference br = tr.GetObject(vdId, OpenMode.ForWrite) as BlockReference;
                        if (br != null)
                        {
                            br.Visible = false;
                        }
                    }
                    tr.Commit();
                }
                catch (Exception e)
                {
                    xx_Editor.WriteMessage(e.Message);
                }
                finally
                {
                    tr.Dispose();
                }
            }
        }

        /// <summary>
        /// Highlights the marker. When selected, the polyline and arrows get a 0.30 mm line weight,
        /// and 0.00 mm otherwise. For sections, the view-depth blocks are shown only while
        /// selected. The guard skips all work when the polyline has been erased or its id has no
        /// database.
        /// </summary>
        public void SetSelected(bool selected)
        {
            ObjectId polyId = PolylineId;
            if (!polyId.IsErased && polyId.Database != null)
            {
                Transaction tr = polyId.Database.TransactionManager.StartTransaction();
                try
                {
                    Polyline3d poly = tr.GetObject(polyId, OpenMode.ForWrite) as Polyline3d;
                    if (poly != null)
                    {
                        poly.LineWeight = selected ? LineWeight.LineWeight030 : LineWeight.LineWeight000;
                    }

                    if (m_arrowBlockRefIds.Count > 0)
                    {
                        foreach (var arrowId in m_arrowBlockRefIds)
                        {
                            BlockReference br = tr.GetObject(arrowId, OpenMode.ForWrite) as BlockReference;
                            if (br != null)
                            {
                                br.LineWeight = selected ? LineWeight.LineWeight030 : LineWeight.LineWeight000;
                            }
                        }
                    }

                    // Views never toggle these blocks here; RecalculatePoints keeps them hidden
                    // for views.
                    if (IsSection && m_viewDepthBlockRefIds.Count > 0)
                    {
                        foreach (var arrowId in m_viewDepthBlockRefIds)
                        {
                            BlockReference br = tr.GetObject(arrowId, OpenMode.ForWrite) as BlockReference;
                            if (br != null)
                            {
                                br.Visible = selected;
                            }
                        }
                    }

                    // One commit covers the polyline and every block change, so an exception from
                    // any GetObject rolls back the whole highlight; it is only reported to the
                    // editor.
                    tr.Commit();
                }
                catch (Exception e)
                {
                    xx_Editor.WriteMessage(e.Message);
                }
                finally
                {
                    tr.Dispose();
                }
            }
        }

        /// <summary>
        /// Shows or hides the polyline and arrows together. View-depth blocks are only ever hidden
        /// here, so making the marker visible leaves them hidden until SetSelected(true) shows them
        /// for a section. PolylineId must belong to a database, because its Database starts the
        /// transaction.
        /// </summary>
        public void SetVisible(bool visible)
        {
            ObjectId polyId = PolylineId;
            Transaction tr = polyId.Database.TransactionManager.StartTransaction();
            try
            {
                Polyline3d poly = tr.GetObject(polyId, OpenMode.ForWrite) as Polyline3d;
                if (poly != null)
                {
                    poly.Visible = visible;
                }

                if (m_arrowBlockRefIds.Count > 0)
                {
                    foreach (var arrowId in m_arrowBlockRefIds)
                    {
                        BlockReference br = tr.GetObject(arrowId, OpenMode.ForWrite) as BlockReference;
                        if (br != null)
                        {
                            br.Visible = visible;
                        }
                    }
                }

                if (!visible && IsSection && m_viewDepthBlockRefIds.Count > 0)
                {
                    foreach (var arrowId in m_viewDepthBlockRefIds)
                    {
                        BlockReference br = tr.GetObject(arrowId, OpenMode.ForWrite) as BlockReference;
                        if (br != null)
                        {
                            br.Visible = false;
                        }
                    }
                }

                tr.Commit();
            }
            catch (Exception e)
            {
                xx_Editor.WriteMessage(e.Message);
            }
            finally
            {
                tr.Dispose();
            }
        }

        #region Dispose

        /// <summary>
        /// Erases the arrows, the view-depth blocks and the polyline in one transaction, empties
        /// both id lists and sets PolylineId to ObjectId.Null. With no catch, an exception leaves
        /// the transaction uncommitted, so the finally block disposes it, none of the erasures take
        /// effect in the drawing, and the exception reaches the caller.
        /// </summary>
        public void Dispose()
        {
            ObjectId polyId = PolylineId;
            Transaction tr = polyId.Database.TransactionManager.StartTransaction();
            try
            {
                foreach (var arrowId in m_arrowBlockRefIds)
                {
                    BlockReference br = tr.GetObject(arrowId, OpenMode.ForWrite) as BlockReference;
                    if (br != null)
                    {
                        br.Erase();
                    }
                }
                m_arrowBlockRefIds.Clear();

                foreach (var viewDepthId in m_viewDepthBlockRefIds)
                {
                    BlockReference br = tr.GetObject(viewDepthId, OpenMode.ForWrite) as BlockReference;
                    if (br != null)
                    {
                        br.Erase();
                    }
                }
                m_viewDepthBlockRefIds.Clear();

                Polyline3d poly = tr.GetObject(polyId, OpenMode.ForWrite) as Polyline3d;
                if (poly != null)
                {
                    poly.Erase();
                }
                PolylineId = ObjectId.Null;

                tr.Commit();
            }
            finally
            {
                tr.Dispose();
            }
        }

        #endregion

        #region Custom properties

        /// <summary>
        /// World-space box of the modelled entities; null means none is known. In that case
        /// DirectionToYaxisExtends is null, AbsoluteOffset reads 0 and GetCalculatedPoints returns
        /// no points.
        /// </summary>
        [Browsable(false)]
        public Extents3d? Extents
        {
            get { return m_extents; }
            set { m_extents = value; }
        }

        /// <summary>
        /// Shown under localized category, name and description resources; also the first field of
        /// ViewString.
        /// </summary>
        [xx_Category(nameof(Resource.Misc), typeof(Resource))]
        [xx_DisplayName(nameof(Resource.Name), typeof(Resource))]
        [xx_Description(nameof(Resource.DescName), typeof(Resource))]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [Browsable(false)]
        public bool IsView
        {
            get { return m_isView; }
            set { m_isView = value; }
        }

        /// <summary>
        /// Always the opposite of IsView, since both read and write m_isView; there is no third
        /// state.
        /// </summary>
        [Browsable(false)]
        public bool IsSection
        {
            get { return !m_isView; }
            set { IsView = !value; }
        }

        /// <summary>
        /// English enum face of m_isView; GetProperties shows it only when the language code is
        /// "E".
        /// </summary>
        [xx_Category(nameof(Resource.Misc), typeof(Resource))]
        [xx_Description(nameof(Resource.DescType), typeof(Resource))]
        public SectionViewType Type
        {
            get { return IsView ? SectionViewType.View : SectionViewType.Section; }
            set { IsView = (value == SectionViewType.View); }
        }

        /// <summary>
        /// The setter casts to SectionViewType by underlying integer value, so Zicht and Snede must
        /// carry the same numbers as View and Section. DisplayName("Type") gives all three variants
        /// the same caption; this one shows only for language "N".
        /// </summary>
        [DisplayName("Type")]
        [xx_Category(nameof(Resource.Misc), typeof(Resource))]
        [xx_Description(nameof(Resource.DescType), typeof(Resource))]
        public SectionViewTypeNL TypeNL
        {
            get { return IsView ? SectionViewTypeNL.Zicht : SectionViewTypeNL.Snede; }
            set { Type = (SectionViewType)value; }
        }

        /// <summary>
        /// Same cast rule, with Vue and Section matching SectionViewType by number; shown only for
        /// language "F".
        /// </summary>
        [DisplayName("Type")]
        [xx_Category(nameof(Resource.Misc), typeof(Resource))]
        [xx_Description(nameof(Resource.DescType), typeof(Resource))]
        public SectionViewTypeFR TypeFR
        {
            get { return IsView ? SectionViewTypeFR.Vue : SectionViewTypeFR.Section; }
            set { Type = (SectionViewType)value; }
        }

        /// <summary>
        /// The flip is applied on both read and write, so m_direction always holds the unflipped
        /// vector. With Flipped true, setting (1,0,0) stores (-1,0,0) and reading returns (1,0,0)
        /// again. Toggling Flipped alone reverses the returned direction.
        /// </summary>
        [Browsable(false)]
        public Vector3d Direction
        {
            get { return m_flipped ? -m_direction : m_direction; }
            set { m_direction = m_flipped ? -value : value; }
        }

        /// <summary>
        /// Percentage along the viewing direction, mirrored around 50 when flipped. With m_depth 30
        /// and Flipped true, Depth reads 70, and setting 70 while flipped stores 30. Because
        /// flipping also reverses Direction, the low-Y end of the rotated box swaps sides, and 70%
        /// from the new end lands on the same plane as 30% from the old one.
        /// </summary>
        [Browsable(false)]
        public double Depth
        {
            get { return m_flipped ? 100.0 - m_depth : m_depth; }
            set { m_depth = m_flipped ? 100.0 - value : value; }
        }

        /// <summary>
        /// Read-only text of Depth rounded to two decimals with a percent sign, for example 33.3333
        /// shows as 33.33%. The number is formatted with the current culture.
        /// </summary>
        [xx_Category(nameof(Resource.Offset), typeof(Resource))]
        [xx_DisplayName(nameof(Resource.RelativeOffset), typeof(Resource))]
        [xx_Description(nameof(Resource.DescRelativeOffset), typeof(Resource))]
        [ReadOnly(true)]
        public string RoundedRelativeOffset => Math.Round(Depth, 2) + "%";

        private string RelativeOffset => Depth.ToString() + "%";

        /// <summary>
        /// Grid face of AbsoluteOffset in display units. Reading multiplies the drawing distance by
        /// UnitConversion and rounds to two decimals; writing divides back. With a factor of 10, an
        /// offset of 12.345 drawing units shows as 123.45, and typing 200 sets AbsoluteOffset to
        /// 20.
        /// </summary>
        [xx_Category(nameof(Resource.Offset), typeof(Resource))]
        [xx_DisplayName(nameof(Resource.AbsoluteOffset), typeof(Resource))]
        [xx_Description(nameof(Resource.DescAbsoluteOffset), typeof(Resource))]
        public double RoundedAbsoluteOffset
        {
            get { return Math.Round(AbsoluteOffset * m_unitConversion, 2); }
            set { AbsoluteOffset = value / m_unitConversion; }
        }

        /// <summary>
        /// Converts between the Depth percentage and a distance along the viewing direction, using
        /// the length of the rotated extents along Y. With Depth 25 and a length of 400 the getter
        /// returns 100, and setting 100 gives Depth = 100*100/400 = 25. Without extents the getter
        /// returns 0. The setter ignores the value when there are no extents or their length is 0,
        /// which avoids dividing by zero.
        /// </summary>
        private double AbsoluteOffset
        {
            get
            {
                double result = 0.0;
                Extents3d? yAxisExtends = DirectionToYaxisExtends;
                if (yAxisExtends != null)
                {
                    double distance = Math.Abs(yAxisExtends.Value.MinPoint.Y - yAxisExtends.Value.MaxPoint.Y);
                    result = Depth * (1.0 / 100.0) * distance;
                }
                return result;
            }
            set
            {
                Extents3d? yAxisExtends = DirectionToYaxisExtends;
                if (yAxisExtends != null)
                {
                    double distance = Math.Abs(yAxisExtends.Value.MinPoint.Y - yAxisExtends.Value.MaxPoint.Y);
                    if (distance > 0.0)
                    {
                        Depth = (value * 100.0) / distance;
                    }
                }
            }
        }

        /// <summary>
        /// Distance in drawing units by which RecalculatePoints moves each view-depth block against
        /// zVec from its corner. It defaults to 1000 and is written into ViewString for sections.
        /// </summary>
        [Browsable(false)]
        public double AbsoluteViewDepth
        {
            get { return m_viewDepth; }
            set { m_viewDepth = value; }
        }

        /// <summary>
        /// Same display conversion as RoundedAbsoluteOffset, applied to AbsoluteViewDepth.
        /// </summary>
        [xx_Category(nameof(Resource.SectionViewDepth), typeof(Resource))]
        [xx_Description(nameof(Resource.SectionViewDepth), typeof(Resource))]
        [xx_DisplayName(nameof(Resource.ViewDepth), typeof(Resource))]
        public double RoundedAbsoluteViewDepth
        {
            get { return Math.Round(AbsoluteViewDepth * m_unitConversion, 2); }
            set { AbsoluteViewDepth = value / m_unitConversion; }
        }

        /// <summary>
        /// Distance added on both sides of the rotated extents before the rectangle is built.
        /// GetCalculatedPoints adds it along Y only for views.
        /// </summary>
        [Browsable(false)]
        public double Margin
        {
            get { return m_margin; }
            set { m_margin = value; }
        }

        /// <summary>
        /// Model-space polyline id. SetVisible, Dispose and RecalculatePoints take the database
        /// from it.
        /// </summary>
        [Browsable(false)]
        public ObjectId PolylineId
        {
            get { return m_polyline3dId; }
            set { m_polyline3dId = value; }
        }

        /// <summary>
        /// Toggling this alone changes what Direction and Depth return, while their stored values
        /// stay as they are.
        /// </summary>
        [xx_Category(nameof(Resource.Misc), typeof(Resource))]
        [xx_Description(nameof(Resource.DescFlipped), typeof(Resource))]
        [xx_DisplayName(nameof(Resource.Flipped), typeof(Resource))]
        public bool Flipped
        {
            get { return m_flipped; }
            set { m_flipped = value; }
        }

        /// <summary>
        /// French yes/no face of m_flipped. Flipped, FlippedFR and FlippedNL are shown only for
        /// language codes E, F and N respectively.
        /// </summary>
        [xx_Category(nameof(Resource.Misc), typeof(Resource))]
        [xx_Description(nameof(Resource.DescFlipped), typeof(Resource))]
        [xx_DisplayName(nameof(Resource.Flipped), typeof(Resource))]
        public NonOui FlippedFR
        {
            get { return m_flipped ? NonOui.Oui : NonOui.Non; }
            set { m_flipped = (value == NonOui.Oui); }
        }

        /// <summary>
        /// Dutch yes/no face of m_flipped, shown only for language code "N".
        /// </summary>
        [xx_Category(nameof(Resource.Misc), typeof(Resource))]
        [xx_Description(nameof(Resource.DescFlipped), typeof(Resource))]
        [xx_DisplayName(nameof(Resource.Flipped), typeof(Resource))]
        public NeeJa FlippedNL
        {
            get { return m_flipped ? NeeJa.Ja : NeeJa.Nee; }
            set { m_flipped = (value == NeeJa.Ja); }
        }
        /// <summary>
        /// Factor from drawing units to the units shown in the grid. The rounded offset and
        /// view-depth properties multiply by it when reading and divide by it when writing.
        /// </summary>
        [Browsable(false)]
        public double UnitConversion
        {
            get { return m_unitConversion; }
            set { m_unitConversion = value; }
        }

        /// <summary>
        /// Get extends corresponding to Y-axis of coordinate system
        /// after transformation that is present in DirectionToYaxisMatrix
        /// </summary>
        private Extents3d? DirectionToYaxisExtends
        {
            // Rotating only the min and max corners would not bound a rotated box, so all eight
            // corners of m_extents are transformed and a new box is grown around them. In the
            // result, Y runs along the viewing direction and X and Z span the section plane.
            // Returns null when no extents are set.
            get
            {
                Extents3d? result = null;
                if (m_extents != null)
                {
                    Matrix3d rotationMatrix = DirectionToYaxisMatrix;
                    Extents3d transformedExtends = new Extents3d();
                    Point3d min = m_extents.Value.MinPoint;
                    Point3d max = m_extents.Value.MaxPoint;
                    transformedExtends.AddPoint(min.TransformBy(rotationMatrix));
                    transformedExtends.AddPoint(max.TransformBy(rotationMatrix));
                    transformedExtends.AddPoint(new Point3d(min.X, max.Y, min.Z).TransformBy(rotationMatrix));
                    transformedExtends.AddPoint(new Point3d(min.X, max.Y, max.Z).TransformBy(rotationMatrix));
                    transformedExtends.AddPoint(new Point3d(min.X, min.Y, max.Z).TransformBy(rotationMatrix));
                    transformedExtends.AddPoint(new Point3d(max.X, min.Y, max.Z).TransformBy(rotationMatrix));
                    transformedExtends.AddPoint(new Point3d(max.X, min.Y, min.Z).TransformBy(rotationMatrix));
                    transformedExtends.AddPoint(new Point3d(max.X, max.Y, min.Z).TransformBy(rotationMatrix));
                    result = transformedExtends;
                }
                return result;
            }
        }

        /// <summary>
        /// Calculate matrix for transformation from acadXYZ to section XYZ
        /// </summary>
        [Browsable(false)]
        public Matrix3d DirectionToYaxisMatrix
        {
            // Builds a frame whose second axis is Direction and aligns it onto world X, Y, Z, so
            // applying the matrix turns the viewing direction into +Y. A direction along Z makes
            // the cross product with Z zero, so those cases use fixed frames that keep world X
            // first: (X, Z, -Y) for +Z and (X, -Z, Y) for -Z.
            get
            {
                Matrix3d result = Matrix3d.Identity;
                Vector3d direction = Direction;
                if (direction.IsParallelTo(Vector3d.ZAxis))
                {
                    if (Direction.IsCodirectionalTo(Vector3d.ZAxis))
                    {
                        result = Matrix3d.AlignCoordinateSystem(
                            Point3d.Origin, Vector3d.XAxis, Vector3d.ZAxis, -Vector3d.YAxis,
                            Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis
                            );
                    }
                    else
                    {
                        result = Matrix3d.AlignCoordinateSystem(
                            Point3d.Origin, Vector3d.XAxis, -Vector3d.ZAxis, Vector3d.YAxis,
                            Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis
                            );
                    }
                }
                else
                {
                    // General case: the first axis is Direction x Z, the second is Direction, and
                    // the third is first x Direction, all normalized, which forms a right-handed
                    // frame. For Direction (1,0,0), the first axis is (0,-1,0) and the third is
                    // (0,0,1), so world X maps to Y, world -Y to X, and Z stays Z.
                    direction = Direction;
                    direction = direction.CrossProduct(Vector3d.ZAxis);
                    Vector3d dirAxis = direction.GetNormal();

                    Point3d source = Point3d.Origin;
                    Vector3d sourceDir0 = dirAxis;
                    direction = Direction;
                    Vector3d sourceDir1 = direction.GetNormal();
                    direction = dirAxis.CrossProduct(Direction);
                    Vector3d sourceDir2 = direction.GetNormal();

                    result = Matrix3d.AlignCoordinateSystem(
                        source, sourceDir0, sourceDir1, sourceDir2,
                        Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis
                        );

                }
                return result;
            }
        }

        [Browsable(false)]
        public string ViewString
        {
            // Uses invariant culture so decimals use a dot and do not clash with the comma and
            // semicolon separators. Name and a 1/0 view flag are comma-separated, the direction
            // components are semicolon-separated, and sections append Depth and AbsoluteViewDepth.
            // A section named A with direction (1,0,0), depth 25 and view depth 1000 gives
            // "A,0,1;0;0,25,1000". Direction and Depth are written with any flip already applied.
            get
            {
                string result = "";
                result = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2};{3};{4}", Name, IsView ? "1" : "0", Direction.X, Direction.Y, Direction.Z);
                if (IsSection)
                {
                    result += string.Format(CultureInfo.InvariantCulture, ",{0},{1}", Depth, AbsoluteViewDepth);
                }
                return result;
            }
        }

        #endregion

        #region Rectangle points calculation

        /// <summary>
        /// Returns the four world corners p0..p3 of the rectangle, or an empty collection when no
        /// extents are set. In the rotated frame, the box is grown by m_margin and the four corners
        /// of its low-Y face are taken: p0 at minX/minZ, p1 at maxX/minZ, p2 at maxX/maxZ and p3 at
        /// minX/maxZ.
        /// </summary>
        public Point3dCollection GetCalculatedPoints()
        {
            Point3dCollection result = new Point3dCollection();
            Extents3d? yAxisExtends = DirectionToYaxisExtends;
            if (yAxisExtends != null)
            {
                Extents3d extents = yAxisExtends.Value;
                Matrix3d matrix = DirectionToYaxisMatrix;

                //  expand the extents by the margin
                extents.ExpandBy(m_margin * Vector3d.XAxis);
                extents.ExpandBy(m_margin * -Vector3d.XAxis);
                // Views also grow along the viewing direction. Sections do not, so their Depth
                // percentage is measured on the unexpanded length.
                if (IsView)
                {
                    extents.ExpandBy(m_margin * Vector3d.YAxis);
                    extents.ExpandBy(m_margin * -Vector3d.YAxis);
                }
                extents.ExpandBy(m_margin * Vector3d.ZAxis);
                extents.ExpandBy(m_margin * -Vector3d.ZAxis);

                Point3d p0 = extents.MinPoint;
                Point3d p1 = new Point3d(extents.MaxPoint.X, extents.MinPoint.Y, extents.MinPoint.Z);
                Point3d p2 = new Point3d(extents.MaxPoint.X, extents.MinPoint.Y, extents.MaxPoint.Z);
                Point3d p3 = new Point3d(extents.MinPoint.X, extents.MinPoint.Y, extents.MaxPoint.Z);

                // Sections move the rectangle from the low-Y face by Depth percent of the box
                // length along Y. With Y from 0 to 200 and Depth 25, each corner moves by 50 to Y
                // = 50, and Depth 100 puts the rectangle on the high-Y face. Views stay on the
                // low-Y face.
                if (!IsView)
                {
                    p0 = p0.TransformBy(Matrix3d.Displacement(Depth * (1.0 / 100.0) * Math.Abs(extents.MinPoint.Y - extents.MaxPoint.Y) * Vector3d.YAxis));
                    p1 = p1.TransformBy(Matrix3d.Displacement(Depth * (1.0 / 100.0) * Math.Abs(extents.MinPoint.Y - extents.MaxPoint.Y) * Vector3d.YAxis));
                    p2 = p2.TransformBy(Matrix3d.Displacement(Depth * (1.0 / 100.0) * Math.Abs(extents.MinPoint.Y - extents.MaxPoint.Y) * Vector3d.YAxis));
                    p3 = p3.TransformBy(Matrix3d.Displacement(Depth * (1.0 / 100.0) * Math.Abs(extents.MinPoint.Y - extents.MaxPoint.Y) * Vector3d.YAxis));
                }

                // calculate back transformation matrix and transform the points back
                p0 = p0.TransformBy(matrix.Inverse());
                p1 = p1.TransformBy(matrix.Inverse());
                p2 = p2.TransformBy(matrix.Inverse());
                p3 = p3.TransformBy(matrix.Inverse());

                result.Add(p0);
                result.Add(p1);
                result.Add(p2);
                result.Add(p3);
            }
            return result;
        }

        /// <summary>
        /// Stores new extents and redraws the polyline and blocks immediately.
        /// </summary>
        public void ResetExtents(Extents3d extents)
        {
            m_extents = extents;
            RecalculatePoints();
        }

        /// <summary>
        /// Only stores the combined extents of the entities. The polyline and blocks keep their old
        /// placement until RecalculatePoints is called.
        /// </summary>
        public void ResetExtents(DBObjectCollection entities)
        {
            m_extents = Utilities.GetEntityExtents(entities);
        }


        /// <summary>
        /// Writes the rectangle into the polyline and places the arrow and view-depth blocks in one
        /// transaction. Extents must be set first: without them the point collection is empty, and
        /// reading points[0] throws before the transaction starts. Views are colored with AutoCAD
        /// color index 1 and sections with 5. Errors inside the transaction are only written to the
        /// editor.
        /// </summary>
        public void RecalculatePoints()
        {
            Point3dCollection points = GetCalculatedPoints();
            Point3d pt0 = points[0];
            Point3d pt1 = points[1];
            Point3d pt2 = points[2];
            Point3d pt3 = points[3];

            Transaction tr = PolylineId.Database.TransactionManager.StartTransaction();
            try
            {
                int index = 0;

                // Update Polyline3d vertices
                Polyline3d poly = tr.GetObject(PolylineId, OpenMode.ForWrite) as Polyline3d;
                if (poly != null)
                {
                    poly.ColorIndex = IsView ? 1 : 5;
                    // The first five vertices become p0, p1, p2, p3 and p0 again, matching the
                    // five-vertex placeholder from CreatePolyline. Any further vertices are
                    // erased, so the shape stays a four-sided loop.
                    foreach (ObjectId vertId in poly)
                    {
                        PolylineVertex3d vert = tr.GetObject(vertId, OpenMode.ForWrite) as PolylineVertex3d;
                        if (vert != null)
                        {
                            switch (index)
                            {
                                case 0:
                                    vert.Position = pt0;
                                    break;
                                case 1:
                                    vert.Position = pt1;
                                    break;
                                case 2:
                                    vert.Position = pt2;
                                    break;
                                case 3:
                                    vert.Position = pt3;
                                    break;
                                case 4:
                                    vert.Position = pt0;
                                    break;
                                default:
                                    vert.Erase();
                                    break;
                            }
                            index++;
                        }
                    }

                    // A polyline with no vertices gets the five points appended and is closed
                    // explicitly.
                    if (index == 0)
                    {
                        poly.AppendVertex(new PolylineVertex3d(pt0));
                        poly.AppendVertex(new PolylineVertex3d(pt1));
                        poly.AppendVertex(new PolylineVertex3d(pt2));
                        poly.AppendVertex(new PolylineVertex3d(pt3));
                        poly.AppendVertex(new PolylineVertex3d(pt0));
                        poly.Closed = true;
                    }
                }

                // Update arrow block references
                index = 0;
                // Block axes are built as follows: xVec runs from pt2 to pt1, yVec from pt0 to
                // pt1, and zVec is their cross product, normal to the rectangle. Each arrow is
                // mapped from the origin to its own corner, with its local X, its Y or both
                // reversed per corner, so the four copies are mirrored against one another.
                Matrix3d transformation = Matrix3d.Identity;
                Vector3d xVec = pt2.GetVectorTo(pt1).GetNormal();
                Vector3d yVec = pt0.GetVectorTo(pt1).GetNormal();
                Vector3d zVec = xVec.CrossProduct(yVec).GetNormal();
                foreach (var blkId in m_arrowBlockRefIds)
                {
                    BlockReference br = tr.GetObject(blkId, OpenMode.ForWrite) as BlockReference;
                    if (br != null)
                    {
                        br.ColorIndex = IsView ? 1 : 5;
                        switch (index)
                        {
                            case 0:
                                transformation = Matrix3d.AlignCoordinateSystem(Point3d.Origin, -Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, pt0, xVec, yVec, zVec);
                                break;
                            case 1:
                                transformation = Matrix3d.AlignCoordinateSystem(Point3d.Origin, -Vector3d.XAxis, -Vector3d.YAxis, Vector3d.ZAxis, pt1, xVec, yVec, zVec);
                                break;
                            case 2:
                                transformation = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, -Vector3d.YAxis, Vector3d.ZAxis, pt2, xVec, yVec, zVec);
                                break;
                            case 3:
                                transformation = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, pt3, xVec, yVec, zVec);
                                break;
                        }
                        br.BlockTransform = transformation;
                    }
                    index++;
                }

                // Update view depth block references
                index = 0;
                // Sections place the view-depth blocks at the same corners and orientations as the
                // arrows, moved by m_viewDepth against zVec. With a view depth of 1000, each block
                // sits 1000 units from its arrow along -zVec. Their visibility is left as
                // SetSelected set it.
                if (IsSection)
                {
                    // CreateViewDepthBlocks starts its own transaction nested in this one; the new
                    // ids are then opened through the outer transaction.
                    if (m_viewDepthBlockRefIds.Count == 0)
                    {
                        CreateViewDepthBlocks(PolylineId.Database);
                    }

                    foreach (var blkId in m_viewDepthBlockRefIds)
                    {
                        BlockReference br = tr.GetObject(blkId, OpenMode.ForWrite) as BlockReference;
                        if (br != null)
                        {
                            switch (index)
                            {
                                case 0:
                                    transformation = Matrix3d.AlignCoordinateSystem(Point3d.Origin, -Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, pt0 - (m_viewDepth * zVec), xVec, yVec, zVec);
                                    break;
                                case 1:
                                    transformation = Matrix3d.AlignCoordinateSystem(Point3d.Origin, -Vector3d.XAxis, -Vector3d.YAxis, Vector3d.ZAxis, pt1 - (m_viewDepth * zVec), xVec, yVec, zVec);
                                    break;
                                case 2:
                                    transformation = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, -Vector3d.YAxis, Vector3d.ZAxis, pt2 - (m_viewDepth * zVec), xVec, yVec, zVec);
                                    break;
                                case 3:
                                    transformation = Matrix3d.AlignCoordinateSystem(Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, pt3 - (m_viewDepth * zVec), xVec, yVec, zVec);
                                    break;
                            }
                            br.BlockTransform = transformation;
                        }
                        index++;
                    }
                }
                else
                {
                    // Views do not move these blocks; they only hide them.
                    foreach (var blkId in m_viewDepthBlockRefIds)
                    {
                        BlockReference br = tr.GetObject(blkId, OpenMode.ForWrite) as BlockReference;
                        if (br != null)
                        {
                            br.Visible = false;
                        }
                    }
                }

                tr.Commit();
            }
            catch (Exception ex)
            {
                xx_Editor.WriteMessage(ex.Message);
            }
            finally
            {
                tr.Dispose();
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Set by ResetExtents and stays null until then.
        /// </summary>
        private Extents3d? m_extents;
        private string m_name;
        private bool m_isView;
        /// <summary>
        /// Stored unflipped; Direction applies the flip.
        /// </summary>
        private Vector3d m_direction;
        /// <summary>
        /// Section depth percentage stored unflipped; Depth applies the flip.
        /// </summary>
        private double m_depth;
        private double m_margin;
        private ObjectId m_polyline3dId;
        /// <summary>
        /// Arrow references in corner order p0..p3; empty when the arrow block record was not
        /// found.
        /// </summary>
        private List<ObjectId> m_arrowBlockRefIds;
        private List<ObjectId> m_viewDepthBlockRefIds;
        /// <summary>
        /// Block file names from the ini, resolved inside the Blocks folder next to the assembly.
        /// </summary>
        private string m_arrowBlock = "";
        private string m_viewDepthBlock = "";
        private double m_unitConversion = 1.0;
        private bool m_flipped = false;
        /// <summary>
        /// View-depth offset in drawing units, 1000 by default.
        /// </summary>
        private double m_viewDepth = 1000.0;
        /// <summary>
        /// "E", "N" or "F" selects which Type and Flipped variants GetProperties returns. Any other
        /// code hides all three variants of each.
        /// </summary>
        private string m_language = "E";
        #endregion

        #region ICustomTypeDescriptor implemtation

        /// <summary>
        /// Only the property list is customized; this and the other descriptor members return null
        /// or empty collections.
        /// </summary>
        System.ComponentModel.AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return new System.ComponentModel.AttributeCollection(null);
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return null;
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return null;
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return new EventDescriptorCollection(null);
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return new EventDescriptorCollection(null);
        }

        /// <summary>
        /// Starts from the standard descriptors, with noCustomTypeDesc true so TypeDescriptor does
        /// not call back into this method, then drops properties that do not apply.
        /// RoundedAbsoluteOffset, RoundedRelativeOffset and RoundedAbsoluteViewDepth appear only
        /// for sections. Of each Type/TypeNL/TypeFR and Flipped/FlippedNL/FlippedFR trio, only the
        /// one for the current language code is kept, and every other property passes through.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);

            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor propDesc in pdc)
            {
                if (propDesc.Name == "RoundedAbsoluteOffset" || propDesc.Name == "RoundedRelativeOffset" || propDesc.Name == "RoundedAbsoluteViewDepth")
                {
                    if (IsSection)
                    {
                        properties.Add(propDesc);
                    }
                }
                else if (propDesc.Name == "TypeNL")
                {
                    if (m_language == "N") { properties.Add(propDesc); }
                }
                else if (propDesc.Name == "TypeFR")
                {
                    if (m_language == "F") { properties.Add(propDesc); }
                }
                else if (propDesc.Name == "Type")
                {
                    if (m_language == "E") { properties.Add(propDesc); }
                }
                else if (propDesc.Name == "FlippedNL")
                {
                    if (m_language == "N") { properties.Add(propDesc); }
                }
                else if (propDesc.Name == "FlippedFR")
                {
                    if (m_language == "F") { properties.Add(propDesc); }
                }
                else if (propDesc.Name == "Flipped")
                {
                    if (m_language == "E") { properties.Add(propDesc); }
                }
                else
                {
                    properties.Add(propDesc);
                }
            }
            return new PropertyDescriptorCollection(properties.ToArray());
        }

        /// <summary>
        /// Passes null attributes, so no attribute filter is applied before the name-based
        /// filtering.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return ((ICustomTypeDescriptor)this).GetProperties(null);
        }

        /// <summary>
        /// Grid edits made through the returned descriptors are applied to this instance.
        /// </summary>
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion
    }
}
