/*
 * Makes hidden filtered entities visible again. Each entity is read in its own transaction. A
 * hidden one yields an xx_CleanupCorrection that lists it as the deleted id, with no new ids. Only
 * when HasPermission grants it is the entity upgraded, set visible and the screen refreshed.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

namespace melrorio.Acad.CleanupComponents
{
    public class xx_UnhideFunction : xx_CleanupFunction
    {
        public new const string KEY = "Unhide";

        public xx_UnhideFunction(string key, string type, string layer, string color, string blockname)
            : base(key, type, layer, color, blockname)
        {
        }

        /// <summary>
        /// Always returns true; an exception on one entity is reported as a warning under Key, and
        /// the loop goes on to the next.
        /// </summary>
        public override bool Run(xx_CleanupWizard dialog, bool preview)
        {
            base.Run(dialog, preview);

            ObjectIdCollection ids = GetFilteredEntities();

            if (ids.Count > 0)
            {
                Database db = HostApplicationServices.WorkingDatabase;
                if (db != null)
                {
                    dialog.SetProgressMax(ids.Count);

                    foreach (ObjectId id in ids)
                    {
                        try
                        {
                            Transaction trans = db.TransactionManager.StartTransaction();

                            using (trans)
                            {
                                Entity entity = trans.GetObject(id, OpenMode.ForRead) as Entity;

                                // Visible entities and ids that are not entities produce no
                                // correction.
                                if (entity != null && !entity.Visible)
                                {
                                    string name = "Unhide " + xx_CleanupUtilities.GetEntityName(entity);

                                    ObjectIdCollection newIds = new ObjectIdCollection();
                                    ObjectIdCollection delIds = new ObjectIdCollection();
                                    delIds.Add(id);
                                    xx_CleanupCorrection correction = new xx_CleanupCorrection(name, newIds, delIds);

                                    // register in dialog if permission is granted
                                    if (HasPermission(correction))
                                    {
                                        entity.UpgradeOpen();
                                        entity.Visible = true;
                                        // The screen is refreshed after each unhide so the change
                                        // shows at once.
                                        Application.UpdateScreen();
                                    }
                                }

                                // Committed even when nothing changed; every id steps the progress
                                // once.
                                trans.Commit();
                            }
                        }
                        catch (Exception ex)
                        {
                            dialog.AddWarningInfo(Key + ": " + ex.Message);
                        }

                        dialog.ProgressStep();
                    }
                }
            }

            return true;
        }
    }
}
