/*
 * Stores a length in a custom instance parameter for each selected family instance that is not a
 * group member, and picks how the length is measured by category. Calculate first collects the
 * member ids of all groups. Structural columns then use the approximate length of their analytical
 * model curve. Architectural columns use the top level elevation plus offset minus the same for
 * the base. Structural framing copies the built-in curve length, and each value goes through
 * CreateAndSet, which requests the parameter, sets it and logs any exception.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using System;
using System.Collections.Generic;
using Document = Autodesk.Revit.DB.Document;
using Group = Autodesk.Revit.DB.Group;

namespace Altavan.RevitXT.Analysis
{
    internal class ElementLength
    {
        UIDocument _uidoc;
        UIApplication _application;

        List<Element> _selectedElements;

        /// <summary>
        /// False after each Calculate unless a selected element belonged to a group; those elements
        /// are skipped entirely.
        /// </summary>
        public bool InGroup { get; set; }

        public ElementLength(UIApplication app, List<Element> selectedElements)
        {
            _application = app;
            _uidoc = app.ActiveUIDocument;

            _selectedElements = selectedElements;
        }

        /// <summary>
        /// With update true, only instances in the three handled categories whose length parameter
        /// already holds a value are recalculated, and other categories or empty parameters are
        /// skipped. With update false, every FamilyInstance is visited, but only those three
        /// categories get a value.
        /// </summary>
        public void Calculate(bool update)
        {
            Document doc = _application.ActiveUIDocument.Document;

            InGroup = false;

            List<ElementId> ids = new List<ElementId>();

            // Member ids of all groups are collected up front so that each selected element needs
            // only a list lookup to be excluded.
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
                else if(e.GetType() == typeof(FamilyInstance))
                {
                    FamilyInstance fi = e as FamilyInstance;

                    if(update)
                    {
                        Parameter paramLength = null;
                        if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                        {
                            paramLength = Parameters.get_Parameter(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_COLUMN_LENGTH);
                        }
                        else if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                        {
                            paramLength = Parameters.get_Parameter(fi, ALTAVAN_Parameters.ALTAVAN_ARCHITECTURAL_COLUMN_LENGTH);
                        }
                        else if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
                        {
                            paramLength = Parameters.get_Parameter(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_FRAMING_LENGTH);
                        }
                        if(paramLength == null || !paramLength.ParamHasValue())
                        {
                            continue;
                        }
                    }

                    Location loc = fi.Location;
                    
                    double length = 0.0;
                    double z = 0, z2 = 0;
                    
                    // The length parameter is written only in the three category branches below;
                    // an instance of any other category ends the iteration with nothing stored.
                    if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                    {
                        // A structural column with no analytical model gets no length and keeps
                        // whatever value it had.
                        var analyticalModel = fi.GetAnalyticalModel();
                        if(analyticalModel == null)
                        {
                            continue;
                        }
                        // The length comes from the analytical curve rather than from the levels
                        // used for architectural columns below.
                        length = analyticalModel.GetCurve().ApproximateLength;
                        CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_COLUMN_LENGTH, length);
                    }
                    else if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Columns)
                    {
                        //set z to be the TopLevel, represented by level.relative elevation + level offset
                        Level levelTop = Selection.GetById(doc, fi.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).AsElementId()) as Level;

                        if(levelTop != null)
                        {
                            z = levelTop.GetRelativeElevation() + fi.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).AsDouble();
                        }

                        //set z2 to be the BaseLevel, represented by level.relative elevation + level offset
                        Level levelBase = Selection.GetById(doc, fi.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM).AsElementId()) as Level;

                        if (levelBase != null)
                        {
                            z2 = levelBase.GetRelativeElevation() + fi.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).AsDouble();
                        }

                        //calculate the length
                        length = z - z2;
                        // Top is z and base is z2, so a column from 0 to 12 stores 12. A missing
                        // level counts as elevation 0.
                        CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_ARCHITECTURAL_COLUMN_LENGTH, length);
                    }
                    else if(fi.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
                    {
                        // Framing length is copied from Revit's STRUCTURAL_CURVE_LENGTH value
                        // instead of being measured from the location curve.
                        length = fi.get_Parameter(BuiltInParameter.STRUCTURAL_CURVE_LENGTH).AsDouble(); // internal value in Revit feet
                        CreateAndSet(fi, ALTAVAN_Parameters.ALTAVAN_STRUCTURAL_FRAMING_LENGTH, length);
                    }
                }
            }
        }

        /// <summary>
        /// Requests creation of the instance parameter, then sets the value; an exception from
        /// either call is logged by message and not rethrown, so Calculate moves on to the next
        /// element.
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
