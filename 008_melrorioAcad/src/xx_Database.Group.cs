/*
 * Creates, finds, lists and erases named groups in a database's group dictionary, each method
 * through its own transaction. CreateGroup and GetGroup work by group name and return the group
 * id, which GetGroupEntityIds and EraseGroup take. EraseGroup erases each member and then the
 * group itself through EraseDBObject. Failures are logged via xx_Debug.Fail and give
 * ObjectId.Null.
 */
using System;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace melrorio.Acad
{
    public partial class xx_Database
    {

        public static ObjectId CreateGroup( ObjectIdCollection entityIds,  string groupName)
        {
            // Uses the active document's database, so a document must be open.
            return CreateGroup(
                        Application.DocumentManager.MdiActiveDocument.Database, 
                        entityIds, groupName);
        }

        public static ObjectId CreateGroup( Database db, ObjectIdCollection entityIds, string groupName)
        {
            ObjectId id = ObjectId.Null;

            // The group is built in memory with the given name and marked selectable by the second
            // argument. Its members are appended before it is put into the dictionary.
            Group group = new Group( groupName, true);
            group.Append(entityIds);
            
            using (Transaction t = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // The group dictionary is keyed by group name, so SetAt stores the group under
                    // that name and returns its new id.
                    DBDictionary groupDict = t.GetObject( db.GroupDictionaryId, OpenMode.ForWrite) as DBDictionary;
                    if (groupDict != null)
                        id = groupDict.SetAt( groupName, group);

                    t.AddNewlyCreatedDBObject(group, true);
                    t.Commit();
                }
                catch (Exception exc)
                {
                    // Disposes the in-memory group object made above. The transaction itself is
                    // aborted because Commit was not reached.
                    if (group != null)
                        group.Dispose();

                    xx_Debug.Fail(string.Format("Unable to create group '{0}'", groupName), 111012, exc);
                    id = ObjectId.Null;
                }
                finally
                {
                }
            }

            return id;
        }

        /// <summary>
        /// Erases every object in the group together with the group itself
        /// </summary>
        public static void EraseGroup(ObjectId groupId)
        {
            if(!groupId.IsNull)
            {
                using(Transaction t = groupId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Group grp = t.GetObject( groupId, OpenMode.ForRead) as Group;
                        if(grp != null)
                        {
                            // The member ids are copied out first. Each member is then erased
                            // through EraseDBObject, which starts its own transaction nested
                            // inside this one.
                            ObjectId[] entityIds = grp.GetAllEntityIds();
                            for( int i = 0; i < entityIds.Length; ++i)
                            {
                                ObjectId id = entityIds[i];
                                EraseDBObject(id);
                            }
                        }
                        
                        t.Commit();
                    }
                    catch(Exception exc)
                    {
                        xx_Debug.Fail("Unable to erase group", 11105, exc);
                        // Setting the id to Null turns the erase in finally into a no-op, because
                        // EraseDBObject only acts on valid ids. On success, finally erases the
                        // group object itself after its members.
                        groupId = ObjectId.Null;
                    }
                    finally
                    {
                        EraseDBObject(groupId);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list of all objects in a group
        /// </summary>
        public static ObjectIdCollection GetGroupEntityIds(ObjectId groupId)
        {
            ObjectIdCollection ids = new ObjectIdCollection(); 

            if(!groupId.IsNull)
            {
                using(Transaction t = groupId.Database.TransactionManager.StartTransaction())
                {
                    Group grp = t.GetObject( groupId, OpenMode.ForRead) as Group;
                    if(grp != null)
                    {
                        // There is no try block here, so an exception from GetObject reaches the
                        // caller. A null id or an id that is not a group gives an empty
                        // collection.
                        ids = new ObjectIdCollection(grp.GetAllEntityIds());
                    }
                    t.Commit();
                }
            }

            return ids;
        }

        /// <summary>
        /// Returns the ObjecID of a group for a given name
        /// </summary>
        public static ObjectId GetGroup( string groupName)
        {
            // Looks the name up in the active document's database.
            return GetGroup(Application.DocumentManager.MdiActiveDocument.Database, groupName);
        }

        public static ObjectId GetGroup( Database db, string groupName)
        {
            ObjectId id = ObjectId.Null;
            
            using (Transaction t = db.TransactionManager.StartTransaction())
            {
                try
                {
                    DBDictionary groupDict = t.GetObject( db.GroupDictionaryId, OpenMode.ForRead) as DBDictionary;
                    if (groupDict != null)
                    {
                        // Contains is checked first, so an unknown name yields Null instead of an
                        // exception from GetAt.
                        if (groupDict.Contains(groupName))
                            id = groupDict.GetAt( groupName);
                    }

                    t.Commit();
                }
                catch (Exception exc)
                {
                    xx_Debug.Fail(string.Format("Unable to get group '{0}'", groupName), 111012, exc);
                    id = ObjectId.Null;
                }
                finally
                {
                }
            }

            return id;
        }

    }

}
