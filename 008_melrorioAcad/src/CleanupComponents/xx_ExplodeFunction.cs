/*
 * Replaces each filtered entity with its exploded pieces. The entity is exploded, the original is
 * erased, and each resulting object that is an Entity is added to model space. Every entity is
 * handled in its own transaction and only after HasPermission accepts a correction naming the
 * entity as both removed and changed. Exceptions are caught per entity and reported as dialog
 * warnings, so the remaining entities are still processed. The method always returns true.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;


using melrorio.Acad;

namespace melrorio.Acad.CleanupComponents
{

  public class xx_ExplodeFunction : xx_CleanupFunction
  {
    #region Properties
    /// <summary>
    /// Hides the base class's KEY constant with this function's own key.
    /// </summary>
    public new const string KEY = "Explode";
    #endregion

    #region Constructor

    public xx_ExplodeFunction(string key, 
      string type, 
      string layer, 
      string color, 
      string blockname) 
      : base(key, type, layer, color, blockname)
    {
    }
		
    #endregion

    #region CleanupFunction implementation

    public override bool Run(xx_CleanupWizard dialog, bool preview)
    {
      base.Run(dialog, preview);

      bool result = true;
      Entity entity;
      
      // Get objects to optimize
      ObjectIdCollection ids = GetFilteredEntities();
      if (ids.Count > 0)
      {
        Database db = HostApplicationServices.WorkingDatabase;
        if (db != null)
        {
          dialog.SetProgressMax(ids.Count);
          foreach (ObjectId id in ids)
          {
            // Commit runs only when the whole explosion succeeded; after an exception the
            // transaction is disposed uncommitted, so the entity stays as it was.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
              try
              {
                entity = tr.GetObject(id, OpenMode.ForRead) as Entity;

                // Create correction
                string desc = "Explode " + xx_CleanupUtilities.GetEntityName(entity);
                ObjectIdCollection toRemove = new ObjectIdCollection();
                // The exploded entity is listed as removed as well as changed, because it is
                // replaced by new objects.
                toRemove.Add(id);
                ObjectIdCollection changed = new ObjectIdCollection();
                changed.Add(id);
                xx_CleanupCorrection correction = new xx_CleanupCorrection(desc, toRemove, changed);
                if (HasPermission(correction))
                {
                  // Open entity for write
                  entity.UpgradeOpen();

                  // Explode entity
                  DBObjectCollection exploded = new DBObjectCollection();
                  // Explode puts new objects into the collection without altering the entity, so
                  // the original has to be erased separately on the next step.
                  entity.Explode(exploded);
                  
                  // Delete entity, not needed anymore
                  entity.Erase(true);

                  // Add explosion products
                  for (int i = 0; i < exploded.Count; i++)
                  {
                    // Explosion products that are not Entity objects are skipped and never reach
                    // the drawing.
                    Entity e = exploded[i] as Entity;
                    if (e != null)
                    {
                      xx_Database.AddEntityToModelSpace(e);
                    }
                  }

                  // Update screen
                  Application.UpdateScreen();
                }

                // This runs whether or not permission was given. It is skipped when an exception
                // is thrown earlier in the try.
                dialog.ProgressStep();

                // Save changes
                tr.Commit();
              }
              catch (System.Exception x)
              {
                dialog.AddWarningInfo(this.Key + ": " + x.Message);
              }
            }
          }
        }
      }

      return result;
    }
    
    #endregion
  }

}
