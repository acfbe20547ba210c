/*
 * Lets the user define a crop region for the active plan view through a dialog, and applies it
 * inside one transaction. The form collects the input, and its Execute method, called only when
 * the dialog returns OK, does the work. Cancelling still commits the transaction, just without any
 * changes from Execute. Views tied to a scope box, and views that are not plan views, are refused,
 * each path rolling back first. Any exception rolls back and returns its message.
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
	#endregion

	#region DefineCropRegion2DCommand
	/// <summary>
	/// Revit External Command DefineCropRegion2D.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class DefineCropRegion2DCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements)
		{
			#region Not License
			if (!Msg.License) {
				message = Msg.NoLicenseMsg();
				return Autodesk.Revit.UI.Result.Failed;
			}
			#endregion

			#region start transaction
			using (Transaction transaction = new Transaction(commandData.Application.ActiveUIDocument.Document)) {
				transaction.Start("DefineCropRegion2DCommand");

			#region case Try
			try {
				Document doc = commandData.Application.ActiveUIDocument.Document;

				#region Has scope box
				// Checked before the plan-view test, so a plan view with a scope box is also
				// refused, through an info box rather than message.
				if (Altavan.RevitXT.Library.Views.HasScopeBox(doc.ActiveView)) {
					transaction.RollBack();
					Messages.ShowInfo(Locale._T("Crop Region"), Locale._T("Can not edit Crop Region since it is set to Scope Box."));
					return Autodesk.Revit.UI.Result.Failed;
				}
				#endregion

				#region Is Plan View
				if (Altavan.RevitXT.Library.Views.IsPlanView(doc.ActiveView)) {
					DefineCropRegion2DForm form = new DefineCropRegion2DForm(commandData.Application);
					WindowHandle handle = ProcessFocus.GetCurrentProcessHandle();
					
					// DialogResult.OK is the only result that triggers Execute; Cancel or closing
					// the window skips it.
					if (form.ShowDialog(handle) == DialogResult.OK) {
						form.Execute();
					}
					transaction.Commit();
					return Autodesk.Revit.UI.Result.Succeeded;
				}
				#endregion // Is Plan View
		
				#region Not plan view
				transaction.RollBack();
				message = Locale._T("Command can only be used in PlanView!");
				return Autodesk.Revit.UI.Result.Failed;
				#endregion // Not plan view
			}
			#endregion // case Try

			#region case Catch
			catch (System.Exception ex) {
				transaction.RollBack();
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
			#endregion // case Catch
			}
			#endregion // start transaction
		}
		#endregion //IExternalCommand Members    
	}
	#endregion // DefineCropRegion2DCommand
}
