/*
 * Manages annotation scales through the database's ObjectContextManager and its
 * "ACDB_ANNOTATIONSCALES" context collection. One method creates or updates a named scale in the
 * working database and makes it the current scale. The other attaches one existing scale to an
 * object so that it becomes the object's only scale, which requires that scale to be present
 * already. Errors are logged through xx_Debug.Fail and not rethrown.
 */
using System;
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
    public partial class xx_Database
    {
        /// <summary>
        /// Create annotative scale
        /// </summary>
        /// <param name="scaleName">Format examples "1:10", "1 inch = 10 feet"</param>
        /// <param name="PaperUnits">Number of paper units</param>
        /// <param name="DrawingUnits">Number of drawing units</param>
        /// <returns>true if successful</returns>
        public static bool CreateAnnotativeScale(string scaleName, double PaperUnits, double DrawingUnits)
        {
            AnnotationScale objAnnoScale;
            ObjectContextCollection contextColl;
            AnnotationScale objAnnoScaleNew = null;
            bool rres = false;

            try
            {
                // Uses the host's working database instead of a passed-in one, so the scale is
                // added to whichever drawing is current for the host.
                ObjectContextManager manager =
                    HostApplicationServices.WorkingDatabase.ObjectContextManager;

                if (manager != null)
                {
                    // Obtain the context collection
                    contextColl = manager.GetContextCollection("ACDB_ANNOTATIONSCALES");
                    if (contextColl != null)
                    {
                        // Create a new AnnotationScale object
                        if (contextColl.HasContext(scaleName) == false)
                        {
                            objAnnoScale = new AnnotationScale();
                            objAnnoScale.Name = scaleName;
                            objAnnoScale.PaperUnits = PaperUnits;
                            objAnnoScale.DrawingUnits = DrawingUnits;
                            contextColl.AddContext(objAnnoScale);
                            rres = true;

                            // Setting CANNOSCALE makes this scale the drawing's current annotation
                            // scale, and this happens on both successful paths.
                            Application.SetSystemVariable("CANNOSCALE", scaleName);
                        }
                        else
                        {
                            objAnnoScaleNew = contextColl.GetContext(scaleName) as AnnotationScale;
                            if (objAnnoScaleNew != null)
                            {
                                objAnnoScaleNew.PaperUnits = PaperUnits;
                                objAnnoScaleNew.DrawingUnits = DrawingUnits;

                                rres = true;

                                Application.SetSystemVariable("CANNOSCALE", scaleName);
                            }
                        }
                    }
                }
            }
            catch(System.Exception exc)
            {
                xx_Debug.Fail(string.Format("Unable to Annotative Scale '{0}'", scaleName), 111099, exc);
            }

            // False when the manager, the collection or the existing scale could not be obtained,
            // or when an exception was caught.
            return rres;
        }

        /// <summary>
        /// Adds Annotative Scale to the object
        /// </summary>
        /// <param name="objectId">Database object to receive annotative scale</param>
        /// <param name="scaleName">Name of the annotation scale to add</param>
        public static void SetAnnotativeObjectScale(ObjectId objectId, string scaleName)
        {
            // The transaction is disposed in finally, so it is aborted whenever an exception skips
            // Commit.
            var tr = objectId.Database.TransactionManager.StartTransaction();

            try
            {
                var obj = tr.GetObject(objectId, OpenMode.ForWrite);

                ObjectContextManager objMgr = objectId.Database.ObjectContextManager;

                if (objMgr != null)
                {
                    var objCntxts = objMgr.GetContextCollection("ACDB_ANNOTATIONSCALES");

                    // An unknown scale name leaves the object unchanged, and the transaction still
                    // commits.
                    if (objCntxts.HasContext(scaleName) == true)
                    {
                        // Only an object whose exact runtime type is BlockReference takes this
                        // branch. There, its block definition is marked annotative first, in a
                        // second transaction nested in the outer one.
                        if (obj.GetType() == typeof(Autodesk.AutoCAD.DatabaseServices.BlockReference))
                        {
                            BlockReference bref = obj as BlockReference;
                            if(bref != null)
                            {
                                var t = objectId.Database.TransactionManager.StartTransaction();
                                try
                                {
                                    BlockTableRecord btr = t.GetObject(bref.BlockTableRecord, OpenMode.ForWrite) as BlockTableRecord;
                                    if(btr != null)
                                        btr.Annotative = AnnotativeStates.True;
                                        
                                    t.Commit();
                                }
                                catch (System.Exception exc)
                                {
                                    xx_Debug.Fail(string.Format("Unable to set Annotative Scale '{0}' to BlockTableRecord", scaleName), 11177, exc);
                                }
                                finally
                                {
                                    t.Dispose();
                                }
                            }    
                        }

                        // The object is marked annotative before the scale context is added to it.
                        if (obj.Annotative != AnnotativeStates.True)
                            obj.Annotative = AnnotativeStates.True;
                        obj.AddContext(objCntxts.GetContext(scaleName));

                        // Every other scale the object carries is then removed, so the named scale
                        // ends up as its only one. For example, an object holding 1:1 and 1:50 and
                        // given "1:10" keeps only 1:10.
                        foreach (ObjectContext objCntxt in objCntxts)
                        {
                            if ((objCntxt.Name != scaleName) &&
                                (obj.HasContext(objCntxt) == true))
                            {
                                obj.RemoveContext(objCntxt);
                            }
                        }
                    }
                }

                tr.Commit();
            }
            catch (System.Exception exc)
            {
                xx_Debug.Fail(string.Format("Unable to set Annotative Scale '{0}' to Object", scaleName), 11178, exc);
            }
            finally
            {
                tr.Dispose();
            }
        }
    }
}
