using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;

namespace melrorio.Acad
{

    /// <summary>
    /// Layer helpers that work on the working database. Each call runs in its own transaction, and
    /// errors go to Fail rather than propagating.
    /// </summary>
    public class xx_Layer
    {
        /// <summary>
        /// Gets a list of all layer names from the current database.
        /// </summary>
        /// <returns>A list of all layers</returns>
        public static List<string> Layers()
        {
            List<string> layers = new List<string>();
            Database db = HostApplicationServices.WorkingDatabase;
            if (db != null)
            {
                // Read-only work is never committed. Disposing the transaction aborts it, and
                // nothing is lost because nothing was changed.
                Transaction tr = db.TransactionManager.StartTransaction();
                try
                {
                    LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (lt != null)
                    {
                        foreach (ObjectId lid in lt)
                        {
                            LayerTableRecord ltr = tr.GetObject(lid, OpenMode.ForRead) as LayerTableRecord;
                            if (ltr != null)
                                layers.Add(ltr.Name);
                        }
                    }
                }
                catch (System.Exception e) 
                {
                    xx_Debug.Fail("Failed to get layer from LayerTable", 120001, e);
                }
                finally
                {
                    tr.Dispose();
                }
            }
            
            // With no working database, or on error, this returns an empty list.
            return layers;
        }

        /// <summary>
        /// Checks if a layer is in the layer table
        /// </summary>
        /// <param name="layer">Layer name to check</param>
        /// <returns>True if layer exists</returns>
        public static bool Has(string layer)
        {
            bool found = false;
            Database db = HostApplicationServices.WorkingDatabase;
            if (db != null)
            {
                Transaction tr = db.TransactionManager.StartTransaction();
                try
                {
                    LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (lt != null)
                    {
                        // Has looks up the name, and a record that is erased can still count as
                        // present.
                        found = lt.Has(layer);
                    }
                }
                catch (System.Exception e)
                {
                    xx_Debug.Fail("Failed to get layer from LayerTable", 120001, e);
                }
                finally
                {
                    tr.Dispose();
                }
            }
            return found;
        }


        /// <summary>
        /// Adds a layer with default properties. An existing name is left unchanged. Has and the
        /// add use separate transactions, so the check and the insert are not atomic.
        /// </summary>
        public static void Add(string layer)
        {
            if (!Has(layer))
            {
                Database db = HostApplicationServices.WorkingDatabase;
                if (db != null)
                {
                    Transaction tr = db.TransactionManager.StartTransaction();
                    try
                    {
                        LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                        if (lt != null)
                        {
                            // Commit happens only after the record is added to the table and
                            // registered with the transaction. An invalid name throws on the Name
                            // assignment or on Add, and the layer is not created.
                            LayerTableRecord ltr = new LayerTableRecord();
                            if (ltr != null)
                            {
                                ltr.Name = layer;
                                lt.Add(ltr);
                                tr.AddNewlyCreatedDBObject(ltr, true);
                                tr.Commit();
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        xx_Debug.Fail("Failed to get layer from LayerTable", 120001, e);
                    }
                    finally
                    {
                        tr.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the layer name of the layer id
        /// </summary>
        /// <param name="layerid">Layer id to get the name of</param>
        /// <returns>Layer name of the layer id passed in</returns>
        public static string GetLayerName(ObjectId layerid)
        {
            string layer = string.Empty;
            Database db = HostApplicationServices.WorkingDatabase;
            if (db != null)
            {
                Transaction tr = db.TransactionManager.StartTransaction();
                try
                {
                    // The layer table is opened only as a guard. The name comes straight from
                    // layerid, and an id that is not a layer gives an empty string.
                    LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (lt != null)
                    {
                        LayerTableRecord ltr = tr.GetObject(layerid, OpenMode.ForRead) as LayerTableRecord;
                        if (ltr != null)
                        {
                            layer = ltr.Name;
                        }
                    }
                }
                catch (System.Exception e)
                {
                    xx_Debug.Fail("Failed to get layer from LayerTable", 120001, e);
                }
                finally
                {
                    tr.Dispose();
                }
            }
            return layer;
        }

        /// <summary>
        /// Gets if a layer is locked or not.
        /// </summary>
        /// <param name="layer">Name of the layer to check if locked</param>
        /// <returns>True if locked otherwise false</returns>
        public static bool IsLocked(string layer)
        {
            bool locked = false;
            // A null or empty name, or a layer that does not exist, reports as not locked.
            if (!string.IsNullOrEmpty(layer))
            {
                Database db = HostApplicationServices.WorkingDatabase;
                if (db != null)
                {
                    Transaction tr = db.TransactionManager.StartTransaction();
                    try
                    {
                        LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                        // An existence check comes first because the LayerTable indexer throws for
                        // a missing name.
                        if (lt == null ? false : lt.Has(layer))
                        {
                            ObjectId lid = lt[layer];
                            LayerTableRecord ltr = tr.GetObject(lid, OpenMode.ForRead) as LayerTableRecord;
                            if (ltr != null)
                            {
                                locked = ltr.IsLocked;
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        xx_Debug.Fail("Failed to get layer from LayerTable", 120001, e);
                    }
                    finally
                    {
                        tr.Dispose();
                    }
                }
            }
            return locked;
        }

        /// <summary>
        /// Sets the layer as locked or unlocked.
        /// </summary>
        /// <param name="layer">Layer name to lock or unlock</param>
        /// <param name="locked">True to lock, false to unlock</param>
        /// <returns>True if the lock or unlock could be performed</returns>
        private static bool SetLocked(string layer, bool locked)
        {
            bool wasLocked = false;
            if (!string.IsNullOrEmpty(layer))
            {
                Database db = HostApplicationServices.WorkingDatabase;
                if (db != null)
                {
                    Transaction tr = db.TransactionManager.StartTransaction();
                    try
                    {
                        LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (lt == null ? false : lt.Has(layer))
                        {
                            ObjectId lid = lt[layer];
                            LayerTableRecord ltr = tr.GetObject(lid, OpenMode.ForWrite) as LayerTableRecord;
                            if (ltr != null)
                            {
                                ltr.IsLocked = locked;
                                wasLocked = true;
                                tr.Commit();
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        // Resets the result because the exception can come from Commit after
                        // wasLocked was already set to true.
                        wasLocked = false;
                        xx_Debug.Fail("Failed to get layer from LayerTable", 120001, e);
                    }
                    finally
                    {
                        tr.Dispose();
                    }
                }

            }
            return wasLocked;
        }

        /// <summary>
        /// Locks a layer so that its not edittable.
        /// </summary>
        /// <param name="layer">Name of layer to lock</param>
        /// <returns>True if the layer was already locked or was successfully locked. False if it could not be locked.</returns>
        public static bool Lock(string layer)
        {
            // An existing lock counts as success without a write. A missing layer reads as
            // unlocked, then SetLocked fails, so the result is false.
            bool locked = IsLocked(layer);
            if (!locked)
            {
                locked = SetLocked(layer, true);
            }
            return locked;
        }

        /// <summary>
        /// Unlocks a layer so that its edittable.
        /// </summary>
        /// <param name="layer">Layer to unlock.</param>
        /// <returns>True if the layer was not locked or was successfully unlocked. False if it could not be unlocked.</returns>
        public static bool Unlock(string layer)
        {
            // A missing layer reads as unlocked, so Unlock returns true for a name that does not
            // exist.
            bool unlocked = !IsLocked(layer);
            if (!unlocked)
            {
                unlocked = SetLocked(layer, false);
            }
            return unlocked;
        }
    }
}
