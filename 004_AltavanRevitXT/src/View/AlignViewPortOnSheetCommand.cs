/*
 * Opens the viewport alignment dialog for the active sheet inside one Revit transaction, after
 * checking the license, that the active view is a sheet, and that something is selected. The form
 * does its work while the transaction is open, so everything it changes is committed together when
 * the dialog closes. Each refusal or exception rolls the transaction back and returns Failed,
 * leaving the reason in message for Revit to show.
 */
namespace Altavan.RevitXT.View
{
	#region NameSpaces
	using System;
	using Autodesk.Revit;
	using Autodesk.Revit.DB;
	using UI = Autodesk.Revit.UI;
	using Attributes = Autodesk.Revit.Attributes;

	using Altavan.Library;
	using Altavan.RevitXT.Library;
	using Altavan.RevitXT.Library.Extensions;

	#endregion // NameSpaces

	#region AlignViewPortOnSheetCommand
	/// <summary>
	/// Revit external command AlignViewPortOnSheet.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class AlignViewPortOnSheetCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements)
		{
			// The transaction is started before any check, so each early exit below has to roll it
			// back; the using block disposes it on every path.
			using (Transaction transaction = new Transaction(commandData.Application.ActiveUIDocument.Document))
			{
				transaction.Start("AlignViewPortOnSheetCommand");

			#region Try
			try
			{
				#region Not License
				if (!Msg.License) {
					transaction.RollBack();
					message = Msg.NoLicenseMsg();
					return Autodesk.Revit.UI.Result.Failed;
				}
				#endregion
					
				Document doc = commandData.Application.ActiveUIDocument.Document;
				UI.Selection.Selection selection = commandData.Application.ActiveUIDocument.Selection;

				#region Not Sheet View
				if (!Altavan.RevitXT.Library.Views.IsSheetView(doc.ActiveView)) {
					message = Locale._T("Current view is not sheet view!");
				}
				#endregion
				
				#region No Selection
				else if (selection.GetCount() == 0) {
					message = Locale._T("You have to select at least one item.");
				}				
				#endregion

				#region Is Sheet View and has selection
				else if (Altavan.RevitXT.Library.Views.IsSheetView(doc.ActiveView)) {
					AlignViewPortOnSheetForm form = new AlignViewPortOnSheetForm(commandData.Application);
					WindowHandle handle = ProcessFocus.GetCurrentProcessHandle();
					// ShowDialog blocks until the user closes the form, which is owned by the
					// handle of the current process window; only then is the commit reached.
					form.ShowDialog(handle);
					transaction.Commit();
					return Autodesk.Revit.UI.Result.Succeeded;
				}
				#endregion

				// Reached only by the two refusal branches above, which set message but do not
				// return themselves.
				transaction.RollBack();
				return Autodesk.Revit.UI.Result.Failed;
			}
			catch (System.Exception ex) {
				transaction.RollBack();
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
			#endregion // Try
			}
		}
		#endregion //IExternalCommand Members    
	}    
	#endregion // AlignViewPortOnSheetCommand
}
