/*
 * Applies three drawing cleanups to the entities returned by GetFilteredEntities: hiding visible
 * entities, joining open polylines whose ends meet within the precision, and erasing zero-length
 * polylines or repeated vertices. Each Run calls base.Run first and sets the dialog's progress
 * maximum. It then handles each id in its own transaction, describes every change as an
 * xx_CleanupCorrection, and alters the drawing only when HasPermission accepts it. The polyline
 * functions add corrected copies to model space; in preview they keep them and append their ids to
 * the list being walked, otherwise they erase them. Per-entity errors become dialog warnings, and
 * Escape stops the polyline loops by throwing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace melrorio.Acad.CleanupComponents
{
    /// <summary>
    /// Sets Visible to false on each visible filtered entity that HasPermission approves; entities
    /// that are already hidden produce no correction.
    /// </summary>
    public class xx_HideFunction : xx_CleanupFunction
    {
        public const string KEY = "Hide";

        /// <summary>
        /// Passes all five arguments unchanged to the base constructor.
        /// </summary>
        public xx_HideFunction(string key, string type, string layer, string color, string blockname) : base(key, type, layer, color, blockname)
        {

        }

        /// <summary>
        /// Always returns true. A failure on one entity becomes a warning and the loop goes on,
        /// with one progress step per id whether or not it succeeded.
        /// </summary>
        public override bool Run(xx_CleanupWizard dialog, bool preview)
        {
            base.Run(dialog, preview);
            bool result = true;

            ObjectIdCollection ids = GetFilteredEntities();
            if (ids.Count > 0)
            {
                Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                if (db != null)
                {
                    dialog.SetProgressMax(ids.Count);
                    foreach (ObjectId id in ids)
                    {
                        try
                        {
                            // One transaction per entity: an exception skips Commit, so disposing
                            // the transaction rolls back only that entity's change, and earlier
                            // commits stand.
                            using (Transaction tr = db.TransactionManager.StartTransaction())
                            {
                                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                                if (ent != null && ent.Visible)
                                {
                                    string info = "Hide " + xx_CleanupUtilities.GetEntityName(ent);
                                    // No preview copy is made for hiding, so the collection of
                                    // other entities stays empty and the only target is the entity
                                    // itself.
                                    ObjectIdCollection others = new ObjectIdCollection();
                                    ObjectIdCollection targets = new ObjectIdCollection();
                                    targets.Add(id);
                                    xx_CleanupCorrection correction = new xx_CleanupCorrection(info, others, targets);
                                    if (HasPermission(correction))
                                    {
                                        // The entity is opened for read while it is checked and
                                        // upgraded to write only once permission is given.
                                        ent.UpgradeOpen();
                                        ent.Visible = false;
                                        // The screen is refreshed after every single hide rather
                                        // than once at the end of the loop.
                                        Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
                                    }
                                }
                                tr.Commit();
                            }
                        }
                        catch (Exception e)
                        {
                            dialog.AddWarningInfo(this.Key + ": " + e.Message);
                        }
                        dialog.ProgressStep();
                    }
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Joins pairs of open polylines from the filtered set whose endpoints touch within
    /// GetPrecision, merging one polyline's vertices into the other and erasing the first.
    /// </summary>
    public class xx_JoinPseudoNodesFunction : xx_CleanupFunction
    {
        public const string KEY = "Join Pseudo Nodes";

        public xx_JoinPseudoNodesFunction(string key, string type, string layer, string color, string blockname) : base(key, type, layer, color, blockname)
        {

        }

        /// <summary>
        /// Returns true unless an exception escapes; Escape ends the run by throwing instead of by
        /// returning false.
        /// </summary>
        public override bool Run(xx_CleanupWizard dialog, bool preview)
        {
            base.Run(dialog, preview);
            bool result = true;

            ObjectIdCollection ids = GetFilteredEntities();
            if (ids.Count > 0)
            {
                // Precision is both the tolerance for endpoint matches and the smallest
                // start-to-end gap a polyline must have to take part.
                double precision = this.GetPrecision();
                Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                if (db != null)
                {
                    dialog.SetProgressMax(ids.Count);
                    bool aborted = false;
                    // Stops one short of the end because the last id has no later ids to pair
                    // with. ids.Count is read again on each pass, so ids appended in preview mode
                    // extend the loop.
                    for (int i = 0; i < ids.Count - 1; i++)
                    {
                        try
                        {
                            using (Transaction tr = db.TransactionManager.StartTransaction())
                            {
                                ObjectId pseudoNodeId = ids[i];
                                Polyline ent = tr.GetObject(pseudoNodeId, OpenMode.ForRead) as Polyline;
                                // The IsErased test matters because JoinPolylines erases polylines
                                // whose ids are still in ids.
                                if (ent != null && !ent.IsErased && ent.Visible)
                                {
                                    string layer = ent.Layer;
                                    // Polylines on locked layers are never used as the starting
                                    // polyline of a join.
                                    if (!xx_Layer.IsLocked(layer))
                                    {
                                        // A polyline whose start and end lie within precision of
                                        // each other is skipped below, whether it is nearly zero
                                        // length or runs back to its own start.
                                        Point3d pt1 = ent.StartPoint;
                                        Point3d pt2 = ent.EndPoint;
                                        Point2d lastVertex = Point2d.Origin;
                                        // do not join with zero-length polylines
                                        if (pt1.DistanceTo(pt2) > precision)
                                        {
                                            ObjectIdCollection others = new ObjectIdCollection();
                                            // Only ids after i are candidates, so each pair is
                                            // examined from its earlier member only.
                                            for (int j = i + 1; j < ids.Count; j++)
                                            {
                                                // do not compare with yourself
                                                if (j != i)
                                                {
                                                    others.Add(ids[j]);
                                                }
                                            }
                                            ObjectId otherId = ObjectId.Null;
                                            // The start point is tried first; the end point is
                                            // tried only when the start has no partner, so when
                                            // both ends touch other polylines the start wins.
                                            otherId = FindPseudoNodeAtPoint(tr, others, pt1, precision);
                                            if (otherId == ObjectId.Null)
                                            {
                                                otherId = FindPseudoNodeAtPoint(tr, others, pt2, precision);
                                            }
                                            if (otherId != ObjectId.Null)
                                            {
                                                Polyline pline1 = tr.GetObject(otherId, OpenMode.ForRead) as Polyline;
                                                // Identity-transform copies of both polylines are
                                                // added to model space and joined first, and the
                                                // joined copy's id is what the correction carries as
                                                // its other entity.
                                                Polyline pline2 = ent.GetTransformedCopy(Matrix3d.Identity) as Polyline;
                                                Polyline pline3 = pline1.GetTransformedCopy(Matrix3d.Identity) as Polyline;
                                                ObjectId newId1 = xx_Database.AddEntityToModelSpace(pline2);
                                                ObjectId newId2 = xx_Database.AddEntityToModelSpace(pline3);
                                                // Merges pline2's vertices into pline3 and erases
                                                // pline2. The returned touching vertex becomes the
                                                // correction location, with Z set to 0 because the
                                                // join works in 2D.
                                                lastVertex = this.JoinPolylines(pline2, pline3);
                                                string info = "Polylines joined";
                                                ObjectIdCollection others2 = new ObjectIdCollection();
                                                others2.Add(newId2);
                                                ObjectIdCollection targets = new ObjectIdCollection();
                                                targets.Add(pseudoNodeId);
                                                targets.Add(otherId);
                                                xx_CleanupCorrection correction = new xx_CleanupCorrection(info, others2, targets, new Point3d(lastVertex.X, lastVertex.Y, 0d));
                                                if (HasPermission(correction))
                                                {
                                                    ent.UpgradeOpen();
                                                    pline1.UpgradeOpen();
                                                    // Repeats the merge on the originals: ent's vertices
                                                    // go into pline1, ent is erased, and pline1 keeps
                                                    // otherId.
                                                    this.JoinPolylines(ent, pline1);
                                                    ent.DowngradeOpen();
                                                    pline1.DowngradeOpen();
                                                }

                                                // Outside preview the temporary copies are removed.
                                                // pline2 has normally been erased already by
                                                // JoinPolylines, hence the IsErased check.
                                                if (!preview)
                                                {
                                                    if (!pline2.IsErased)
                                                    {
                                                        pline2.Erase(true);
                                                    }
                                                    pline3.Erase(true);
                                                }
                                                else
                                                {
                                                    // The merged copy stays in the drawing and is queued
                                                    // at the end of ids, where the growing loop bound
                                                    // lets a later pass join it again.
                                                    ids.Add(newId2);
                                                    // this polyline could be joined also with other pseudo nodes and others has to be recalculated for new polyline
                                                }
                                            }
                                        }
                                    }
                                }
                                // An exception anywhere above skips this Commit, so the
                                // transaction's disposal rolls back what that iteration did
                                // through it.
                                tr.Commit();
                            }
                        }
                        catch (Exception e)
                        {
                            dialog.AddWarningInfo(this.Key + ": " + e.Message);
                        }
                        dialog.ProgressStep();
                        // Escape is polled once per id, after the progress step; the abort is
                        // reported by the exception thrown after the loop.
                        if (xx_CleanupUtilities.IsKeyPushedDown(System.Windows.Forms.Keys.Escape))
                        {
                            aborted = true;
                            break;
                        }
                    }
                    if(aborted)
                    {
                        result = false;
                        throw new Exception(this.Key + ": function aborted by user.");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first id in otherIds that opens as an open polyline of nonzero length, whose
        /// own ends are more than precision apart, and which has an end within precision of point
        /// in plan. Returns ObjectId.Null if there is none. Ids that fail to open or throw are
        /// skipped silently.
        /// </summary>
        private ObjectId FindPseudoNodeAtPoint(Transaction tr, ObjectIdCollection otherIds, Point3d point, double precision)
        {
            ObjectId result = ObjectId.Null;
            bool found = false;
            for (int i = 0; i < otherIds.Count && !found; i++)
            {
                try
                {
                    Polyline ent = tr.GetObject(otherIds[i], OpenMode.ForRead) as Polyline;
                    if (ent != null && !ent.IsErased && ent.Length > 0 && !ent.Closed)
                    {
                        Point3d pt1 = ent.StartPoint;
                        Point3d pt2 = ent.EndPoint;
                        // Uses Get2DDistance, so polylines at different elevations can still match
                        // when their ends coincide in plan.
                        found = ((Get2DDistance(pt1, point) <= precision) || (Get2DDistance(pt2, point) <= precision));
                        if (found && pt1.DistanceTo(pt2) <= precision)
                        {
                            found = false;
                        }
                        if (found)
                        {
                            result = otherIds[i];
                        }
                    }
                }
                catch (Exception)
                {
                    // do nothing
                }
            }
            return result;
        }

        /// <summary>
        /// Measures distance in the XY plane by moving pt1 to pt2's elevation first. For example,
        /// (0,0,5) and (3,4,0) give 5 instead of about 7.07.
        /// </summary>
        private double Get2DDistance(Point3d pt1, Point3d pt2)
        {
            double distance = pt1.DistanceTo(pt2);
            if (pt1.Z != pt2.Z)
            {
                Point3d pt3 = new Point3d(pt1.X, pt1.Y, pt2.Z);
                distance = pt3.DistanceTo(pt2);
            }
            return distance;
        }

        /// <summary>
        /// Appends pline1's vertices onto the end of pline2 nearest to pline1, dropping pline1's
        /// joint vertex, and reverses pline1 when both touching ends are starts or both are ends.
        /// Then pline1 is erased, so both polylines must be writable. Returns pline1's vertex at
        /// the joint.
        /// </summary>
        private Point2d JoinPolylines(Polyline pline1, Polyline pline2)
        {
            Point2d result = Point2d.Origin;
            List<Point2d> vertices = new List<Point2d>();
            List<double> bulges = new List<double>();


            // Bulge i belongs to the segment from vertex i to vertex i + 1; in an open polyline
            // the last bulge has no segment.
            int count = pline1.NumberOfVertices;
            for (int i = 0; i < count; i++)
            {
                vertices.Add(pline1.GetPoint2dAt(i));
                bulges.Add(pline1.GetBulgeAt(i));
            }
            // isStart tells whether pline1's start is at the joint, and isEndVertex true means
            // pline2's start is at the joint, false its end. Four distances are compared with
            // strict less-than, so ties keep the earlier pairing, start-to-start first.
            bool isStart = true;
            bool isEndVertex = true;
            Point2d startVertex = vertices[0];
            Point2d endVertex = vertices[count - 1];
            Point2d point21 = new Point2d(pline2.StartPoint.X, pline2.StartPoint.Y);
            Point2d point22 = new Point2d(pline2.EndPoint.X, pline2.EndPoint.Y);
            double distMin = startVertex.GetDistanceTo(point21);
            double dist = endVertex.GetDistanceTo(point21);
            if (dist < distMin)
            {
                distMin = dist;
                isStart = false;
            }
            dist = endVertex.GetDistanceTo(point22);
            if (dist < distMin)
            {
                distMin = dist;
                isStart = false;
                isEndVertex = false;
            }
            dist = startVertex.GetDistanceTo(point22);
            if (dist < distMin)
            {
                distMin = dist;
                isStart = true;
                isEndVertex = false;
            }
            result = isStart ? vertices[0] : vertices[vertices.Count - 1];
            // last vertex is starting one for children
            double lastBulge = bulges[0];
            // Start-to-start and end-to-end joins need pline1 reversed. With vertices v0..v3 and
            // bulges b0..b3 joined start-to-start, v0 is dropped, the vertices become v3,v2,v1 and
            // the bulges become -b2,-b1,-b0,-b3.
            if ((isStart && isEndVertex) || (!isStart && !isEndVertex))
            {
                if (isStart)
                {
                    vertices.RemoveAt(0);
                }
                else
                {
                    vertices.RemoveAt(vertices.Count - 1);
                }
                // Reversing a segment's direction flips the sign of its bulge, so every moved
                // bulge is negated after the order is reversed.
                vertices.Reverse();
                double lastbulge = bulges.Last();
                bulges.RemoveAt(bulges.Count - 1);
                bulges.Reverse();
                bulges.Add(lastbulge);
                for(int j = 0; j < bulges.Count; j++)
                {
                    bulges[j] = -bulges[j];
                }
                lastBulge = bulges[0];
                // For end-to-end with v0..v3, v3 is dropped and v2,v1,v0 get -b1,-b0,-b3. The
                // saved -b2 is the bulge of the new segment from pline2's end to v2.
                if (!isStart && !isEndVertex)
                {
                    bulges.RemoveAt(0);
                }
            }
            else
            {
                // No reversal is needed here. End-to-start drops v3 and b3 and inserts v0..v2 with
                // b0..b2 before pline2's start; start-to-end drops v0 and b0, while lastBulge
                // keeps b0 for the segment into v1.
                if (isStart)
                {
                    vertices.RemoveAt(0);
                    bulges.RemoveAt(0);
                }
                else
                {
                    vertices.RemoveAt(vertices.Count - 1);
                    bulges.RemoveAt(bulges.Count - 1);
                }
            }
            // set bulge for child polyline to direction
            int n = isEndVertex ? 0 : pline2.NumberOfVertices;
            // n = 0 inserts pline1's vertices before pline2's start. Otherwise they are appended
            // after its end, and pline2's old last vertex first gets lastBulge for the segment
            // leading into them.
            if (n > 0)
            {
                pline2.SetBulgeAt(n - 1, lastBulge);
            }
            for (int i = 0; i < vertices.Count; i++)
            {
                pline2.AddVertexAt(n, vertices[i], bulges[i], 0d, 0d);
                n++;
            }
            // After the call the caller's first polyline is erased; only pline2 carries the merged
            // geometry.
            pline1.Erase(true);
            return result;
        }
    }

    /// <summary>
    /// Erases polylines whose length is within the precision, and removes vertices that lie within
    /// the precision of their successor.
    /// </summary>
    public class xx_RemoveDoubleVerticesFunction : xx_CleanupFunction
    {
        public const string KEY = "Remove Double Vertices";

        public xx_RemoveDoubleVerticesFunction(string key, string type, string layer, string color, string blockname) : base(key, type, layer, color, blockname)
        {

        }

        /// <summary>
        /// Unlike the join, the catch is inside the transaction and Commit still runs, so changes
        /// made before an exception are kept; any exception makes the result false.
        /// </summary>
        public override bool Run(xx_CleanupWizard dialog, bool preview)
        {
            base.Run(dialog, preview);
            bool result = true;
            double precision = this.GetPrecision();

            ObjectIdCollection ids = GetFilteredEntities();
            if (ids.Count > 0)
            {
                Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                if (db != null)
                {
                    dialog.SetProgressMax(ids.Count);
                    bool aborted = false;
                    // Walks every id, including the last, and reads ids.Count again so copies
                    // appended in preview are checked too.
                    for (int i = 0; i < ids.Count; i++)
                    {
                        ObjectId pseudoNodeId = ids[i];
                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                Polyline ent = tr.GetObject(pseudoNodeId, OpenMode.ForRead) as Polyline;
                                if (ent != null && !ent.IsErased && ent.Visible)
                                {
                                    string layer = ent.Layer;
                                    if (!xx_Layer.IsLocked(layer))
                                    {
                                        bool zeroLengthPolyline = false;
                                        Point3d location = Point3d.Origin;
                                        // A polyline judged zero length is erased as a whole
                                        // instead of having its vertices removed.
                                        zeroLengthPolyline = isPolyLineZeroLength(ent, precision);
                                        if (zeroLengthPolyline)
                                        {
                                            // The correction location stays at the origin when the
                                            // polyline has no vertices.
                                            if (ent.NumberOfVertices > 0)
                                            {
                                                location = ent.GetPoint3dAt(0);
                                            }
                                            string info = "Erase zero length polyline.";
                                            ObjectIdCollection others = new ObjectIdCollection();
                                            ObjectIdCollection targets = new ObjectIdCollection();
                                            targets.Add(pseudoNodeId);
                                            xx_CleanupCorrection correction = new xx_CleanupCorrection(info, others, targets, location);

                                            if (HasPermission(correction))
                                            {
                                                ent.UpgradeOpen();
                                                ent.Erase(true);
                                                Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
                                            }
                                        }
                                        else
                                        {
                                            int n = ent.NumberOfVertices;
                                            if (n > 1)
                                            {
                                                List<int> verticesToRemove = new List<int>();
                                                // Lists j when vertex j is within precision of j +
                                                // 1, so the earlier vertex of each pair is removed.
                                                // For example, with (0,0), (0,0.0004), (5,0) and
                                                // precision 0.001, index 0 is listed.
                                                for (int j = 0; j < n - 1; j++)
                                                {
                                                    if (ent.GetPoint2dAt(j).GetDistanceTo(ent.GetPoint2dAt(j + 1)) <= precision)
                                                    {
                                                        verticesToRemove.Add(j);
                                                    }
                                                }
                                                bool closed = ent.Closed;
                                                // In a closed polyline the last vertex is also
                                                // listed when it repeats the first, because the
                                                // closing segment joins them.
                                                if (closed)
                                                {
                                                    if (ent.GetPoint2dAt(0).GetDistanceTo(ent.GetPoint2dAt(n - 1)) <= precision)
                                                    {
                                                        verticesToRemove.Add(n - 1);
                                                    }
                                                }
                                                if (verticesToRemove.Count > 0)
                                                {
                                                    // The list is built in ascending order, so reversing
                                                    // it removes the highest index first and leaves the
                                                    // lower indices still pointing at the same vertices.
                                                    verticesToRemove.Reverse();
                                                    foreach (int index in verticesToRemove)
                                                    {
                                                        location = ent.GetPoint3dAt(index);
                                                        // Each copy is taken from ent as it stands now, so
                                                        // it already lacks vertices removed by earlier
                                                        // approved corrections.
                                                        Polyline ent2 = ent.GetTransformedCopy(Matrix3d.Identity) as Polyline;
                                                        ent2.RemoveVertexAt(index);
                                                        ObjectId correctionId = xx_Database.AddEntityToModelSpace(ent2);
                                                        string info = "Remove double vertex.";
                                                        ObjectIdCollection others = new ObjectIdCollection();
                                                        others.Add(correctionId);
                                                        ObjectIdCollection targets = new ObjectIdCollection();
                                                        targets.Add(pseudoNodeId);
                                                        xx_CleanupCorrection correction = new xx_CleanupCorrection(info, others, targets, location);

                                                        if (HasPermission(correction))
                                                        {
                                                            // The first approved removal opens ent for write,
                                                            // and later removals in the same transaction reuse
                                                            // that open.
                                                            if (!ent.IsWriteEnabled)
                                                            {
                                                                ent.UpgradeOpen();
                                                            }
                                                            ent.RemoveVertexAt(index);
                                                        }
                                                        // Outside preview the copy is erased again; in
                                                        // preview it stays and its id is appended to ids for
                                                        // a later pass.
                                                        if (!preview)
                                                        {
                                                            ent2.Erase(true);
                                                        }
                                                        else
                                                        {
                                                            ids.Add(correctionId);
                                                        }
                                                        Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                result = false;
                                dialog.AddWarningInfo(this.Key + ": " + e.Message);
                            }
                            tr.Commit();
                        }
                        dialog.ProgressStep();
                        if (xx_CleanupUtilities.IsKeyPushedDown(System.Windows.Forms.Keys.Escape))
                        {
                            aborted = true;
                            break;
                        }
                    }
                    if(aborted)
                    {
                        result = false;
                        throw new Exception(this.Key + ": function aborted by user.");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// True when there are fewer than two vertices, or when the straight distances between
        /// consecutive vertices add up to at most precision. For example, (0,0) and (0.0005,0) with
        /// precision 0.001 give 0.0005, so the result is true.
        /// </summary>
        private bool isPolyLineZeroLength(Polyline pline, double precision)
        {
            bool result = false;
            int n = pline.NumberOfVertices;
            if(n < 2)
            {
                result = true;
            }
            else
            {
                double lenght = 0;
                for (int i = 0; i < n - 1; i++)
                {
                    Point2d pt1 = pline.GetPoint2dAt(i);
                    Point2d pt2 = pline.GetPoint2dAt(i + 1);
                    lenght = lenght + pt1.GetDistanceTo(pt2);
                }
                if (lenght <= precision)
                {
                    result = true;
                }
                if(!result)
                {
                    // As a second test, Polyline.Length is compared with precision; it counts arc
                    // lengths and, for a closed polyline, the closing segment.
                    if(pline.Length <= precision)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        private bool AnalysePolyline(ref Point3dCollection verticesToRemove)
        {
            bool result = true;
            return result;
        }
    }
}
