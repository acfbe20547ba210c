/*
 * Trims or extends the ends of filtered polylines so they meet neighbouring filtered polylines.
 * Run visits each filtered polyline. At each end it gathers nearby entities with GetPolylinesAtPt,
 * turns those that are also filtered into straight segments with GetLineSegments, and asks
 * GetClosestIntersection where the polyline's last segment meets them. A hit just inside the end,
 * within the overshoot margin, trims the end. Otherwise a hit just beyond it, within the
 * undershoot margin, extends it. Each change is offered as an xx_CleanupCorrection, and the
 * original is edited only when HasPermission grants it.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;

namespace melrorio.Acad.CleanupComponents
{
    public class xx_TrimAndExtendFunction : xx_CleanupFunction
    {
        public new const string KEY = "Trim/Extend";

        public xx_TrimAndExtendFunction(string key, string type, string layer, string color, string blockname)
            : base(key, type, layer, color, blockname)
        {
        }

        /// <summary>
        /// Returns false only when Escape stops the loop, and true in every other case, including
        /// when nothing is filtered or there is no working database. Each polyline gets its own
        /// transaction, so an exception on one is reported as a warning and the loop goes on to the
        /// next.
        /// </summary>
        public override bool Run(xx_CleanupWizard dialog, bool preview)
        {
            base.Run(dialog, preview);

            ObjectIdCollection plineIds = GetFilteredEntities();

            if (plineIds.Count > 0)
            {
                double precision = GetPrecision();
                // Both margins are compared with point distances, so they are lengths in drawing
                // units: OvershootMarge limits how far an end may be pulled back, UndershootMarge
                // how far it may be pushed out.
                double undershootMargin = GetIniSettingDouble("UndershootMarge");
                double overshootMargin = GetIniSettingDouble("OvershootMarge");

                Database db = HostApplicationServices.WorkingDatabase;
                if (db != null)
                {
                    dialog.SetProgressMax(plineIds.Count);

                    // zoom extents to see what is going on
                    Autodesk.AutoCAD.Interop.AcadApplication acadApp = (Autodesk.AutoCAD.Interop.AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;
                    if (acadApp != null)
                    {
                        // Zooms to the whole drawing, repaints, and pumps pending Windows messages
                        // with DoEvents so the view updates while the loop runs.
                        acadApp.ZoomExtents();
                        Autodesk.AutoCAD.ApplicationServices.Application.UpdateScreen();
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // for each entity, prepare a list of entities that are at position = innerPt
                    // if this list is not empty, then draw a line from innerPt to outerPt and 
                    // check which entities are crossed by this line
                    // if the line crosses an entity before outerPt, then trim or extend the entity to the intersection point

                    bool aborted = false;

                    // The bound is read again on every pass, so copies appended to plineIds in
                    // preview mode are visited later in this same loop.
                    for (int i = 0; i < plineIds.Count; i++)
                    {
                        ObjectId plineId = plineIds[i];

                        try
                        {
                            // If an exception escapes before Commit, disposing the transaction
                            // aborts it, which undoes any edit made to this polyline.
                            Transaction trans = db.TransactionManager.StartTransaction();

                            using (trans)
                            {
                                Polyline pline = trans.GetObject(plineId, OpenMode.ForRead) as Polyline;

                                if (pline != null && !pline.IsErased)
                                {
                                    string layername = pline.Layer;
                                    // Polylines on layers that xx_Layer.IsLocked reports as locked
                                    // are skipped but still step the progress.
                                    if (!xx_Layer.IsLocked(layername))
                                    {
                                        // Both ends are captured before either changes, so the end
                                        // pass starts from the original end coordinate even after
                                        // the start pass moved the start.
                                        Point3d startPt = pline.StartPoint;
                                        Point3d endPt = pline.EndPoint;

                                        for (int j = 0; j < 2; j++)
                                        {
                                            // at start and end points
                                            Point3d innerPt = Point3d.Origin;
                                            if (j == 0)
                                            {
                                                innerPt = startPt;
                                            }
                                            else
                                            {
                                                innerPt = endPt;
                                            }

                                            // The search square uses the larger margin as its
                                            // half-width; margins of 2.0 and 1.0 give a 4 by 4
                                            // window centred on the end.
                                            ObjectIdCollection crossingEntityIds = GetPolylinesAtPt(innerPt, Math.Max(undershootMargin, overshootMargin));

                                            if (crossingEntityIds.Count > 0)
                                            {
                                                // remove entities that are not selected perviously
                                                // and remove entity itsef
                                                for (int k = 0; k < crossingEntityIds.Count; k++)
                                                {
                                                    // Only candidates that are themselves in plineIds
                                                    // count, and the polyline's own id is dropped so its
                                                    // own segments never stop it.
                                                    if (!plineIds.Contains(crossingEntityIds[k]) || crossingEntityIds[k] == plineId)
                                                    {
                                                        crossingEntityIds.RemoveAt(k);
                                                        // Stepping k back after RemoveAt keeps the entry
                                                        // that slid into slot k from being skipped.
                                                        k--;
                                                    }
                                                }

                                                if (crossingEntityIds.Count > 0)
                                                {
                                                    List<LineSegment2d> lines = GetLineSegments(crossingEntityIds);

                                                    // The test runs in 2D on X and Y; Z is dropped here
                                                    // and the moved end is later built at Z 0.
                                                    Point2d innerPt2d = new Point2d(innerPt.X, innerPt.Y);
                                                    Point2d outerPt2d = Point2d.Origin;
                                                    if (j == 0)
                                                    {
                                                        // The last segment runs from the tested end to its
                                                        // neighbouring vertex. That is vertex 1 for the
                                                        // start and the second-to-last vertex for the end.
                                                        // For a two-vertex polyline this neighbour is the
                                                        // other end, which the start pass may already have
                                                        // moved.
                                                        outerPt2d = pline.GetPoint2dAt(1);
                                                    }
                                                    else
                                                    {
                                                        outerPt2d = pline.GetPoint2dAt(pline.NumberOfVertices - 2);
                                                    }

                                                    LineSegment2d line = new LineSegment2d(innerPt2d, outerPt2d);

                                                    // Point2d.Origin stands for no hit, and distances
                                                    // are measured from innerPt2d because it is the
                                                    // segment's start.
                                                    Point2d iPt = GetClosestIntersection(line, lines, precision);

                                                    // shrink
                                                    bool extend = false;
                                                    bool shrink = false;
                                                    // Trim example: end (10,0), neighbour vertex (0,0),
                                                    // a crossing line at x = 9.6, precision 0.01 and
                                                    // overshoot 1.0. The hit lies 0.4 from the end,
                                                    // between precision and overshoot, and the segment
                                                    // length 10 exceeds 1.0, so the end is pulled back
                                                    // to (9.6,0).
                                                    if (iPt != Point2d.Origin && iPt.GetDistanceTo(innerPt2d) > precision && iPt.GetDistanceTo(innerPt2d) < overshootMargin)
                                                    {
                                                        // check max extension length
                                                        if (line.Length > overshootMargin)
                                                        {
                                                            // When the last segment is not longer than the
                                                            // overshoot margin, shrink stays false and the
                                                            // extension test runs instead.
                                                            shrink = true;
                                                        }
                                                    }

                                                    // extend
                                                    if (!shrink)
                                                    {
                                                        // The outer-to-inner vector points outward past the
                                                        // end, so moving the start along its unit vector
                                                        // lengthens the segment beyond the end by
                                                        // undershootMargin.
                                                        Vector2d tangentVector = outerPt2d.GetVectorTo(innerPt2d);
                                                        Vector2d normalVector = tangentVector.GetNormal();
                                                        line.Set(innerPt2d.TransformBy(Matrix2d.Displacement(undershootMargin * normalVector)), outerPt2d);
                                                        // Extend example: end (10,0), neighbour (0,0),
                                                        // undershoot 2.0, so the start moves to (12,0). A
                                                        // crossing line at x = 11.5 is the hit nearest
                                                        // (12,0), and it lies 1.5 from the original end,
                                                        // under 2.0, so the end is pushed out to (11.5,0).
                                                        iPt = GetClosestIntersection(line, lines, precision);
                                                        if (iPt != Point2d.Origin && iPt.GetDistanceTo(innerPt2d) > precision && iPt.GetDistanceTo(innerPt2d) < undershootMargin)
                                                        {
                                                            extend = true;
                                                        }
                                                    }

                                                    if (extend || shrink)
                                                    {
                                                        // set end point
                                                        Point3d newPt = new Point3d(iPt.X, iPt.Y, 0.0);

                                                        // An identity-transformed copy carries the moved
                                                        // end, so the correction can list it as the new
                                                        // entity and the original as the deleted one. The
                                                        // copy is added to model space to obtain its
                                                        // ObjectId.
                                                        Polyline newPline = pline.GetTransformedCopy(Matrix3d.Identity) as Polyline;
                                                        if (j == 0)
                                                        {
                                                            newPline.SetPointAt(0, iPt);
                                                        }
                                                        else
                                                        {
                                                            newPline.SetPointAt(pline.NumberOfVertices - 1, iPt);
                                                        }
                                                        ObjectId newPlineId = xx_Database.AddEntityToModelSpace(newPline);

                                                        string name = "Polyline " + (!extend ? "trimmed" : "extended");

                                                        // create correction
                                                        ObjectIdCollection newIds = new ObjectIdCollection();
                                                        newIds.Add(newPlineId);
                                                        ObjectIdCollection delIds = new ObjectIdCollection();
                                                        delIds.Add(plineId);
                                                        // newPt, the moved end at Z 0, is passed as the
                                                        // correction's location.
                                                        xx_CleanupCorrection correction = new xx_CleanupCorrection(name, newIds, delIds, newPt);
                                                        // register in dialog if permission is granted
                                                        if (HasPermission(correction))
                                                        {
                                                            // The polyline was opened for read, so it is
                                                            // upgraded before its vertex moves; without
                                                            // permission the original stays unchanged.
                                                            pline.UpgradeOpen();
                                                            if (j == 0)
                                                            {
                                                                pline.SetPointAt(0, iPt);
                                                            }
                                                            else
                                                            {
                                                                pline.SetPointAt(pline.NumberOfVertices - 1, iPt);
                                                            }
                                                        }

                                                        // Outside preview the copy is erased once the
                                                        // correction exists, leaving only the in-place edit.
                                                        // In preview the copy stays in the drawing and joins
                                                        // plineIds, so it also passes the neighbour filter
                                                        // for later polylines.
                                                        if (!preview)
                                                        {
                                                            // remove the highlgihted copy
                                                            newPline.Erase(true);
                                                        }
                                                        else
                                                        {
                                                            plineIds.Add(newPlineId);
                                                        }

                                                        // zoom extents to see what is going on
                                                        if (acadApp != null)
                                                        {
                                                            acadApp.ZoomExtents();
                                                            Autodesk.AutoCAD.ApplicationServices.Application.UpdateScreen();
                                                            System.Windows.Forms.Application.DoEvents();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                trans.Commit();
                            }
                        }
                        catch (Exception ex)
                        {
                            dialog.AddWarningInfo(Key + ": " + ex.Message);
                        }

                        dialog.ProgressStep();

                        // esc pushed down
                        if (xx_CleanupUtilities.IsKeyPushedDown(Keys.Escape))
                        {
                            aborted = true;
                            break;
                        }
                    }

                    if (aborted)
                    {
                        dialog.AddWarningInfo(Key + ": function aborted by user.");
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the ids selected by the crossing window around pt, with duplicates removed.
        /// These can be any entity type; the caller keeps only ids from its filtered set.
        /// </summary>
        private ObjectIdCollection GetPolylinesAtPt(Point3d pt, double precision)
        {
            ObjectIdCollection result = new ObjectIdCollection();

            ObjectIdCollection crossingEntityIds = GetCrossingEntitiesFromPoint(pt, precision);
            foreach (ObjectId id in crossingEntityIds)
            {
                if (!result.Contains(id))
                {
                    result.Add(id);
                }
            }

            return result;
        }

        /// <summary>
        /// Intersects line with every segment and keeps the hit nearest line.StartPoint. For
        /// example, a start of (10,0) with hits at (12,0) and (15,0) gives distances 2 and 5, so
        /// (12,0) wins. Returns Point2d.Origin when no segment is crossed, and callers read that as
        /// no hit.
        /// </summary>
        private Point2d GetClosestIntersection(LineSegment2d line, List<LineSegment2d> lines, double precision)
        {
            Point2d result = Point2d.Origin;
            double measuredMinDistance = double.MaxValue;

            Tolerance tol = new Tolerance(precision, precision);

            foreach (LineSegment2d tmpline in lines)
            {
                // A null result means this segment does not meet the line.
                Point2d[] intersectionPoints = tmpline.IntersectWith(line);
                if (intersectionPoints != null)
                {
                    foreach (Point2d p in intersectionPoints)
                    {
                        double d = p.GetDistanceTo(line.StartPoint);
                        if (d < measuredMinDistance)
                        {
                            measuredMinDistance = d;
                            result = p;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Selects through the active document's editor with a crossing window, a square of
        /// half-width precision around pt at Z 0. For example, pt (100,50) with precision 0.5 gives
        /// corners (100.5,50.5) and (99.5,49.5). Returns an empty collection when there is no
        /// active document, or when the selection fails or finds nothing.
        /// </summary>
        private ObjectIdCollection GetCrossingEntitiesFromPoint(Point3d pt, double precision)
        {
            ObjectIdCollection result = new ObjectIdCollection();

            Document adoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (adoc != null)
            {
                Point3d outerPt = new Point3d(pt.X + precision, pt.Y + precision, 0.0);
                Point3d innerPt = new Point3d(pt.X - precision, pt.Y - precision, 0.0);
                PromptSelectionResult res = adoc.Editor.SelectCrossingWindow(outerPt, innerPt);
                if (res.Status == PromptStatus.OK && res.Value.Count > 0)
                {
                    foreach (Autodesk.AutoCAD.EditorInput.SelectedObject so in res.Value)
                    {
                        result.Add(so.ObjectId);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Flattens each polyline into straight segments between consecutive vertices, plus a
        /// last-to-first segment when Closed. Four vertices give three segments when open and four
        /// when closed. Bulges are not read, so arc segments become chords. Ids that are not
        /// polylines, are erased or have fewer than two vertices add nothing.
        /// </summary>
        private List<LineSegment2d> GetLineSegments(ObjectIdCollection plineIds)
        {
            List<LineSegment2d> result = new List<LineSegment2d>();

            Database db = HostApplicationServices.WorkingDatabase;
            if (db != null)
            {
                Transaction trans = db.TransactionManager.StartTransaction();

                using (trans)
                {
                    foreach (ObjectId plineId in plineIds)
                    {
                        Polyline pline = trans.GetObject(plineId, OpenMode.ForRead) as Polyline;

                        if (pline != null && !pline.IsErased)
                        {
                            int vertexCount = pline.NumberOfVertices;
                            if (vertexCount > 1)
                            {
                                for (int i = 0; i < vertexCount - 1; i++)
                                {
                                    Point2d pt = pline.GetPoint2dAt(i);
                                    Point2d pt2 = pline.GetPoint2dAt(i + 1);

                                    LineSegment2d line = new LineSegment2d(pt, pt2);
                                    result.Add(line);
                                }

                                // close
                                if (pline.Closed)
                                {
                                    Point2d pt = pline.GetPoint2dAt(vertexCount - 1);
                                    Point2d pt2 = pline.GetPoint2dAt(0);

                                    LineSegment2d line = new LineSegment2d(pt, pt2);
                                    result.Add(line);
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
