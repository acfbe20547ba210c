/*
 * Switches rebar to wireframe display in the active view, after the license check, through a
 * RebarVisibilityController inside one transaction. Only a View3D is affected; any other active
 * view leaves the rebar as it was and the empty transaction still commits. An exception rolls the
 * transaction back and its message is returned as a failed result.
 */
namespace Altavan.RevitXT.Structure
{
	using System;
	using System.Reflection;

	using Autodesk.Revit.Attributes;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Structure;
	using Autodesk.Revit.UI;
	using Altavan.Library;
	using Altavan.Library.Extensions;
	using Altavan.RevitXT.Library;
	using Altavan.RevitXT.Library.Extensions;
	using Altavan.RevitXT.Structure.Controllers;

	[Obfuscation(Feature = "renaming", ApplyToMembers = false)]
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	internal class MakeWireframeCommand : IExternalCommand
	{
		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{
			if (!Msg.License)
			{
				message = Msg.NoLicenseMsg();
				return Result.Failed;
			}

			var uiapp = commandData.Application;
			var doc = uiapp.ActiveUIDocument.Document;
			var h = ProcessFocus.GetCurrentProcessHandle();

			using (var t = new Transaction(doc))
			{
				t.Start(Msg.ProductName.ConcatWith(": Empty Command"));

				try
				{
					var controller = new RebarVisibilityController(uiapp) { Method = VisibilityMethod.MakeWireframe };
					controller.Execute();
					controller.Cleanup();
					t.Commit();
				}
				catch (Exception ex)
				{
					// Rolling back discards any rebar already switched before the exception.
					t.RollBack();
					message = ex.Message;
					return Result.Failed;
				}
			}

			return Result.Succeeded;
		}
	}
}
