/*
 * Opens a dialog for the project's 3D views; Revit offers the command only while a perspective 3D
 * view is active. Execute first starts and commits an empty transaction, then opens a second one
 * around the form, which is committed when the dialog closes. The form's _views collection is read
 * right after construction. When it is empty, the command rolls back and reports that the project
 * has no 3D views. Exceptions roll back and return their message.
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
	using UI = Autodesk.Revit.UI;
	using Attributes = Autodesk.Revit.Attributes;

	using Altavan.Library;
	using Altavan.RevitXT.Library;
	using Altavan.RevitXT.Library.Extensions;
	
	#endregion // NameSpaces
 
	#region DefineCropRegion3DCommand
	/// <summary>
	/// Revit External Command DefineCropRegion3D.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class DefineCropRegion3DCommand : UI.IExternalCommand, UI.IExternalCommandAvailability
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements)
		{
			// This first transaction changes nothing and is committed at once, before any check.
			using (Transaction transaction = new Transaction(commandData.Application.ActiveUIDocument.Document)) {
				transaction.Start("DefineCropRegion3DCommand");
				transaction.Commit();
			}

			using (Transaction transaction = new Transaction(commandData.Application.ActiveUIDocument.Document)) {
				transaction.Start("DefineCropRegion3DCommand");
			#region case Try
			try {
				#region Not License
				if (!Msg.License) {
					message = Msg.NoLicenseMsg();
					return Autodesk.Revit.UI.Result.Failed;
				}
				#endregion

				DefineCropRegion3DForm form = new DefineCropRegion3DForm(commandData.Application.ActiveUIDocument.Document);
				// Count is read before the dialog opens, so an empty dialog is never shown.
				if (form._views.Count > 0) {
					WindowHandle handle = ProcessFocus.GetCurrentProcessHandle();
					form.ShowDialog(handle);
					transaction.Commit();
					return Autodesk.Revit.UI.Result.Succeeded;
				}

				transaction.RollBack();
				message = Locale._T("No 3D views in current project!");
				return Autodesk.Revit.UI.Result.Failed;
			}
			#endregion // Try

			#region Catch
			catch (System.Exception ex) {
				transaction.RollBack();
				message = ex.Message;
				return Autodesk.Revit.UI.Result.Failed;
			}
			#endregion // Catch
			}
		}
		#endregion //IExternalCommand Members

		#region IExternalCommandAvailability Members
		/// <summary>
		/// Add-Ins should implement the method to reflect the current availability of their command.
		/// </summary>
		public bool IsCommandAvailable(UI.UIApplication applicationData,
			CategorySet selectedCategories) {
			Autodesk.Revit.DB.View view = applicationData.ActiveUIDocument.Document.ActiveView;
			// The && short-circuits, so the cast to View3D runs only for views whose ViewType is
			// ThreeD.
			return (view.ViewType == ViewType.ThreeD &&
			        ((View3D)view).IsPerspective);
		}
		#endregion // IExternalCommandAvailability Members
	} 
	#endregion // DefineCropRegion3DCommand
}
