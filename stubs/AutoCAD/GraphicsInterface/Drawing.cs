// Stand-in for AutoCAD's graphics interface (Autodesk.AutoCAD.GraphicsInterface), not the real
// AutoCAD: what a drawable is, and the abstract geometry, context and viewport that a drawing
// program supplies and entities draw into. AutoCAD's graphics system is a renderer and is not
// rebuilt: nothing here draws; 008's preview control implements these.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    /// <summary>Anything that can draw itself; an object without geometry draws nothing.</summary>
    public abstract class Drawable : RXObject
    {
        /// <summary>Draws for all viewports; false asks for ViewportDraw as well.</summary>
        public virtual bool WorldDraw(WorldDraw wd) { return true; }
        public virtual void ViewportDraw(ViewportDraw vd) { }
    }

    public enum RegenType { StandardDisplay = 2 }
    public enum DeviationType { MaxDevForCurve = 1 }
    public enum ArcType { }
    public enum ImageOrg { }
    public enum ImageSource { }

    public class EdgeData { }
    public class FaceData { }
    public class VertexData { }
    public class ClipBoundary { }

    /// <summary>What world and viewport drawing share: the context of the drawing.</summary>
    public abstract class CommonDraw : RXObject
    {
        public abstract Context Context { get; }
    }

    /// <summary>The drawing that is being drawn and what kind of output it goes to.</summary>
    public abstract class Context : RXObject
    {
        public abstract Database Database { get; }
        public abstract bool IsBoundaryClipping { get; }
        public abstract bool IsPlotGeneration { get; }
        public abstract bool IsPostScriptOut { get; }
    }

    /// <summary>The primitives an entity draws itself with, in model coordinates.</summary>
    public abstract class Geometry : RXObject
    {
        public abstract bool Circle(Point3d center, double radius, Vector3d normal);
        public abstract bool Circle(Point3d firstPoint, Point3d secondPoint, Point3d thirdPoint);
        public abstract bool CircularArc(Point3d center, double radius, Vector3d normal, Vector3d startVector, double sweepAngle, ArcType arcType);
        public abstract bool CircularArc(Point3d start, Point3d point, Point3d endingPoint, ArcType arcType);
        public abstract bool Draw(Drawable value);
        public abstract bool Mesh(int rows, int columns, Point3dCollection points, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals);
        public abstract Matrix3d ModelToWorldTransform { get; }
        public abstract Matrix3d WorldToModelTransform { get; }
        public abstract bool Polygon(Point3dCollection points);
        [Obsolete]
        public abstract bool Polyline(Point3dCollection points, Vector3d normal, IntPtr subEntityMarker);
        public abstract bool Polyline(DatabaseServices.Polyline value, int fromIndex, int segments);
        [Obsolete]
        public abstract bool Polypoint(Point3dCollection points, Vector3dCollection normals, IntPtrCollection subentityMarkers);
        public abstract void PopClipBoundary();
        public abstract bool PopModelTransform();
        public abstract bool PushClipBoundary(ClipBoundary boundary);
        public abstract bool PushModelTransform(Vector3d normal);
        public abstract bool PushModelTransform(Matrix3d matrix);
        public abstract bool Ray(Point3d point1, Point3d point2);
        public abstract bool Shell(Point3dCollection points, IntegerCollection faces, EdgeData edgeData, FaceData faceData, VertexData vertexData, bool bAutoGenerateNormals);
        public abstract bool Text(Point3d position, Vector3d normal, Vector3d direction, double height, double width, double oblique, string message);
        public abstract bool Text(Point3d position, Vector3d normal, Vector3d direction, string message, bool raw, TextStyle textStyle);
        public abstract bool WorldLine(Point3d startPoint, Point3d endPoint);
        public abstract bool Xline(Point3d point1, Point3d point2);
        public abstract bool EllipticalArc(Point3d center, Vector3d normal, double majorAxisLength, double minorAxisLength, double startDegreeInRads, double endDegreeInRads, double tiltDegreeInRads, ArcType arcType);
    }

    public abstract class WorldGeometry : Geometry
    {
        public abstract void SetExtents(Extents3d extents);
        public abstract void StartAttributesSegment();
    }

    /// <summary>Adds what is drawn in device or eye coordinates of one viewport.</summary>
    public abstract class ViewportGeometry : Geometry
    {
        public abstract bool DeviceContextPolygon(Point3dCollection points);
        public abstract bool DeviceContextPolyline(Point3dCollection points);
        public abstract bool DeviceContextRasterImage(Point3d origin, Vector3d u, Vector3d v, Matrix2d pixel, ObjectId entityId,
            ImageOrg imageOrg, int imageWidth, int imageHeight, short imageColorDepth, bool transparency, ImageSource source,
            Vector3d unRotated, ImageOrg originalImage, Matrix2d unRotatedPixel, int unRotatedImageWidth, int unRotatedImageHeight);
        public abstract bool PolygonEye(Point3dCollection points);
        public abstract bool PolylineEye(Point3dCollection points);
    }

    public struct FrontAndBackClipping
    {
        public FrontAndBackClipping(bool clipFront, bool clipBack, double front, double back) { }
    }

    /// <summary>The viewport being drawn into: its camera and its transformations.</summary>
    public abstract class Viewport : RXObject
    {
        public abstract int AcadWindowId { get; }
        public abstract Point3d CameraLocation { get; }
        public abstract Point3d CameraTarget { get; }
        public abstract Vector3d CameraUpVector { get; }
        public abstract Extents2d DeviceContextViewportCorners { get; }
        public abstract Point3d DoInversePerspective(Point3d value);
        public abstract Point3d DoPerspective(Point3d value);
        public abstract Matrix3d EyeToModelTransform { get; }
        public abstract Matrix3d EyeToWorldTransform { get; }
        public abstract FrontAndBackClipping FrontAndBackClipping { get; }
        public abstract Point2d GetNumPixelsInUnitSquare(Point3d givenWorldPoint);
        public abstract bool IsPerspective { get; }
        public abstract double LinetypeGenerationCriteria { get; }
        public abstract double LinetypeScaleMultiplier { get; }
        public abstract Matrix3d ModelToEyeTransform { get; }
        public abstract Vector3d ViewDirection { get; }
        public abstract IntPtr ViewportId { get; }
        public abstract Matrix3d WorldToEyeTransform { get; }
    }
}
