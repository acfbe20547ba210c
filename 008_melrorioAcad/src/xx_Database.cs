/*
 * Provides drawing-level helpers. These ensure layers and block table records exist, erase
 * objects, move entities to layers, insert block references with attributes, find text styles and
 * block definitions (loading a definition from a DWG file when needed), save, and change draw
 * order in model space. Most methods open and commit their own transaction, so calling them inside
 * a caller's transaction nests them there. Overloads without a Database argument use the active
 * document's database or the working database. Failures are logged through xx_Debug.Fail and come
 * back as ObjectId.Null, false or null.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;

using Autodesk.AutoCAD.Internal;

#pragma warning disable 1591

namespace melrorio.Acad
{
    public partial  class xx_Database
    {
        public static ObjectId CreateLayer(string layerName) 
        {   
            // Uses the active document's database; the Database overload below explains how an
            // existing layer is matched.
            return CreateLayer(
                        Application.DocumentManager.MdiActiveDocument.Database,
                        layerName);
        }

        /// <summary>
        /// Ensures an existence of specified block table record within the database.
        /// Works from TransactionSystem.
        /// </summary>>
        public static ObjectId CreateBlockTableRecord(Database db, string BTRName)
        {
            // Records made through this overload are annotative.
            return CreateBlockTableRecord(db, BTRName, AnnotativeStates.True);
        }

        /// <summary>
        /// Ensures an existence of specified block table record in the database
        /// Works from TransactionSystem.
        /// </summary>>
        public static ObjectId CreateBlockTableRecord(Database db, string BTRName, AnnotativeStates annotative)
        {
            ObjectId id = ObjectId.Null;

            if (db != null)
            {
                Transaction tr = db.TransactionManager.StartTransaction();

                try
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    if(bt != null)
                    {
                        // An existing record is returned unchanged; the annotative argument only
                        // applies to a newly made record.
                        if(!bt.Has(BTRName))
                        {
                            // The table was opened for read, so it is upgraded to write before
                            // Add.
                            bt.UpgradeOpen();
                            BlockTableRecord btr = new BlockTableRecord();
                            btr.Name = BTRName;
                            btr.Annotative = annotative;
                            id = bt.Add( btr);
                            tr.AddNewlyCreatedDBObject( btr, true);
                        }
                        else
                            id = bt[BTRName];
                    }
                    tr.Commit();
                }
                catch (System.Exception e)
                {
                    xx_Debug.Fail("Unable to add Block Table Record " + BTRName, 111055, e);
                    id = ObjectId.Null;
                }
                finally
                {
                    // Disposing after Commit simply ends the transaction. If an exception skipped
                    // Commit, disposing aborts it and the new record is discarded.
                    tr.Dispose();
                }
            }

            return id;
        }

        /// <summary>
        /// Empties a block table record by erasing every entity it owns while keeping the record
        /// itself. An unknown name changes nothing.
        /// </summary>
        public static void ClearBlockTableRecord(Database db, string BTRName)
        {
            if (db != null)
            {
                Transaction tr = db.TransactionManager.StartTransaction();

                try
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    if (bt != null)
                    {
                        if (bt.Has(BTRName))
                        {
                            BlockTableRecord btr = tr.GetObject(bt[BTRName], OpenMode.ForWrite) as BlockTableRecord;
                            foreach (ObjectId id in btr)
                            {
                                // Each erase runs in its own transaction, nested inside this one.
                                EraseDBObject(id);
                            }
                        }
                    }
                    tr.Commit();
                }
                catch (System.Exception e)
                {
                    xx_Debug.Fail("Unable to add Block Table Record " + BTRName, 111055, e);
                }
                finally
                {
                    tr.Dispose();
                }
            }
        }

        /// <summary>
        /// Ensures an existence of layer within the drawing and creates new one if necessary.
        /// Creates transaction for itself.
        /// </summary>
        /// <param name="db">Database</param>
        /// <param name="layerName">Name of the layer</param>
        /// <returns>Id of the layer</returns>
        public static ObjectId CreateLayer(Database db, string layerName)
        {
            ObjectId id = ObjectId.Null;
            if (db != null)
            {
                Transaction tr = db.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        bool found = false;
                        id  = ObjectId.Null;
                        LayerTable layerTable = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (layerTable != null)
                        {
                            // Layers are matched by a linear scan with a culture-invariant,
                            // case-insensitive comparison. So asking for "walls" returns an
                            // existing "Walls" layer instead of creating a second one.
                            foreach (ObjectId ltrId in layerTable)
                            {
                                LayerTableRecord layer = tr.GetObject(ltrId, OpenMode.ForRead) as LayerTableRecord;
                                if (layer != null)
                                {
                                    if (String.Equals(layer.Name, layerName, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        id = ltrId;
                                        found = true;
                                        break;
                                    }
                                }
                            }

                            if (!found)
                            {
                                layerTable.UpgradeOpen();
                                // A new layer gets only its name; all other settings are those of
                                // a fresh LayerTableRecord.
                                LayerTableRecord newLayer = new LayerTableRecord();
                                newLayer.Name = layerName;
                                id = layerTable.Add(newLayer);
                                tr.AddNewlyCreatedDBObject( newLayer, true);
                            }
                        }

                        tr.Commit();
                    }
                    catch (System.Exception exc)
                    {
                        xx_Debug.Fail(string.Format("Unable to create layer '{0}'", layerName), 110501, exc);
                        id = ObjectId.Null;
                    }
                    finally
                    {
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// Erases database object.
        /// Works from TransactionSystem.
        /// </summary>
        /// <param name="objectId">Id of database object to erase</param>
        public static bool EraseDBObject(ObjectId objectId)
        {
            bool ok = false;

            // IsValid is false for ObjectId.Null, so a null id returns false without starting a
            // transaction.
            if(objectId.IsValid)
            {
                Transaction tr = objectId.Database.TransactionManager.StartTransaction();
                using(tr)
                {
                    try
                    {
                        DBObject o = tr.GetObject( objectId, OpenMode.ForWrite);
                        if(o != null)
                            o.Erase();
                        tr.Commit();
                        // ok becomes true only after a successful commit; an exception leaves it
                        // false.
                        ok = true;
                    }
                    catch(System.Exception exc)
                    {
                        xx_Debug.Fail("Unable to erase database object", 110502, exc);
                    }
                    finally
                    {
                    }
                }
            }

            return ok;
        }

        public static bool SetEntityOnLayer(ObjectId entityId, string layerName)
        {
            // The layer is found or created in the active document's database and then assigned
            // through the id overload.
            return SetEntityOnLayer(entityId, CreateLayer(layerName));
        }

        /// <summary>
        /// Sets a layer for entity.
        /// Creates transaction for itself.
        /// </summary>
        public static bool SetEntityOnLayer(ObjectId entityId, ObjectId layerId)
        {
            bool ok = false;

            // Both ids must be valid; otherwise nothing is opened and false is returned.
            if (layerId.IsValid && entityId.IsValid)
            {
                Transaction tr = entityId.Database.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        Entity ent = tr.GetObject(entityId, OpenMode.ForWrite) as Entity;
                        if (ent != null)
                        {
                            ent.LayerId = layerId;
                        }
                        tr.Commit();
                        ok = true;
                    }
                    catch (System.Exception exc)
                    {
                        xx_Debug.Fail("Unable to set entity on the specified layer", 110503, exc);
                    }
                    finally
                    {
                    }
                }
            }
            return ok;
        }

        public static Point3d? GetBlockReferencePosition(ObjectId blockRefId)
        {
            // Stays null when the id is invalid, when it names something other than a block
            // reference, or when reading fails; callers check HasValue.
            Point3d? pos = null;

            if (blockRefId.IsValid)
            {
                Transaction tr = blockRefId.Database.TransactionManager.StartTransaction();

                using (tr)
                {
                    try
                    {
                        BlockReference blkRef = tr.GetObject(blockRefId, OpenMode.ForRead) as BlockReference;
                        if (blkRef != null)
                        {
                            // Position is the reference's insertion point in world coordinates.
                            pos = blkRef.Position;
                        }
                        tr.Commit();
                    }
                    catch (System.Exception exc)
                    {
                        xx_Debug.Fail("Unable to get position of the block reference", 110504, exc);
                    }
                    finally
                    {
                    }
                }
            }
            return pos;
        }

        /// <summary>
        /// Creates a block reference based on valid block definition id.
        /// Works from TransactionSystem.
        /// </summary>
        public static ObjectId CreateBlockReference(ObjectId blockRecordId, Point3d pt)
        {
            // Rotation defaults to 0 and the target is model space.
            return CreateBlockReference( blockRecordId, pt, 0);
        }
        public static ObjectId CreateBlockReference(ObjectId blockRecordId, string BTRName, Point3d pt)
        {
            return CreateBlockReference(blockRecordId, BTRName, pt, 0);
        }

        public static ObjectId CreateBlockReference(ObjectId blockRecordId, Point3d pt, double rotation)
        {
            // The reference goes into model space; the rotation is in radians, like other AutoCAD
            // angles.
            return CreateBlockReference(blockRecordId, BlockTableRecord.ModelSpace, pt, rotation);
        }

        public static ObjectId CreateBlockReference(ObjectId blockRecordId, string BTRName, Point3d pt, double rotation)
        {
            // Returns the new reference's id, or Null when the definition id is invalid or the
            // reference could not be added.
            ObjectId id = ObjectId.Null;

            if (blockRecordId.IsValid)
            {
                Database db = blockRecordId.Database;
                // The reference starts at the origin and is then moved, so the attribute
                // transforms below use the reference's block transform.
                BlockReference bref = new BlockReference(new Point3d(), blockRecordId);
                bref.Position = pt;
                bref.Rotation = rotation;
                
                // The reference is committed here, in AddEntityToBlockTableRecord's own
                // transaction. If the target record is missing, id is Null and no attributes are
                // made.
                id = AddEntityToBlockTableRecord(db, BTRName, bref);

                if (id.IsValid)
                {
                    Transaction tr = db.TransactionManager.StartTransaction();

                    try
                    {
                        BlockTableRecord blkDef = tr.GetObject( blockRecordId, OpenMode.ForRead) as BlockTableRecord;
                        BlockReference blkRef = tr.GetObject( id, OpenMode.ForWrite) as BlockReference;

                        if (blkDef != null && blkRef != null)
                        {
                            // Every object of the definition is opened. Those that are not
                            // attribute definitions give null from the as-cast and are skipped.
                            foreach (ObjectId objId in blkDef)
                            {
                                AttributeDefinition attDef = tr.GetObject( objId, OpenMode.ForRead) as AttributeDefinition;
                                if (attDef != null)
                                {
                                    AttributeReference attRef = new AttributeReference();

                                    // The block transform of the reference is applied, so attribute
                                    // positions follow its position and rotation.
                                    Matrix3d mx = blkRef.BlockTransform;
                                    attRef.SetAttributeFromBlock( attDef, mx);

                                    // For example, a definition attribute at (1,0,0) on an
                                    // unrotated, unscaled reference at (10,5,0) lands at (11,5,0).
                                    attRef.Position = attDef.Position.TransformBy(mx);
                                    attRef.Tag = attDef.Tag;
                                    attRef.TextString = attDef.TextString;
                                    attRef.Height = attDef.Height;
                                    attRef.FieldLength = attDef.FieldLength;
                                    attRef.WidthFactor = attDef.WidthFactor;
                                    // The reference rotation is added to the definition's, so 0.1
                                    // plus 0.5 gives 0.6 radians.
                                    attRef.Rotation = attDef.Rotation + rotation;
                                    // SetPropertiesFrom copies general entity properties such as
                                    // layer and colour from the definition.
                                    attRef.SetPropertiesFrom( attDef);

                                    // AppendAttribute makes the reference the owner of the
                                    // attribute. AddNewlyCreatedDBObject registers the attribute
                                    // with this transaction so it is kept on commit.
                                    blkRef.AttributeCollection.AppendAttribute( attRef);
                                    tr.AddNewlyCreatedDBObject( attRef, true);
                                }
                            }
                        }

                        tr.Commit();
                    }
                    catch (System.Exception exc)
                    {
                        xx_Debug.Fail("Failed to create blockreference", 110505, exc);
                    }
                    finally
                    {
                        tr.Dispose();
                    }
                }
            }

            return id;
        }

        //---------------------------------------------------------------------------

        public static ObjectId GetTextStyleId( Database db, string textStyleName)
        {
            ObjectId id = ObjectId.Null;

            // A null or empty name returns Null without opening the database.
            if(!string.IsNullOrEmpty(textStyleName))
            {
                if(db != null)
                {
                    Transaction t = db.TransactionManager.StartTransaction();
                    using( t)
                    {
                        try
                        {
                            TextStyleTable textStyleTable = t.GetObject( db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                            if(textStyleTable != null)
                            {
                                // Has is checked first, so an unknown style name yields Null
                                // instead of an exception from the indexer.
                                if(textStyleTable.Has(textStyleName))
                                {
                                    id = textStyleTable[textStyleName];
                                }
                            }
                            t.Commit();
                        }
                        catch(System.Exception exc)
                        {
                            xx_Debug.Fail("Failed to find Text Style Id", 18153, exc);
                            id = ObjectId.Null;
                        }
                        finally
                        {
                        }
                    }
                }
            }

            return id;
        }

        public static ObjectId GetTextStyleId( string textStyleName)
        {
            // Searches the host's working database.
            return GetTextStyleId(HostApplicationServices.WorkingDatabase, textStyleName);
        }

        //---------------------------------------------------------------------------

        private static ObjectId GetBlockRecordIdInteral( Database db, string block)
        {
            ObjectId id = ObjectId.Null;

            if(db != null)
            {
                // Only the file name without directory or extension is used as the block name, so
                // "Blocks\Door.dwg" looks up "Door".
                string blockName = System.IO.Path.GetFileNameWithoutExtension(block);

                if(!string.IsNullOrEmpty(blockName))
                {
                    Transaction t = db.TransactionManager.StartTransaction();

                    using( t)
                    {
                        try
                        {
                            BlockTable bt = t.GetObject( db.BlockTableId, OpenMode.ForRead) as BlockTable;
                            if(bt != null)
                            {
                                if(bt.Has( blockName))
                                    id = bt[blockName];
                            }

                            t.Commit();
                        }
                        catch (System.Exception exc)
                        {
                            xx_Debug.Fail("GetBlockRecordIdInteral", 18003, exc);
                            id = ObjectId.Null;
                        }
                        finally
                        {
                        }
                    }
                }
            }

            return id;
        }

        public static ObjectId GetBlockRecordId(Database db, string block)
        {
            // Reuses an existing definition when there is one.
            return GetBlockRecordId(db, block, false);
        }
        
        // Returns ObjectId for BlockTableRecord by name
        public static ObjectId GetBlockRecordId(Database db, string block, bool force_newdef)
        {
            // Resolves a block name to a definition id. Unless reloading is forced, an existing
            // record is returned. Otherwise the DWG file is located and inserted as a definition,
            // replacing any record of that name.
            ObjectId id = ObjectId.Null;

            string prog = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string blockFilename = "";

            // ".dwg" is appended unless the name already contains it anywhere, so "Door" becomes
            // "Door.dwg" while "Door.dwg" stays as it is.
            if(!block.Contains(".dwg"))
                blockFilename = block + ".dwg";
            else
                blockFilename = block;

            // A leading '$' forces the definition to be reloaded from file and is stripped from
            // the file name. So "$Door" loads "Door.dwg" even when "Door" already exists.
            if(blockFilename[0] == '$')
            {
                force_newdef = true;
                blockFilename = blockFilename.Remove(0,1);
            }

            if(!force_newdef)
            {
                // The lookup uses the name as given; the helper strips any directory and
                // extension.
                id = GetBlockRecordIdInteral( db, block);
            }

            if(id.IsNull)
            {   
                String fileName = String.Empty;
                try
                {
                    // FindFile searches the host's support paths for the file. An exception is
                    // only logged, leaving fileName empty for the fallback below.
                    fileName = HostApplicationServices.Current.FindFile(blockFilename, db, FindFileHint.Default);
                }
                catch(System.Exception exc)
                {
                    xx_Debug.Message( "FindFile {0} failed: {1}", new object[] {blockFilename, exc.Message});
                }

                if(string.IsNullOrEmpty(fileName))
                {
                    // The fallback looks in a "Blocks" folder beside this assembly's file, such as
                    // the assembly folder plus "Blocks\Door.dwg".
                    string defaultBlocksDir = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(prog), "Blocks");
                    fileName = System.IO.Path.Combine( defaultBlocksDir, blockFilename);
                }

                string blockName = System.IO.Path.GetFileNameWithoutExtension(fileName);

                if(!string.IsNullOrEmpty(blockName))
                {
                    if(db != null)
                    {
                        Transaction t = db.TransactionManager.StartTransaction();

                        using( t)
                        {
                            try
                            {
                                BlockTable bt = t.GetObject( db.BlockTableId, OpenMode.ForRead) as BlockTable;
                                if(bt != null)
                                {
                                    // A '$' at the start of the resolved file's name also forces
                                    // reloading and is removed from the block name.
                                    if(blockName[0] == '$')
                                    {
                                        force_newdef = true;
                                        blockName = blockName.Remove(0,1);
                                    }

                                    // When forced, an existing definition of this name is replaced
                                    // by the file's content. Otherwise an existing record is
                                    // reused and the file is never read.
                                    if(force_newdef || !bt.Has( blockName))
                                    {
                                        if(System.IO.File.Exists(fileName))
                                        {
                                            // A separate database without a default drawing
                                            // receives the file, so its content can be inserted as
                                            // a block definition.
                                            Database sourceDb = new Database(false, false);

                                            sourceDb.ReadDwgFile(fileName, FileOpenMode.OpenForReadAndAllShare, false, null);
                                            // Insert defines or redefines the block named
                                            // blockName from the source drawing and returns the
                                            // record id. The true argument leaves the source
                                            // database unchanged, and that database is disposed
                                            // right after.
                                            id = db.Insert(blockName, sourceDb, true );
                                            sourceDb.Dispose();

                                            xx_Debug.Message( "Block {0} found!", new object[] {fileName});
                                        }
                                        else
                                        {
                                            // A missing file is only logged, and id stays Null.
                                            xx_Debug.Message( "Block {0} not found", new object[] {block});
                                        }
                                    }
                                    else
                                        id = bt[blockName];
                                }

                                t.Commit();
                            }
                            catch (System.Exception exc)
                            {
                                xx_Debug.Fail("Failed to find block record Id", 18001, exc);
                                id = ObjectId.Null;
                            }
                            finally
                            {
                            }
                        }
                    }
                }
                else
                    xx_Debug.Fail(string.Format("Internal block {0} not found", block), 18002);
            }

            return id;
        }

        public static ObjectId GetBlockRecordId(string block)
        {
            // Uses the working database without forcing a reload.
            return GetBlockRecordId(HostApplicationServices.WorkingDatabase, block);
        }

        //---------------------------------------------------------------------------

        public static bool Saved
        {
            get
            {
                bool flag = false;

                // DWGTITLED is nonzero once the drawing has a file name, that is once it has been
                // saved at least once; 0 means a new, unnamed drawing.
                object var = Application.GetSystemVariable("DWGTITLED");

                flag = Convert.ToInt32(var) > 0;

                return flag;
            }
        }

        public static void Save(string filename)
        {
            Save(HostApplicationServices.WorkingDatabase, filename);
        }

        public static void Save(Database db, string filename)
        {
            if(db != null)
            {
                // SaveAs writes to filename in the version the drawing was read in and keeps its
                // security parameters. The true argument asks for an existing file to be kept as a
                // backup.
                db.SaveAs(filename, true, db.OriginalFileVersion, db.SecurityParameters);
            }
        }

        //---------------------------------------------------------------------------

        static void MoveTo(bool top, ObjectIdCollection entids)
        {
            // Only model space of the working database is reordered, so the ids must be model
            // space entities of that database.
            Database db = HostApplicationServices.WorkingDatabase;

            Transaction tr = db.TransactionManager.StartTransaction();

            using (tr)
            {
                try
                {
                    // Queuing a graphics flush lets the display show the new order once the
                    // transaction ends.
                    tr.TransactionManager.QueueForGraphicsFlush();

                    BlockTable bt = tr.GetObject(
                        HostApplicationServices.WorkingDatabase.BlockTableId,
                        OpenMode.ForRead) as BlockTable;

                    if (bt != null)
                    {
                        BlockTableRecord btr = tr.GetObject(
                            bt[BlockTableRecord.ModelSpace],
                            OpenMode.ForRead) as BlockTableRecord;

                        if (btr != null)
                        {
                            // Model space's draw order table is opened for write. MoveToTop draws
                            // the given entities above all others, and MoveToBottom draws them
                            // below all others.
                            DrawOrderTable order = tr.GetObject(
                                btr.DrawOrderTableId,
                                OpenMode.ForWrite) as DrawOrderTable;

                            if (order != null)
                            {
                                if (top)
                                    order.MoveToTop(entids);
                                else
                                    order.MoveToBottom(entids);
                            }
                        }
                    }
                    
                    tr.Commit();
                }
                catch (System.Exception exc)
                {
                    xx_Debug.Fail("Error DrawOrder", 30002, exc);
                }
                finally
                {
                }
            }
        }

        public static void MoveToTop(ObjectIdCollection entids)
        {
            // Places the given model space entities above all other entities in draw order.
            MoveTo(true, entids);
        }

        public static void MoveToBottom(ObjectIdCollection entids)
        {
            // Places the given model space entities below all other entities in draw order.
            MoveTo(false, entids);
        }
    }
}
