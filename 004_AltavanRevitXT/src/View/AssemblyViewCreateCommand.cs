/*
 * Opens the assembly view creation dialog inside a single transaction of the project's
 * MyTransaction type, after a license check. The license check runs before the transaction exists,
 * so a refusal leaves nothing to roll back. Changes the form makes while it is open are committed
 * when it closes, whatever button closed it. An exception from the form rolls them back and
 * reports its message.
 */
namespace Altavan.RevitXT.View
{
	#region NameSpaces
	using System;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;

	using Autodesk.Revit;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Autodesk.Revit.UI.Selection;
	using UI = Autodesk.Revit.UI;
	using Attributes = Autodesk.Revit.Attributes;

	using Altavan.Library;
	using Altavan.Library.Extensions;
	using Altavan.RevitXT;
	using Altavan.RevitXT.Library;

	#endregion // NameSpaces
	
	#region AssemblyViewCreateCommand
	/// <summary>
	/// Revit external command AssemblyViewCreateCommand.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
	public class AssemblyViewCreateCommand : UI.IExternalCommand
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

			UI.UIApplication uiApp = commandData.Application;
			Document doc = uiApp.ActiveUIDocument.Document;

			WindowHandle handle = ProcessFocus.GetCurrentProcessHandle();

			using (MyTransaction transaction = new MyTransaction(doc)) {
				// The transaction name is the product name followed by the command label; a
				// product named X, for example, gives "X: Assembly View Create".
				transaction.Start(Msg.ProductName.ConcatWith(": Assembly View Create"));

				#region case Try
				try {
					AssemblyViewCreateForm form = new AssemblyViewCreateForm(uiApp);
					form.ShowDialog(handle);
				}
				#endregion // case Try

				#region case Catch
				catch(Exception ex) {
					message = ex.Message;
					transaction.RollBack();
					return Autodesk.Revit.UI.Result.Failed;
				}
				#endregion // case Catch
				
				transaction.Commit();
			}
			return Autodesk.Revit.UI.Result.Succeeded;
		}
		#endregion //IExternalCommand Members    
	}
	#endregion // AssemblyViewCreateCommand
}
