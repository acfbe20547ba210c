/*
 * Shows the category toggle dialog inside one transaction, after a license check, and commits
 * whatever the form changed once it closes. A static IsShown flag on the form limits the command
 * to one open dialog. A second call while the dialog is shown returns Succeeded without doing
 * anything. An exception from the form rolls the transaction back and returns Failed with its
 * message.
 */
namespace Altavan.RevitXT.View
{
	#region Namespaces
	using System;
	using System.Windows.Forms;
	using Autodesk.Revit;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Autodesk.Revit.UI.Selection;
	using UI = Autodesk.Revit.UI;
	using Attributes = Autodesk.Revit.Attributes;

	using Altavan.Library;
	using Altavan.Library.Extensions;
	using Altavan.RevitXT.Library;
	using Altavan.RevitXT.Library.Extensions;
	#endregion //Namespaces

	#region Category Toggle On Command
	/// <summary>
	/// Revit external command CategoryToggleOn.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
	class CategoryToggleCommand : UI.IExternalCommand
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
			#endregion // Not License

			Document doc = commandData.Application.ActiveUIDocument.Document;
			UIDocument uidoc = commandData.Application.ActiveUIDocument;

			#region One window max
			// Returned as Succeeded, so the ignored repeat call reports no failure and sets no
			// message.
			if (CategoryToggleForm.IsShown == true) {
				return Autodesk.Revit.UI.Result.Succeeded;
			}			
			#endregion

			#region start transaction
			using (MyTransaction transaction = new MyTransaction(doc)) {
				transaction.Start(Msg.ProductName.ConcatWith(": Toggle"));

				#region case Try
				try {
					WindowHandle handle = ProcessFocus.GetCurrentProcessHandle();
					CategoryToggleForm form = new CategoryToggleForm(commandData.Application, true);
					form.ShowDialog(handle);
					
					// Commit follows ShowDialog, so it runs only after the user has closed the
					// form.
					transaction.Commit();
				}
				#endregion
				
				#region case Catch
				catch(Exception ex) {
					transaction.RollBack();
					message = ex.Message;
					return Autodesk.Revit.UI.Result.Failed;
				}
				#endregion 
			}
			#endregion // start transaction
			return Autodesk.Revit.UI.Result.Succeeded;
		}
		#endregion //IExternalCommand Members    
	}
	#endregion // Category Toggle Command
}
