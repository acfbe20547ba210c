/*
 * Makes rebar drawn over other elements in the active view. After the license check, a
 * RebarVisibilityController with the unobscured method reads the rebar and applies the change
 * inside one transaction. On success the transaction commits; on any exception it rolls back and
 * the message is returned with a failed result.
 */
namespace Altavan.RevitXT.Structure
{
	using System;
	using System.Reflection;

	using Autodesk.Revit.Attributes;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Altavan.Library;
	using Altavan.Library.Extensions;
	using Altavan.RevitXT.Library;
	using Altavan.RevitXT.Library.Extensions;
	using Altavan.RevitXT.Structure.Controllers;

	[Obfuscation(Feature = "renaming", ApplyToMembers = false)]
	[Regeneration(RegenerationOption.Manual)]
	[Transaction(TransactionMode.Manual)]
	internal class MakeUnobscuredCommand : IExternalCommand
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
					var controller = new RebarVisibilityController(uiapp) { Method = VisibilityMethod.MakeUnobscured };
					controller.Execute();
					controller.Cleanup();
					t.Commit();
				}
				catch (Exception ex)
				{
					t.RollBack();
					message = ex.Message;
					return Result.Failed;
				}
			}

			return Result.Succeeded;
		}
	}
}
