/*
 * Turns the active 3D view to face a picked planar face, or to look along the sun when the sun and
 * shadow settings are selected, then zooms the view to fit. Execute checks the licence and hands
 * over to Orient, which makes the change in one transaction. A face is only picked when nothing is
 * selected. GetSunDirection turns the active frame's altitude and azimuth into a vector.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using Math = System.Math;

namespace Altavan.RevitXT.View
{
  using Geometry = Altavan.RevitXT.Library.Geometry;

  [Regeneration(RegenerationOption.Manual)]
  [Transaction(TransactionMode.Manual)]
  [Obfuscation(ApplyToMembers = false, Feature = "renaming")]
  internal class OrientViewToFaceCommand : IExternalCommand
  {
    #region IExternalCommand  Members

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
      if (!Msg.License)
      {
        message = Msg.NoLicenseMsg();
        return Result.Failed;
      }

      return Orient(commandData.Application, ref message);
    }

    /// <summary>
    /// The command's work behind the licence check.
    /// </summary>
    internal static Result Orient(UIApplication app, ref string message)
    {
      var uidoc = app.ActiveUIDocument;
      var doc = uidoc.Document;

      var window = ProcessFocus.GetCurrentProcessHandle();

      using (var transaction = new MyTransaction(doc))
      {
        transaction.Start(Msg.ProductName + ": Orient View To Face");
        try
        {
          var view = doc.ActiveView;
          if (view is View3D view3d)
          {
            if (uidoc.Selection.GetCount() == 0)
            {
              Reference face = null;
              try
              {
                face = app.ActiveUIDocument.Selection.PickObject(ObjectType.Face, "Orient to face");
              }
              catch (Exception)
              {
                // PickObject throws when the pick is cancelled; that case ends the command as a
                // success after rolling back.
                transaction.RollBack();
                return Result.Succeeded;
              }

              if (face != null)
              {
                var elem = doc.GetElementFromDocument(face);
                // A curved face, or any face that is not a PlanarFace, leaves the view unchanged.
                if (elem.GetGeometryObjectFromReference(face) is PlanarFace planarFace && view3d != null)
                {
                  // The sketch plane built from the face's normal and origin becomes the view's
                  // work plane, which is shown below.
                  var plane =
                      Geometry.CreatePlane(doc, planarFace.GetNormal(), planarFace.Origin);

                  var sketchPlane = doc.CreateNewSketchPlane(plane);
                  view3d.SketchPlane = sketchPlane;

                  var boundingBox = elem.get_BoundingBox(null);

                  // The eye sits at the bounding box minimum, with up along the plane's Y vector
                  // and forward against the face normal.
                  var viewOrientation3D = new ViewOrientation3D(
                    boundingBox.Min,
                    plane.YVec,
                    plane.Normal.Negate());

                  view3d.SetOrientation(viewOrientation3D);

                  view.ShowActiveWorkPlane();

                  var uiView = uidoc.GetOpenUIViews().Cast<UIView>().First(q => q.ViewId == view3d.Id);
                  if (uiView != null)
                  {
                      uiView.ZoomToFit();
                  }
                }
              }
            }
            else
            {
              // Only the first selected element counts, and only sun and shadow settings change
              // the view; any other element lets the transaction commit with no change.
              var elem = uidoc.Selection.GetElements(doc).FirstOrDefault();
              if (elem != null)
              {
                if (elem is SunAndShadowSettings settings)
                {
                  var boundingBox = settings.get_BoundingBox(null);
                  var sunDir = GetSunDirection(view);
                  var plane = Geometry.CreatePlane(doc, sunDir, XYZ.Zero);
                  // The double cross product gives the up vector perpendicular to the sun
                  // direction: sunDir (1,0,0) gives (0,-1,0), then (0,0,1). With the sun straight
                  // overhead, sunDir is parallel to BasisZ and the result is zero. The eye sits
                  // 100 units along sunDir from the origin.
                  var yDir = sunDir.CrossProduct(XYZ.BasisZ).CrossProduct(sunDir);
                  var viewOrientation3D =
                    new ViewOrientation3D(sunDir.Multiply(100), yDir, plane.Normal.Negate());

                  view3d.SetOrientation(viewOrientation3D);

                  var uiView = uidoc.GetOpenUIViews().Cast<UIView>().First(q => q.ViewId == view3d.Id);
                  if (uiView != null)
                  {
                      uiView.ZoomToFit();
                  }

                }
              }
            }
          }
          else
          {
            transaction.RollBack();
            message = "Active view is not 3D view!".Translate();
            return Result.Failed;
          }

          transaction.Commit();
        }
        catch (Exception ex)
        {
          transaction.RollBack();
          message = ex.Message;
          return Result.Failed;
        }
      }

      return Result.Succeeded;
    }

    #endregion

    /// <summary>
    /// Starts at north (BasisY), tilts it up about BasisX by the altitude, then turns it about
    /// BasisZ by 2π minus the azimuth, which is clockwise by the azimuth. For example, altitude 0
    /// and azimuth π/2 give (0,1,0) and then (1,0,0).
    /// </summary>
    private static XYZ GetSunDirection(Autodesk.Revit.DB.View view)
    {
      var sunAndShadowSettings = view.SunAndShadowSettings;

      var northDir = XYZ.BasisY;
      var alt = sunAndShadowSettings.GetFrameAltitude(sunAndShadowSettings.ActiveFrame);
      var rotVec1 = Transform.CreateRotation(XYZ.BasisX, alt);
      var dir1 = rotVec1.OfVector(northDir);

      var azimuth = sunAndShadowSettings.GetFrameAzimuth(sunAndShadowSettings.ActiveFrame);
      var invAzimuth = (2 * Math.PI) - azimuth;
      var rotVec = Transform.CreateRotation(XYZ.BasisZ, invAzimuth);
      var finalDir = rotVec.OfVector(dir1);

      return finalDir;
    }
  }
}
