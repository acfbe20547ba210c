/*
 * Writes total thickness into custom instance parameters for selected walls, floors, structural
 * foundation slabs and footprint roofs that are not group members. For floors and foundation slabs
 * it also writes a top and bottom elevation. Calculate gathers the member ids of all groups, then
 * for each element sums the layer widths of its type's compound structure. For floor-like
 * elements, the top is the level's relative elevation plus the height offset and the bottom is
 * that top minus the thickness; both are converted by the constructor's coordinate mode before
 * being set. Exceptions from parameter creation or setting are not caught here, so one ends the
 * run for the remaining elements.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using Document = Autodesk.Revit.DB.Document;
using Group = Autodesk.Revit.DB.Group;

namespace Altavan.RevitXT.Analysis
{
    public class ElementThickness
    {
        UIDocument _uidoc;
        UIApplication _application;

        List<Element> _selectedElements;

        /// <summary>
        /// Coordinate mode taken from the constructor's projectCoordinates argument: 0 converts the
        /// elevations with ToProjectCoordinates, 2 with ToSharedCoordinates, and 1 leaves them as
        /// computed from the level.
        /// </summary>
        int _sharedCoordinates;

        /// <summary>
        /// Reports whether any selected element was a group member and was therefore left
        /// untouched.
        /// </summary>
        public bool InGroup { get; set; }
        
        public ElementThickness(UIApplication app, int projectCoordinates, List<Element> selectedElements)
        {
            _application = app;
            _selectedElements = selectedElements;

            _uidoc = app.ActiveUIDocument;

            _sharedCoordinates = projectCoordinates;
        }

        /// <summary>
        /// With update true, an element is skipped unless the thickness parameter for its kind
        /// already has a value; elements outside the four handled kinds have no parameter to check
        /// and are always skipped. With update false, such elements fall through every branch below
        /// without a write.
        /// </summary>
        public void Calculate(bool update)
        {
            Document doc = _application.ActiveUIDocument.Document;

            InGroup = false;

            List<ElementId> ids = new List<ElementId>();

            var groups = Altavan.RevitXT.Library.Selection.GetByClass<Group>(doc);
            foreach(Group g in groups)
            {
                foreach(ElementId id in g.GetMemberIds())
                {
                    if(!ids.Contains(id))
                    {
                        ids.Add(id);
                    }
                }
            }
            foreach(Element e in _selectedElements)
            {
                if(ids.Contains(e.Id))
                {
                    InGroup = true;
                }
                else
                {
                    if(update)
                    {
                        Parameter paramTotalThickness = null;
                        // Walls and roofs are recognised by exact runtime type and floors and
                        // foundations by category; the same order decides the write branch below.
                        if(e.GetType() == typeof(Wall))
                        {
                            paramTotalThickness = Parameters.get_Parameter(e, ALTAVAN_Parameters.ALTAVAN_WALL_TOTAL_THICKNESS);
                        }
                        else if(e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors)
                        {
                            paramTotalThickness = Parameters.get_Parameter(e, ALTAVAN_Parameters.ALTAVAN_FLOOR_TOTAL_THICKNESS);
                        }
                        else if(e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation)
                        {
                            paramTotalThickness = Parameters.get_Parameter(e, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_FOUNDATION_TOTAL_THICKNESS);
                        }
                        else if(e.GetType() == typeof(FootPrintRoof))
                        {
                            paramTotalThickness = Parameters.get_Parameter(e, ALTAVAN_Parameters.ALTAVAN_ROOF_TOTAL_THICKNESS);
                        }
                        if(paramTotalThickness == null || !paramTotalThickness.ParamHasValue())
                        {
                            continue;
                        }
                    }
                    
                    if(e.GetType() == typeof(Wall))
                    {
                        double total = 0.0;

                        Wall w = e as Wall;
                        // Only basic walls are summed; other wall kinds keep whatever value they
                        // had.
                        if(w.WallType.Kind == WallKind.Basic)
                        {
                            // Thickness is the sum of the type's layer widths, e.g. layers of
                            // 0.05, 0.5 and 0.05 give 0.6 in internal units.
                            foreach(CompoundStructureLayer layer in w.WallType.GetCompoundStructure().GetLayers())
                            {
                                total += layer.Width;
                            }
                            Parameters.CreateInstanceParameter(_application, ALTAVAN_Parameters.ALTAVAN_WALL_TOTAL_THICKNESS, true);
                            Parameters.set_Parameter(w, ALTAVAN_Parameters.ALTAVAN_WALL_TOTAL_THICKNESS, total);
                        }
                    }
                    else if(e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors
                        || e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation)
                    {
                        double total = 0.0;
                        double o = 0.0; // the document origin point, translated from shared project coordinates if necessary

                        // Foundations are handled only when the element is a Floor object; other
                        // foundation elements pass through this branch without a write.
                        Floor floor = e as Floor;
                        if(floor != null)
                        {
                            if(_sharedCoordinates > 0)
                            {
                                ProjectLocation projlocation = _uidoc.Document.ActiveProjectLocation;
                                XYZ pOrigin = new XYZ(0, 0, 0);
                                ProjectPosition pp = projlocation.get_ProjectPosition(pOrigin);
                                foreach(BasePoint bp in Altavan.RevitXT.Library.Selection.GetByClass<BasePoint>(_uidoc.Document))
                                {
                                    if(!bp.IsShared)
                                    {
                                        double baseElevation = bp.get_Parameter(BuiltInParameter.BASEPOINT_ELEVATION_PARAM).AsDouble();
                                        if(_sharedCoordinates == 1) // translate from shared to project coordinates
                                        {
                                            o -= baseElevation;
                                        }
                                    }
                                }
                                o += pp.Elevation;
                            }
                            // All layers of the floor type are summed, e.g. a 0.1 finish over a
                            // 0.8 structure gives 0.9.
                            foreach(CompoundStructureLayer layer in floor.FloorType.GetCompoundStructure().GetLayers())
                            {
                                total += layer.Width;
                            }

                            // Height offset from the level, added to the level elevation to give
                            // the top surface.
                            double OffsetPT = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();
                            // All three parameters for the matching category are requested up
                            // front, before the three set calls at the end of this branch.
                            bool isFloor = e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Floors;
                            //Checking which parameter to update and create if needed
                            if (isFloor)
                            {
                                //Floor:Thickness
                                Parameters.CreateInstanceParameter(_application, ALTAVAN_Parameters.ALTAVAN_FLOOR_TOTAL_THICKNESS, true);
                                //Floor: Elevation
                                Parameters.CreateInstanceParameter(_application, ALTAVAN_Parameters.ALTAVAN_FLOOR_ELEVATION, true);
                                //Floor: Bottom elevation
                                Parameters.CreateInstanceParameter(_application, ALTAVAN_Parameters.ALTAVAN_FLOOR_BOTTOM_ELEVATION, true);
                            }
                            else
                            {
                                //Structural Foundation: Thickness
                                Parameters.CreateInstanceParameter(_application, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_FOUNDATION_TOTAL_THICKNESS, true);
                                //Structural Foundation: Elevation
                                Parameters.CreateInstanceParameter(_application, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_FOUNDATION_ELEVATION, true);
                                //Structural Foundation: Bottom elevation
                                Parameters.CreateInstanceParameter(_application, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_FOUNDATION_BOTTOM_ELEVATION, true);

                            }
                            double top_elev = 0.0, bottom_elev = 0.0;                         
                            
                            // Without a level, both elevations stay 0. Example: a level at 10,
                            // offset 0.5 and thickness 0.9 give top 10.5 and bottom 9.6.
                            Level level = floor.GetLevel();
                            if(level != null)
                            {
                                top_elev = level.GetRelativeElevation() + OffsetPT;
                                bottom_elev = level.GetRelativeElevation() + OffsetPT - total;
                            }
                            // Elevations are wrapped as points at X = Y = 0 so the point
                            // conversion helpers can be used; only Z is read back afterwards.
                            XYZ top_pt = new XYZ(0, 0, top_elev);
                            XYZ bottom_pt = new XYZ(0, 0, bottom_elev);
                            
                            if(_sharedCoordinates == 0) // project
                            {
                                top_pt = top_pt.ToProjectCoordinates(_uidoc);
                                bottom_pt = bottom_pt.ToProjectCoordinates(_uidoc);
                            }
                            else if(_sharedCoordinates == 2) // shared
                            {
                                top_pt = top_pt.ToSharedCoordinates(_uidoc);
                                bottom_pt = bottom_pt.ToSharedCoordinates(_uidoc);
                            }
                            top_elev = top_pt.Z;
                            bottom_elev = bottom_pt.Z;

                            // Thickness is stored unconverted, while the two elevations use the
                            // converted Z values.
                            Parameters.set_Parameter(floor, isFloor ? ALTAVAN_Parameters.ALTAVAN_FLOOR_TOTAL_THICKNESS : ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_FOUNDATION_TOTAL_THICKNESS, total);
                            Parameters.set_Parameter(floor, isFloor ? ALTAVAN_Parameters.ALTAVAN_FLOOR_ELEVATION : ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_FOUNDATION_ELEVATION, top_elev);
                            Parameters.set_Parameter(floor, isFloor ? ALTAVAN_Parameters.ALTAVAN_FLOOR_BOTTOM_ELEVATION : ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_FOUNDATION_BOTTOM_ELEVATION, bottom_elev);
                        }
                    }
                    else if(e.GetType() == typeof(FootPrintRoof))
                    {
                        double total = 0.0;

                        FootPrintRoof roof = e as FootPrintRoof;
                        // A roof type's compound structure can be null, and in that case nothing
                        // is written for the roof.
                        CompoundStructure cs = roof.RoofType.GetCompoundStructure();
                        if(cs != null && cs.GetLayers() != null)
                        {
                            foreach(CompoundStructureLayer layer in cs.GetLayers())
                            {
                                total += layer.Width;
                            }

                            // Roofs get only the summed thickness, with no elevation values.
                            Parameters.CreateInstanceParameter(_application, ALTAVAN_Parameters.ALTAVAN_ROOF_TOTAL_THICKNESS, true);
                            Parameters.set_Parameter(roof, ALTAVAN_Parameters.ALTAVAN_ROOF_TOTAL_THICKNESS, total);
                        }
                    }
                }
            }
        }
    }
}
