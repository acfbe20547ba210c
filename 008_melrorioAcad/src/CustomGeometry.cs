/*
 * Turns AutoCAD geometry and drawables into preview elements. Circles, arcs, polylines, shell
 * faces, lines and text become point collections or text descriptions, and each is handed to the
 * parent PreviewControl through AddNewElement with a fill flag. Draw copies an entity's traits
 * into the parent and checks its layer's visibility, then asks the drawable to draw itself into
 * the parent's world and viewport contexts, which can call back into these methods. A list of
 * pushed model transforms is kept as a stack; pushes and pops must pair up so the combined
 * world-to-model product stays consistent.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using System.Reflection;

namespace melrorio.Acad
{
    public class CustomGeometry
    {
        /// <summary>
        /// Receives every generated element and supplies the Traits, Draw, WorldDraw, ViewportDraw
        /// and RegenType used by the drawing methods; the constructor stores it without checking
        /// for null.
        /// </summary>
        private PreviewControl mParent = null;

        /// <summary>
        /// Used as a stack: the newest transform is at the end, and WorldToModelTransform
        /// multiplies the entries in push order.
        /// </summary>
        private List<Matrix3d> mModelTransforms = new List<Matrix3d>();

        public CustomGeometry(PreviewControl parent)
        {
            mParent = parent;
        }

        public bool Circle(Point3d center, double radius, Vector3d normal)
        {
            // The full circle is passed as a CircularArc3d and is filled only when the current
            // fill type is FillAlways.
            mParent.AddNewElement(new CircularArc3d(center, normal, radius), mParent.Traits.FillType == FillType.FillAlways);

            return true;
        }

        public bool Circle(Point3d firstPoint, Point3d secondPoint, Point3d thirdPoint)
        {
            CircularArc3d tempCircle = new CircularArc3d(firstPoint, secondPoint, thirdPoint);
            // The three-point constructor gives only the arc through the points, so a new curve is
            // built from its center, normal and radius to get the whole circle.
            CircularArc3d circle = new CircularArc3d(tempCircle.Center, tempCircle.Normal, tempCircle.Radius);
            mParent.AddNewElement(circle, mParent.Traits.FillType == FillType.FillAlways);
            return true;
        }

        public bool CircularArc(Point3d center, double radius, Vector3d normal, Vector3d startVector, double sweepAngle, ArcType arcType)
        {
            CircularArc3d arc = new CircularArc3d(center, normal, startVector, radius, 0, sweepAngle);
            // The maximum curve deviation at the origin sets how far each chord may stray from the
            // arc and so controls how finely the arc is sampled.
            double fDeviation = this.mParent.Draw.Deviation(DeviationType.MaxDevForCurve, Point3d.Origin);

            Double arcLen = arc.GetLength(arc.GetInterval().LowerBound, arc.GetInterval().UpperBound, 0.01);
            // One chord whose sagitta equals the deviation covers an arc length of
            // 2·r·acos((r−d)/r), and dividing by it gives the chord count, plus two. Example:
            // r=10, d=0.1 gives acos(0.99)≈0.1415 and about 2.83 per chord, so a quarter arc of
            // 15.708 gives ceil(5.55)+2 = 8 points.
            int NumPoints = (int)Math.Ceiling(arcLen / (2 * arc.Radius * Math.Acos((arc.Radius - fDeviation) / arc.Radius))) + 2;
            if (NumPoints < 2)
                NumPoints = 2;
            PointOnCurve3d[] points = arc.GetSamplePoints(NumPoints);
            // my foreach function
            Point3d[] points3d = new Point3d[points.Length];
            int pIndex = 0;
            foreach (PointOnCurve3d pt in points)
                points3d[pIndex++] = pt.Point;

            // Sampled arcs are always added as open, unfilled polylines.
            mParent.AddNewElement(new Point3dCollection(points3d), false);

            return true;
        }


        public bool CircularArc(Point3d start, Point3d point, Point3d endingPoint, ArcType arcType)
        {
            CircularArc3d arc3d = new CircularArc3d(start, point, endingPoint);
            double deviation = this.mParent.Draw.Deviation(DeviationType.MaxDevForCurve, Point3d.Origin);
            try
            {
                // Sampling over the full parameter interval with the deviation as tolerance lets
                // the sample count follow the arc's size.
                PointOnCurve3d[] points = arc3d.GetSamplePoints(arc3d.GetInterval().LowerBound, arc3d.GetInterval().UpperBound, deviation);
                Point3d[] points3d = new Point3d[points.Length];
                int pIndex = 0;
                foreach (PointOnCurve3d pt in points)
                    points3d[pIndex++] = pt.Point;
                mParent.AddNewElement(new Point3dCollection(points3d), false);
            }
            catch (System.Exception)
            {
                // Snooper seems to call this function with degenerate arcs which AutoCAD
                // doesn't raise an exception for, but this implementation of the function does.
                // Thus, we wrap this call inside a try-catch statement.
                PointOnCurve3d[] points = arc3d.GetSamplePoints(32); // this is just a stab in the dark to create the bulge
                // my foreach function
                Point3d[] points3d = new Point3d[points.Length];
                int pIndex = 0;
                foreach (PointOnCurve3d pt in points)
                    points3d[pIndex++] = pt.Point;
                mParent.AddNewElement(new Point3dCollection(points3d), false);
            }
            return true;
        }

        public bool Draw(Drawable value)
        {
            // Drawables that are not entities skip all trait and visibility handling and are
            // always drawn.
            Entity entity = value as Entity;
            bool bDraw = true;

            if (entity != null)
            {
                bDraw = entity.Visible;
                // The parent's regen type is copied into the draw context before the drawable
                // draws, so its WorldDraw sees the same mode.
                mParent.Draw.RegenType = mParent.RegenType;

                // Traits are set before drawing so elements added during WorldDraw pick up this
                // entity's color, layer and line weight.
                mParent.Traits.TrueColor = entity.EntityColor;
                mParent.Traits.Layer = entity.LayerId;
                mParent.Traits.LineWeight = entity.LineWeight;

                // Only an entity with a material overwrites the trait, so otherwise the previous
                // material stays in place.
                if (!entity.MaterialId.IsNull)
                    mParent.Traits.Material = entity.MaterialId;

                if (entity is AttributeDefinition)
                    bDraw = bDraw && !(entity as AttributeDefinition).Invisible;

                // The layer record is read only when the layer id is still live and belongs to a
                // database; otherwise only the entity's own visibility counts.
                if (entity.LayerId.IsValid && !entity.LayerId.IsErased && entity.LayerId.Database != null)
                {
                    using (Transaction tr = entity.LayerId.Database.TransactionManager.StartTransaction())
                    {
                        LayerTableRecord ltr = tr.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;

                        // Frozen, switched-off or hidden layers suppress drawing even when the entity
                        // itself is visible.
                        bDraw = bDraw && !ltr.IsFrozen && !ltr.IsOff && !ltr.IsHidden;

                        // The transaction only reads, and committing it ends it cleanly.
                        tr.Commit();
                    }
                }
            }

            try
            {
                if (bDraw)
                {
                    // ViewportDraw runs only when WorldDraw returns false, so a drawable that
                    // finishes in world drawing is not drawn twice.
                    if (!value.WorldDraw(mParent.WorldDraw))
                    {
                        value.ViewportDraw(mParent.ViewportDraw);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any failure while drawing is reported and swallowed, so one bad drawable does
                // not stop the rest and the method still returns true.
                xx_Debug.Fail("Unable to draw drawable", -1, ex);
            }

            return true;
        }

        public bool Mesh(int rows, int columns, Point3dCollection points, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals)
        {
            return true;
        }

        public Matrix3d ModelToWorldTransform
        {
            // Inverts the combined product of all pushed transforms, so it changes whenever the
            // stack does.
            get { return WorldToModelTransform.Inverse(); }
        }

        public bool Polygon(Point3dCollection points)
        {
            if (points.Count > 0)
            {
                // An empty collection adds nothing; a polygon is filled only under FillAlways and
                // when its first and last points coincide.
                mParent.AddNewElement(points, mParent.Traits.FillType == FillType.FillAlways && points[0].IsEqualTo(points[points.Count - 1]));
            }

            return true;
        }

        public bool Polyline(Point3dCollection points, Vector3d normal, IntPtr subEntityMarker)
        {
            // Uses the same fill rule as Polygon: fill only under FillAlways and when the outline
            // closes on its first point.
            mParent.AddNewElement(points, mParent.Traits.FillType == FillType.FillAlways && points[0].IsEqualTo(points[points.Count - 1]));
            return true;
        }

        public bool Polyline(Autodesk.AutoCAD.DatabaseServices.Polyline value, int fromIndex, int segments)
        {
            Point3dCollection elemPts = new Point3dCollection();

            // A vertex that starts an arc segment is replaced by 64 sample points of that arc, and
            // every other vertex adds its own point.
            for (int iPoint = 0; iPoint < value.NumberOfVertices; iPoint++)
            {
                if (value.GetSegmentType(iPoint) == SegmentType.Arc)
                {
                    PointOnCurve3d[] arcPoints = value.GetArcSegmentAt(iPoint).GetSamplePoints(64);
                    foreach (PointOnCurve3d pt in arcPoints)
                        elemPts.Add(pt.Point);
                }
                else
                    elemPts.Add(value.GetPoint3dAt(iPoint));
            }

            // A closed polyline gets its first point appended so the outline ends where it
            // started.
            if (value.Closed && !elemPts[0].IsEqualTo(elemPts[elemPts.Count - 1]))
                elemPts.Add(elemPts[0]);

            mParent.AddNewElement(elemPts, false);

            return true;
        }

        public bool Polypoint(Point3dCollection points, Vector3dCollection normals, IntPtrCollection subentityMarkers)
        {
            return true;
        }

        public void PopClipBoundary()
        {
        }

        public bool PopModelTransform()
        {
            // Popping an empty stack returns false instead of throwing.
            if (mModelTransforms.Count > 0)
            {
                mModelTransforms.RemoveAt(mModelTransforms.Count - 1);
                return true;
            }

            return false;
        }

        public bool PushClipBoundary(ClipBoundary boundary)
        {
            return true;
        }

        /// <summary>
        /// The setter swaps the list itself, so later pushes and pops act on the list that was
        /// assigned.
        /// </summary>
        public List<Matrix3d> ModelTransforms { get { return mModelTransforms; } set { mModelTransforms = value; } }

        public bool PushModelTransform(Vector3d normal)
        {
            // A bare normal is turned into the world-to-plane matrix for that normal before it is
            // pushed.
            mModelTransforms.Add(Matrix3d.WorldToPlane(normal));
            return true;
        }

        public bool PushModelTransform(Matrix3d matrix)
        {
            mModelTransforms.Add(matrix);

            return true;
        }

        public bool Ray(Point3d point1, Point3d point2)
        {
            return true;
        }

        public bool Shell(Point3dCollection points, IntegerCollection faces, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals)
        {
            // The face list holds a count followed by that many point indices. Example:
            // {3,0,1,2,-3,3,4,5} gives a filled loop over points 0,1,2, then iFace is 4 and an
            // unfilled hole over points 3,4,5.
            for (int iFace = 0; iFace < faces.Count; )
            {
                int numFacePts = faces[iFace];
                // A negative count marks a hole loop with that many indices.
                bool bHole = numFacePts < 0;
                numFacePts = Math.Abs(numFacePts);

                Point3dCollection elemPoints = new Point3dCollection();
                for (int i = 0; i < numFacePts; ++i)
                {
                    int iPoint = faces[++iFace];
                    elemPoints.Add(points[iPoint]);
                }
                // Each face is closed by repeating its first point so it is added as a filled
                // closed outline (hole loops unfilled); a face count of zero makes this line throw.
                elemPoints.Add(elemPoints[0]);
                mParent.AddNewElement(elemPoints, !bHole);

                // Moves past the last index of this loop to the next count.
                ++iFace;
            }

            return true;
        }

        public bool Text(Point3d position, Vector3d normal, Vector3d direction, double height, double width, double oblique, string message)
        {
            DrawTextInfo drawText = new DrawTextInfo();

            // Maps a local frame whose Y axis points down and whose origin is one text height
            // above position, along normal×direction, into the world frame of the text.
            drawText.Position = Matrix3d.AlignCoordinateSystem(new Point3d(0, height, 0), Vector3d.XAxis, -Vector3d.YAxis, Vector3d.ZAxis,
             position, direction, normal.CrossProduct(direction), normal);

            drawText.Height = height;
            drawText.TextString = message;
            // The element uses only the height and message here; width factor is fixed at one.
            drawText.WidthFactor = 1.0f;

            mParent.AddNewElement(drawText, false);

            return true;
        }

        public bool Text(Point3d position, Vector3d normal, Vector3d direction, string message, bool raw, TextStyle textStyle)
        {
            if (!string.IsNullOrEmpty(message))
            {
                // Fix for Customer Reported issue with Millimeters images : `Ø` replacement by 'o'
                message = message.Replace("%%c", "o");
                message = message.Replace("%%C", "o");
                message = message.Replace("%%129", "o");
                message = message.Replace("%%140", "o");

                DrawTextInfo drawText = new DrawTextInfo();
                // Same frame mapping as the simpler overload, with the style's text size as the
                // height.
                drawText.Position = Matrix3d.AlignCoordinateSystem(new Point3d(0, textStyle.TextSize, 0), Vector3d.XAxis, -Vector3d.YAxis, Vector3d.ZAxis,
                  position, direction, normal.CrossProduct(direction), normal);

                // The text's width and height come from its style extents, as max minus min.
                // Example: min (0,−1) and max (12,3) give width 12 and height 4.
                Extents2d extentsBox = textStyle.ExtentsBox(message, true, false, mParent.WorldDraw);
                Point2d maxPoint = extentsBox.MaxPoint;
                double textWidth = maxPoint.X;
                Point2d minPoint = extentsBox.MinPoint;
                textWidth -= minPoint.X;
                maxPoint = extentsBox.MaxPoint;
                double textHeight = maxPoint.Y;
                minPoint = extentsBox.MinPoint;
                textHeight -= minPoint.Y;

                Vector3d offset = normal.CrossProduct(direction);
                // The up vector is normalized so textHeight is measured in drawing units along it.
                offset = offset.GetNormal();

                // Rectangle corners in order: position, along the baseline, up to the top, and
                // back over position.
                drawText.ContourPoints = new Point3d[] { position, position + textWidth * direction,
            position + textWidth * direction + textHeight * offset,
            position + textHeight * offset };

                drawText.Height = textStyle.TextSize;
                drawText.WidthFactor = textStyle.XScale;
                drawText.TextString = message;

                // Bold, italic and typeface come from the font descriptor when one is available.
                System.Nullable<FontDescriptor> fontDescriptor = GetFontDescriptor(textStyle);

                if (fontDescriptor.HasValue)
                {
                    drawText.Bold = fontDescriptor.Value.Bold;
                    drawText.Italic = fontDescriptor.Value.Italic;
                    drawText.Font = fontDescriptor.Value.TypeFace;
                }

                // Falls back to the style's file name when there is no descriptor or its typeface
                // is empty.
                if (string.IsNullOrEmpty(drawText.Font))
                {
                    drawText.Font = textStyle.FileName;
                }

                mParent.AddNewElement(drawText, false);
            }

            return true;
        }

        /// <summary>
        /// Looks up a type by name, builds it from the style's unmanaged pointer and reads its
        /// properties by reflection. A missing property keeps its default of false, zero or an
        /// empty string, and null comes back only when the type is not found or no instance is
        /// made.
        /// </summary>
        private System.Nullable<FontDescriptor> GetFontDescriptor(TextStyle textStyle)
        {
            System.Nullable<FontDescriptor> result = null;

            // Without an assembly-qualified name, Type.GetType searches only the calling assembly
            // and the core library.
            Type xx_TextStyleType = Type.GetType("melrorio.Acad.xx_AcGiTextStyle");
            if (xx_TextStyleType != null)
            {
                object xx_TextStyle = Activator.CreateInstance(xx_TextStyleType, new object[]{textStyle.UnmanagedObject});
                if (xx_TextStyle != null)
                {
                    bool xx_b = false;
                    bool xx_i = false;
                    string xx_tf = "";
                    int xx_p = 0;
                    int xx_c = 0;
                    
                    PropertyInfo b = xx_TextStyleType.GetProperty("Bold");
                    if (b != null)
                        xx_b = Convert.ToBoolean(b.GetValue(xx_TextStyle, null));
                    
                    PropertyInfo i = xx_TextStyleType.GetProperty("Italic");
                    if (i != null)
                        xx_i = Convert.ToBoolean(i.GetValue(xx_TextStyle, null));
                    
                    PropertyInfo p = xx_TextStyleType.GetProperty("PitchAndFamily");
                    if (p != null)
                        xx_p = Convert.ToInt32(p.GetValue(xx_TextStyle, null));

                    PropertyInfo c = xx_TextStyleType.GetProperty("CharSet");
                    if (c != null)
                        xx_c = Convert.ToInt32(c.GetValue(xx_TextStyle, null));
                        
                    PropertyInfo tf = xx_TextStyleType.GetProperty("TypeFace");
                    if (tf != null)
                        xx_tf = tf.GetValue(xx_TextStyle, null) as String;

                    // Arguments go in the order typeface, bold, italic, character set, then pitch
                    // and family.
                    result = new FontDescriptor(xx_tf, xx_b, xx_i, xx_c, xx_p);
                }
            }

            return result;
        }

        public bool WorldLine(Point3d startPoint, Point3d endPoint)
        {
            Point3dCollection pts = new Point3dCollection();
            pts.Add(startPoint);
            pts.Add(endPoint);
            // A world line becomes a two-point, unfilled element.
            mParent.AddNewElement(pts, false);
            return true;
        }

        public Matrix3d WorldToModelTransform
        {
            get
            {
                // matrices are just matrices so we can concatenate them.
                Matrix3d result = Matrix3d.Identity;
                // The product runs in push order, M1·M2·…·Mn, and an empty stack gives the
                // identity.
                foreach (Matrix3d val in mModelTransforms)
                    result *= val;
                return result;
            }
        }

        public bool Xline(Point3d point1, Point3d point2)
        {
            return true;
        }

        public bool EllipticalArc(Point3d center, Vector3d normal, double majorAxisLength, double minorAxisLength, double startDegreeInRads, double endDegreeInRads, double tiltDegreeInRads, ArcType arcType)
        {
            return true;
        }
    }
}
