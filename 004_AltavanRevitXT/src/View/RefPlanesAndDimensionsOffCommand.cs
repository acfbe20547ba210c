namespace Altavan.RevitXT.View
{
	#region NameSpaces
	using System;
	using System.Collections.Generic;
	using Autodesk.Revit;
	using Autodesk.Revit.DB;
	using UI = Autodesk.Revit.UI;
	using Attributes = Autodesk.Revit.Attributes;

	using Altavan.RevitXT.Library.Extensions;
	#endregion // UsingNameSpaces

	#region RefPlanesAndDimensionsOffCommand
	/// <summary>
	/// Revit external command RefPlanesAndDimensionsOff.
	/// Toggles reference planes and dimensions.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class RefPlanesAndDimensionsOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements)
		{
			using (TransactionGroup transaction = new TransactionGroup(commandData.Application.ActiveUIDocument.Document)) {
				transaction.Start("RefPlanesAndDimensionsOffCommand");

				// Reference planes and dimensions are kept out of the bulk list. They are switched
				// separately by the last call.
				Document doc = commandData.Application.ActiveUIDocument.Document;
				// -2000080	OST_CLines
				// -2000260	OST_Dimensions
				List<BuiltInCategory> cats_to_exclude = new List<BuiltInCategory>();
				cats_to_exclude.Add( BuiltInCategory.OST_CLines);
				cats_to_exclude.Add( BuiltInCategory.OST_Dimensions);

				//Get the categorys we want to toggle
				List<BuiltInCategory> toBeEnabled = new List<BuiltInCategory>();

				// Every document category that maps to a valid built-in category goes into the
				// bulk list, except the two excluded ones. Categories that map to INVALID are
				// skipped.
				foreach (Category	cat in doc.Settings.Categories) {
					BuiltInCategory builtInCategory = cat.ToBuiltinCategory();
					
					//exclude the cats we do not want to add
					if (builtInCategory != BuiltInCategory.INVALID && !cats_to_exclude.Contains(builtInCategory)) {
						toBeEnabled.Add(builtInCategory);
					}
				}

				// All collected categories are switched with false. The result of this call is
				// discarded, so a failure here does not change what the command returns.
				Toggle.ToggleBIC(commandData, ref message, elements, toBeEnabled.ToArray(), false);

				transaction.Commit();
				// The second call runs after the commit and passes true for the two excluded
				// categories. Its result becomes the command's result.
				return Toggle.ToggleBIC(commandData, ref message, elements, cats_to_exclude.ToArray(), true);
			}
		}
		#endregion //IExternalCommand Members   
	}
	#endregion // RefPlanesAndDimensionsOffCommand
}
