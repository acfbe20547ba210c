/*
 * Wraps one Revit element with its document path and collects the geometric references that a
 * dimension line can measure to. GetReferences branches on the element's runtime type. A wall
 * gives centerline, core or face references according to the settings object, a grid gives its
 * curve, and a conduit gets two short detail lines on either side of its start point, whose
 * references are returned. The caller passes the dimension direction by ref, so the first straight
 * wall seen fixes it for the whole run. IsOnLine supports the wall branch by testing which
 * geometry lines lie along the wall's location line.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Altavan.RevitXT.Annotation.Models
{
    using Geometry = Altavan.RevitXT.Library.Geometry;
    using View = Autodesk.Revit.DB.View;

    /// <summary>
    /// Store settings for UI, which then can be dumped to Json in StringExtension
    /// Please refer to http://www.newtonsoft.com/json/help/html/T_Newtonsoft_Json_JsonObjectAttribute.htm
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class DimensionByLineModel
    {
        public const string NAME_PROPERTY = "Name";
        public const string NUMBER_PROPERTY = "Number";
        public const string LEVEL_PROPERTY = "Level";

        public const string DESCRIPTION_PROPERTY = "Description";

        public const string PATH_NAME_PROPERTY = "PathName";
        public const string FILE_NAME_PROPERTY = "FileName";

        /// <summary>
        /// Set only by the element constructor; GetReferences reads it immediately, so instances
        /// made with the parameterless constructor need it assigned before that call.
        /// </summary>
        public Element RvtElement { get; set; }
        public ElementId Id { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public string Level { get; set; }

        public string Description { get { return string.Format("{0} {1}", Number, Name); } }

        public string PathName { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Name, Number and Level are not filled here, so Description yields a single space (" ")
        /// until they are set.
        /// </summary>
        public DimensionByLineModel(Element element)
        {
            RvtElement = element;

            Id = RvtElement.Id;

            PathName = RvtElement.Document.PathName;
            FileName = Path.GetFileName(PathName);
        }

        public DimensionByLineModel()
        {

        }

        /// <summary>
        /// Builds the list fresh on every call and returns it empty when the element is neither a
        /// wall (with DimensionWalls on), a grid nor a conduit. The direction is written only while
        /// it is still null, so callers that loop over elements get the perpendicular of the first
        /// straight wall and keep it.
        /// </summary>
        internal List<Reference> GetReferences(View view, Options options, Options options3D, UiDimensionByLineModel sett, ref XYZ direction)
        {
            var references = new List<Reference>();

            var wall = RvtElement as Wall;
            // Grids further down are added whatever DimensionGridlines says; that flag acts
            // through the selection filter built in UiDimensionByLineModel.
            if (wall != null && sett.DimensionWalls == true)
            {
                var locCurve = wall.Location as LocationCurve;
                if (locCurve != null)
                {
                    var curve = locCurve.Curve;

                    // Only straight walls are handled; a wall whose location curve is an arc
                    // contributes no references and leaves the direction unchanged.
                    var line = locCurve.Curve as Line;
                    if (line != null)
                    {

                        // The cross product of the view direction and the wall vector lies in the
                        // view plane, perpendicular to the wall. For example, view direction
                        // (0,0,1) and a wall from (0,0,0) to (10,0,0) give (0,10,0). The result is
                        // not normalized, so its length scales with the wall length.
                        var newDir = view.ViewDirection.CrossProduct(line.GetLastPoint() - line.GetStartPoint());
                        if (direction == null)
                        {
                            direction = newDir;
                        }

                        if (sett.WallDimensioningType == UiDimensonWallByLineT.Centerline || sett.WallDimensioningType == UiDimensonWallByLineT.Core)
                        {
                            // Geometry is read with the caller's options and, below, filtered down
                            // to Line objects, each of which may carry a reference.
                            var elecGeomData = RvtElement.get_Geometry(options).GetObjects();
                            var elecGeomData3D = RvtElement.get_Geometry(options3D).GetObjects();

                            Line lastLine = null;
                            bool lineSet = false;
                            foreach (var geomObject in elecGeomData)
                            {
                                if (sett.WallDimensioningType != UiDimensonWallByLineT.CoreFaces)
                                {
                                    var visible = geomObject as Line;
                                    if (visible != null)
                                    {
                                        var reference = visible.Reference;
                                        if (reference != null && references.Contains(reference) == false)
                                        {
                                            var start1 = line.GetStartPoint();
                                            var end1 = line.GetLastPoint();

                                            var start2 = visible.GetStartPoint();
                                            var end2 = visible.GetLastPoint();

                                            // A geometry line counts as the source when both wall
                                            // endpoints fall on the infinite line through it. For
                                            // a location line (0,0)-(10,0) and a geometry line
                                            // (2,0)-(8,0), both checks compare Y = 0 and pass.
                                            var isSource = IsOnLine(start2, end2, start1) && IsOnLine(start2, end2, end1);
                                            // Core keeps every line that is off the location line,
                                            // and Centerline keeps the lines on it, so the two
                                            // modes take complementary sets.
                                            if (isSource == false && (sett.WallDimensioningType == UiDimensonWallByLineT.Core))
                                            {
                                                references.Add(visible.Reference);
                                            }

                                            if (isSource == true && (sett.WallDimensioningType == UiDimensonWallByLineT.Centerline))
                                            {
                                                references.Add(visible.Reference);
                                            }

                                            // The first source line is only remembered; on the
                                            // second, the first one is added once, unless it is
                                            // already present.
                                            if (isSource == true)
                                            {
                                                if (lineSet == false && lastLine != null)
                                                {
                                                    if (references.Contains(lastLine.Reference) == false)
                                                    references.Add(lastLine.Reference);
                                                    lineSet = true;
                                                }
                                                else
                                                {
                                                    lastLine = visible;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        if (sett.WallDimensioningType == UiDimensonWallByLineT.CoreFaces)
                        {
                            using (var trans = new MySubTransaction(view.Document))
                            {
                                trans.Start("this won't work");

                                var structure = wall.WallType.GetCompoundStructure();
                                var num = structure.GetNumberOfShellLayers(ShellLayerType.Exterior);
                                var layerCount = structure.GetLayers().Count;
                                var num2 = structure.GetNumberOfShellLayers(ShellLayerType.Interior);
                                if (structure.LayerCount > 6)
                                {
                                    structure.DeleteLayer(structure.LayerCount - 1);
                                    structure.DeleteLayer(0);
                                    wall.WallType.SetCompoundStructure(structure);
                                }

                                foreach (var face in HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior))
                                {
                                    if (references.Contains(face) == false)
                                        references.Add(face);
                                }

                                foreach (var face in HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior))
                                {
                                    if (references.Contains(face) == false)
                                        references.Add(face);
                                }

                                trans.RollBack();
                            }
                        }
                        else
                    
                        if (sett.WallDimensioningType == UiDimensonWallByLineT.Faces)
                        {
                            // Side faces from the exterior and interior shells are merged, and a
                            // face already in the list is not added a second time.
                            foreach (var face in HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior))
                            {
                                if (references.Contains(face) == false)
                                    references.Add(face);
                            }

                            foreach (var face in HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior))
                            {
                                if (references.Contains(face) == false)
                                    references.Add(face);
                            }
                        }

                    }
                }
            }
            
            var grid = RvtElement as Grid;
            if (grid != null)
            {
                // A grid adds its curve reference but never sets the direction, so a run of only
                // grids leaves the direction as the caller passed it.
                references.Add(grid.Curve.Reference);
            }

            var condut = RvtElement as Conduit;
            if (condut != null)
            {
                var locCurve = condut.Location as LocationCurve;
                if (locCurve != null)
                {

                    var l = UnitFormatUtils.Format(RvtElement.Document.GetUnits(), UnitType.UT_Length, locCurve.Curve.Length, true, false);

                    var plane = view.GetSketchPlane();
                    // The conduit start point is moved onto the view's sketch plane, using the
                    // plane's normal and origin, so that the helper lines are drawn in the view.
                    var point = locCurve.Curve.GetStartPoint().ClosestPointOnPlane(plane.Normal, plane.Origin);

                    var parame = condut.get_Parameter(BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM);
                    if (parame != null)
                    {
                        // Half the diameter places one stub on each side of the centre. For a
                        // diameter of 0.1 ft, the stubs sit 0.05 ft right and left along the
                        // view's right direction, and each runs 0.02 ft up. A dimension between
                        // their references then measures the full diameter.
                        var lenght = parame.AsDouble() / 2;
                        var dir = view.UpDirection.Normalize() * 0.02;
                        var dirRight = view.RightDirection.Normalize() * lenght;

                        var line = Geometry.CreateDetailLine(RvtElement.Document, point + dirRight, point + dir + dirRight);
                        references.Add(line.GeometryCurve.Reference);

                        line = Geometry.CreateDetailLine(RvtElement.Document, point - dirRight, point + dir - dirRight);
                        references.Add(line.GeometryCurve.Reference);
                    }
                }
            }

            return references;
        }

        /// <summary>
        /// Tests in plan only (Z is ignored) whether checkPoint lies on the infinite line through
        /// sp and ep. A horizontal line compares Y, a vertical line compares X, and any other line
        /// compares the parameter ratios along each axis. For sp (0,0), ep (4,2) and check (2,1),
        /// the ratios are 1/2 and 2/4, both 0.5, so the result is true. Coincident sp and ep take
        /// the first branch.
        /// </summary>
        private bool IsOnLine(XYZ sp, XYZ ep, XYZ checkPoint)
        {
            if ((ep.Y - sp.Y).EQ(0) == true)
            {
                return ep.Y.EQ(checkPoint.Y);
            }
            else
            if ((ep.X - sp.X).EQ(0) == true)
            {
                return ep.X.EQ(checkPoint.X);
            }
            else
            return 
                ((checkPoint.Y - sp.Y) / (ep.Y - sp.Y)).EQ((checkPoint.X - sp.X) / (ep.X - sp.X));
        }
    }
}
