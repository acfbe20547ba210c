/*
 * Opens the bounding-box crop region dialog for the active plan view when at least one element is
 * selected. The checks run in order: license, scope box, plan view, then selection. Only the
 * selection check and the dialog happen inside the transaction, which is committed after the
 * dialog closes. A view whose crop is tied to a scope box is refused with an info box instead of
 * the message string. Exceptions anywhere are caught and turned into Failed with their message.
 */
namespace Altavan.RevitXT.View
{
	#region NameSpaces
	using System;
	using System.Windows.Forms;
	using Autodesk.Revit;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Autodesk.Revit.UI.Selection;
	using Autodesk.Revit.DB.Analysis;
	using UI = Autodesk.Revit.UI;
	using Attributes = Autodesk.Revit.Attributes;

	using Altavan.Library;
	using Altavan.RevitXT.Library;
	using Altavan.RevitXT.Library.Extensions;
	using Selection = Autodesk.Revit.UI.Selection.Selection;
	#endregion

	#region BoundingBoxCropRegionCommand
	/// <summary>
	/// Revit External Command DefineCropRegion2d.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class BoundingBoxCropRegionCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
				
			#region Try
			try {
				#region Not license
				if (!Msg.License) {
					message = Msg.NoLicenseMsg();
					return Autodesk.Revit.UI.Result.Failed;
				}
				#endregion

				Document doc = commandData.Application.ActiveUIDocument.Document;
				UIDocument uidoc = commandData.Application.ActiveUIDocument;
				
				#region Has scope box				
				// The scope box case shows its own info box and returns Failed without setting
				// message.
				if (Altavan.RevitXT.Library.Views.HasScopeBox(doc.ActiveView)) {
					Messages.ShowInfo(Locale._T("Crop Region"), Locale._T("Can not edit Crop Region since it is set to Scope Box."));
					return Autodesk.Revit.UI.Result.Failed;
				}
				#endregion

				Selection selection = uidoc.Selection;

				#region Is plan view
				if (Altavan.RevitXT.Library.Views.IsPlanView(doc.ActiveView)) {
					using (Transaction transaction = new Transaction(doc)) {
						transaction.Start("BoundingBoxCropRegionCommand");

						// has selection
						if ( selection.GetCount() > 0) {
							WindowHandle handle = ProcessFocus.GetCurrentProcessHandle();
							BoundingBoxCropRegionForm form = new BoundingBoxCropRegionForm(commandData.Application);
							form.ShowDialog(handle);
						}
						// has no selection
						else {
							// Returning here leaves the using block without Commit, so the started
							// transaction is disposed uncommitted.
							message = Locale._T("You have to select at least one item!");
							return Autodesk.Revit.UI.Result.Failed;
						}
						transaction.Commit();
					}
				}
				#endregion 

				#region Not plan view
				else {
					// Any view that IsPlanView rejects ends here, before a transaction is created.
					message = Locale._T("Command works in top view only!");
					return Autodesk.Revit.UI.Result.Failed;					
				}
				#endregion 
			}
			#endregion
		
			#region Catch
			catch (System.Exception ex) {
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
			#endregion //Catch

			return Autodesk.Revit.UI.Result.Succeeded;
		}
		#endregion //IExternalCommand Members    
	}
	#endregion // BoundingBoxCropRegionCommand
}
