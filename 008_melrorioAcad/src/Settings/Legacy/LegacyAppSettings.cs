using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System;

namespace melrorio.Acad.Settings.Legacy
{
  public class xx_VisParam
  {
    // Layerattributes
    string m_layer = null;
    string m_lineType = null;
    /// <summary>
    /// Color index 256 means ByLayer, so a new instance follows its layer until Color is set.
    /// </summary>
    ushort m_color = 256;
    LineWeight m_lineWeight = LineWeight.ByLineWeightDefault;

    /* getter/setter-properties */
    public string Layer { get { return m_layer; } set { m_layer = value; } }
    public string Linetype { get { return m_lineType; } set { m_lineType = value; } }
    public ushort Color { get { return m_color; } set { m_color = value; } }
    public LineWeight LineWeight { get { return m_lineWeight; } set { m_lineWeight = value; } }

    /* public methods */
    public void ApplyTo(ObjectId objId)
    {
      Entity ent;
      using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
      {
        if (tr != null)
        {
          // Any failure is swallowed and the transaction is not committed, so the entity keeps its
          // old properties.
          try
          {
            ent = tr.GetObject(objId, OpenMode.ForWrite) as Entity;
            if (ent != null)
            {
              xx_Layer.Unlock(Layer);


              // The layer is unlocked first because assigning properties to an entity on a locked
              // layer fails.
              ent.Layer = Layer;
              ent.LineWeight = LineWeight;
              ent.Linetype = Linetype;
              ent.ColorIndex = Color;
            }

            tr.Commit();
          }
          catch (System.Exception)
          {
          }

        }

      }
    } 

    public void FromEntity(ObjectId objId)
    {
      Entity ent;
      Transaction tr;
      // The transaction is disposed in finally rather than by using, so the null check still
      // guards it.
      tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
      if (tr != null)
      {
        try
        {
          ent = tr.GetObject(objId, OpenMode.ForRead) as Entity;
          if (ent != null)
          {
            this.Layer = ent.Layer;
            this.LineWeight = ent.LineWeight;
            this.Linetype = ent.Linetype;
            // A color index beyond the ushort range would wrap when cast.
            this.Color = (ushort)ent.ColorIndex;
          }

          tr.Commit();
        }
        catch (System.Exception)
        {

        }
        finally
        {
          tr.Dispose();
        }
      }
    }
  }





  /// <summary>
  /// Adds text fields to the inherited layer, linetype, color and lineweight values, but no member
  /// here sets or applies them.
  /// </summary>
  public class xx_TextInfo : xx_VisParam // derived from another class...
  {
    // Attributes
    string m_stylename;
    ObjectId textStyleId;
    double m_textHeight;
    double m_widthFactor;
    double m_oblique;

    /* Constructors and destructors */
    public xx_TextInfo()
    {
    }
  }
}
