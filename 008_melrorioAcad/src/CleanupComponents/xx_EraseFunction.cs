/*
 * Erases each entity picked by the base class's filter, using one transaction per entity, and only
 * after HasPermission accepts a correction describing that erase. A failure on one entity becomes
 * a warning on the wizard dialog and does not stop the loop. Progress advances once per selected
 * entity. The method always returns true.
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

  public class xx_EraseFunction : xx_CleanupFunction
  {
    #region Properties
    /// <summary>
    /// Hides the base class's KEY constant with this function's own key.
    /// </summary>
    public new const string KEY = "Erase";
    #endregion

    #region Constructor

    public xx_EraseFunction(string key, 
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
      
      // Get filtered objects
      ObjectIdCollection ids = GetFilteredEntities();
      // An empty selection skips the database lookup and progress setup, and the method still
      // returns true.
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
              // Each entity gets its own transaction, so erases committed for earlier entities
              // remain even if a later entity throws.
              using (Transaction tr = db.TransactionManager.StartTransaction())
              {
                entity = tr.GetObject(id, OpenMode.ForRead) as Entity;

                // Create correction
                string desc = "Erase " + xx_CleanupUtilities.GetEntityName(entity);
                ObjectIdCollection toRemove = new ObjectIdCollection();
                ObjectIdCollection changed = new ObjectIdCollection();
                changed.Add(id);
                // The correction lists no removed ids and only this entity as changed. If
                // HasPermission refuses it, the transaction still commits but nothing has been
                // modified.
                xx_CleanupCorrection correction = new xx_CleanupCorrection(desc, toRemove, changed);
                if (HasPermission(correction))
                {
                  // Erase entity
                  entity.UpgradeOpen();
                  entity.Erase(true);

                  // Update screen
                  Application.UpdateScreen();
                }

                // Save changes
                tr.Commit();
              }
            }
            catch (System.Exception x)
            {
              dialog.AddWarningInfo(this.Key + ": " + x.Message);
            }
        
            // This call sits outside the try/catch, so progress also advances for entities that
            // failed, and ends at the maximum set from ids.Count.
            dialog.ProgressStep();
          }
        }
      }

      return result;
    }
    
    #endregion
  }

}
