/*
 * Wraps an AutoCAD ObjectId so callers can transform, open or query the entity it points to. It
 * also offers static queries that collect the ids of entities whose COM wrapper implements a given
 * interop interface. Every instance method works through m_Id: Database is read from it, and each
 * operation either opens its own transaction or uses the one passed in. Set Id before calling any
 * other instance member.
 */
using System;
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace melrorio.Acad
{
    public class xx_EntityBase
    {
        /// <summary>
        /// Starts as ObjectId.Null, so getCOMInterface returns null until Id is assigned.
        /// </summary>
        private ObjectId m_Id = ObjectId.Null;

        public xx_EntityBase()
        { }

        public void TransformBy(Matrix3d transform)
        {
            // The transaction comes from the entity's own database, which need not be the working
            // database that AllEntities searches.
            Transaction tr = this.Database.TransactionManager.StartTransaction();
            try
            {
                OpenAsEntity(tr, OpenMode.ForWrite).TransformBy(transform);
                // Commit is reached only when the transform succeeds. On an exception the
                // transaction is disposed uncommitted, so the change is rolled back.
                tr.Commit();
            }
            catch (Exception e)
            {
                xx_Debug.Fail("Unable to Transform", 110101, e);
            }
            finally
            {
                tr.Dispose();
            }
        }


        /// <summary>
        /// Returns null when the id refers to an object that is not an Entity. The result belongs
        /// to tr and is usable only while tr is open.
        /// </summary>
        public Entity OpenAsEntity(Transaction tr, OpenMode openMode)
        {
            return tr.GetObject(m_Id, openMode) as Entity;
        }

        [XmlIgnore]
        public Database Database
        {
            get
            {
                return m_Id.Database;
            }
        }

        [XmlIgnore]
        public ObjectId Id
        {
            get
            {
                return m_Id;
            }
            set
            {
                m_Id = value;
            }
        }


        public static bool isA<I>(Entity ent) where I : class, Autodesk.AutoCAD.Interop.Common.IAcadEntity
        {
            // True when the entity's COM wrapper can be cast to I, for example a line's wrapper
            // tested against IAcadLine.
            return (ent.AcadObject as I) != null;
        }

        public I getCOMInterface<I>(Transaction tr, OpenMode openMode) where I : class, Autodesk.AutoCAD.Interop.Common.IAcadEntity
        {
            I comInterface = null;
            if (m_Id.IsNull == false)
            {
                DBObject obj = tr.GetObject(m_Id, openMode);
                if (obj != null)
                    comInterface = obj.AcadObject as I;
            }
            return comInterface;
        }

        public static ObjectIdCollection AllEntities<I>() where I : class, Autodesk.AutoCAD.Interop.Common.IAcadEntity
        {
            // Searches model space when no block table record name is given.
            return AllEntities<I>(BlockTableRecord.ModelSpace);
        }

        /// <summary>
        /// Gets all entities of a specific Interop interface type
        /// </summary>
        /// <typeparam name="I">Interop Interface Type to look for</typeparam>
        /// <param name="BTRName">Name of the block table record to look in</param>
        /// <returns>List of objectIds</returns>
        public static ObjectIdCollection AllEntities<I>(string BTRName) where I : class, Autodesk.AutoCAD.Interop.Common.IAcadEntity
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            try
            {
                BlockTable bt = tr.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead) as BlockTable;
                // A BTRName that is not in the block table makes the indexer throw. The catch
                // reports it, and the ids gathered so far are returned, which is none in this
                // case.
                BlockTableRecord btr = tr.GetObject(bt[BTRName], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in btr)
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (isA<I>(ent))
                        ids.Add(id);
                }
                tr.Commit();
            }
            catch (Exception e)
            {
                xx_Debug.Fail("Error getting all plates", 21001, e);
            }
            finally
            {
                tr.Dispose();
            }
            return ids;
        }
    }
}
