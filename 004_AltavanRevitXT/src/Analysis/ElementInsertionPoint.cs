/*
 * Writes a base point and a top point into custom instance parameters on each selected family
 * instance that is not a group member. Calculate first gathers the member ids of all groups in the
 * document, then walks the selection. Point-placed instances take base and top from their levels
 * if they are columns, or otherwise from their bounding box. Curve-placed instances take the first
 * two tessellation points of their curve. Both points are converted by the coordinate mode given
 * to the constructor and stored through CreateAndSet, with the parameter set chosen by category:
 * structural column, architectural column, or foundation for all others.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;

using Document = Autodesk.Revit.DB.Document;
using Group = Autodesk.Revit.DB.Group;
using Selection = Altavan.RevitXT.Library.Selection;

namespace Altavan.RevitXT.Analysis
{
    public class ElementInsertionPoint
    {
        Autodesk.Revit.UI.UIDocument _uidoc;
        UIApplication _application;

        /// <summary>
        /// Coordinate mode read by Calculate: 1 converts both points with ToProjectCoordinates, 2
        /// with ToSharedCoordinates, and any other value leaves them in the document's internal
        /// coordinates.
        /// </summary>
        int _sharedCoordinates;
        
        List<Element> _selectedElements;

        /// <summary>
        /// Reset to false at the start of each Calculate and set true when at least one selected
        /// element is a member of a group; such elements get no parameter values, and callers can
        /// read this after Calculate returns.
        /// </summary>
        public bool InGroup { get; set; }

        public ElementInsertionPoint(UIApplication app, int sharedCoordinates, List<Element> selectedElements)
        {
            _application = app;
            _uidoc = app.ActiveUIDocument;

            _sharedCoordinates = sharedCoordinates;

            _selectedElements = selectedElements;
        }

        /// <summary>
        /// With update true, an instance is recalculated only if the X parameter for its category
        /// already exists and has a value, and all others are skipped. With update false, every
        /// qualifying instance is processed.
        /// </summary>
        public void Calculate(bool update)
        {
            Document doc = _application.ActiveUIDocument.Document;

            InGroup = false;

            List<ElementId> ids = new List<ElementId>();

            // Builds a flat list of the member ids of all groups so each selected element can be
            // tested for membership; the Contains check keeps each id in the list once.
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
                // Group membership is tested first, so a grouped family instance is never written
                // to. The exact GetType comparison below matches only elements whose runtime type
                // is FamilyInstance itself, not a subclass.
                if(ids.Contains(e.Id))
                {
                    InGroup = true;
                }
                else if(e.GetType() == typeof(FamilyInstance))
                {
                    FamilyInstance fi = e as FamilyInstance;

                    // Null when the instance is placed by a curve rather than a point; in that
                    // case the LocationCurve branch further down supplies the coordinates.
                    var lCol = fi.Location as LocationPoint;

                    if(update)
                    {
                        Parameter paramInsertX = null;

                        // The category decides which X parameter is checked: structural columns,
                        // architectural columns, and any other category falls back to the
                        // foundation parameter, matching the write branches at the end of the
                        // loop.
                        if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                        {
                            paramInsertX = Parameters.get_Parameter(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_COLUMN_INSERTION_X);
                        }
                        else if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                        {
                            paramInsertX = Parameters.get_Parameter(fi, ALTAVAN_Parameters.ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_X);
                        }
                        else
                        {
                            paramInsertX = Parameters.get_Parameter(fi, ALTAVAN_Parameters.ALTAVAN_FOUNDATION_INSERTION_X);
                        }
                        // Skips the instance when its parameter is missing or empty, so an update
                        // run adds no values to instances that have no stored X value.
                        if(paramInsertX == null || !paramInsertX.ParamHasValue())
                        { 
                            continue; // move to next item in SelectedItems
                        }
                    }

                    double length = 0.0;
                    // x, y, z hold the base point and x2, y2, z2 the top point; they stay at 0
                    // when the location is neither a point nor a curve, but in that case nothing
                    // is written.
                    double x = 0, y = 0, z = 0, x2 = 0, y2 = 0, z2 = 0;

                    if(lCol != null) // LocationPoint
                    {
                        //get X in internal units of feet
                        x = lCol.Point.X;
                        //get Y in internal units of feet
                        y = lCol.Point.Y;

                        //set x2 to the value of x
                        x2 = x;
                        //set y2 to the value of y
                        y2 = y;

                        // For columns, z holds the base level elevation plus offset and z2 the
                        // top, so the point written as the insertion point is the base. With top
                        // at 12 and base at 0, length is 12 - 0 = 12. A missing level leaves its
                        // value at 0.
                        if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns
                            || fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                        {
                            //set z2 to be the TopLevel, represented by level.relative elevation + level offset
                            Level levelTop = Selection.GetById(doc, fi.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).AsElementId()) as Level;

                            if(levelTop != null)
                            {
                                z2 = levelTop.GetRelativeElevation() + fi.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).AsDouble();
                            }

                            //set z to be the BaseLevel, represented by level.relative elevation + level offset
                            Level levelBase = Selection.GetById(doc, fi.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM).AsElementId()) as Level;

                            if (levelBase != null)
                            {
                                z = levelBase.GetRelativeElevation() + fi.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).AsDouble();
                            }

                            //calculate the length
                            length = z2 - z;
                        }
                        else{
                            // For point-placed instances that are not columns, the top starts at
                            // the placement point's Z and is replaced by the bounding box when one
                            // exists, e.g. Min.Z 2 and Max.Z 5 give base 2 and top 5.
                            z2 = lCol.Point.Z;
                            BoundingBoxXYZ bb = fi.get_BoundingBox(null);
                            if (bb != null)
                            {
                                z2 = bb.Max.Z;
                                z = bb.Min.Z;
                            }
                            else{
                                // Without a bounding box, the type's take-off length sets how far
                                // the base sits below the placement point: with point Z 10 and
                                // length 3, z becomes 7. If the type has no such parameter, length
                                // stays 0 and the base equals the top.
                                Parameter typeParam = fi.Symbol.get_Parameter(BuiltInParameter.STRUCTURAL_FAMILY_TAKE_OFF_LENGTH_PARAM);
                                if(typeParam != null)
                                {
                                    length = typeParam.AsDouble();
                                }
                                z = z2 - length;
                            }
                        }
                    }

                    //create line element insertion point
                    LocationCurve lCurveCol = fi.Location as LocationCurve;
                    if (lCurveCol != null) // LocationCurve
                    {
                        // The first two tessellated points become base and top; for a straight
                        // line these are its two endpoints. Length is taken from the whole curve.
                        IList<XYZ> cPoints = lCurveCol.Curve.Tessellate();

                        x = cPoints[0].X;
                        y = cPoints[0].Y;
                        z = cPoints[0].Z;

                        x2 = cPoints[1].X;
                        y2 = cPoints[1].Y;
                        z2 = cPoints[1].Z;

                        length = lCurveCol.Curve.Length;
                    }

                    // Parameters are written only for instances with a point or curve location;
                    // all other instances are passed over.
                    if(lCol != null || lCurveCol != null)
                    {
                        XYZ insertionPoint = new XYZ(x, y, z);
                        XYZ insertionPointTop = new XYZ(x2, y2, z2);

                        // Base and top go through the same conversion, so both values stored on
                        // the instance are in one coordinate system.
                        switch(_sharedCoordinates)
                        {
                            case 1: // project
                                insertionPoint = insertionPoint.ToProjectCoordinates(_uidoc);
                                insertionPointTop = insertionPointTop.ToProjectCoordinates(_uidoc);
                            break;
                            case 2: // shared
                                insertionPoint = insertionPoint.ToSharedCoordinates(_uidoc);
                                insertionPointTop = insertionPointTop.ToSharedCoordinates(_uidoc);
                                break;
                        }

                        // Each category writes six values, base X/Y/Z and top X/Y/Z, through
                        // CreateAndSet, so a failure on one parameter is logged and the remaining
                        // ones are still attempted.
                        if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                        {
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_COLUMN_INSERTION_X, insertionPoint.X);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_COLUMN_INSERTION_Y, insertionPoint.Y);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_COLUMN_INSERTION_Z, insertionPoint.Z);

                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_COLUMN_INSERTION_X_TOP, insertionPointTop.X);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_COLUMN_INSERTION_Y_TOP, insertionPointTop.Y);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_COLUMN_INSERTION_Z_TOP, insertionPointTop.Z);
                        }
                        else if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                        {
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_X, insertionPoint.X);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_Y, insertionPoint.Y);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_Z, insertionPoint.Z);

                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_X_TOP, insertionPointTop.X);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_Y_TOP, insertionPointTop.Y);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_ARCHITECTURAL_COLUMN_INSERTION_Z_TOP, insertionPointTop.Z);
                        }
                        else
                        {
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_FOUNDATION_INSERTION_X, insertionPoint.X);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_FOUNDATION_INSERTION_Y, insertionPoint.Y);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_FOUNDATION_INSERTION_Z, insertionPoint.Z);

                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_FOUNDATION_INSERTION_X_TOP, insertionPointTop.X);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_FOUNDATION_INSERTION_Y_TOP, insertionPointTop.Y);
                            CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_FOUNDATION_INSERTION_Z_TOP, insertionPointTop.Z);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requests creation of the instance parameter before setting its value on the instance. An
        /// exception from either call is logged by its message and not rethrown, so that parameter
        /// keeps its old value while Calculate carries on.
        /// </summary>
        private void CreateAndSet(FamilyInstance fi, ALTAVAN_Parameter param, double val)
        {
            try
            {
                Parameters.CreateInstanceParameter(_application, param, true);
                Parameters.set_Parameter(fi, param, val);
            }catch(Exception ex) { Altavan.Library.TalnenixLog.LogError(ex.Message); }
        }
    }
}
