/*
 * Draws one selected rebar as model curves: after the license check it opens a transaction, reads
 * the rebar's geometry as the active view shows it and copies that geometry into the document. In
 * a 3D view every line and arc of the geometry becomes a model line or model arc. In any other
 * view the first geometry object is read as a solid, and each of its edges becomes a straight
 * model line.
 */
namespace Altavan.RevitXT.Structure
{
	using System;

	using Autodesk.Revit.Attributes;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Structure;
	using Autodesk.Revit.UI;
	using Altavan.Library;
	using Altavan.Library.Extensions;
	using Altavan.RevitXT.Library;
	using Altavan.RevitXT.Library.Extensions;

	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	class BendingDetailCommand : IExternalCommand
	{
		Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			if (!Msg.License)
			{
				message = Msg.NoLicenseMsg();
				return Result.Failed;
			}

			var doc = commandData.Application.ActiveUIDocument.Document;
			var uidoc = commandData.Application.ActiveUIDocument;

			using (var t = new Transaction(commandData.Application.ActiveUIDocument.Document))
			{
				t.Start("BendingDetailCommand");

				var view = uidoc.ActiveView;

				// Reads the first rebar in the current selection; if none is selected, nothing is drawn
				// and the empty transaction still commits.
				Element element = null;
				foreach (var id in uidoc.Selection.GetElementIds())
				{
					if (doc.GetElement(id) is Rebar)
					{
						element = doc.GetElement(id);
						break;
					}
				}

				if (element != null)
				{
					var rebar = element as Rebar;
					if (rebar != null)
					{
						var gOpts = commandData.Application.Application.Create.NewGeometryOptions();

						// Tying the options to the active view returns the geometry as that view
						// shows it; references are not computed because only curve shapes are
						// copied.
						gOpts.View = doc.ActiveView;
						gOpts.ComputeReferences = false;
						var gEle = rebar.get_Geometry(gOpts);

						if (Views.Is3DView(doc.ActiveView))
						{
							var geoObjects = gEle.GetObjects();

							foreach (var g in geoObjects)
							{
								var line = g as Line;
								if (line != null)
								{
									Geometry.CreateModelLine(doc, line);
								}

								var arc = g as Arc;
								if (arc != null)
								{
									Geometry.CreateModelArc(doc, arc);
								}
							}
						}
						else
						{
							// Only the first geometry object is read; if it is not a Solid,
							// nothing is drawn.
							var solid = gEle.GetObjects()[0] as Solid;

							if (solid != null)
							{
								var edgearray = solid.Edges;

								Console.WriteLine(solid.Faces.Size.ToString());

								foreach (var obj in edgearray)
								{
									var points = ((Edge)obj).Tessellate();

									// A straight edge tessellates to its two end points; a curved
									// edge gives more points, and only the segment between the
									// first two is drawn.
									if (points.Count >= 2)
									{
										Geometry.CreateModelLine(doc, points[0], points[1]);
									}
								}
							}
						}
					}
				}

				t.Commit();

				return Result.Succeeded;
			}
		}
	}
}
