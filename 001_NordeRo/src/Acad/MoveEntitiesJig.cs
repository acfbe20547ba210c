/*
 * Lets a user drag a set of entities to a new place by previewing them offset from a base point,
 * then applying that offset for real. Sampler stores each cursor point as the drag point.
 * WorldDraw redraws the entities shifted by the vector from the initial point to the drag point.
 * Update, called after the drag, writes the same displacement into every entity in one
 * transaction, using the last sampled point.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;

namespace NordeRo.Acad
{
  public class MoveEntitiesJig : DrawJig
  {
    private ObjectIdCollection m_ids;
    private Point3d m_dragPoint;
    private Point3d m_initialPoint;
    private bool m_changed = true;

    /// <summary>
    /// User input message for moving entity
    /// </summary>
    private string m_message = "\n" + NordeRo.Resource.Translate.PointToPlace;


    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="entityIds"></param>
    /// <param name="basePoint"></param>
    public MoveEntitiesJig(ObjectIdCollection entityIds, Point3d basePoint)
    {
      m_ids = entityIds;
      // Both points start equal, so the displacement is zero until a point is sampled.
      m_dragPoint = basePoint;
      m_initialPoint = basePoint;
    }

    /// <summary>
    /// Gets or sets user input message for moving entity
    /// </summary>
    public string Message
    {
      get { return m_message; }
      set { m_message = value; }
    }

    /// <summary>
    /// Gets drag point
    /// </summary>
    public Point3d DragPoint
    {
      get { return m_dragPoint; }
    }

    /// <summary>
    /// Displays realtime graphics
    /// </summary>
    /// <param name="draw"></param>
    /// <returns></returns>
    protected override bool WorldDraw(WorldDraw draw)
    {
      bool returnValue = false;
      if (m_changed)
      {
        if (m_ids.Count > 0)
        {
          // Use matrix to move entities
          Matrix3d mat = Matrix3d.Displacement(m_initialPoint.GetVectorTo(m_dragPoint));
          // The pushed transform shifts only what is drawn, leaving the entities unchanged. For
          // example, initial (0,0,0) and drag (5,2,0) give a shift of (5,2,0).
          draw.Geometry.PushModelTransform(mat);
          // The transaction comes from the first id's database, so every id is expected to belong
          // to that same database.
          Transaction tran = m_ids[0].Database.TransactionManager.StartTransaction();
          try
          {
            foreach (ObjectId id in m_ids)
            {
              Entity ent = tran.GetObject(id, OpenMode.ForRead) as Entity;
              if (ent != null)
              {
                bool draw_return = ent.WorldDraw(draw);
                // The result is true if any entity's own WorldDraw returned true.
                if (!returnValue && draw_return)
                {
                  returnValue = true;
                }
              }
            }
            tran.Commit();
          }
          catch (System.Exception)
          {
          }
          finally
          {
            tran.Dispose();
            // Popping in finally keeps the offset from leaking into later graphics, even when
            // drawing throws.
            draw.Geometry.PopModelTransform();
          }
        }
      }
      return returnValue;
    }


    /// <summary>
    /// Get user inputs - mouse move 
    /// </summary>
    /// <param name="prompts"></param>
    /// <returns></returns>
    protected override SamplerStatus Sampler(JigPrompts prompts)
    {
      JigPromptPointOptions option = new JigPromptPointOptions();
      option.UserInputControls = (UserInputControls.Accept3dCoordinates | UserInputControls.NoNegativeResponseAccepted | UserInputControls.NoZeroResponseAccepted);
      option.Message = m_message;
      PromptPointResult result = prompts.AcquirePoint(option);

      // An unchanged point returns NoChange, so the preview is not redrawn.
      Point3d tempPoint = result.Value;
      // if no change
      if (tempPoint == m_dragPoint)
      {
        return SamplerStatus.NoChange;
      }
      else
      {
        m_dragPoint = tempPoint;
      }

      if (result.Status == PromptStatus.Cancel)
      {
        return SamplerStatus.Cancel;
      }

      return SamplerStatus.OK;
    }


    /// <summary>
    /// Update entity
    /// </summary>
    /// <returns></returns>
    public bool Update()
    {
      // With an empty collection nothing is opened and true is returned.
      if (m_ids.Count > 0)
      {
        // Use matrix to move entities
        Matrix3d mat = Matrix3d.Displacement(m_initialPoint.GetVectorTo(m_dragPoint));
        Transaction tran = m_ids[0].Database.TransactionManager.StartTransaction();
        try
        {
          foreach (ObjectId id in m_ids)
          {
            // Opening for write lets TransformBy change the stored entity; ids that are not
            // entities are skipped.
            Entity ent = tran.GetObject(id, OpenMode.ForWrite) as Entity;
            if (ent != null)
            {
              ent.TransformBy(mat);
            }
          }
          tran.Commit();
        }
        catch (System.Exception)
        {
          // On any exception, false is returned before Commit, so disposing the transaction
          // discards any partial moves.
          return false;
        }
        finally
        {
          tran.Dispose();
        }
      }

      return true;
    }
  }
}
