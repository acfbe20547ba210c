/*
 * Forwards AutoCAD's world-level geometry callbacks to a PreviewControl, so calls made on this
 * object end up on whatever the parent exposes as Geometry. Primitives, transform and clip stack
 * calls and the two transform properties pass their arguments through unchanged and return the
 * target's result. SetExtents and StartAttributesSegment have empty bodies, so reported extents
 * are dropped and attribute segments are never marked. The only state is the parent reference;
 * Geometry is read anew on every call, and the stacks it keeps are shared with any other wrapper
 * on the same parent, such as CustomViewportGeometry.
 */
using Autodesk.AutoCAD.GraphicsInterface;

namespace melrorio.Acad
{
    public class CustomWorldGeometry : WorldGeometry
    {
        /// <summary>
        /// Set once by the constructor and never replaced. A null value makes every forwarded
        /// member throw, but the two empty overrides still run without error.
        /// </summary>
        private PreviewControl mParent = null;

        /// <summary>
        /// The parent is stored without a check. Nothing is read from it until the first forwarded
        /// call.
        /// </summary>
        public CustomWorldGeometry(PreviewControl parent)
        {
            mParent = parent;
        }

        /// <summary>
        /// The extents are discarded. Neither this object nor the parent records them, so nothing
        /// here bounds the preview by them.
        /// </summary>
        public override void SetExtents(Autodesk.AutoCAD.DatabaseServices.Extents3d extents)
        {

        }

        /// <summary>
        /// Empty, so the start of an attribute segment is not passed to the parent and has no
        /// effect.
        /// </summary>
        public override void StartAttributesSegment()
        {

        }

        /// <summary>
        /// Forwarded with its arguments and result unchanged, like the other primitives in this
        /// class.
        /// </summary>
        public override bool Circle(Autodesk.AutoCAD.Geometry.Point3d center, double radius, Autodesk.AutoCAD.Geometry.Vector3d normal)
        {
            bool tmpBoolean = mParent.Geometry.Circle(center, radius, normal);

            return tmpBoolean;
        }

        public override bool Circle(Autodesk.AutoCAD.Geometry.Point3d firstPoint, Autodesk.AutoCAD.Geometry.Point3d secondPoint, Autodesk.AutoCAD.Geometry.Point3d thirdPoint)
        {
            bool tmpBoolean = mParent.Geometry.Circle(firstPoint, secondPoint, thirdPoint);

            return tmpBoolean;
        }

        public override bool CircularArc(Autodesk.AutoCAD.Geometry.Point3d center, double radius,
            Autodesk.AutoCAD.Geometry.Vector3d normal, Autodesk.AutoCAD.Geometry.Vector3d startVector,
            double sweepAngle, ArcType arcType)
        {
            bool tmpBoolean = mParent.Geometry.CircularArc(center, radius, normal, startVector, sweepAngle, arcType);

            return tmpBoolean;
        }

        public override bool CircularArc(Autodesk.AutoCAD.Geometry.Point3d start, Autodesk.AutoCAD.Geometry.Point3d point,
            Autodesk.AutoCAD.Geometry.Point3d endingPoint, ArcType arcType)
        {
            bool tmpBoolean = mParent.Geometry.CircularArc(start, point, endingPoint, arcType);

            return tmpBoolean;
        }

        /// <summary>
        /// Passes a nested drawable to the parent's geometry. Whatever that drawable emits goes to
        /// the target, not back through this wrapper.
        /// </summary>
        public override bool Draw(Autodesk.AutoCAD.GraphicsInterface.Drawable value)
        {
            bool tmpBoolean = mParent.Geometry.Draw(value);

            return tmpBoolean;
        }

        /// <summary>
        /// Mesh dimensions and point list reach the target as given. A mismatch between rows,
        /// columns and point count is left for the target to reject.
        /// </summary>
        public override bool Mesh(int rows, int columns, Autodesk.AutoCAD.Geometry.Point3dCollection points, EdgeData edgeData,
            FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals)
        {
            bool tmpBoolean = mParent.Geometry.Mesh(rows, columns, points, edgeData, faceData, vertexData, bAutoGenerateNormals);

            return tmpBoolean;
        }

        /// <summary>
        /// Fetched from the parent each time, so it includes any transform pushed through this
        /// object or its viewport counterpart on the same parent.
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
        /// Callers that use this overload through this class get a compiler warning. Forwarding is
        /// unchanged.
        /// </summary>
        [System.Obsolete]
        public override bool Polyline(Autodesk.AutoCAD.Geometry.Point3dCollection points, Autodesk.AutoCAD.Geometry.Vector3d normal,
            System.IntPtr subEntityMarker)
        {
            bool tmpBoolean = mParent.Geometry.Polyline(points, normal, subEntityMarker);

            return tmpBoolean;
        }

        /// <summary>
        /// fromIndex and segments select a run of segments of the given polyline entity. They are
        /// forwarded without a bounds check.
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
        /// Pops the parent's clip boundary stack. There is no return value, so an unbalanced pop
        /// goes unnoticed here.
        /// </summary>
        public override void PopClipBoundary()
        {
            mParent.Geometry.PopClipBoundary();
        }

        /// <summary>
        /// Must match an earlier PushModelTransform on the same parent. Otherwise the shared
        /// transform stack stays shifted for all later drawing.
        /// </summary>
        public override bool PopModelTransform()
        {
            bool tmpBoolean = mParent.Geometry.PopModelTransform();

            return tmpBoolean;
        }

        /// <summary>
        /// The boundary lives on the parent's stack, so it also clips geometry sent through any
        /// other wrapper of that parent until it is popped.
        /// </summary>
        public override bool PushClipBoundary(ClipBoundary boundary)
        {
            bool tmpBoolean = mParent.Geometry.PushClipBoundary(boundary);

            return tmpBoolean;
        }

        public override bool PushModelTransform(Autodesk.AutoCAD.Geometry.Vector3d normal)
        {
            bool tmpBoolean = mParent.Geometry.PushModelTransform(normal);

            return tmpBoolean;
        }

        /// <summary>
        /// Matrix overload. The matrix is pushed as given, and the target decides how it combines
        /// with any transform already on its stack.
        /// </summary>
        public override bool PushModelTransform(Autodesk.AutoCAD.Geometry.Matrix3d matrix)
        {
            bool tmpBoolean = mParent.Geometry.PushModelTransform(matrix);

            return tmpBoolean;
        }

        public override bool Ray(Autodesk.AutoCAD.Geometry.Point3d point1, Autodesk.AutoCAD.Geometry.Point3d point2)
        {
            bool tmpBoolean = mParent.Geometry.Ray(point1, point2);

            return tmpBoolean;
        }

        public override bool Shell(Autodesk.AutoCAD.Geometry.Point3dCollection points, Autodesk.AutoCAD.Geometry.IntegerCollection faces,
            EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals)
        {
            bool tmpBoolean = mParent.Geometry.Shell(points, faces, edgeData, faceData, vertexData, bAutoGenerateNormals);

            return tmpBoolean;
        }

        public override bool Text(Autodesk.AutoCAD.Geometry.Point3d position, Autodesk.AutoCAD.Geometry.Vector3d normal,
            Autodesk.AutoCAD.Geometry.Vector3d direction, double height, double width, double oblique, string message)
        {
            bool tmpBoolean = mParent.Geometry.Text(position, normal, direction, height, width, oblique, message);

            return tmpBoolean;
        }

        /// <summary>
        /// Style-driven text overload. The raw flag and style are not inspected here.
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
        /// Always read from the parent, so it mirrors ModelToWorldTransform's source.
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
        /// Angles and axis lengths are forwarded without conversion or checks.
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
