/*
 * Links AutoCAD drawing entities to Revit element ids, which are stored as "Revit" xdata (an Int16
 * 1 followed by the id string), and turns those elements into scaled 2D views and sections in
 * model space. Lookup helpers map Revit ids to model-space object ids and back, copy element
 * groups and their nearby entities into another database, and rotate them. GenerateViewSection
 * reads the entities and unites their solids. It then gets visible and hidden lines or a section
 * region through hidden-line removal, maps them into a frame at a moving draw point, clips them to
 * that frame, tags them with "Revit" and "PriteVo" xdata and adds them to model space. The list
 * overload lays these views out in rows and then draws footer texts. Several methods open
 * NordeRo.ini themselves, and the volume, centroid, section and extents helpers recurse into
 * exploded block references and dispose the temporary parts they make.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.IO;

using resource = NordeRo.Resource;
using Surface = Autodesk.AutoCAD.DatabaseServices.Surface;
using ExportXMLInfo;
using melrorio.Settings.Legacy;
using melrorio.Acad;
using melrorio;
using melrorio.Settings;

namespace NordeRo.Acad
{
    public partial class Utilities
    {
        /// <summary>
        /// Orders points by the curve parameter at which each lies, so sorting puts them in the
        /// order met when walking the curve from its start; GetSortedPointsAlongCurve uses it
        /// before a curve is split.
        /// </summary>
        public class PointAlongCurveSorter : IComparer<Point3d>
        {
            /// <summary>
            /// Must be set before sorting; Compare reads it for every pair, and the points are
            /// expected to lie on it.
            /// </summary>
            public Curve Curve { get; set; }
        
            public int Compare(Point3d pt1, Point3d pt2)
            {
                // If GetParameterAtPoint throws, the values computed so far stand and the rest
                // stay 0; for example a failure on pt1 leaves both at 0, so the pair compares
                // equal and List.Sort keeps no particular order for them.
                double par1 = 0;
                double par2 = 0;
                try
                {
                    par1 = Curve.GetParameterAtPoint(pt1);
                    par2 = Curve.GetParameterAtPoint(pt2);
                }
                catch (Exception) { }
                // Returns -1, 0 or 1 like a standard comparer; equal parameters give 0.
                int result = 0;
                if (par1 < par2)
                    result = -1;
                else if (par2 < par1)
                    result = 1;
                return result;
            }
        }

        // get the integer id's of the revit elements for every object id given
        public static List<int> GetRevitIdsFromObjectIds(ObjectIdCollection objectIds)
        {
            // Each distinct Revit id appears once, in the order first met; entities without a
            // Revit id string are skipped.
            List<int> result = new List<int>();
            if (objectIds.Count > 0)
            {
                // All ids are taken to share the database of the first one; an empty collection
                // returns an empty list without opening a transaction. The transaction only reads,
                // and leaving the using block disposes it without Commit.
                using (Transaction currentTrans = objectIds[0].Database.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId currentId in objectIds)
                    {
                        Entity ent = currentTrans.GetObject(currentId, OpenMode.ForRead) as Entity;
                        if (ent != null)
                        {
                            string revitidstr = GetEntityIdString(ent);
                            if (!string.IsNullOrEmpty(revitidstr))
                            {
                                // The id string is the one GetEntityIdString finds after the Int16
                                // 1 marker, turned into an int by xx_AcadConvert.toInt.
                                int revitid = xx_AcadConvert.toInt(revitidstr);
                                if (!result.Contains(revitid)) result.Add(revitid);
                            }
                        }
                    }
                }
            }
            return result;
        }

        // get the autocad object idsfor the given list of revit id's
        public static ObjectIdCollection GetObjectIdsFromRevitIds(List<int> RevitIds, Autodesk.AutoCAD.DatabaseServices.Database dwg)
        {
            // Only model space is scanned, so entities in other layouts or block definitions are
            // never returned; the result follows model-space order and holds every entity whose id
            // is listed, so one Revit id can give several object ids.
            ObjectIdCollection result = new ObjectIdCollection();
            Transaction currentTrans = dwg.TransactionManager.StartTransaction();
            try
            {
                BlockTable bt = currentTrans.GetObject(dwg.BlockTableId, OpenMode.ForRead) as BlockTable;
                if (bt != null)
                {
                    BlockTableRecord msRecord = currentTrans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    if (msRecord != null)
                    {
                        foreach (ObjectId currentId in msRecord)
                        {
                            Entity ent = currentTrans.GetObject(currentId, OpenMode.ForRead) as Entity;
                            if (ent != null)
                            {
                                string entidstr = GetEntityIdString(ent);
                                // An entity with no Revit xdata yields "" and is skipped before
                                // any conversion.
                                if (!string.IsNullOrEmpty(entidstr) && (RevitIds.Contains(xx_AcadConvert.toInt(entidstr))))
                                {
                                    result.Add(currentId);
                                }
                            }
                        }
                    }
                }
                currentTrans.Commit();
            }
            catch (System.Exception ex)
            {
                // On any exception the message goes to the editor and the ids gathered so far are
                // returned.
                xx_Editor.WriteMessage(ex.Message);
            }
            finally
            {
                currentTrans.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Returns the model-space entities, other than the given ones, whose bounding box grown by
        /// a margin overlaps the combined box of the given entities; CopySolids uses them to add
        /// neighbours whose lines show in a view. Returns an empty collection when the given
        /// entities have no extents or the "ExportObjectsNearby" setting is false.
        /// </summary>
        public static ObjectIdCollection GetObjectsNearbyIds(ObjectIdCollection objectIds, Autodesk.AutoCAD.DatabaseServices.Database dwg)
        {
            Extents3d? extents = GetEntityExtents(objectIds);
            ObjectIdCollection result = new ObjectIdCollection();
            if (extents != null)
            {
                // Defaults when the ini file cannot be opened: export on and margin 0. When it
                // opens but GetDouble yields null, the margin becomes 100 below.
                bool export = true;
                double? margin = 0;
                xx_IniEdit iniEdit = new xx_IniEdit(NordeRo.Constants.GetFileName("NordeRo.ini"));
                if (iniEdit.Open())
                {
                    margin = iniEdit.GetDouble("ObjectsNearbyMargin");
                    bool? exp = iniEdit.GetBool("ExportObjectsNearby");
                    iniEdit.Close();
                    if (exp != null) export = (bool)exp;
                }
                if (export)
                {
                    Transaction currentTrans = dwg.TransactionManager.StartTransaction();
                    try
                    {
                        BlockTable bt = currentTrans.GetObject(dwg.BlockTableId, OpenMode.ForRead) as BlockTable;
                        if (bt != null)
                        {
                            BlockTableRecord msRecord = currentTrans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                            if (msRecord != null)
                            {
                                foreach (ObjectId currentId in msRecord)
                                {
                                    // The given entities are excluded so that the result holds
                                    // neighbours only.
                                    if (!objectIds.Contains(currentId))
                                    {
                                        Entity ent = currentTrans.GetObject(currentId, OpenMode.ForRead) as Entity;
                                        if (ent != null)
                                        {
                                            if (ent.Bounds != null)
                                            {
                                                // Worked example: combined X range 0..10 and margin
                                                // 100; an entity spanning X 105..200 grows to
                                                // 5..300, and since 300 >= 0 and 10 >= 5 it overlaps
                                                // on X. The test is inclusive, so boxes that only
                                                // touch count as nearby.
                                                double marginValue = margin == null ? 100 : (double)margin;
                                                Point3d max_ = new Point3d(ent.Bounds.Value.MaxPoint.X + marginValue, ent.Bounds.Value.MaxPoint.Y + marginValue, ent.Bounds.Value.MaxPoint.Z + marginValue);
                                                Point3d min_ = new Point3d(ent.Bounds.Value.MinPoint.X - marginValue, ent.Bounds.Value.MinPoint.Y - marginValue, ent.Bounds.Value.MinPoint.Z - marginValue);

                                                // Interval-overlap test per axis; an entity is taken
                                                // only when all three axes overlap.
                                                bool xInside = max_.X >= extents.Value.MinPoint.X && extents.Value.MaxPoint.X >= min_.X;
                                                bool yInside = max_.Y >= extents.Value.MinPoint.Y && extents.Value.MaxPoint.Y >= min_.Y;
                                                bool zInside = max_.Z >= extents.Value.MinPoint.Z && extents.Value.MaxPoint.Z >= min_.Z;

                                                if (xInside && yInside && zInside)
                                                    result.Add(currentId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        currentTrans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        xx_Editor.WriteMessage(ex.Message);
                    }
                    finally
                    {
                        currentTrans.Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Groups the entities for one element by the view config string in their "PriteVo" xdata.
        /// Margin and rectangle are only overwritten when the matching value is present and has the
        /// expected type, so callers must set defaults first. If there are several entities, the
        /// last one wins.
        /// </summary>
        public static Dictionary<string, ObjectIdCollection> GetViewStringObjectIdsFromRevitId(int RevitId, Autodesk.AutoCAD.DatabaseServices.Database dwg, ref double margin, ref bool rectangle)
        {
            // Entities of one element that share a view string land in the same list, keyed by
            // that string; the element is found through GetObjectIdsFromRevitIds, so only model
            // space is searched.
            Dictionary<string, ObjectIdCollection> result = new Dictionary<string, ObjectIdCollection>();

            ObjectIdCollection oidCol = GetObjectIdsFromRevitIds(new List<int>() { RevitId }, dwg);

            Transaction currentTrans = dwg.TransactionManager.StartTransaction();
            try
            {
                foreach (ObjectId oid in oidCol)
                {
                    Entity ent = currentTrans.GetObject(oid, OpenMode.ForRead) as Entity;
                    if (ent != null)
                    {
                        ResultBuffer rb = ent.GetXDataForApplication("PriteVo");
                        if (rb != null)
                        {
                            ResultBufferEnumerator rbEnum = rb.GetEnumerator();
                            // The first MoveNext lands on the application name and the second on
                            // the item after it, which GenerateViewSection writes as
                            // view.ViewString; Current is tested from there.
                            if (rbEnum.MoveNext() && rbEnum.MoveNext()) // skip pritevo and view name string
                            {
                                // viewconfig string
                                if (rbEnum.Current.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                                {
                                    ObjectIdCollection oidColl = null;
                                    // If that item is not an ASCII string the entity is not
                                    // listed, yet the margin and rectangle items after it are
                                    // still read from it.
                                    if (result.TryGetValue(Convert.ToString(rbEnum.Current.Value), out oidColl))
                                    {
                                        oidColl.Add(ent.Id);
                                    }
                                    else
                                    {
                                        oidColl = new ObjectIdCollection();
                                        oidColl.Add(ent.Id);
                                        result.Add(Convert.ToString(rbEnum.Current.Value), oidColl);
                                    }
                                }
                                // margin
                                if (rbEnum.MoveNext())
                                {
                                    // The margin is overwritten only for a real-typed item;
                                    // otherwise the ref value keeps the caller's default.
                                    if (rbEnum.Current.TypeCode == (int)DxfCode.ExtendedDataReal)
                                    {
                                        margin = Convert.ToDouble(rbEnum.Current.Value);
                                    }
                                }
                                // rectangle
                                if (rbEnum.MoveNext())
                                {
                                    if (rbEnum.Current.TypeCode == (int)DxfCode.ExtendedDataInteger16)
                                    {
                                        // Only the value 1 gives true; any other Int16 gives
                                        // false.
                                        rectangle = Convert.ToInt16(rbEnum.Current.Value) == 1 ? true : false;
                                    }
                                }
                            }
                        }
                    }
                }
                currentTrans.Commit();
            }
            catch (System.Exception ex)
            {
                // On failure a message box is shown and the groups collected so far are returned.
                System.Windows.Forms.MessageBox.Show(string.Format("Error while collecting view info: {0}", ex.Message));
            }
            finally
            {
                currentTrans.Dispose();
            }

            return result;
        }

        // get the revit id of the given entity
        public static string GetEntityIdString(Entity ent)
        {
            // Scans the "Revit" xdata for an Int16 equal to 1 directly followed by an ASCII
            // string, which is the pair GenerateViewSection and UpdateFooterText write, and
            // returns that string. Returns "" when the entity has no such xdata or no such pair.
            string result = "";
            ResultBuffer rb = ent.GetXDataForApplication("Revit");
            if (rb != null)
            {
                ResultBufferEnumerator rbEnum = rb.GetEnumerator();
                bool isNext_id = false;
                bool found_id = false;
                while (rbEnum.MoveNext() && !found_id)
                {
                    TypedValue currentItem = rbEnum.Current;
                    // The value is compared through its string form, so only an Int16 whose text
                    // is "1" matches.
                    if (currentItem.TypeCode == (int)DxfCode.ExtendedDataInteger16 && currentItem.Value.ToString() == "1")
                    {
                        // The item after the marker is consumed here; if it is not a string the
                        // outer loop resumes after it, so that item is never itself tested as a
                        // marker.
                        isNext_id = rbEnum.MoveNext();
                        if (isNext_id)
                        {
                            currentItem = rbEnum.Current;
                            if (currentItem.TypeCode == (int)DxfCode.ExtendedDataAsciiString)
                            {
                                result = currentItem.Value.ToString();
                                found_id = true;
                            }
                        }
                    }
                }
                // The string has already been copied out, so the buffer returned by
                // GetXDataForApplication is disposed once it has been scanned.
                rb.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Opens the entity read-only in its own transaction and hands it to GetCentroid(Entity);
        /// returns the origin when the id is not an entity or an exception occurs, writing the
        /// message to the editor.
        /// </summary>
        public static Point3d GetCentroid(ObjectId entId)
        {
            Point3d result = Point3d.Origin;
            Transaction currentTrans = entId.Database.TransactionManager.StartTransaction();
            try
            {
                Entity ent = currentTrans.GetObject(entId, OpenMode.ForRead) as Entity;
                if (ent != null)
                {
                    result = GetCentroid(ent);
                }
                currentTrans.Commit();
            }
            catch (System.Exception ex)
            {
                xx_Editor.WriteMessage(ex.Message);
            }
            finally
            {
                currentTrans.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Same pattern as GetCentroid(ObjectId): returns 0 when the id is not an entity or opening
        /// it fails.
        /// </summary>
        public static double GetVolume(ObjectId entId)
        {
            double result = 0;
            Transaction currentTrans = entId.Database.TransactionManager.StartTransaction();
            try
            {
                Entity ent = currentTrans.GetObject(entId, OpenMode.ForRead) as Entity;
                if (ent != null)
                {
                    result = GetVolume(ent);
                }
                currentTrans.Commit();
            }
            catch (System.Exception ex)
            {
                xx_Editor.WriteMessage(ex.Message);
            }
            finally
            {
                currentTrans.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Gives a Solid3d's volume from its mass properties, or for a block reference the sum over
        /// its exploded parts, recursing into nested blocks. The exact-type checks mean subclasses
        /// and every other entity type count as 0. Exploded parts are temporary objects outside the
        /// database and are disposed after use.
        /// </summary>
        public static double GetVolume(Entity ent)
        {
            double result = 0;
            if (ent.GetType() == typeof(Solid3d))
            {
                Solid3d solidEnt = (Solid3d)ent;
                if (solidEnt != null)
                {
                    result = solidEnt.MassProperties.Volume;
                }
            }
            else if (ent.GetType() == typeof(BlockReference))
            {
                BlockReference br = (BlockReference)ent;
                if (br != null)
                {
                    DBObjectCollection ents = new DBObjectCollection();
                    br.Explode(ents);
                    foreach (Entity e in ents)
                    {
                        result += GetVolume(e);
                        e.Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Volume-weighted mean of the entity centroids: for volume 2 at (0,0,0) and volume 6 at
        /// (4,0,0), X = (0·2 + 4·6) / 8 = 3. Entities of zero volume add nothing, and when the
        /// total is 0 (empty input or no solids) the origin is returned. Each id is opened twice,
        /// once by each helper.
        /// </summary>
        public static Point3d GetCentroid(ObjectIdCollection entIds)
        {
            Point3d result = Point3d.Origin;
            double totalVolume = 0;
            double xs = 0;
            double ys = 0;
            double zs = 0;
            foreach (ObjectId entId in entIds)
            {
                Point3d c = GetCentroid(entId);
                double volume = GetVolume(entId);
                xs += c.X * volume;
                ys += c.Y * volume;
                zs += c.Z * volume;
                totalVolume += volume;
            }

            if (totalVolume > 0)
                result = new Point3d(xs / totalVolume, ys / totalVolume, zs / totalVolume);
            return result;
        }
        
        /// <summary>
        /// Same weighting as the id overload, for entities already in hand or outside a database;
        /// GetCentroid(Entity) uses it for the exploded parts of a block reference.
        /// </summary>
        public static Point3d GetCentroid(DBObjectCollection ents)
        {
            Point3d result = Point3d.Origin;
            double totalVolume = 0;
            double xs = 0;
            double ys = 0;
            double zs = 0;
            foreach (Entity ent in ents)
            {
                Point3d c = GetCentroid(ent);
                double volume = GetVolume(ent);
                xs += c.X * volume;
                ys += c.Y * volume;
                zs += c.Z * volume;
                totalVolume += volume;
            }
            if (totalVolume > 0)
                result = new Point3d(xs / totalVolume, ys / totalVolume, zs / totalVolume);
            return result;
        }

        /// <summary>
        /// Takes a Solid3d's centroid from its mass properties, or for a block reference the
        /// volume-weighted centroid of its exploded parts; gives the origin for other types. The
        /// parts are disposed after the centroid is taken.
        /// </summary>
        public static Point3d GetCentroid(Entity ent)
        {
            Point3d result = Point3d.Origin;
            if (ent.GetType() == typeof(Solid3d))
            {
                Solid3d solidEnt = (Solid3d)ent;
                if (solidEnt != null)
                {
                    result = solidEnt.MassProperties.Centroid;
                }
            }
            else if (ent.GetType() == typeof(BlockReference))
            {
                BlockReference br = (BlockReference)ent;
                if (br != null)
                {
                    DBObjectCollection ents = new DBObjectCollection();
                    br.Explode(ents);
                    result = GetCentroid(ents);
                    foreach (Entity e in ents) e.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the region where the plane cuts a Solid3d, or the union of such regions across
        /// an exploded block reference; returns null when nothing is cut. SolidIntersectsWithPlane
        /// runs first, so GetSection is only asked for solids that reach the plane.
        /// </summary>
        public static Region GetSection(Entity ent, Plane plane)
        {
            Region result = null;
            if (ent.GetType() == typeof(Solid3d))
            {
                Solid3d solidEnt = (Solid3d)ent;
                if (solidEnt != null && SolidIntersectsWithPlane(solidEnt, plane))
                {
                    try
                    {
                        result = solidEnt.GetSection(plane);
                    }
                    catch (InvalidOperationException) { } // invalid operation exception is thrown when the region is not valid
                }
            }
            else if (ent.GetType() == typeof(BlockReference))
            {
                BlockReference br = (BlockReference)ent;
                if (br != null)
                {
                    DBObjectCollection ents = new DBObjectCollection();
                    br.Explode(ents);
                    result = GetSection(ents, plane);
                    foreach (Entity e in ents) e.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Unites the section regions of all entities. The first region is copied so that every
        /// region returned by GetSection can be disposed after use, and later regions are merged
        /// into that copy by BoolUnite. Returns null when no entity gives a region.
        /// </summary>
        public static Region GetSection(DBObjectCollection ents, Plane plane)
        {
            Region result = null;
            foreach (Entity ent in ents)
            {
                Region r = GetSection(ent, plane);
                if (r != null)
                {
                    if (result == null)
                    {
                        result = r.GetTransformedCopy(Matrix3d.Identity) as Region;
                    }
                    else result.BooleanOperation(BooleanOperationType.BoolUnite, r);
                    r.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// Adds to pLines and pHiddenLines the visible and hidden edges of the part of an entity
        /// that lies beyond the plane, seen along the plane normal, up to kijkDiepte along that
        /// normal. Solids are handled directly, Body entities only when GetSurfaceFromBody turns
        /// them into a Surface, and block references through their exploded parts; other types add
        /// nothing. Exceptions are swallowed, leaving the collections with whatever was added.
        /// </summary>
        public static void GetSectionLines(Entity ent, Plane plane, double kijkDiepte, ref DBObjectCollection pLines, 
            ref DBObjectCollection pHiddenLines)
        {
            if (ent.GetType() == typeof(Solid3d))
            {
                Solid3d solidEnt = (Solid3d)ent;
                if (solidEnt != null) 
                {
                    Transaction currenttrans = null;
                    try
                    {
                        // A database-resident solid is reopened for write inside a transaction
                        // that is never committed, so disposing it discards the slicing below. A
                        // solid outside the database, such as the copies GetSolid makes, is sliced
                        // in place.
                        bool isDbopen = solidEnt.Id != ObjectId.Null;
                        if (isDbopen)
                        {
                            currenttrans = solidEnt.Id.Database.TransactionManager.StartTransaction();
                            solidEnt = currenttrans.GetObject(ent.Id, OpenMode.ForWrite) as Solid3d;
                        }

                        CoordinateSystem3d cs = plane.GetCoordinateSystem();
                        // rot maps the plane's coordinate system onto the world one: the plane
                        // origin goes to (0,0,0) and the normal to +Z. After the transform a Z
                        // value is therefore the signed distance from the section plane along its
                        // normal.
                        Matrix3d rot = Matrix3d.AlignCoordinateSystem(
                            cs.Origin, cs.Xaxis, cs.Yaxis, cs.Xaxis.CrossProduct(cs.Yaxis),
                            Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);
                        solidEnt.TransformBy(rot);
                        double maxZ = solidEnt.GeometricExtents.MaxPoint.Z; // using geometric extents in order to make it work with annonated solids
                        double minZ = solidEnt.GeometricExtents.MinPoint.Z; // using geometric extents in order to make it work with annonated solids
                        // flag means the solid lies wholly at or in front of the plane (minZ >= 0,
                        // maxZ > 0); flag2 means it lies wholly behind it (maxZ <= 0, minZ < 0).
                        // Worked example with depth 5: Z from -2 to 10 sets neither flag, so the
                        // solid is cut at Z 5 and at the plane, and the lines at Z 5 are removed.
                        // Z from 0 to 3 sets flag and is not cut at all; Z from -4 to -1 sets
                        // flag2 and draws nothing.
                        bool flag = maxZ > 0 && minZ >= 0;
                        bool flag2 = maxZ <= 0 && minZ < 0;
                        // Cuts only when the plane at Z = kijkDiepte passes strictly through the
                        // solid.
                        if (!flag2 && maxZ > kijkDiepte && minZ < kijkDiepte)
                        {
                            // section plane intersects with solid
                            solidEnt.Slice(new Plane(new Point3d(0, 0, kijkDiepte), (-Vector3d.ZAxis)));
                        }
                        // The inverse puts the solid back in world coordinates before the section
                        // plane, which is given in world coordinates, is used.
                        solidEnt.TransformBy(rot.Inverse());
                        // Nothing is drawn when the solid starts at or beyond the view depth or
                        // lies behind the plane.
                        if (!flag2 && minZ < kijkDiepte)
                        {
                            if (!flag)
                            {
                                // The solid crosses the section plane, so it is cut there, and
                                // passing false means the other half is not kept.
                                solidEnt.Slice(plane, false);
                            }
                            DBObjectCollection dbs = new DBObjectCollection();
                            dbs.Add(solidEnt);
                            // xx_Hlr.GetHiddenLines receives the single sliced solid and the plane
                            // normal as the view direction and appends to the caller's
                            // collections.
                            xx_Hlr.GetHiddenLines(dbs, plane.Normal, ref pLines, ref pHiddenLines);

                            // only remove lines if section plane intersects solid
                            if (maxZ > kijkDiepte)
                            {
                                // now we have to remove certain lines
                                // some lines have been drawn at plane
                                // these have to be removed
                                for (int i = 0; i < 2; i++)
                                {
                                    // Pass i = 0 walks pLines and pass i = 1 walks pHiddenLines;
                                    // the count is read again on every step because entries are
                                    // removed during the pass.
                                    for (int j = 0; j < (i == 0 ? pLines.Count : pHiddenLines.Count); j++)
                                    {
                                        Curve curve = (i == 0 ? pLines[j] : pHiddenLines[j]) as Curve;
                                        if (curve != null)
                                        {
                                            // The test copy is moved into plane coordinates with
                                            // rot so that its Z can be compared with kijkDiepte;
                                            // the copy is disposed whichever way the test ends.
                                            Entity tmpconvert = curve.GetTransformedCopy(rot);
                                            // A curve is dropped only when its whole extent lies
                                            // at the depth plane, within the global point
                                            // tolerance.
                                            if (Math.Abs(tmpconvert.GeometricExtents.MaxPoint.Z - kijkDiepte) <= Tolerance.Global.EqualPoint) // using geometric extents in order to make it work with annonated solids
                                            {
                                                if (Math.Abs(tmpconvert.GeometricExtents.MinPoint.Z - kijkDiepte) <= Tolerance.Global.EqualPoint) // using geometric extents in order to make it work with annonated solids
                                                {
                                                    if (i == 0) pLines.RemoveAt(j);
                                                    else pHiddenLines.RemoveAt(j);
                                                    curve.Dispose();
                                                    // Stepping j back keeps the item that moved into
                                                    // slot j from being skipped.
                                                    --j;
                                                }
                                            }
                                            tmpconvert.Dispose();
                                        }
                                    }
                                }
                            }
                        }
                        if (isDbopen && currenttrans != null)
                        {
                            currenttrans.Dispose();
                        }
                        return;
                    }
                    catch (System.Exception)
                    {
                        return;
                    }
                    finally
                    {
                        // The transaction is never committed on any path.
                        if (currenttrans != null) currenttrans.Dispose();
                    }
                }
            }
            else if (ent.GetType() == typeof(Body))
            {
                // check if body has only a surface within a polyfaceeditor (surface within a family)
                // in that case return only the polyline data
                Surface testSurface = GetSurfaceFromBody((Body)ent);
                // Only a body that round-trips to a Surface through SAT is drawn; for any other
                // body nothing is added. The steps match the solid branch, with SliceByPlane in
                // place of Slice.
                if (testSurface != null)
                {
                    try
                    {
                        CoordinateSystem3d cs = plane.GetCoordinateSystem();
                        Matrix3d rot = Matrix3d.AlignCoordinateSystem(
                            cs.Origin, cs.Xaxis, cs.Yaxis, cs.Xaxis.CrossProduct(cs.Yaxis),
                            Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);
                        // The surface comes from AcisIn and is not in a database, so it is
                        // transformed in place without a transaction.
                        testSurface.TransformBy(rot);
                        double maxZ = testSurface.GeometricExtents.MaxPoint.Z; // using geometric extents in order to make it work with annonated solids
                        double minZ = testSurface.GeometricExtents.MinPoint.Z; // using geometric extents in order to make it work with annonated solids
                        bool flag = maxZ > 0 && minZ >= 0;
                        bool flag2 = maxZ <= 0 && minZ < 0;
                        if (!flag2 && maxZ > kijkDiepte && minZ < kijkDiepte)
                        {
                            // section plane intersects with solid
                            testSurface.SliceByPlane(new Plane(new Point3d(0, 0, kijkDiepte), (-Vector3d.ZAxis)));
                        }
                        testSurface.TransformBy(rot.Inverse());
                        if (!flag2 && minZ < kijkDiepte)
                        {
                            if (!flag)
                            {
                                testSurface.SliceByPlane(plane);
                            }
                            DBObjectCollection dbs = new DBObjectCollection();
                            dbs.Add(testSurface);
                            xx_Hlr.GetHiddenLines(dbs, plane.Normal, ref pLines, ref pHiddenLines);
                            
                            // only remove lines if section plane intersects solid
                            if (maxZ > kijkDiepte)
                            {
                                // now we have to remove certain lines
                                // some lines have been drawn at plane
                                // these have to be removed
                                for (int i = 0; i < 2; i++)
                                {
                                    for (int j = 0; j < (i == 0 ? pLines.Count : pHiddenLines.Count); j++)
                                    {
                                        Curve curve = (i == 0 ? pLines[j] : pHiddenLines[j]) as Curve;
                                        if (curve != null)
                                        {
                                            Entity tmpconvert = curve.GetTransformedCopy(rot);
                                            if (Math.Abs(tmpconvert.GeometricExtents.MaxPoint.Z - kijkDiepte) <= Tolerance.Global.EqualPoint) // using geometric extents in order to make it work with annonated solids
                                            {
                                                if (Math.Abs(tmpconvert.GeometricExtents.MinPoint.Z - kijkDiepte) <= Tolerance.Global.EqualPoint) // using geometric extents in order to make it work with annonated solids
                                                {
                                                    if (i == 0) pLines.RemoveAt(j);
                                                    else pHiddenLines.RemoveAt(j);
                                                    curve.Dispose();
                                                    --j;
                                                }
                                            }
                                            tmpconvert.Dispose();
                                        }
                                    }
                                }
                            }
                        }
                        return;
                    }
                    catch (System.Exception)
                    {
                        return;
                    }
                    finally
                    {
                        // The surface made by GetSurfaceFromBody belongs to this method and is
                        // disposed on every path.
                        testSurface.Dispose();
                    }
                }
            }
            else if (ent.GetType() == typeof(BlockReference))
            {
                // Block references are exploded into temporary parts and passed to the collection
                // overload, which unites them first, so a block yields one set of lines rather
                // than one per part; the parts are disposed afterwards.
                BlockReference br = (BlockReference)ent;
                if (br != null)
                {
                    DBObjectCollection ents = new DBObjectCollection();
                    br.Explode(ents);
                    GetSectionLines(ents, plane, kijkDiepte, ref pLines, ref pHiddenLines);
                    foreach (Entity e in ents) e.Dispose();
                }
            }
        }

        /// <summary>
        /// Unites all Solid3d entities, including those inside block references, into one solid,
        /// and falls back to the first Body only when there is none. Lines are computed on that
        /// single entity into fresh collections and then appended, so existing entries in pLines
        /// and pHiddenLines are kept. The combined entity is a copy and is disposed here.
        /// </summary>
        public static void GetSectionLines(DBObjectCollection ents, Plane plane, double kijkDiepte, ref DBObjectCollection pLines,
            ref DBObjectCollection pHiddenLines)
        {
            Entity combinedent = GetSolid(ents);
            if (combinedent == null)
                combinedent = GetBody(ents);
            if (combinedent != null)
            {
                DBObjectCollection cll = new DBObjectCollection();
                DBObjectCollection hl = new DBObjectCollection();
                GetSectionLines(combinedent, plane, kijkDiepte, ref cll, ref hl);
                foreach (DBObject line in cll)
                {
                    pLines.Add(line);
                }

                foreach (DBObject line in hl)
                {
                    pHiddenLines.Add(line);
                }
                combinedent.Dispose();
            }
        }

        /// <summary>
        /// Combines the entities the same way as GetSectionLines but with no plane or depth: the
        /// whole united solid, or the first body, goes to hidden-line removal along viewDir, and
        /// the results are appended to the caller's collections.
        /// </summary>
        public static void GetViewLines(DBObjectCollection ents, Vector3d viewDir, ref DBObjectCollection pLines,
            ref DBObjectCollection pHiddenLines)
        {
            Entity combinedent = GetSolid(ents);
            if (combinedent == null)
                combinedent = GetBody(ents);
            if (combinedent != null)
            {
                DBObjectCollection cll = new DBObjectCollection();
                DBObjectCollection hl = new DBObjectCollection();
                DBObjectCollection dbCol = new DBObjectCollection();
                dbCol.Add(combinedent);
                xx_Hlr.GetHiddenLines(dbCol, viewDir, ref cll, ref hl);
                foreach (DBObject line in cll)
                {
                    pLines.Add(line);
                }

                foreach (DBObject line in hl)
                {
                    pHiddenLines.Add(line);
                }
                combinedent.Dispose();
            }
        }

        /// <summary>
        /// Returns a copy of the first Body found, searching block references depth-first in
        /// collection order; later bodies are not merged. Returns null when there is none.
        /// </summary>
        public static Body GetBody(DBObjectCollection ents)
        {
            Body result = null;
            foreach (Entity ent in ents)
            {
                if (ent.GetType() == typeof(Body))
                {
                    Body tmpsld = null;
                    // A copy is made with the identity transform and copied again for the result,
                    // so the caller's entity is left as it was and tmpsld can be disposed.
                    tmpsld = ent.GetTransformedCopy(Matrix3d.Identity) as Body;
                    if (tmpsld != null)
                    {
                        if (result == null)
                        {
                            // include
                            result = tmpsld.GetTransformedCopy(Matrix3d.Identity) as Body;
                        }
                    }
                    tmpsld.Dispose();
                }
                else if (ent.GetType() == typeof(BlockReference)) {
                    BlockReference br = (BlockReference)ent;
                    if (br != null)
                    {
                        DBObjectCollection ents2 = new DBObjectCollection();
                        br.Explode(ents2);
                        // Nested blocks recurse. The nested result is copied when it is the first
                        // body and disposed in any case, as are the exploded parts.
                        Body res = GetBody(ents2);
                        if (res != null)
                        {
                            // include
                            if (result == null)
                            {
                                result = res.GetTransformedCopy(Matrix3d.Identity) as Body;
                            }
                            res.Dispose();
                        }
                        if (ents2.Count > 0)
                            foreach (Entity e in ents2) e.Dispose();
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Writes a copy of the body to a SAT file and reads it back, returning the first object
        /// read only if its exact type is Surface, otherwise null. The path in TEMP is fixed, so
        /// each call overwrites the previous file.
        /// </summary>
        public static Surface GetSurfaceFromBody(Body body)
        {
            Surface result = null;
            Body convert = body.GetTransformedCopy(Matrix3d.Identity) as Body;
            if (convert != null)
            {
                // need to export and import body as sat file
                // somehow geometric extents show solid but in fact
                // it's just a surface in this family instance
                string path = Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), "tmpPritevo.sat");
                DBObjectCollection dbCol = new DBObjectCollection();
                dbCol.Add(convert);
                Body.AcisOut(path, dbCol);
                // import sat file
                var list = Body.AcisIn(path);
                if (list.Count > 0 && list[0].GetType() == typeof(Surface))
                {
                    result = list[0] as Surface;
                }
                convert.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Unites every Solid3d in the collection, including those nested in block references, into
        /// one new solid by BoolUnite; the input entities are copied, not changed. Returns null
        /// when there is no solid.
        /// </summary>
        public static Solid3d GetSolid(DBObjectCollection ents)
        {
            Solid3d result = null;
            foreach (Entity ent in ents)
            {
                if (ent.GetType() == typeof(Solid3d))
                {
                    Solid3d tmpsld = null;
                    tmpsld = ent.GetTransformedCopy(Matrix3d.Identity) as Solid3d;
                    if (tmpsld != null)
                    {
                        if (result == null)
                        {
                            // The first solid copied becomes the accumulator; later solids and
                            // nested results are merged into it, and their temporary copies are
                            // disposed.
                            result = tmpsld.GetTransformedCopy(Matrix3d.Identity) as Solid3d;
                        }
                        else result.BooleanOperation(BooleanOperationType.BoolUnite, tmpsld);
                    }
                    tmpsld.Dispose();
                }
                else if (ent.GetType() == typeof(BlockReference))
                {
                    BlockReference br = (BlockReference)ent;
                    if (br != null)
                    {
                        DBObjectCollection ents2 = new DBObjectCollection();
                        br.Explode(ents2);
                        Solid3d res = GetSolid(ents2);
                        if (res != null)
                        {
                            if (result == null)
                            {
                                result = res.GetTransformedCopy(Matrix3d.Identity) as Solid3d;
                            }
                            else result.BooleanOperation(BooleanOperationType.BoolUnite, res);
                            res.Dispose();
                        }
                        if (ents2.Count > 0)
                            foreach (Entity e in ents2) e.Dispose();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Extents of the entity in world coordinates, with no transformation.
        /// </summary>
        public static Extents3d? GetEntityExtents(ObjectId id)
        {
            return GetEntityExtents(id, Matrix3d.Identity);
        }
        /// <summary>
        /// Opens the entity read-only in its own transaction; returns null for a non-entity id or
        /// on failure, writing the message to the editor.
        /// </summary>
        public static Extents3d? GetEntityExtents(ObjectId id, Matrix3d transformation)
        {
            Extents3d? result = null;
            Transaction currentTrans = id.Database.TransactionManager.StartTransaction();
            try
            {
                Entity ent = currentTrans.GetObject(id, OpenMode.ForRead) as Entity;
                if (ent != null)
                {
                    result = GetEntityExtents(ent, transformation);
                }
                currentTrans.Commit();
            }
            catch (System.Exception ex)
            {
                xx_Editor.WriteMessage(ex.Message);
            }
            finally
            {
                currentTrans.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Box covering all the ids; null when none of them yields extents.
        /// </summary>
        public static Extents3d? GetEntityExtents(ObjectIdCollection ids)
        {
            return GetEntityExtents(ids, Matrix3d.Identity);
        }
        /// <summary>
        /// Grows the box to take in each entity's box: (0,0,0)-(2,2,2) and (1,-1,0)-(5,1,1) give
        /// (0,-1,0)-(5,2,2). Ids without extents are skipped, and each id is read in its own
        /// transaction.
        /// </summary>
        public static Extents3d? GetEntityExtents(ObjectIdCollection ids, Matrix3d transformation)
        {
            Extents3d? result = null;
            foreach (ObjectId id in ids)
            {
                Extents3d? tempExtents = GetEntityExtents(id, transformation);
                if (tempExtents != null)
                {
                    if (result != null)
                    {
                        double minx = Math.Min(result.Value.MinPoint.X, tempExtents.Value.MinPoint.X);
                        double miny = Math.Min(result.Value.MinPoint.Y, tempExtents.Value.MinPoint.Y);
                        double minz = Math.Min(result.Value.MinPoint.Z, tempExtents.Value.MinPoint.Z);

                        double maxx = Math.Max(result.Value.MaxPoint.X, tempExtents.Value.MaxPoint.X);
                        double maxy = Math.Max(result.Value.MaxPoint.Y, tempExtents.Value.MaxPoint.Y);
                        double maxz = Math.Max(result.Value.MaxPoint.Z, tempExtents.Value.MaxPoint.Z);
                        result = new Extents3d(new Point3d(minx, miny, minz), new Point3d(maxx, maxy, maxz)); ;
                    }
                    else result = tempExtents;
                }
            }
            return result;
        }

        /// <summary>
        /// Same union as the id overload, for entities already in hand, each measured without
        /// transformation; GenerateViewSection uses it to measure what it has drawn before placing
        /// it.
        /// </summary>
        public static Extents3d? GetEntityExtents(DBObjectCollection ents)
        {
            Extents3d? result = null;
            foreach (Entity ent in ents)
            {
                Extents3d? tempExtents = GetEntityExtents(ent);
                if (tempExtents != null)
                {
                    if (result != null)
                    {
                        double minx = Math.Min(result.Value.MinPoint.X, tempExtents.Value.MinPoint.X);
                        double miny = Math.Min(result.Value.MinPoint.Y, tempExtents.Value.MinPoint.Y);
                        double minz = Math.Min(result.Value.MinPoint.Z, tempExtents.Value.MinPoint.Z);

                        double maxx = Math.Max(result.Value.MaxPoint.X, tempExtents.Value.MaxPoint.X);
                        double maxy = Math.Max(result.Value.MaxPoint.Y, tempExtents.Value.MaxPoint.Y);
                        double maxz = Math.Max(result.Value.MaxPoint.Z, tempExtents.Value.MaxPoint.Z);
                        result = new Extents3d(new Point3d(minx, miny, minz), new Point3d(maxx, maxy, maxz)); ;
                    }
                    else result = tempExtents;
                }
            }
            return result;
        }

        public static Extents3d? GetEntityExtents(Entity entity)
        {
            return GetEntityExtents(entity, Matrix3d.Identity);
        }
        /// <summary>
        /// Returns null for a null entity, or for an entity without Bounds under the identity
        /// transform.
        /// </summary>
        public static Extents3d? GetEntityExtents(Entity entity, Matrix3d transformation)
        {
            Extents3d? result = null;
            if (entity != null)
            {
                // With a non-identity transformation, the box is taken axis-aligned in the
                // transformed space and then mapped back, giving a world box that covers that
                // box's eight corners.
                if (transformation != Matrix3d.Identity)
                {
                    var tmpEnt = entity.GetTransformedCopy(transformation);
                    if (tmpEnt != null)
                    {
                        Point3d max_ = Point3d.Origin;
                        Point3d min_ = Point3d.Origin;
                        // If the copy has no bounds, both corners stay at the origin and the
                        // result is the single point to which the inverse maps the origin.
                        if (tmpEnt.Bounds != null)
                        {
                            max_ = tmpEnt.Bounds.Value.MaxPoint;
                            min_ = tmpEnt.Bounds.Value.MinPoint;
                        }
                        // The copy is needed only for its bounds and is disposed before the
                        // corners are mapped back.
                        tmpEnt.Dispose();
                        Point3d tmpmax_ = max_.TransformBy(transformation.Inverse());
                        Point3d tmpmin_ = min_.TransformBy(transformation.Inverse());

                        Extents3d tmp = new Extents3d();
                        tmp.AddPoint(tmpmin_);
                        tmp.AddPoint(tmpmax_);

                        // All eight corners of the transformed box are mapped back and added, so
                        // that the result also covers the corners of the rotated box.
                        tmp.AddPoint(new Point3d(min_.X, max_.Y, min_.Z).TransformBy(transformation.Inverse()));
                        tmp.AddPoint(new Point3d(min_.X, max_.Y, max_.Z).TransformBy(transformation.Inverse()));
                        tmp.AddPoint(new Point3d(min_.X, min_.Y, max_.Z).TransformBy(transformation.Inverse()));
                        tmp.AddPoint(new Point3d(max_.X, min_.Y, max_.Z).TransformBy(transformation.Inverse()));
                        tmp.AddPoint(new Point3d(max_.X, min_.Y, min_.Z).TransformBy(transformation.Inverse()));
                        tmp.AddPoint(new Point3d(max_.X, max_.Y, min_.Z).TransformBy(transformation.Inverse()));

                        result = tmp;
                    }
                }
                else
                {
                    // in the opposite case only can the bounds be used
                    if (entity.Bounds != null)
                        result = new Extents3d(entity.Bounds.Value.MinPoint, entity.Bounds.Value.MaxPoint);
                }
            }
            return result;
        }

        /// <summary>
        /// True when the solid reaches the plane from both sides or touches it. The solid is moved
        /// into plane coordinates, its Z extents are compared with 0, and it is moved back.
        /// Example: Z from 0 to 4 is not wholly in front (0 is not &gt; 0) nor behind, so the
        /// result is true; Z from 1 to 4 gives false. An exception gives false.
        /// </summary>
        public static bool SolidIntersectsWithPlane(Solid3d solid, Plane plane)
        {
            bool result = false;
            Transaction currenttrans = null;
            try
            {
                // As in GetSectionLines, a database-resident solid is reopened for write in a
                // transaction that is never committed; the two moves undo each other in any case.
                bool isDbopen = solid.Id != ObjectId.Null;
                if (isDbopen)
                {
                    currenttrans = solid.Id.Database.TransactionManager.StartTransaction();
                    solid = currenttrans.GetObject(solid.Id, OpenMode.ForWrite) as Solid3d;
                }
                CoordinateSystem3d cs = plane.GetCoordinateSystem();
                Matrix3d rot = Matrix3d.AlignCoordinateSystem(
                    cs.Origin, cs.Xaxis, cs.Yaxis, cs.Xaxis.CrossProduct(cs.Yaxis),
                    Point3d.Origin, Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis);
                solid.TransformBy(rot);
                bool flag = solid.GeometricExtents.MaxPoint.Z > 0 && solid.GeometricExtents.MinPoint.Z > 0;
                bool flag2 = solid.GeometricExtents.MaxPoint.Z < 0 && solid.GeometricExtents.MinPoint.Z < 0;
                solid.TransformBy(rot.Inverse());
                result = !(flag || flag2);
                if (isDbopen && currenttrans != null)
                {
                    currenttrans.Dispose();
                }
                return result;
            }
            catch (System.Exception)
            {
                return result;
            }
            finally
            {
                if (currenttrans != null) currenttrans.Dispose();
            }
        }

        /// <summary>
        /// Registers the "Revit" and "PriteVo" application names; xdata for an application that is
        /// not registered cannot be written. The table is upgraded to write at most once.
        /// </summary>
        public static void InitXData()
        {
            // Works on the working database rather than a passed one, so the target drawing must
            // be the working one.
            Autodesk.AutoCAD.DatabaseServices.Database database = HostApplicationServices.WorkingDatabase;
            if (database != null)
            {
                TransactionManager transactionManager = database.TransactionManager;
                if (transactionManager != null)
                {
                    Transaction transaction = transactionManager.StartTransaction();
                    try
                    {
                        RegAppTable regAppTable = transaction.GetObject(database.RegAppTableId, OpenMode.ForRead) as RegAppTable;
                        bool regAppTableIsUpgrade = false;
                        // Reading is enough when both names already exist; the table is upgraded
                        // to write once, whichever name is missing first.
                        if (!regAppTable.Has("Revit"))
                        {
                            regAppTable.UpgradeOpen();
                            regAppTableIsUpgrade = true;
                            RegAppTableRecord value = new RegAppTableRecord();
                            value.Name = "Revit";
                            regAppTable.Add(value);
                            transaction.AddNewlyCreatedDBObject(value, true);
                        }
                        if (!regAppTable.Has("PriteVo"))
                        {
                            if (!regAppTableIsUpgrade)
                            {
                                regAppTable.UpgradeOpen();
                            }
                            RegAppTableRecord value2 = new RegAppTableRecord();
                            value2.Name = "PriteVo";
                            regAppTable.Add(value2);
                            transaction.AddNewlyCreatedDBObject(value2, true);
                        }
                        transaction.Commit();
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception)
                    {
                        // Only AutoCAD runtime exceptions are caught, and they abort the changes;
                        // other exceptions propagate after the transaction is disposed.
                        transaction.Abort();
                    }
                    finally
                    {
                        transaction.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Applies the given matrix to each entity with its three axis rows normalised, which
        /// removes scaling from the upper 3×3 while keeping the translation column and bottom row
        /// as given. Example: a row (2,0,0) becomes (1,0,0). Does nothing for an empty collection
        /// or a null database, and all changes are committed together.
        /// </summary>
        public static void RotateEntities(ObjectIdCollection entityIds, Autodesk.AutoCAD.DatabaseServices.Database dwg, Matrix3d rotation)
        {
            if (entityIds.Count > 0 && dwg != null)
            {
                using (Transaction currentTrans = dwg.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId currentId in entityIds)
                    {
                        // Ids that are not entities are skipped; the matrix is rebuilt for each
                        // entity but comes out the same every time.
                        Entity ent = currentTrans.GetObject(currentId, OpenMode.ForWrite) as Entity;
                        if (ent != null)
                        {
                            List<Vector3d> axesOriginal = new List<Vector3d>();
                            // loop rows (values should be normalized vectors
                            for (int index = 0; index < 3; ++index)
                            {
                                Vector3d axis = new Vector3d(
                                    rotation[index, 0],
                                    rotation[index, 1],
                                    rotation[index, 2]);
                                axis = axis.GetNormal();
                                axesOriginal.Add(axis);
                            }
                            // Matrix3d takes its 16 values row by row, so index 3 of each row is
                            // the translation.
                            Matrix3d mat = new Matrix3d(new double[] {
                                axesOriginal[0].X, axesOriginal[0].Y, axesOriginal[0].Z, rotation[0, 3],
                                axesOriginal[1].X, axesOriginal[1].Y, axesOriginal[1].Z, rotation[1, 3],
                                axesOriginal[2].X, axesOriginal[2].Y, axesOriginal[2].Z, rotation[2, 3],
                                rotation[3, 0], rotation[3, 1], rotation[3, 2], rotation[3, 3] });
                            ent.TransformBy(mat);
                        }
                    }
                    currentTrans.Commit();
                }
            }
        }

        /// <summary>
        /// For each solid in the element data, its RotationMatrix (16 values) is applied through
        /// RotateEntities to all model-space entities tagged with the solid's Revit id or with
        /// those of its sub-components.
        /// </summary>
        public static void RotateSolids(RevitElements revitElements, Autodesk.AutoCAD.DatabaseServices.Database dwg)
        {
            foreach (RevitElementsSolid solid in revitElements.Solids)
            {
                Matrix3d solidRotation = new Matrix3d(solid.RotationMatrix);
                List<int> revitIds = new List<int>();
                revitIds.Add(solid.RevitId);
                if (solid.SubComponents != null)
                    foreach (RevitElementsSolidSubComponent sub in solid.SubComponents)
                    {
                        revitIds.Add(sub.RevitId);
                    }
                RotateEntities(GetObjectIdsFromRevitIds(revitIds, dwg), dwg, solidRotation);
            }
        }

        /// <summary>
        /// For each group of Revit ids, clones the matching entities and their neighbours from
        /// dwgDb into destinationDb. For each group that made it across, it returns the ids of the
        /// clones and of the cloned neighbours as found in destinationDb. Groups with no match in
        /// dwgDb, or with no clone found afterwards, are left out of the result.
        /// </summary>
        public static List<ViewedObjects> CopySolids(List<List<int>> RevitIdsArray,
            Autodesk.AutoCAD.DatabaseServices.Database dwgDb, Autodesk.AutoCAD.DatabaseServices.Database destinationDb)
        {
            List<ViewedObjects> result = new List<ViewedObjects>();
            
            foreach(List<int> RevitIds in RevitIdsArray)
            {
                // get the corresponding autocad objects from the rvt id's
                ObjectIdCollection currentIds = GetObjectIdsFromRevitIds(RevitIds, dwgDb);
                if (currentIds.Count > 0)
                {
                    // get the surrounding objects of selection
                    // in order to add their lines
                    ObjectIdCollection nearbyIds = GetObjectsNearbyIds(currentIds, dwgDb);
                    // The neighbours' Revit ids are recorded before cloning because clones get new
                    // object ids and can only be found again through their xdata; neighbours
                    // without a Revit id are cloned but not listed.
                    List<int> nearbyRevitIds = GetRevitIdsFromObjectIds(nearbyIds);

                    // copy the current objects from dwgdatabse to the drawing database
                    // add surrounding id's
                    if (nearbyIds.Count > 0)
                    {
                        foreach (ObjectId id in nearbyIds) currentIds.Add(id);
                    }
                    // Wblock with DuplicateRecordCloning.Ignore keeps records of the same name
                    // that already exist in destinationDb, and the origin as base point leaves
                    // positions unchanged.
                    dwgDb.Wblock(destinationDb, currentIds, Point3d.Origin, DuplicateRecordCloning.Ignore);

                    // cloned objects are the objects of the first viewed objects
                    ObjectIdCollection cloned = GetObjectIdsFromRevitIds(RevitIds, destinationDb);

                    // get the objects in the drawing databse of the neighbouring objects
                    //  for finding visible/hidden lines 
                    ObjectIdCollection nearbyViewedObjects = GetObjectIdsFromRevitIds(nearbyRevitIds, destinationDb);
                    
                    // The search covers all of destinationDb's model space, so entities already
                    // there with the same Revit ids, for example from an earlier group, are
                    // included too.
                    if (cloned.Count > 0)
                    {
                        ViewedObjects viewed = new ViewedObjects(cloned, nearbyViewedObjects);
                        result.Add(viewed);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Draws one view or section of the objects, with the objects near them, into the working
        /// drawing: scaled, in a frame (the extents grown by the margin), placed so that the lower left
        /// of what it draws, blocks aside, is drawPt grown by the margin, as the update reads it back;
        /// drawPt then moves on by the frame's size in the model's units (the caller scales
        /// the step, as it does the offsets). A view shows the lines seen
        /// and hidden along its direction; a section the region where its plane cuts the objects' solids and
        /// the lines beyond it up to its view depth. Lines are clipped to the frame. Each object made
        /// gets the element's "Revit" xdata and the view's "PriteVo" xdata (view string, margin,
        /// rectangle), which GetViewStringObjectIdsFromRevitId reads back.
        /// </summary>
        public static ObjectIdCollection GenerateViewSection(ref Point3d drawPt, double scale, ObjectIdCollection ids,
            ObjectIdCollection nearbyIds, SectionView view, List<SectionView> all, Autodesk.AutoCAD.DatabaseServices.Database db, bool showSmoothSide)
        {
            ObjectIdCollection result = new ObjectIdCollection();
            string visibleLayer = "", hiddenLayer = "", regionLayer = "", blockLayer = "", centroidBlock = "", sectionBlock = "";
            bool? drawRectangle = false, createGroups = false, exportMassCenter = false;
            // When the ini file cannot be opened, layer and block names stay empty and the flags
            // false, so entities keep the current layer and no frame, group or marks are made.
            xx_IniEdit iniEdit = new xx_IniEdit(NordeRo.Constants.GetFileName("NordeRo.ini"));
            if (iniEdit.Open())
            {
                visibleLayer = iniEdit.GetString("VisibleLinesLayer", true);
                hiddenLayer = iniEdit.GetString("HiddenLinesLayer", true);
                regionLayer = iniEdit.GetString("SectionRegionsLayer", true);
                blockLayer = iniEdit.GetString("BlockLayer", true);
                drawRectangle = iniEdit.GetBool("DrawRectangle");
                createGroups = iniEdit.GetBool("CreateGroups");
                centroidBlock = iniEdit.GetString("CentroidBlock", true);
                sectionBlock = iniEdit.GetString("SectionBlock", true);
                exportMassCenter = iniEdit.GetBool("ExportMassCenter", true);
                iniEdit.Close();
            }
            // Layers are created before any entity is assigned to them, and InitXData registers
            // the application names that the xdata below needs.
            foreach (string layer in new[] { visibleLayer, hiddenLayer, regionLayer, blockLayer })
                if (!string.IsNullOrEmpty(layer)) xx_Database.CreateLayer(layer);
            InitXData();

            // ents gets every entity of the object and of its neighbours, for the lines; own gets
            // only the object's own entities, used for the cut region and the centroid search. The
            // objects are read in a transaction that is committed straight away.
            DBObjectCollection ents = new DBObjectCollection(), own = new DBObjectCollection();
            using (Transaction currentTrans = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectIdCollection coll in new[] { ids, nearbyIds })
                    foreach (ObjectId oid in coll)
                    {
                        Entity ent = currentTrans.GetObject(oid, OpenMode.ForRead) as Entity;
                        if (ent != null) ents.Add(ent);
                        if (ent != null && coll == ids) own.Add(ent);
                    }
                currentTrans.Commit();
            }
            // When this returns early, the layers and xdata names have already been set up, and
            // the result is empty.
            if (ids.Count == 0 || ents.Count == 0) return result;
            // The element's Revit id comes from the first entity read, which is the first of ids
            // that opened as an entity; it is "" when that entity has no Revit xdata.
            string revitId = GetEntityIdString((Entity)ents[0]);

            // From the view's coordinates (X across, Y along the view direction, Z up) to the
            // drawing: X and Z, scaled, from the frame's lower left corner at drawPt.
            Point3dCollection pts = view.GetCalculatedPoints();
            // low and high are corners pts[0] and pts[2] of the view rectangle in view
            // coordinates. Worked example with scale 0.1, drawPt (100,50,0) and low (2,0,1): a
            // point at view coordinates (12,5,11) lands at X = 100 + 0.1·(12−2) = 101, Y = 50 +
            // 0.1·(11−1) = 51, Z = 0, and its view-direction coordinate 5 is dropped.
            Point3d low = pts[0].TransformBy(view.DirectionToYaxisMatrix), high = pts[2].TransformBy(view.DirectionToYaxisMatrix);
            Matrix3d toDrawing = new Matrix3d(new double[] {
                scale, 0, 0, drawPt.X - scale * low.X,
                0, 0, scale, drawPt.Y - scale * low.Z,
                0, 0, 0, drawPt.Z,
                0, 0, 0, 1 }) * view.DirectionToYaxisMatrix;
            // top is the frame's upper right corner; with high (22,·,31) in the example above it
            // is (102, 53).
            Point3d top = new Point3d(drawPt.X + scale * (high.X - low.X), drawPt.Y + scale * (high.Z - low.Z), drawPt.Z);

            DBObjectCollection lines = new DBObjectCollection(), hiddenLines = new DBObjectCollection();
            List<Entity> made = new List<Entity>();
            if (view.IsSection)
            {
                // The section plane passes through the first corner of the view rectangle, with
                // the view direction as its normal. The lines take the neighbours into account,
                // but the filled region comes only from the object itself.
                Plane plane = new Plane(pts[0], view.Direction);
                GetSectionLines(ents, plane, view.AbsoluteViewDepth, ref lines, ref hiddenLines);
                Region region = GetSection(own, plane);
                // The region is mapped into the frame but not clipped; only the lines are clipped.
                if (region != null) { region.TransformBy(toDrawing); made.Add(OnLayer(region, regionLayer)); }
            }
            else GetViewLines(ents, view.Direction, ref lines, ref hiddenLines);
            foreach (DBObjectCollection coll in new[] { lines, hiddenLines })
            {
                // ClipLines edits the collection in place without reassigning it, so coll still
                // tells visible lines from hidden ones when the layer is chosen.
                DBObjectCollection clipped = coll;
                // Lines are first put into drawing coordinates, since the clip window is given in
                // drawing coordinates.
                foreach (Entity line in clipped) line.TransformBy(toDrawing);
                ClipLines(ref clipped, drawPt.X, drawPt.Y, top.X, top.Y);
                foreach (Entity line in clipped) made.Add(OnLayer(line, coll == lines ? visibleLayer : hiddenLayer));
            }
            if (drawRectangle == true)
            {
                Polyline frame = new Polyline();
                // The frame runs through the four corners from drawPt to top, so before the final
                // move it matches the clip window exactly.
                foreach (Point2d corner in new[] { new Point2d(drawPt.X, drawPt.Y), new Point2d(top.X, drawPt.Y), new Point2d(top.X, top.Y), new Point2d(drawPt.X, top.Y) })
                    frame.AddVertexAt(frame.NumberOfVertices, corner, 0, 0, 0);
                frame.Closed = true;
                frame.Elevation = drawPt.Z;
                made.Add(OnLayer(frame, visibleLayer));
            }

            // The mass centre, and where the other checked sections cut this view (their plane seen
            // edge on: from one corner of the cut to the opposite one, turned to where they look).
            string blockFolder = Path.Combine(Path.GetDirectoryName(typeof(Utilities).Assembly.Location), "Blocks");
            // Each mark holds a block name, an insertion point and a rotation in radians. The
            // centroid mark uses the volume-weighted centroid of the object's own entities, so it
            // sits at the mapped origin when they have no solid volume.
            List<Tuple<string, Point3d, double>> marks = new List<Tuple<string, Point3d, double>>();
            if (exportMassCenter == true && !string.IsNullOrEmpty(centroidBlock))
                marks.Add(Tuple.Create(centroidBlock, GetCentroid(ids).TransformBy(toDrawing), 0.0));
            foreach (SectionView other in all)
            {
                // Another checked section is marked only when its unit direction is perpendicular
                // to this view's, within 1e-9 on the dot product; a section at any other angle
                // gets no mark.
                if (other == view || !other.IsSection || !other.Checked || string.IsNullOrEmpty(sectionBlock)
                    || Math.Abs(other.Direction.GetNormal().DotProduct(view.Direction.GetNormal())) > 1e-9) continue;
                // The rotation is the angle of the other section's direction in the drawing: a
                // direction that maps to (0, s, 0) gives atan2(s, 0) = π/2. The uniform scale in
                // toDrawing does not change the angle.
                Vector3d look = other.Direction.TransformBy(toDrawing);
                Point3dCollection cut = other.GetCalculatedPoints();
                foreach (Point3d end in new[] { cut[0], cut[2] })
                    marks.Add(Tuple.Create(sectionBlock, end.TransformBy(toDrawing), Math.Atan2(look.Y, look.X)));
            }
            foreach (var mark in marks)
            {
                // Block definitions are looked up in the "Blocks" folder next to the assembly, and
                // a mark whose block is not found is skipped.
                ObjectId btrId = xx_Database.GetBlockRecordId(Path.Combine(blockFolder, mark.Item1));
                if (btrId == ObjectId.Null) continue;
                BlockReference br = new BlockReference(mark.Item2, btrId);
                br.Rotation = mark.Item3;
                // Blocks are scaled like the geometry, so their size follows the chosen units.
                br.ScaleFactors = new Scale3d(scale, scale, scale);
                made.Add(OnLayer(br, blockLayer));
            }

            // The update finds the view again at the lower left of what it draws, blocks aside, less
            // the margin: all is moved so that this is drawPt again.
            DBObjectCollection measured = new DBObjectCollection();
            // Blocks are left out of the measurement but are moved with everything else.
            foreach (Entity ent in made) if (!(ent is BlockReference)) measured.Add(ent);
            Extents3d? drawn = GetEntityExtents(measured);
            if (drawn.HasValue)
            {
                // Worked example: drawPt (100,50), margin 10, scale 0.1 and a drawn minimum of
                // (100.4, 50.2) give a move of (100 + 1 − 100.4, 50 + 1 − 50.2) = (0.6, 0.8), so
                // the drawn minimum ends at (101, 51). Z is not changed.
                Matrix3d back = Matrix3d.Displacement(new Vector3d(drawPt.X + view.Margin * scale - drawn.Value.MinPoint.X, drawPt.Y + view.Margin * scale - drawn.Value.MinPoint.Y, 0));
                foreach (Entity ent in made) ent.TransformBy(back);
            }

            // Both applications share one buffer. GetEntityIdString finds the Int16 1 and id pair,
            // and the PriteVo part holds the view string, margin and rectangle flag in the order
            // GetViewStringObjectIdsFromRevitId reads them.
            ResultBuffer xdata = new ResultBuffer(
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, "Revit"),
                new TypedValue((int)DxfCode.ExtendedDataInteger16, 1),
                new TypedValue((int)DxfCode.ExtendedDataAsciiString, revitId),
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, "PriteVo"),
                new TypedValue((int)DxfCode.ExtendedDataAsciiString, view.ViewString),
                new TypedValue((int)DxfCode.ExtendedDataReal, view.Margin),
                new TypedValue((int)DxfCode.ExtendedDataInteger16, (short)(drawRectangle == true ? 1 : 0)));
            foreach (Entity ent in made)
            {
                // Every made entity gets the same xdata and is added through
                // xx_Database.AddEntityToModelSpace, whose returned ids form the result.
                ent.XData = xdata;
                result.Add(xx_Database.AddEntityToModelSpace(ent));
            }
            // A group is made only when the setting is on and something was added; its name holds
            // the Revit id and the view name.
            if (createGroups == true && result.Count > 0)
                xx_Database.CreateGroup(result, string.Format("PriteVo {0} {1}", revitId, view.Name));
            // The step is in the model's units, not scaled: with low (2,·,1) and high (22,·,31),
            // drawPt moves by (20, 30) whatever the scale.
            drawPt = new Point3d(drawPt.X + high.X - low.X, drawPt.Y + high.Z - low.Z, drawPt.Z);
            return result;
        }

        /// <summary>
        /// Sets the layer only for a non-empty name, leaving the entity on its current layer
        /// otherwise, and returns the same entity so it can be added inline.
        /// </summary>
        private static Entity OnLayer(Entity ent, string layer)
        {
            if (!string.IsNullOrEmpty(layer)) ent.Layer = layer;
            return ent;
        }

        /// <summary>
        /// Lays out the checked views and sections of each viewed object, starting at drawPt. The
        /// views of one object go in a row, and each next object starts above the previous start by
        /// the tallest view plus footer space. Footers are drawn at the end, and each view can
        /// optionally be placed by dragging. Returns the point where the next row would start.
        /// </summary>
        public static Point3d GenerateViewSection(Point3d drawPt,
            List<ViewedObjects> objectsViewed, Autodesk.AutoCAD.DatabaseServices.Database dbObjects, bool NoPrompt)
        {
            // terminate is set when the user cancels a drag; it stops both loops, skipping the
            // remaining views and objects.
            bool terminate = false;

            string visibleLayer = "";
            string hiddenLayer = "";
            string regionLayer = "";
            string blockLayer = "";
            string textLayer = "";
            // Defaults when the ini file cannot be opened: no prompting, no footer lines, no
            // offset and scale 1. When the file opens, a null from GetBool makes the footer flags
            // count as on, while a null prompt flag counts as off.
            bool? promptEachViewPoint = false;
            bool? exportMark = false;
            bool? exportTypeName = false;
            double? offset = 0;
            int? units = 3;
            double scale = 1;

            // read the settings
            xx_IniEdit iniEdit = new xx_IniEdit(NordeRo.Constants.GetFileName("NordeRo.ini"));
            if (iniEdit.Open())
            {
                visibleLayer = iniEdit.GetString("VisibleLinesLayer", true);
                hiddenLayer = iniEdit.GetString("HiddenLinesLayer", true);
                regionLayer = iniEdit.GetString("SectionRegionsLayer", true);
                blockLayer = iniEdit.GetString("BlockLayer", true);
                textLayer = iniEdit.GetString("TextLayer", true);
                iniEdit.GetString("TextStyle", true);
                iniEdit.GetBool("DrawRectangle");
                iniEdit.GetBool("CreateGroups");
                promptEachViewPoint = iniEdit.GetBool("PromptPointEachView");
                iniEdit.GetString("CentroidBlock", true);
                iniEdit.GetString("SectionBlock", true);
                iniEdit.GetBool("ExportMassCenter", true);
                exportMark = iniEdit.GetBool("ExportMark");
                exportTypeName = iniEdit.GetBool("ExportTypeName");
                offset = iniEdit.GetDouble("Offset");
                units = iniEdit.GetInt("ExportUnits");
                iniEdit.Close();
                
                if (visibleLayer != null && visibleLayer != "")
                {
                    xx_Database.CreateLayer(visibleLayer);
                }
                if (hiddenLayer != null && hiddenLayer != "")
                {
                    xx_Database.CreateLayer(hiddenLayer);
                }
                if (regionLayer != null && regionLayer != "")
                {
                    xx_Database.CreateLayer(regionLayer);
                }
                if (blockLayer != null && blockLayer != "")
                {
                    xx_Database.CreateLayer(blockLayer);
                }
                if (textLayer != null && textLayer != "")
                {
                    xx_Database.CreateLayer(textLayer);
                }
                // set the correct scale factor
                if (units != null)
                {
                    // ExportUnits chooses the scale applied to the model: 1 gives 0.001, 2 gives
                    // 0.1, and 3 or any other value gives 1; a null leaves 1.
                    switch (units)
                    {
                        case 1:
                            scale = 0.001;
                            break;
                        case 2:
                            scale = 0.1;
                            break;
                        case 3:
                        default:
                            scale = 1;
                            break;
                    }
                }
            }
            // NoPrompt turns off both drag placement and the question about old views.
            if (NoPrompt)
            {
                promptEachViewPoint = false;
            }

            // Once the user answers "Yes to all", old views of later objects are erased without
            // asking again.
            bool asktoall = false;
            foreach (ViewedObjects viewObj in objectsViewed)
            {
                // record starting point to be able to draw boxes
                Point3d startpoint = drawPt;
                // keep track of the maximum view/section depth
                double maximum = 0;
                // first get the selection from the given objectcollection
                // do this within this loop because during the process
                // old views are directly removed from the model
                // so if objectsviewed isn't updated it'll create errors
                DBObjectCollection ents = new DBObjectCollection();
                // Ids that are not entities are skipped; after an exception the entities read so
                // far are still used.
                Transaction currentTrans = dbObjects.TransactionManager.StartTransaction();
                try
                {
                    foreach (ObjectId oid in viewObj.ObjectIds)
                    {
                        Entity ent = currentTrans.GetObject(oid, OpenMode.ForRead) as Entity;
                        if (ent != null)
                        {
                            ents.Add(ent);
                        }
                    }
                    currentTrans.Commit();
                }
                catch (System.Exception ex)
                {
                    xx_Editor.WriteMessage(ex.Message);
                }
                finally
                {
                    currentTrans.Dispose();
                }

                if (ents.Count > 0)
                {
                    // check if views already exist
                    // if so, ask to delete the old views
                    if (!NoPrompt)
                    {
                        string revIdString = GetEntityIdString((Entity)ents[0]);
                        if (revIdString != "")
                        {
                            // Old views are found by the element's Revit id in the active
                            // document's model space. On Yes, every entity there with that id is
                            // erased, which includes earlier views, marks and footer texts.
                            var objsViewed = GetObjectIdsFromRevitIds(new List<int>() { xx_AcadConvert.toInt(revIdString) }, Application.DocumentManager.MdiActiveDocument.Database);
                            if (objsViewed.Count > 0)
                            {
                                xx_MessageBoxButton button = xx_MessageBoxButton.No;
                                if (asktoall == true)
                                    button = xx_MessageBoxButton.YesToAll;
                                else
                                    button = xx_MessageBox.Show(resource.Translate.OldViews, "NordeRo", 
                                        new xx_MessageBoxButton[] { xx_MessageBoxButton.YesToAll, xx_MessageBoxButton.Yes, xx_MessageBoxButton.No }, 
                                        xx_MessageBoxIcon.Question);
                                
                                // Answering No leaves the old views in place and draws the new
                                // ones as well.
                                if (button == xx_MessageBoxButton.Yes || button == xx_MessageBoxButton.YesToAll)
                                {
                                    if (asktoall == false) asktoall = (button == xx_MessageBoxButton.YesToAll);
                                    foreach (ObjectId objId in objsViewed)
                                        xx_Database.EraseDBObject(objId);
                                }
                            }
                        }
                    }

                    // create autocad regions from the given entities
                    // this will give workable autocad entities for
                    // section/plan/elevation
                    try
                    {
                        foreach (SectionView view in viewObj.ViewsAndSections)
                        {
                            if (view != null)
                            {
                                if (view.Checked)
                                {
                                    Point3dCollection pts = view.GetCalculatedPoints();
                                    // xdif is the width step: the distance between the first two
                                    // corners of the view rectangle, scaled by the units factor.
                                    double xdif = pts[0].DistanceTo(pts[1]) * scale;
                                    Point3d temppoint = drawPt;
                                    // The view is drawn at a copy of drawPt, so the callee's
                                    // advance of temppoint only serves to measure the view's
                                    // height in unscaled model units.
                                    ObjectIdCollection generated = GenerateViewSection(ref temppoint, scale,
                                        viewObj.ObjectIds, viewObj.ObjectsNearbyIds, view, viewObj.ViewsAndSections, dbObjects,
                                        viewObj.ShowSmoothSide);
                                    // add a check for maximum depth/height
                                    double yabs = Math.Abs(temppoint.Y - drawPt.Y);
                                    // maximum keeps the height of this object's tallest view,
                                    // still unscaled.
                                    if (yabs > maximum)
                                        maximum = yabs;

                                    if (promptEachViewPoint != null && (bool)promptEachViewPoint)
                                    {
                                        // With prompting, the view just drawn is dragged from
                                        // drawPt. On OK, mej.Update is called and the next view
                                        // starts at the jig's DragPoint.
                                        MoveEntitiesJig mej = new MoveEntitiesJig(generated, drawPt);
                                        mej.Message = "\n" + string.Format(resource.Translate.SpecifyPoint, 
                                            view.IsSection ? resource.Translate.Section : resource.Translate.View, view.Name);
                                        // prompt for point to move view/section to
                                        PromptResult pr = Application.DocumentManager.MdiActiveDocument.Editor.Drag(mej);
                                        // set generated based on choice
                                        if (pr.Status == PromptStatus.OK)
                                        {
                                            if (generated.Count > 0)
                                            {
                                                mej.Update();
                                                try
                                                {
                                                    // The graphics flush queues a redraw of the moved
                                                    // entities; a runtime exception here is ignored.
                                                    generated[0].Database.TransactionManager.QueueForGraphicsFlush();
                                                }
                                                catch (Autodesk.AutoCAD.Runtime.Exception) { }
                                            }
                                            drawPt = mej.DragPoint;
                                        }
                                        else if (pr.Status == PromptStatus.Cancel) // if cancel then don't draw anything and cancel final result
                                        {
                                            // also remove the created view
                                            terminate = true;
                                            // Cancel erases only the current view, and views drawn
                                            // before it stay. Any other status leaves the view
                                            // where it was drawn and drawPt unchanged.
                                            foreach (ObjectId eraseId in generated) xx_Database.EraseDBObject(eraseId);
                                        }
                                    }
                                    else
                                    {
                                        // Without prompting, the next view starts xdif to the
                                        // right.
                                        drawPt = drawPt.TransformBy(Matrix3d.Displacement(Vector3d.XAxis * (xdif)));
                                    }
                                }
                            }
                            // After a cancel, the remaining views of this object are skipped.
                            if (terminate) break;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        xx_Editor.WriteMessage(string.Format("Error while generating view/section: {0}", ex.Message));
                    }
                }
                // else no objects are found
                // nothing to draw, just continue
                // shift boxes based on offset, once for each footer line
                if (offset != null)
                {
                    // One offset is added for each footer line that will be drawn, and a null flag
                    // counts as on.
                    if (exportMark == null || (bool)exportMark)
                        maximum += (double)offset;
                    if (exportTypeName == null || (bool)exportTypeName)
                        maximum += (double)offset;
                }
                // due to units some extra height is added to the regions
                // therefore some correction is needed
                if (scale != 0)
                {
                    // maximum is converted to drawing units. Example: views 30 and 45 high, offset
                    // 5 and both footer lines on give 45 + 5 + 5 = 55, so with scale 0.1 the next
                    // object starts 5.5 above startpoint.
                    maximum *= scale;
                }


                // The next object's row starts straight above this row's start, wherever the last
                // view went.
                drawPt = startpoint.TransformBy(Matrix3d.Displacement(Vector3d.YAxis * (maximum)));
                if (terminate) break;
            }
            // also draw the footer
            if (exportMark == null || (bool)exportMark || exportTypeName == null || (bool)exportTypeName)
            {
                // Footers are drawn from the element data in tmpPritevo.xml in TEMP, loaded with
                // test.Load.
                RevitElements revitElements = test.Load(Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), "tmpPritevo.xml"));
                if (revitElements != null && revitElements.Solids.Length > 0)
                {
                    UpdateFooterText(revitElements, scale);
                }
            }

            return drawPt;
        }

        // draws the mark and type name texts below every solid
        public static void UpdateFooterText(RevitElements revitElements, double scale)
        {
            // When the ini file cannot be opened, both lines default to on and the offset to 0; a
            // null from GetBool also counts as on.
            bool? drawMark = true;
            bool? drawType = true;
            string textstyleid = "";
            string textLayer = "";
            double? offset = 0.0;
            // attempt to open setting ini file
            xx_IniEdit iniEdit = new xx_IniEdit(NordeRo.Constants.GetFileName("NordeRo.ini"));
            if (iniEdit.Open())
            {
                drawMark = iniEdit.GetBool("ExportMark");
                drawType = iniEdit.GetBool("ExportTypeName");
                textstyleid = iniEdit.GetString("TextStyle", true);
                textLayer = iniEdit.GetString("TextLayer", true);
                offset = iniEdit.GetDouble("Offset");
                iniEdit.Close();
            }

            if (drawMark == null || (bool)drawMark || drawType == null || (bool)drawType) // need to draw footer
            {
                foreach (RevitElementsSolid solid in revitElements.Solids)
                {
                    List<int> solidRevitIds = new List<int>();
                    solidRevitIds.Add(solid.RevitId);
                    if (solid.SubComponents != null)
                        foreach (RevitElementsSolidSubComponent sub in solid.SubComponents)
                        {
                            solidRevitIds.Add(sub.RevitId);
                        }
                    // get autocad id from revitid for this version only
                    ObjectIdCollection dwgIds = GetObjectIdsFromRevitIds(solidRevitIds,
                        HostApplicationServices.WorkingDatabase);


                    // sometimes not all object id's could be found on the drawing
                    // due to erase on strange overlapping solids (error in drawing)
                    // sync entities (erase those not available)
                    // remove them from the list
                    Transaction currentTrans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
                    try
                    {
                        for (int i = 0; i < dwgIds.Count; i++)
                        {
                            Entity ent = currentTrans.GetObject(dwgIds[i], OpenMode.ForRead) as Entity;
                            if (ent != null)
                            {
                                // Entities without PriteVo xdata are erased and dropped from the
                                // list, leaving only generated views. Footer texts carry only
                                // Revit xdata, so any earlier footers of this solid are erased
                                // here before new ones are drawn.
                                if (ent.GetXDataForApplication("PriteVo") == null)
                                {
                                    ent.UpgradeOpen();
                                    ent.Erase();
                                    dwgIds.RemoveAt(i);
                                    // Stepping i back keeps the id moved into slot i from being
                                    // skipped.
                                    --i;
                                }
                            }
                        }
                        currentTrans.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        // On failure a message box is shown, and the footer is drawn from the ids
                        // still listed.
                        System.Windows.Forms.MessageBox.Show(string.Format("Error while collecting footer ids: {0}", ex.Message));
                    }
                    finally
                    {
                        currentTrans.Dispose();
                    }

                    if (dwgIds.Count > 0)
                    {
                        Extents3d? extents = GetEntityExtents(dwgIds);
                        Point3d textbasePoint = Point3d.Origin;
                        if (extents != null)
                        {
                            // The base point is the bottom middle of the box around all remaining
                            // views of the solid: X halfway across, Y and Z at their minimum.
                            // Example: X from 0 to 40 with minimum Y 10 gives (20, 10, minZ).
                            textbasePoint = (Point3d)(extents?.MinPoint +
                                0.5 * Math.Abs(((Extents3d)extents).MinPoint.X - ((Extents3d)extents).MaxPoint.X) *
                                Vector3d.XAxis);
                        }

                        // draw two texts, one in mark and one in type name
                        for (int i = 0; i < 2; i++)
                        {
                            if ((i == 0 && (drawMark == null || (bool)drawMark))
                                || (i == 1 && (drawType == null || (bool)drawType)))
                            {
                                if (offset != null)
                                {
                                    // Each drawn line moves the point down by offset × scale
                                    // before its text is placed, so the moves add up. With offset
                                    // 100 and scale 0.1, the mark sits at Y 0 and the type name at
                                    // Y −10 in the example above. A null offset puts both texts at
                                    // the base point.
                                    textbasePoint = textbasePoint.TransformBy(Matrix3d.Displacement((scale * (double)offset) *
                                        -Vector3d.YAxis));
                                }

                                DBText text = new DBText();
                                if (!string.IsNullOrEmpty(textstyleid))
                                {
                                    // The style is applied only when xx_Database.GetTextStyleId
                                    // finds it; otherwise the text keeps its default style.
                                    ObjectId id = xx_Database.GetTextStyleId(textstyleid);
                                    if (id != ObjectId.Null) text.TextStyleId = id;
                                }
                                if (i == 0)
                                {
                                    if (drawMark == null || (bool)drawMark)
                                    {
                                        // A missing mark or type name gives an empty text, which
                                        // is still added.
                                        text.TextString = string.IsNullOrEmpty(solid.Mark) ? "" : solid.Mark;
                                    }
                                }
                                else if (i == 1)
                                {
                                    if (drawType == null || (bool)drawType)
                                    {
                                        text.TextString = string.IsNullOrEmpty(solid.TypeName) ? "" : solid.TypeName;
                                    }
                                }
                                // Top-centre justification, with AlignmentPoint set to the same
                                // point, hangs the text below the base point and centred on it.
                                text.VerticalMode = TextVerticalMode.TextTop;
                                text.HorizontalMode = TextHorizontalMode.TextCenter;
                                text.Position = textbasePoint;
                                text.AlignmentPoint = textbasePoint;
                                // The height is 75 in model units, scaled like the views: 0.075
                                // with scale 0.001.
                                text.Height = 75 * scale; // need a fixed height since else it would be too big or too small
                                if (textLayer != null && textLayer != "") text.Layer = textLayer;

                                // The text gets only Revit xdata with the solid's own id and no
                                // PriteVo part, which is how the erase step above tells footers
                                // from views.
                                ResultBuffer r = new ResultBuffer(
                                    new TypedValue[]{
                                        new TypedValue((int)DxfCode.ExtendedDataRegAppName, "Revit"),
                                        new TypedValue((int)DxfCode.ExtendedDataInteger16, 1),
                                        new TypedValue((int)DxfCode.ExtendedDataAsciiString, solid.RevitId.ToString()),
                                });
                                text.XData = r;
                                xx_Database.AddEntityToModelSpace(text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new collection with the points ordered by their parameter on curve, and an
        /// empty input gives an empty collection. Points whose parameter cannot be found compare as
        /// described in PointAlongCurveSorter.
        /// </summary>
        public static Point3dCollection GetSortedPointsAlongCurve(Point3dCollection points, Curve curve)
        {
            List<Point3d> pts = new List<Point3d>();
            foreach (Point3d p in points) pts.Add(p);

            if (pts.Count > 0)
            {
                PointAlongCurveSorter sorter = new PointAlongCurveSorter();
                sorter.Curve = curve;
                pts.Sort(sorter);
            }
            return new Point3dCollection(pts.ToArray());
        }
        
        /// <summary>
        /// Forcefully clips the lines from the given dbobject collection based on the given plane parameters
        /// Lines that are not within the polygon represented by minpoint and maxpoint are removed
        /// Lines that overlap the boundaries are clipped to the boundary
        /// Used to make the section result somewhat better
        /// </summary>
        /// <param name="linesToClip"></param>
        /// <param name="minX"></param>
        /// <param name="minY"></param>
        /// <param name="maxX"></param>
        /// <param name="maxY"></param>
        public static void ClipLines(ref DBObjectCollection linesToClip, double minX, double minY, double maxX, double maxY)
        {
            DBObjectCollection newlines = new DBObjectCollection();
            // The index steps back after every removal so that the loop keeps pace with the
            // shrinking list. Pieces made by splitting wait in newlines and are appended only at
            // the end, so they are not examined again.
            for (int i = 0; i < linesToClip.Count; i++)
            {
                Curve toclip = linesToClip[i] as Curve;
                // Entries that are not curves, and curves without Bounds, are left as they are.
                if (toclip != null)
                {
                    if (toclip.Bounds != null)
                    {
                        bool remove = false;
                        bool withinBounds = false;
                        Point3d min = toclip.Bounds.Value.MinPoint;
                        Point3d max = toclip.Bounds.Value.MaxPoint;
                        // can totally discard anything out of bounds
                        if ((max.X < minX) || min.X > maxX || max.Y < minY || min.Y > maxY)
                        {
                            // A curve whose box lies wholly outside the window is dropped and
                            // disposed.
                            toclip.Dispose();
                            linesToClip.RemoveAt(i);
                            --i;
                            remove = true;
                        }
                        else if (max.X < maxX && min.X > minX && max.Y < maxY && min.Y > minY)
                        {
                            // A box strictly inside on all four sides is kept unchanged; a box
                            // touching or crossing an edge goes on to clipping.
                            withinBounds = true;
                        }
                        if (!remove && !withinBounds)
                        {
                            // The window edges are built at the curve's minimum Z, and
                            // intersections are taken in projection on the XY plane with
                            // OnBothOperands, so only points on both the curve and the edge
                            // segment count.
                            Point3dCollection pColl = new Point3dCollection();
                            // outside bounds, must be clipped
                            // determine intersection points
                            // based on 4 lines
                            for (int j = 0; j < 4; j++)
                            {
                                Line clipping = null;
                                switch (j)
                                {
                                    case 0:
                                        // left - vertical
                                        clipping = new Line(new Point3d(minX, minY, min.Z), new Point3d(minX, maxY, min.Z));
                                        break;
                                    case 1:
                                        clipping = new Line(new Point3d(minX, maxY, min.Z), new Point3d(maxX, maxY, min.Z));
                                        break;
                                    case 2:
                                        clipping = new Line(new Point3d(maxX, maxY, min.Z), new Point3d(maxX, minY, min.Z));
                                        break;
                                    case 3:
                                        clipping = new Line(new Point3d(maxX, minY, min.Z), new Point3d(minX, minY, min.Z));
                                        break;
                                }
                                try
                                {
                                    Point3dCollection ptsInt = new Point3dCollection();
                                    // intersect line with bounds
                                    toclip.IntersectWith(clipping,
                                        (Autodesk.AutoCAD.DatabaseServices.Intersect.OnBothOperands),
                                        new Plane(Point3d.Origin, Vector3d.ZAxis),
                                        ptsInt, IntPtr.Zero, IntPtr.Zero);
                                    if (ptsInt != null && ptsInt.Count > 0)
                                    {
                                        foreach (Point3d pt in ptsInt)
                                            pColl.Add(pt);
                                    }
                                }
                                catch (System.Exception)
                                {
                                    // A failing edge test is skipped, and the finally block still
                                    // disposes that edge line.
                                    continue;
                                }
                                finally
                                {
                                    clipping.Dispose();
                                }
                            }
                            // if intersection is found then split line parts after point sorting
                            if (pColl.Count > 0)
                            {
                                // GetSplitCurves is given the points in curve order. Worked
                                // example: with window 0..10, the line (−5,5)→(5,5) meets the left
                                // edge at (0,5) and splits into −5..0 and 0..5; the midpoints
                                // (−2.5,5) and (2.5,5) drop the first piece and keep the second.
                                pColl = GetSortedPointsAlongCurve(pColl, toclip);
                                foreach (DBObject dbo in toclip.GetSplitCurves(pColl))
                                {
                                    if (dbo != null)
                                    {
                                        Curve cl = dbo as Curve;
                                        if (cl != null)
                                        {
                                            // The point halfway between the start and end
                                            // parameters is tested; a piece is kept only if
                                            // that point lies strictly inside the window.
                                            Point3d mp = cl.GetPointAtParameter((cl.StartParam + cl.EndParam) / 2);
                                            if ((mp.X > minX && mp.X < maxX
                                                && mp.Y > minY && mp.Y < maxY))
                                            {
                                                newlines.Add(cl);
                                            }
                                            else cl.Dispose();
                                        }
                                    }
                                }
                            }
                            // dispose the old line (task is finished)
                            toclip.Dispose();
                            // In this branch the original curve is removed in every case, replaced
                            // by its inside pieces, or by nothing when no edge intersection was
                            // found.
                            linesToClip.RemoveAt(i);
                            --i;
                        }
                    }
                }
            }
            // add the new lines to the drawing database
            foreach (DBObject dbo in newlines)
            {
                // Kept pieces are appended after the surviving originals, so the order of the
                // collection changes.
                linesToClip.Add(dbo);
            }
        }
    }
}
