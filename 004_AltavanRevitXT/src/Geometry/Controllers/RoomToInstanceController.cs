/*
 * Turns selected rooms into floors. The constructor gathers levels, non-foundation floor types
 * sorted by name, and one model per selected room with positive area; each model holds the doors
 * whose from-room is that room. Before Execute, LoadSettings or the caller fills the options
 * (type, level, offset, boundary location, door and join flags). Execute builds one floor per room
 * from its first boundary list and, when doors or joining are on, rebuilds it from a polygon
 * union. With joining on, all room floors are then merged through the same JoinPolygons and
 * CreateFloorFromPolys path.
 */
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Geometry.Models;
using Altavan.RevitXT.Properties;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using Altavan.RevitXT.Library.Controllers;

namespace Altavan.RevitXT.Geometry.Controllers
{
    class RoomToInstanceController : RvtController
    {
        /// <summary>
        /// One entry per accepted room, filled only in the constructor and walked in order by
        /// Execute.
        /// </summary>
        List<RoomToInstanceModel> RoomModels;

        public List<Level> RvtLevels { get; set; }
        public List<FloorType> RvtFloorTypes { get; set; }
        public int RoomCount { get; set; }
        public FloorType SelectedFloorType { get; set; }
        public bool JoinSelectedFloors { get; set; }
        public bool TakeDoorIntoAccount { get; set; }
        public double OffsetFromFloor { get; set; }
        public Level SelectedLevel { get; set; }
        public string BoundaryLocation { get; set; }

        public RoomToInstanceController(UIApplication uiapp) : base(uiapp)
        {
            RoomModels = new List<RoomToInstanceModel>();

            // Get Revit levels
            RvtLevels = Doc.GetLevels();

            // Get doors from model
            List<Element> RvtDoors = Selection.GetFromModel(Doc, BuiltInCategory.OST_Doors);
                                   
            // Get Revit Floor Types
            RvtFloorTypes = new List<FloorType>();
            foreach (FloorType ft in Doc.GetFloorTypes())
            {
                if (!ft.IsFoundationSlab) RvtFloorTypes.Add(ft);
            }
            
            if (RvtFloorTypes.Count > 0) RvtFloorTypes = RvtFloorTypes.OrderBy(ft => ft.Name).ToList();
            
            foreach (Element el in RvtSelection.GetElements(Doc))
            {
                // Compares the exact runtime type, so only elements whose class is exactly Room
                // are taken from the selection, and other selected elements are ignored.
                if (el.GetType() == typeof(Room))
                {
                    Room rvtRoom = (Room)el;
                    // Rooms with zero area get no model and are not counted.
                    if (rvtRoom != null  && rvtRoom.Area > 0)
                    {
                        RoomToInstanceModel rtiModel = new RoomToInstanceModel
                        {
                            RvtRoom = rvtRoom
                        };

                        // Every door in the model is tested against each room; a door is compared
                        // through a single from-room id, so it lands in at most one room's list.
                        foreach (Element elDoor in RvtDoors)
                        {
                            Room relatedRoom = elDoor.GetFromRoom();

                            if (relatedRoom != null && relatedRoom.Id == rvtRoom.Id) rtiModel.Doors.Add(elDoor);
                        }

                        RoomModels.Add(rtiModel);

                        RoomCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the BoundaryLocation label back to the enum by comparing it with each localized
        /// label in turn; when nothing matches, the options keep their default location.
        /// </summary>
        SpatialElementBoundaryOptions GetBoundaryOptions()
        {
            SpatialElementBoundaryOptions options = new SpatialElementBoundaryOptions();

            if (BoundaryLocation.IsEqualTo(GetLabelFor(SpatialElementBoundaryLocation.Finish)))
            {
                options.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish;
            }
            else if (BoundaryLocation.IsEqualTo(GetLabelFor(SpatialElementBoundaryLocation.Center)))
            {
                options.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Center;
            }
            else if (BoundaryLocation.IsEqualTo(GetLabelFor(SpatialElementBoundaryLocation.CoreCenter)))
            {
                options.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.CoreCenter;
            }
            else if (BoundaryLocation.IsEqualTo(GetLabelFor(SpatialElementBoundaryLocation.CoreBoundary)))
            {
                options.SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.CoreBoundary;
            }

            return options;
        }

        /// <summary>
        /// Builds the label from the enum name via CamelCaseToString, appends " Boundary Location"
        /// and localizes it through Locale._T; GetBoundaryOptions compares against these same
        /// strings.
        /// </summary>
        internal string GetLabelFor(SpatialElementBoundaryLocation boundaryLocation)
        {
            return Altavan.Library.Locale._T(boundaryLocation.ToString().CamelCaseToString().ConcatWith(" Boundary Location"));
        }

        public override void Execute()
        {
            // Get the boundary options
            SpatialElementBoundaryOptions boundary_options = GetBoundaryOptions();

            // Holds the final floor of each room, in RoomModels order, for the join step.
            List<Floor> floorsToJoin = new List<Floor>();

            foreach (RoomToInstanceModel rtiModel in RoomModels)
            {
                // Get the room boundaries
                CurveArray boundaryCurves = new CurveArray();

                List<List<List<BoundarySegment>>> bs = rtiModel.GetBoundaries(boundary_options);

                // Counts segment lists across the whole nested result, and only curves of the
                // first list (counter equal to 1) are appended. A result holding two lists of four
                // segments each therefore gives a four-curve outline.
                int boundariesCounter = 0;
                
                foreach (List<List<BoundarySegment>> segments in bs)
                {
                    foreach (List<BoundarySegment> segment in segments)
                    {
                        boundariesCounter++;

                        foreach (BoundarySegment boundarySegment in segment)
                        {
                            // Collect the segment curves
                            Curve crv = boundarySegment.GetSegmentCurve();

                            if (boundariesCounter <= 1)
                            {
                                boundaryCurves.Append(crv);
                            }
                        }
                    }
                }

                #region Create Floor
                // Create floor from polygon
                Floor floor = Doc.Create.NewFloor(boundaryCurves, false);
                // Applies the selected type, level and offset and regenerates before the floor's
                // polygon is read below.
                SetFloorLevelAndType(floor);

                // Either option replaces this plain floor: its polygon, plus door polygons when
                // enabled, is unioned and rebuilt as new floor elements.
                if (TakeDoorIntoAccount || JoinSelectedFloors)
                {
                    List<Polygon> polygons = new List<Polygon>();

                    // Collect Floor polygon and its doors polygon
                    polygons.AddRange(floor.get_Polygon());

                    // Delete default floor
                    Doc.DeleteElement(floor);
                    // The polygon was already read, so the original floor can go; regenerating
                    // updates the model before the replacement floors are created.
                    Doc.RegenerateDocument();
                    
                    // Only doors hosted in basic or stacked walls add a polygon; doors in curtain
                    // walls, in other hosts or with no host add nothing.
                    if (TakeDoorIntoAccount)
                    foreach (Element elDoor in rtiModel.Doors)
                    {
                        FamilyInstance fInstance = elDoor as FamilyInstance;

                        if (fInstance != null)
                        {
                            Wall wfcm = fInstance.Host as Wall;

                            if (wfcm != null && wfcm.WallType != null)
                            {
                                if (wfcm.WallType.Kind == WallKind.Basic || wfcm.WallType.Kind == WallKind.Stacked)
                                    polygons.Add(fInstance.get_PolygonFromDoor());
                            }
                        }
                    }

                    // Join doors into inner floor and create
                    List<Polygon> jPolys = JoinPolygons(polygons);
                    // CreateFloorFromPolys returns only the last outer floor it makes. If the
                    // union leaves several outer polygons, the earlier floors stay in the
                    // document, but only this one goes on to floorsToJoin.
                    floor = CreateFloorFromPolys(jPolys);
                }

                floor.UpdateGraphics(Doc);
                Doc.RegenerateDocument();

                floor.UpdateGraphics(Doc);
                Doc.RegenerateDocument();

                floorsToJoin.Add(floor);
                #endregion
            }

            // Each floor's polygons are added, the running list is re-unioned at once, and then
            // the floor is deleted. Two touching room outlines therefore collapse into one contour
            // and come back as a single floor.
            if (JoinSelectedFloors)
            {
                List<Polygon> polys = new List<Polygon>();
                
                foreach (Floor f in floorsToJoin)
                {
                    polys.AddRange(f.get_Polygon());
                    polys = JoinPolygons(polys);
                    Doc.DeleteElement(f);
                }

                CreateFloorFromPolys(polys);
            }
        }

        /// <summary>
        /// The first contour of each polygon becomes a closed loop of lines. An outer contour
        /// creates a new floor with the selected settings. A hole contour is cut as an opening in
        /// the floor created most recently before it, so a hole must follow its outer polygon in
        /// the list.
        /// </summary>
        Floor CreateFloorFromPolys(List<Polygon> polys)
        {
            Floor floor = null;

            foreach (Polygon poly in polys)
            {
                CurveArray curves = Doc.Application.Create.NewCurveArray();
                VertexList contour = poly.Contour[0];

                int nofVertices = contour.NofVertices;
                for (int i=0; i<nofVertices; i++)
                {
                    // Wraps the last vertex back to the first: with four vertices the edges run
                    // 0-1, 1-2, 2-3 and 3-0.
                    int next = (i + 1) % nofVertices;
                    Vertex vertex1 = contour.Vertex[i];
                    Vertex vertex2 = contour.Vertex[next];

                    XYZ p1 = Doc.Application.Create.NewXYZ(vertex1.X, vertex1.Y, 0);
                    XYZ p2 = Doc.Application.Create.NewXYZ(vertex2.X, vertex2.Y, 0);

                    // Consecutive vertices that coincide are skipped, so no zero-length edge is
                    // built.
                    if (!p1.IsAlmostEqualTo(p2))
                    {
                        Line pLine = Doc.CreateNewLineBound(p1, p2);
                        curves.Append(pLine);
                    }
                }

                if (poly.ContourIsHole[0])
                {
                    Doc.Create.NewOpening(floor, curves, false);
                }
                else
                {
                    // Create floor from polygon
                    floor = Doc.Create.NewFloor(curves, false);
                    SetFloorLevelAndType(floor);
                }
            }

            return floor;
        }

        /// <summary>
        /// Sets the type, the level and, where the offset parameter exists, the offset.
        /// SelectedFloorType and SelectedLevel are used as they are, and LoadSettings never assigns
        /// SelectedLevel, so the caller must.
        /// </summary>
        void SetFloorLevelAndType(Floor floor)
        {
            floor.FloorType = SelectedFloorType;
            Parameter fLevel = floor.get_Parameter(BuiltInParameter.LEVEL_PARAM);
            Parameter fOffset = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);

            floor.UpdateGraphics(Doc);
            fLevel.Set(SelectedLevel.Id);

            if (fOffset != null) fOffset.Set(OffsetFromFloor);

            floor.UpdateGraphics(Doc);
            Doc.RegenerateDocument();
        }
        
        public override void LoadSettings()
        {
            // The floor type is stored by name; FirstOrDefault yields null when no current type
            // has the saved name.
            SelectedFloorType = RvtFloorTypes.Where(ft => ft.Name.IsEqualTo(Settings.Default.FloorFamily)).FirstOrDefault();
            JoinSelectedFloors = Settings.Default.JoinSelectedFloors;
            TakeDoorIntoAccount = Settings.Default.TakeDoorIntoAccount;
            BoundaryLocation = Settings.Default.BoundaryLocation;
            OffsetFromFloor = Settings.Default.OffsetFromFloor;
        }

        public override void SaveSettings()
        {
            // Reads SelectedFloorType.Name, so a floor type must be selected before saving.
            Settings.Default.FloorFamily = SelectedFloorType.Name;
            Settings.Default.JoinSelectedFloors = JoinSelectedFloors;
            Settings.Default.TakeDoorIntoAccount = TakeDoorIntoAccount;
            Settings.Default.BoundaryLocation = BoundaryLocation;
            Settings.Default.OffsetFromFloor = OffsetFromFloor;

            Settings.Default.Save();
        }

        /// <summary>
        /// Greedy merge that empties the input list. It takes the first remaining polygon and, if
        /// that is not a hole, tries a union with each other non-hole polygon, starting from the
        /// back. A union is kept only while it stays one contour. Example: A overlaps B but not C,
        /// so A∪B replaces A and B is removed, while A∪C has two contours and C waits for a later
        /// pass. Holes pass through unchanged.
        /// </summary>
        List<Polygon> JoinPolygons(List<Polygon> polygons)
        {
            List<Polygon> joinedPolygons = new List<Polygon>();

            while (polygons.Count > 0)
            {
                // Pick first polygon
                Polygon polygon = polygons.First();
                joinedPolygons.Add(polygon);
                polygons.Remove(polygon);

                // search for overlap
                if (!polygon.ContourIsHole[0])
                {
                    for (int i = polygons.Count - 1; i >= 0; i--)
                    {
                        Polygon thisPoly = polygons[i];

                        if (!thisPoly.ContourIsHole[0])
                        {
                            Polygon newPoly = joinedPolygons[joinedPolygons.Count - 1].Clip(GpcOperation.Union, thisPoly);

                            // Two contours mean the pieces stayed apart or the union enclosed a
                            // hole; either way the union is rejected.
                            if (newPoly.NofContours < 2)
                            {
                                polygons.Remove(thisPoly);
                                joinedPolygons[joinedPolygons.Count - 1] = newPoly;
                            }
                        }
                    }
                }
            }

            return joinedPolygons;
        }
    }
}
