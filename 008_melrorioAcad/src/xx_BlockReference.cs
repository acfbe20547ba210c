using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Internal.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using System;
using melrorio.DataTransformation;
using Autodesk.AutoCAD.ApplicationServices;
using System.Collections.Generic;
using System.ComponentModel;

namespace melrorio.Acad
{
    /// <summary>
    /// Classe di utility del db.
    /// </summary>
    public class xx_BlockReference
    {
        #region Attributi dinamici, spinotti, lookup

        /// <summary>
        /// Restituisce la collezione dei parametri dinamici di un DynamicBlockReference
        /// </summary>
        /// <param name="blockname">Il nome del DynamicBlockReference</param>
        /// <returns></returns>
        /// <remarks>
        /// Da Autodesk ObjectARX help:
        /// ...when you query a dynamic block reference's PropertyCollection property, 
        /// the dynamic block definition is resolved and the properties of the block are represented by instances of this class.
        /// For example, you can evaluate the MeasurementUnits, PropertyName, UnitsType properties to return the default property value, 
        /// which is similar to blocks in previous releases.
        /// </remarks>
        public static xx_VariableCollection GetDynamicProperties(String blockname)
        {
            xx_VariableCollection xColl;
            ObjectId btrId = xx_Database.GetBlockRecordId(blockname);
            xColl = xx_BlockReference.GetDynamicProperties(btrId);
            return xColl;
        }



        /// <summary>
        /// Restituisce la collezione dei parametri dinamici di un DynamicBlockReference
        /// </summary>
        /// <param name="blockTableRecordId">DynamicBlockReference</param>
        /// <returns></returns>
        public static xx_VariableCollection GetDynamicProperties(ObjectId blockTableRecordId)
        {
            // class to return
            xx_VariableCollection var_coll = new xx_VariableCollection();

            if (blockTableRecordId.IsValid && !blockTableRecordId.IsNull)
            {
                // A reference built in memory and disposed at the end of the block; it is only
                // used to read the default values of the definition's dynamic properties.
                using (BlockReference br = new BlockReference(Point3d.Origin, blockTableRecordId))
                {
                    if (br != null)
                    {
                        using (DynamicBlockReferencePropertyCollection dbrprop_coll = br.DynamicBlockReferencePropertyCollection)
                        {
                            if (dbrprop_coll != null)
                            {
                                foreach (DynamicBlockReferenceProperty dbrprop in dbrprop_coll)
                                {
                                    // The default values come from the definition; a placed
                                    // reference may hold different values.
                                    var_coll.Add(dbrprop.PropertyName, dbrprop.Value, true);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                xx_Debug.Fail("Invalid BlockReference, ObjectId is NULL", 13001);
            }
            return var_coll;
        }
        
        /// <summary>
        /// Restituisce i possibili valori di un parametro di un blocco dinamico
        /// </summary>
        /// <param name="blockname"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static object[] GetOptionsFromParameter(String blockname, String parameter)
        {
            object[] ret;
            ObjectId btrId = xx_Database.GetBlockRecordId(blockname);
            ret = GetOptionsFromParameter(btrId, parameter);
            return ret;
        }


        /// <summary>
        /// Restituisce i possibili valori di un parametro di un blocco dinamico
        /// </summary>
        /// <param name="blockTableRecordId"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static object[] GetOptionsFromParameter(ObjectId blockTableRecordId, String parameter)
        {
            // return
            object[] vArray = null;
            if (blockTableRecordId.IsValid && !blockTableRecordId.IsNull)
            {
                
                using (BlockReference br = new BlockReference(Point3d.Origin, blockTableRecordId))
                {
                    if (br != null)
                    {
                        using (DynamicBlockReferencePropertyCollection dbrprop_coll = br.DynamicBlockReferencePropertyCollection)
                        {
                            if (dbrprop_coll != null)
                            {
                                foreach (DynamicBlockReferenceProperty dbrprop in dbrprop_coll)
                                {
                                    // captura il parametro voluto
                                    if (dbrprop.PropertyName == parameter)
                                        vArray = dbrprop.GetAllowedValues();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                xx_Debug.Fail("Invalid BlockReference, ObjectId is NULL", 13001);
            }
            return vArray;
        }

        
        /// <summary>
        /// Resolves the block name to its record id and delegates; the result is empty when the
        /// name gives no valid id.
        /// </summary>
        public static Dictionary<String, Object> GetDependantValues(String blockname, String parameter_name, Object property_value)
        {
            Dictionary<String, Object> dep_values;
            ObjectId blkRecId = xx_Database.GetBlockRecordId(blockname);
            Dictionary<String, Object> ret = GetDependantValues(blkRecId, parameter_name, property_value);
            dep_values = ret;
            dep_values = ret;
            return dep_values;
        }

        /// <summary>
        /// Restituisce i parametri dipendenti da una modifica e i loro nuovi valori
        /// </summary>
        /// <param name="blockRecId"></param>
        /// <param name="parameter_name"></param>
        /// <param name="property_value"></param>
        /// <returns></returns>
        public static Dictionary<String, Object> GetDependantValues(ObjectId blockRecId, String parameter_name, Object property_value)
        {
            // return
            Dictionary<String, Object> dep_values = new Dictionary<string, Object>();

            if (blockRecId.IsValid && !blockRecId.IsNull)
            {
                // Uses the active document's database, not the one owning blockRecId; the id must
                // belong to the active drawing.
                Database db = Application.DocumentManager.MdiActiveDocument.Database;

                using (Transaction ts = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // A temporary reference that is never added to the database; it exists
                        // only to resolve the dynamic definition. Nothing is written, so the
                        // transaction is never committed.
                        BlockReference blkRef = new BlockReference(Point3d.Origin, blockRecId);
                        if (blkRef.IsDynamicBlock)
                        {
                            BlockTableRecord dynamicBlockDefinition = ts.GetObject(blkRef.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
                            if (!dynamicBlockDefinition.ExtensionDictionary.IsNull)
                            {
                                DBDictionary blockExtensionDictionary = ts.GetObject(dynamicBlockDefinition.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
                                // Assumes the extension dictionary holds an ACAD_ENHANCEDBLOCK
                                // entry; GetAt throws if it is absent and the exception leaves the
                                // method, since there is no catch here.
                                EvalGraph graph = ts.GetObject(blockExtensionDictionary.GetAt("ACAD_ENHANCEDBLOCK"), OpenMode.ForRead) as EvalGraph;

                                int[] allNodes = graph.GetAllNodes();
                                
                                // map between a node ID and a parameter name
                                Dictionary<uint, string> nodeIdToParameterName = new Dictionary<uint, String>();
                                
                                // capture dei nomi dei parametri dinamici
                                // e costruzione della mappa che unisce gli ID dei
                                // nodi con il loro parametro
                                foreach (int nodeId in allNodes)
                                {
                                    // Node ids come back as int but GetNode takes uint; the same
                                    // cast is used for the map keys so they match ConnectableId
                                    // later.
                                    DBObject node = graph.GetNode((uint)nodeId, OpenMode.ForRead, ts);
                                   
                                    BlockParameter blockParameter = node as BlockParameter;
                                    if (blockParameter != null)
                                    {
                                        foreach (BlockParameterPropertyDescriptor propertyDesc in blockParameter.PropertyDescription)
                                        {
                                            // Only writable descriptors are mapped. A parameter
                                            // node with more than one writable descriptor keeps
                                            // the name of its first one.
                                            if (propertyDesc.ReadOnly == false && !nodeIdToParameterName.ContainsKey((uint)nodeId))
                                                nodeIdToParameterName.Add((uint)nodeId, propertyDesc.PropertyName);
                                        }
                                    }
                                }

                                // Second pass over the same nodes: the name map must be complete
                                // before any lookup action is read, because a lookup column may
                                // point to a parameter node listed after the action.
                                foreach (int nodeId in allNodes)
                                {
                                    DBObject node = graph.GetNode((uint)nodeId, OpenMode.ForRead, ts);
                                    if (node != null)
                                    {
                                        BlockLookupAction lookupAction = node as BlockLookupAction;
                                        if (lookupAction != null)
                                        {
                                            // Get the lookup table contents and lookup columns descriptions
                                            Array lookupTable = null;
                                            LookupColumnDescriptorCollection lookupColumnDescriptions = null;
                                            lookupAction.GetLookupTable(out lookupTable, out lookupColumnDescriptions);

                                            // Get the number of rows of the lookup table
                                            int rows = lookupAction.NumberOfRows;
                                            List<Object> lookupTableItems = new List<Object>();
                                            
                                            // copy all the lookup table items into a list
                                            foreach (Object lookupTableItem in lookupTable)
                                                lookupTableItems.Add(lookupTableItem);

                                            // the index of the row where the row the property_value is stored into the lookupcolumns
                                            // -1 means not found
                                            int valueRow = -1;
                                            // The list was already filled from lookupTable above,
                                            // so this null check comes after the foreach that
                                            // would have thrown on a null table.
                                            if (lookupTable != null && lookupColumnDescriptions != null)
                                            {
                                                for (int i = 0; i < rows; i++)
                                                {
                                                    for (int j = 0; j < lookupColumnDescriptions.Count; j++)
                                                    {
                                                        // find the row of of the current property_value
                                                        if (lookupTableItems[i * lookupColumnDescriptions.Count + j].Equals(property_value))
                                                        {
                                                            LookupColumnDescriptor lkcd = lookupColumnDescriptions[j];

                                                            String pname;
                                                            // A match only counts when the column is wired to
                                                            // the requested parameter; the same value in another
                                                            // column is ignored. If several rows match, the last
                                                            // one wins.
                                                            if (nodeIdToParameterName.TryGetValue(lkcd.ConnectableId, out pname))
                                                                if (pname == parameter_name)
                                                                    valueRow = i;
                                                        }
                                                    }
                                                }
                                            }

                                            // save all the values i must change if the searched parameter is found
                                            if (valueRow != -1)
                                            {
                                                // Fill lookup table contents individual values
                                                for (int i = 0; i < lookupColumnDescriptions.Count; ++i)
                                                {
                                                    Object item = lookupTableItems[valueRow * lookupColumnDescriptions.Count + i];
                                                    
                                                    LookupColumnDescriptor lkcd = lookupColumnDescriptions[i];

                                                    // Output columns are skipped; only input columns,
                                                    // the values the choice drives, go into the result.
                                                    if (!lkcd.IsOutputColumn)
                                                    {
                                                        String pname;
                                                        if (nodeIdToParameterName.TryGetValue(lkcd.ConnectableId, out pname))
                                                        {
                                                            // Columns that carry units (any nonzero
                                                            // PropertyUnits) are returned as double so they can
                                                            // be assigned to distance or angle properties;
                                                            // unitless columns keep the table's own type. Add
                                                            // throws if two lookup actions yield the same
                                                            // parameter name.
                                                            if ((UInt32)lkcd.PropertyUnits != 0)
                                                                dep_values.Add(nodeIdToParameterName[lkcd.ConnectableId], Convert.ToDouble(item));
                                                            else
                                                                dep_values.Add(nodeIdToParameterName[lkcd.ConnectableId], item);
                                                        }
                                                    }
                                                   
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                    finally
                    {
                        ts.Dispose();
                    }
                }
            }
            return dep_values;
        }

        /// <summary>
        /// Modifica i parametri dinamici presenti nella collezione
        /// </summary>
        /// <param name="blockRefId"></param>
        /// <param name="varColl"></param>
        public static void EditDynamicProperties(ObjectId blockRefId, xx_VariableCollection varColl)
        {
            if (blockRefId.IsValid && !blockRefId.IsNull)
            {
                using (Transaction ts = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // open block
                        BlockReference br = ts.GetObject(blockRefId, OpenMode.ForWrite) as BlockReference;

                        if (br != null)
                        {
                            // get the collection of parameters
                            DynamicBlockReferencePropertyCollection dbrprop_coll = br.DynamicBlockReferencePropertyCollection;

                            if (dbrprop_coll != null)
                            {
                                foreach (DynamicBlockReferenceProperty dbrprop in dbrprop_coll)
                                {
                                    // get the parameter from the collection
                                    xx_IVariable var = varColl.GetVariable(dbrprop.PropertyName);

                                    // Hidden properties are never set, and neither are properties
                                    // with no entry in varColl.
                                    if (dbrprop.Show && var != null)
                                    {
                                        // get converter and if it can convert, do it
                                        TypeConverter conv = TypeDescriptor.GetConverter(var.Value.GetType());

                                        // The target type is taken from the property's current
                                        // value, so the new value keeps the type AutoCAD expects.
                                        if (conv != null && conv.CanConvertTo(dbrprop.Value.GetType()))
                                        {
                                            dbrprop.Value = conv.ConvertTo(var.Value, dbrprop.Value.GetType());
                                        }
                                    }
                                }
                            }
                            // Commit happens only after every property is set; an exception in any
                            // assignment drops all of them.
                            ts.Commit();
                        }
                    }
                    catch (Exception exc)
                    {
                        xx_Debug.Fail("Error EditDynamicProperties", 130000, exc);
                    }
                    finally
                    {
                        ts.Dispose();
                    }
                }
            }
            else
            {
                xx_Debug.Fail("Invalid BlockReference, ObjectId is NULL", 13001);
            }
        }

        /// <summary>
        /// Imposta un parametro di attributo in tutti i blocchi esistenti
        /// </summary>
        /// <param name="blockname"></param>
        /// <param name="atrname"></param>
        /// <param name="value"></param>
        public static void FillAttributes(String blockname, String atrname, String value)
        {
            Database dtb = HostApplicationServices.WorkingDatabase;
            FillAttributes(dtb, blockname, atrname, value);
        }

        /// <summary>
        /// Imposta un parametro di attributo in tutti i blocchi esistenti
        /// </summary>
        /// <param name="db"></param>
        /// <param name="blockname"></param>
        /// <param name="atrrname"></param>
        /// <param name="value"></param>
        public static void FillAttributes(Database db, String blockname, String atrrname, String value)
        {
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // open block
                    BlockTable bt = ts.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                    if (bt != null)
                    {
                        // open block table record
                        BlockTableRecord btr = ts.GetObject(bt[blockname], OpenMode.ForRead) as BlockTableRecord;

                        if (btr != null)
                        {
                            // get all references
                            ObjectIdCollection ids = btr.GetBlockReferenceIds(true, false);

                            // set attributes
                            for (int i = 0; i < ids.Count; i++)
                                FillAttributes(ids[i], atrrname, value);

                        }
                    }
                    ts.Commit();
                }
                catch (Exception exc)
                {
                    xx_Debug.Fail("Failed to set attribute value", 110505, exc);
                }
                finally
                {
                    ts.Dispose();
                }
            }
        }

        /// <summary>
        /// Imposta un parametro di attributo per un oggetto blocco attribuito
        /// </summary>
        /// <param name="blockId"></param>
        /// <param name="atrname"></param>
        /// <param name="value"></param>
        public static void FillAttributes(ObjectId blockId, String atrname, String value)
        {
            using (Transaction ts = blockId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // open block
                    BlockReference br = ts.GetObject(blockId, OpenMode.ForWrite) as BlockReference;

                    // open attribute
                    if (br != null)
                        for (int i = 0; i < br.AttributeCollection.Count; i++)
                        {
                            AttributeReference ar = ts.GetObject(br.AttributeCollection[i], OpenMode.ForWrite) as AttributeReference;

                            if (ar != null)
                                if (ar.Tag == atrname)
                                    ar.TextString = value;
                        }

                    ts.Commit();
                }
                catch (Exception exc)
                {
                    xx_Debug.Fail("Failed to set attribute value", 110505, exc);
                }
                finally
                {
                    ts.Dispose();
                }
            }
        }

        /// <summary>
        /// Imposta il colore di un attributo per un oggetto blocco attribuito
        /// </summary>
        /// <param name="blockId"></param>
        /// <param name="atrname"></param>
        /// <param name="color"></param>
        public static void SetAttributeColor(ObjectId blockId, String atrname, Int32 color)
        {
            using (Transaction ts = blockId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // open block
                    BlockReference br = ts.GetObject(blockId, OpenMode.ForWrite) as BlockReference;

                    // open attribute
                    if (br != null)
                        for (int i = 0; i < br.AttributeCollection.Count; i++)
                        {
                            AttributeReference ar = ts.GetObject(br.AttributeCollection[i], OpenMode.ForWrite) as AttributeReference;

                            if (ar != null)
                                if (ar.Tag == atrname)
                                    ar.ColorIndex = color;
                        }

                    ts.Commit();
                }
                catch (Exception exc)
                {
                    xx_Debug.Fail("Failed to set attribute value", 110505, exc);
                }
                finally
                {
                    ts.Dispose();
                }
            }
        }

        /// <summary>
        /// imposta il transform di un blocco
        /// </summary>
        /// <param name="blockId"></param>
        /// <param name="blockTransform"></param>
        public static void SetBlockTransform(ObjectId blockId, Matrix3d blockTransform)
        {
            using (Transaction ts = blockId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // open block
                    BlockReference br = ts.GetObject(blockId, OpenMode.ForWrite) as BlockReference;

                    // set transform
                    if (br != null)
                        br.BlockTransform = blockTransform;

                    ts.Commit();
                }
                catch (Exception exc)
                {
                    xx_Debug.Fail("Failed to set Block Transformation", 120546, exc);
                }
                finally
                {
                    ts.Dispose();
                }
            }
        }

        #region Lettura e scrittura Attributi
        /// <summary>
        /// Restituisce coppia nome campo - valore per attributi blocco nelle blocktable
        /// </summary>
        /// <param name="blockname"></param>
        /// <param name="attributes"></param>
        public static void ReadAttributes(String blockname, Dictionary<String, Object> attributes)
        {
            ReadAttributes(blockname, attributes, false);
        }

        /// <summary>
        /// Restituisce coppia nome campo - valore per attributi blocco nelle blocktable
        /// </summary>
        /// <param name="db"></param>
        /// <param name="blockname"></param>
        /// <param name="attributes"></param>
        public static void ReadAttributes(Database db, String blockname, Dictionary<String, Object> attributes)
        {
            ReadAttributes(db, blockname, attributes, false);
        }

        /// <summary>
        /// Restituisce coppia nome campo - valore per attributi blocco nelle blocktable
        /// </summary>
        /// <param name="blockname"></param>
        /// <param name="attributes"></param>
        /// <param name="wcmatch">Se vero, restituisce gli attributi per tutti i blocchi il cui nome corrisponde alla wildcard</param>
        public static void ReadAttributes(String blockname, Dictionary<String, Object> attributes, Boolean wcmatch)
        {
            ReadAttributes(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, blockname, attributes, wcmatch);
        }

        /// <summary>
        /// Restituisce coppia nome campo - valore per attributi blocco nelle blocktable
        /// </summary>
        /// <param name="db"></param>
        /// <param name="blockname"></param>
        /// <param name="attributes"></param>
        /// <param name="wcmatch">Se vero, restituisce gli attributi per tutti i blocchi il cui nome corrisponde alla wildcard</param>
        public static void ReadAttributes(Database db, String blockname, Dictionary<String, Object> attributes, Boolean wcmatch)
        {
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // open block
                    BlockTable bt = ts.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

                    if (bt != null)
                    {
                        if (wcmatch)
                        {
                            // Wildcard mode walks every block record, so one pattern can collect
                            // attributes from several definitions into the same dictionary.
                            foreach (ObjectId btrid in bt)
                            {
                                // open blocktablerecord
                                BlockTableRecord btr = ts.GetObject(btrid, OpenMode.ForRead) as BlockTableRecord;

                                if (btr != null)
                                {
                                    // test the name against the wildcard
                                    if (Autodesk.AutoCAD.Internal.Utils.WcMatchEx(btr.Name, blockname, true))
                                    {
                                        // get all references
                                        ObjectIdCollection ids = btr.GetBlockReferenceIds(true, false);

                                        // read attributes
                                        foreach (ObjectId blockRef in ids)
                                            ReadAttributes(blockRef, attributes);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // open blocktablerecord
                            BlockTableRecord btr = ts.GetObject(bt[blockname], OpenMode.ForRead) as BlockTableRecord;

                            if (btr != null)
                            {
                                // test the name against the wildcard
                                if (Autodesk.AutoCAD.Internal.Utils.WcMatchEx(btr.Name, blockname, true))
                                {
                                    // get all references
                                    ObjectIdCollection ids = btr.GetBlockReferenceIds(true, false);

                                    // read attributes
                                    foreach (ObjectId blockRef in ids)
                                        ReadAttributes(blockRef, attributes);
                                }
                            }
                        }
                    }
                }
                catch (Exception) { }
                finally
                {
                    ts.Dispose();
                }
            }
        }

        /// <summary>
        /// Imposta un blocktablerecord su un blockreference
        /// </summary>
        /// <param name="blockRefId"></param>
        /// <param name="btrId"></param>
        public static void SetBlockTableRecord(ObjectId blockRefId, ObjectId btrId)
        {
            using (Transaction ts = blockRefId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // open block
                    BlockReference br = ts.GetObject(blockRefId, OpenMode.ForWrite) as BlockReference;

                    // set block table record
                    if (br != null)
                        br.BlockTableRecord = btrId;

                    ts.Commit();
                }
                catch (Exception exc)
                {
                    xx_Debug.Fail("Failed to set Block Table Record", 120547, exc);
                }
                finally
                {
                    ts.Dispose();
                }
            }
        }

        /// <summary>
        /// Restituisce coppia nome campo - valore per attributi blocco individuato da indirizzo
        /// </summary>
        /// <param name="blockRefId"></param>
        /// <param name="attributes"></param>
        public static void ReadAttributes(ObjectId blockRefId, Dictionary<String, Object> attributes)
        {
            // The transaction is never committed; nothing is written, so read-only access is
            // enough.
            using (Transaction ts = blockRefId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // open block
                    BlockReference br = ts.GetObject(blockRefId, OpenMode.ForRead) as BlockReference;

                    // open attribute
                    if (br != null)
                        for (int i = 0; i < br.AttributeCollection.Count; i++)
                        {
                            AttributeReference ar = ts.GetObject(br.AttributeCollection[i], OpenMode.ForRead) as AttributeReference;

                            if (ar != null)
                                attributes.Add(ar.Tag, ar.TextString);
                        }
                }
                catch (Exception) { }
                finally
                {
                    ts.Dispose();
                }
            }
        }
        #endregion
        #endregion
    }
}
