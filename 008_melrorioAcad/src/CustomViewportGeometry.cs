/*
 * Adapts AutoCAD's viewport-level geometry callbacks to a PreviewControl by forwarding drawing
 * primitives, transform queries and clip or transform stack operations to the object the parent
 * exposes as Geometry, and returning its result unchanged. The five calls that take device-context
 * or eye coordinates are not forwarded: each returns true at once and draws nothing. The only
 * state is the parent reference, so every forwarded call reads mParent.Geometry again and acts on
 * whatever that object is at that moment. Push and pop calls must still be paired, because they
 * change the parent's geometry, not this object.
 */
using Autodesk.AutoCAD.GraphicsInterface;

namespace melrorio.Acad
{
    public class CustomViewportGeometry : ViewportGeometry
    {
        /// <summary>
        /// Target of every forwarded call. It is set only by the constructor. If it stays null, any
        /// forwarded member throws a NullReferenceException on first use. The five unforwarded
        /// calls still succeed.
        /// </summary>
        private PreviewControl mParent = null;

        /// <summary>
        /// The parent is stored as given and not checked. It must expose a Geometry member by the
        /// time the first forwarded call arrives.
        /// </summary>
        public CustomViewportGeometry(PreviewControl parent)
        {
            mParent = parent;
        }

        /// <summary>
        /// Device-context points are not passed on. The method returns true without touching
        /// mParent, so the parent sees none of this geometry.
        /// </summary>
        public override bool DeviceContextPolygon(Autodesk.AutoCAD.Geometry.Point3dCollection points)
        {
            bool tmpBoolean = true;

            return tmpBoolean;
        }

        public override bool DeviceContextPolyline(Autodesk.AutoCAD.Geometry.Point3dCollection points)
        {
            bool tmpBoolean = true;

            return tmpBoolean;
        }

        /// <summary>
        /// All sixteen image arguments, including pixel data, size and colour depth, are ignored.
        /// The only effect is the constant true result, so raster images never reach the preview
        /// through this object.
        /// </summary>
        public override bool DeviceContextRasterImage(Autodesk.AutoCAD.Geometry.Point3d origin,
            Autodesk.AutoCAD.Geometry.Vector3d u, Autodesk.AutoCAD.Geometry.Vector3d v,
            Autodesk.AutoCAD.Geometry.Matrix2d pixel, Autodesk.AutoCAD.DatabaseServices.ObjectId entityId,
            ImageOrg imageOrg, int imageWidth, int imageHeight, short imageColorDepth, bool transparency,
            ImageSource source, Autodesk.AutoCAD.Geometry.Vector3d unRotated, ImageOrg originalImage,
            Autodesk.AutoCAD.Geometry.Matrix2d unRotatedPixel, int unRotatedImageWidth, int unRotatedImageHeight)
        {
            bool tmpBoolean = true;

            return tmpBoolean;
        }

        /// <summary>
        /// Eye-coordinate polygons, like the polyline variant below, are dropped in the same way as
        /// the device-context calls. Only true is returned.
        /// </summary>
        public override bool PolygonEye(Autodesk.AutoCAD.Geometry.Point3dCollection points)
        {
            bool tmpBoolean = true;

            return tmpBoolean;
        }

        public override bool PolylineEye(Autodesk.AutoCAD.Geometry.Point3dCollection points)
        {
            bool tmpBoolean = true;

            return tmpBoolean;
        }

        /// <summary>
        /// Centre, radius and normal go straight to the parent's geometry. The boolean it gives
        /// back is returned unaltered, as in every forwarded member below.
        /// </summary>
        public override bool Circle(Autodesk.AutoCAD.Geometry.Point3d center, double radius, Autodesk.AutoCAD.Geometry.Vector3d normal)
        {
            bool tmpBoolean = mParent.Geometry.Circle(center, radius, normal);

            return tmpBoolean;
        }

        /// <summary>
        /// Three-point form of the circle, forwarded with the points in the same order. Any
        /// degenerate input, such as collinear points, is handled entirely by the target.
        /// </summary>
        public override bool Circle(Autodesk.AutoCAD.Geometry.Point3d firstPoint, Autodesk.AutoCAD.Geometry.Point3d secondPoint, Autodesk.AutoCAD.Geometry.Point3d thirdPoint)
        {
            bool tmpBoolean = mParent.Geometry.Circle(firstPoint, secondPoint, thirdPoint);

            return tmpBoolean;
        }

        /// <summary>
        /// The sweep angle and arc type are passed on as given. No range check or normalisation
        /// happens here.
        /// </summary>
        public override bool CircularArc(Autodesk.AutoCAD.Geometry.Point3d center, double radius,
            Autodesk.AutoCAD.Geometry.Vector3d normal, Autodesk.AutoCAD.Geometry.Vector3d startVector,
            double sweepAngle, ArcType arcType)
        {
            bool tmpBoolean = mParent.Geometry.CircularArc(center, radius, normal, startVector, sweepAngle, arcType);

            return tmpBoolean;
        }

        /// <summary>
        /// Three-point arc, forwarded in start, middle, end order.
        /// </summary>
        public override bool CircularArc(Autodesk.AutoCAD.Geometry.Point3d start, Autodesk.AutoCAD.Geometry.Point3d point,
            Autodesk.AutoCAD.Geometry.Point3d endingPoint, ArcType arcType)
        {
            bool tmpBoolean = mParent.Geometry.CircularArc(start, point, endingPoint, arcType);

            return tmpBoolean;
        }

        /// <summary>
        /// Hands a whole drawable to the parent's geometry rather than a single primitive. What
        /// that drawable then emits is up to the target.
        /// </summary>
        public override bool Draw(Autodesk.AutoCAD.GraphicsInterface.Drawable value)
        {
            bool tmpBoolean = mParent.Geometry.Draw(value);

            return tmpBoolean;
        }

        /// <summary>
        /// Grid size, points and the optional edge, face and vertex data are forwarded untouched.
        /// Any check that the point count fits rows by columns is left to the target.
        /// </summary>
        public override bool Mesh(int rows, int columns, Autodesk.AutoCAD.Geometry.Point3dCollection points, EdgeData edgeData,
            FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals)
        {
            bool tmpBoolean = mParent.Geometry.Mesh(rows, columns, points, edgeData, faceData, vertexData, bAutoGenerateNormals);

            return tmpBoolean;
        }

        /// <summary>
        /// Read from the parent on each access, so it reflects any model transform pushed earlier
        /// through this wrapper.
        /// </summary>
        public override Autodesk.AutoCAD.Geometry.Matrix3d ModelToWorldTransform
        {
            get
            {
                Autodesk.AutoCAD.Geometry.Matrix3d tmpMatrix3d = mParent.Geometry.ModelToWorldTransform;

                return tmpMatrix3d;
            }
        }

        public override bool Polygon(Autodesk.AutoCAD.Geometry.Point3dCollection points)
        {
            bool tmpBoolean = mParent.Geometry.Polygon(points);

            return tmpBoolean;
        }

        /// <summary>
        /// The attribute makes any caller that invokes this overload through this class get a
        /// compiler warning. The call itself still forwards normally.
        /// </summary>
        [System.Obsolete]
        public override bool Polyline(Autodesk.AutoCAD.Geometry.Point3dCollection points, Autodesk.AutoCAD.Geometry.Vector3d normal,
            System.IntPtr subEntityMarker)
        {
            bool tmpBoolean = mParent.Geometry.Polyline(points, normal, subEntityMarker);

            return tmpBoolean;
        }

        /// <summary>
        /// Draws part of an existing polyline entity, starting at fromIndex and covering the given
        /// number of segments. Both values reach the target unchanged.
        /// </summary>
        public override bool Polyline(Autodesk.AutoCAD.DatabaseServices.Polyline value, int fromIndex, int segments)
        {
            bool tmpBoolean = mParent.Geometry.Polyline(value, fromIndex, segments);

            return tmpBoolean;
        }

        [System.Obsolete]
        public override bool Polypoint(Autodesk.AutoCAD.Geometry.Point3dCollection points,
            Autodesk.AutoCAD.Geometry.Vector3dCollection normals, Autodesk.AutoCAD.Geometry.IntPtrCollection subentityMarkers)
        {
            bool tmpBoolean = mParent.Geometry.Polypoint(points, normals, subentityMarkers);

            return tmpBoolean;
        }

        /// <summary>
        /// Removes the clip boundary most recently pushed on the parent's geometry, whichever
        /// wrapper pushed it. It returns nothing, so a pop with no matching push cannot be detected
        /// from here.
        /// </summary>
        public override void PopClipBoundary()
        {
            mParent.Geometry.PopClipBoundary();
        }

        /// <summary>
        /// Undoes the last PushModelTransform on the shared target. Each push through either
        /// overload below needs exactly one pop, or later primitives are drawn with a leftover
        /// transform.
        /// </summary>
        public override bool PopModelTransform()
        {
            bool tmpBoolean = mParent.Geometry.PopModelTransform();

            return tmpBoolean;
        }

        /// <summary>
        /// The boundary is pushed onto the parent's geometry, not kept here, so PopClipBoundary on
        /// any wrapper of the same parent removes it.
        /// </summary>
        public override bool PushClipBoundary(ClipBoundary boundary)
        {
            bool tmpBoolean = mParent.Geometry.PushClipBoundary(boundary);

            return tmpBoolean;
        }

        /// <summary>
        /// Normal-vector overload; the target derives the transform itself.
        /// </summary>
        public override bool PushModelTransform(Autodesk.AutoCAD.Geometry.Vector3d normal)
        {
            bool tmpBoolean = mParent.Geometry.PushModelTransform(normal);

            return tmpBoolean;
        }

        public override bool PushModelTransform(Autodesk.AutoCAD.Geometry.Matrix3d matrix)
        {
            bool tmpBoolean = mParent.Geometry.PushModelTransform(matrix);

            return tmpBoolean;
        }

        /// <summary>
        /// Forwarded as two points. The target decides which is the origin and which sets the
        /// direction.
        /// </summary>
        public override bool Ray(Autodesk.AutoCAD.Geometry.Point3d point1, Autodesk.AutoCAD.Geometry.Point3d point2)
        {
            bool tmpBoolean = mParent.Geometry.Ray(point1, point2);

            return tmpBoolean;
        }

        /// <summary>
        /// Faces and optional edge, face and vertex data pass through unchanged. The layout of the
        /// faces list is interpreted only by the target.
        /// </summary>
        public override bool Shell(Autodesk.AutoCAD.Geometry.Point3dCollection points, Autodesk.AutoCAD.Geometry.IntegerCollection faces,
            EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals)
        {
            bool tmpBoolean = mParent.Geometry.Shell(points, faces, edgeData, faceData, vertexData, bAutoGenerateNormals);

            return tmpBoolean;
        }
        
        /// <summary>
        /// Explicit height, width and oblique overload. No text style is involved here.
        /// </summary>
        public override bool Text(Autodesk.AutoCAD.Geometry.Point3d position, Autodesk.AutoCAD.Geometry.Vector3d normal,
            Autodesk.AutoCAD.Geometry.Vector3d direction, double height, double width, double oblique, string message)
        {
            bool tmpBoolean = mParent.Geometry.Text(position, normal, direction, height, width, oblique, message);

            return tmpBoolean;
        }

        /// <summary>
        /// Style-driven overload. The raw flag and style object are forwarded as given.
        /// </summary>
        public override bool Text(Autodesk.AutoCAD.Geometry.Point3d position, Autodesk.AutoCAD.Geometry.Vector3d normal,
            Autodesk.AutoCAD.Geometry.Vector3d direction, string message, bool raw, TextStyle textStyle)
        {
            bool tmpBoolean = mParent.Geometry.Text(position, normal, direction, message, raw, textStyle);

            return tmpBoolean;
        }

        public override bool WorldLine(Autodesk.AutoCAD.Geometry.Point3d startPoint, Autodesk.AutoCAD.Geometry.Point3d endPoint)
        {
            bool tmpBoolean = mParent.Geometry.WorldLine(startPoint, endPoint);

            return tmpBoolean;
        }

        /// <summary>
        /// Read from the parent on every access, so it tracks the current model transform stack.
        /// </summary>
        public override Autodesk.AutoCAD.Geometry.Matrix3d WorldToModelTransform
        {
            get
            {
                Autodesk.AutoCAD.Geometry.Matrix3d tmpMatrix3d = mParent.Geometry.WorldToModelTransform;

                return tmpMatrix3d;
            }
        }

        public override bool Xline(Autodesk.AutoCAD.Geometry.Point3d point1, Autodesk.AutoCAD.Geometry.Point3d point2)
        {
            bool tmpBoolean = mParent.Geometry.Xline(point1, point2);

            return tmpBoolean;
        }

        /// <summary>
        /// The angle arguments are passed through without conversion. Axis lengths are not compared
        /// or validated before forwarding.
        /// </summary>
        public override bool EllipticalArc(Autodesk.AutoCAD.Geometry.Point3d center, Autodesk.AutoCAD.Geometry.Vector3d normal,
            double majorAxisLength, double minorAxisLength, double startDegreeInRads, double endDegreeInRads,
            double tiltDegreeInRads, ArcType arcType)
        {
            bool tmpBoolean = mParent.Geometry.EllipticalArc(center, normal, majorAxisLength, minorAxisLength, startDegreeInRads, endDegreeInRads, tiltDegreeInRads, arcType);

            return tmpBoolean;
        }
    }
}
