/*
 * Adds entities to a named block table record (model space included) and lists a record's entities
 * filtered by runtime class. Each call runs in its own transaction on the given database. The
 * model-space helpers pass the model space name to AddEntityToBlockTableRecord, and the overload
 * without a database uses the active document's database. A missing record or an exception is
 * reported through xx_Debug.Fail and gives ObjectId.Null or an empty collection instead of being
 * rethrown.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace melrorio.Acad
{
    public partial class xx_Database
    {
        /// <summary>
        /// Targets the database of the active document, so a document must be open; the Database
        /// overload further down does the work.
        /// </summary>
        public static ObjectId AddEntityToModelSpace(Entity entity)
        {
            return AddEntityToModelSpace(
                Application.DocumentManager.MdiActiveDocument.Database,
                entity);
        } //AddEntityToModelSpace

        public static ObjectId AddEntityToBlockTableRecord(Database db, string BTRName, Entity entity)
        {
            // Stays Null when db is null, when the named record does not exist, or when anything
            // throws; callers test IsNull or IsValid.
            ObjectId id = ObjectId.Null;
            if (db != null)
            {
                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForRead);
                        if (bt != null)
                        {
                            // The model space name is accepted without asking the table, but any
                            // other name must already exist; this method never creates a record.
                            if ((BTRName == BlockTableRecord.ModelSpace) ||
                                (bt.Has(BTRName) == true))
                            {
                                BlockTableRecord btr =
                                    (BlockTableRecord)t.GetObject(
                                        bt[BTRName],
                                        OpenMode.ForWrite);
                                if (btr != null)
                                {
                                    // AppendEntity makes the record the owner and returns the new
                                    // id. AddNewlyCreatedDBObject then registers the entity with
                                    // the transaction, so it is kept on commit and dropped if the
                                    // transaction ends without one.
                                    id = btr.AppendEntity(entity);
                                    t.AddNewlyCreatedDBObject(
                                        entity as DBObject, true);
                                }
                            }
                            else
                            {
                                // In this branch the entity is not appended, so it stays outside
                                // the database and id remains Null, yet the transaction below
                                // still commits.
                                xx_Debug.Fail("Unable to find Block Table Record name " + BTRName, 111005);
                            }
                        }
                        t.Commit();
                    }
                    catch (System.Exception e)
                    {
                        // Leaving the using block without reaching Commit aborts the transaction,
                        // so nothing appended in it is kept.
                        xx_Debug.Fail("Unable to add entity", 110500, e);
                        id = ObjectId.Null;
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// Follows the same flow as AddEntityToBlockTableRecord but appends the whole list inside
        /// one transaction, so the returned ids follow list order. An empty list commits with no
        /// change and returns an empty collection.
        /// </summary>
        public static ObjectIdCollection AddEntitiesToBlockTableRecord(Database db, string BTRName, List<Entity> entities)
        {
            ObjectIdCollection ids = new ObjectIdCollection();

            if (db != null)
            {
                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt = (BlockTable)t.GetObject(db.BlockTableId, OpenMode.ForRead);
                        if (bt != null)
                        {
                            if ((BTRName == BlockTableRecord.ModelSpace) ||
                                (bt.Has(BTRName) == true))
                            {
                                BlockTableRecord btr =
                                    (BlockTableRecord)t.GetObject(
                                        bt[BTRName],
                                        OpenMode.ForWrite);

                                if (btr != null)
                                {
                                    foreach (Entity entity in entities)
                                    {
                                        ids.Add(btr.AppendEntity(entity));
                                        t.AddNewlyCreatedDBObject(
                                            entity as DBObject, true);
                                    }
                                }
                            }
                            else
                            {
                                xx_Debug.Fail("Unable to find Block Table Record name " + BTRName, 111005);
                            }
                        }
                        t.Commit();
                    }
                    catch (System.Exception e)
                    {
                        xx_Debug.Fail("Unable to add entity", 110500, e);
                    }
                }
            }

            return ids;
        }

        public static ObjectId AddEntityToModelSpace(Database db, Entity entity)
        {
            return AddEntityToBlockTableRecord(db, BlockTableRecord.ModelSpace, entity);
        } //AddEntityToModelSpace

        /// <summary>
        /// Returns the ids of all entities in the block table record
        /// whose class is one of the allowed classes or derives from one of them
        /// </summary>
        public static ObjectIdCollection GetEntities(Database db, string BTRName, List<RXClass> allowedClasses)
        {
            ObjectIdCollection ids = new ObjectIdCollection();

            if (db != null)
            {
                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt = t.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        if (bt != null)
                        {
                            if ((BTRName == BlockTableRecord.ModelSpace) ||
                                (bt.Has(BTRName) == true))
                            {
                                BlockTableRecord btr =
                                    t.GetObject(
                                        bt[BTRName],
                                        OpenMode.ForWrite) as BlockTableRecord;

                                if (btr != null)
                                {
                                    // Iterating a block table record yields the id of every entity
                                    // it owns. ObjectClass is read straight from the id, so no
                                    // entity has to be opened to test its class.
                                    foreach (ObjectId id in btr)
                                    {
                                        for (int i = 0; i < allowedClasses.Count; ++i)
                                        {
                                            // A class matches when it equals an allowed class or
                                            // derives from it, so passing the Curve class picks up
                                            // lines, arcs and polylines alike. The break adds each
                                            // id only once even when several allowed classes match
                                            // it.
                                            if (id.ObjectClass.IsDerivedFrom(allowedClasses[i]) ||
                                                (id.ObjectClass == allowedClasses[i]))
                                            {
                                                ids.Add(id);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                xx_Debug.Fail("Unable to find Block Table Record name " + BTRName, 111005);
                            }
                        }
                        t.Commit();
                    }
                    catch (System.Exception e)
                    {
                        xx_Debug.Fail("Unable to add entity", 110500, e);
                    }
                }
            }

            // Empty when db is null, when the record is missing, when no entity matches, or when
            // allowedClasses is empty.
            return ids;
        }
    }
}
