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
	#endregion // NameSpaces

	#region RefPlanesAndDimensionsOnCommand
	/// <summary>
	/// Revit external command RefPlanesAndDimensionsOn.
	/// Toggles reference planes and dimensions.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class RefPlanesAndDimensionsOnCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements)
		{
			// This command opens no transaction of its own, unlike
			// RefPlanesAndDimensionsOffCommand.
			Document doc = commandData.Application.ActiveUIDocument.Document;
			
			// -2000712	OST_ReferenceLines
			// -2000260	OST_Dimensions
			List<BuiltInCategory> cats_to_exclude = new List<BuiltInCategory>();
			cats_to_exclude.Add( BuiltInCategory.OST_ReferenceLines);
			cats_to_exclude.Add( BuiltInCategory.OST_Dimensions);

			//Get the categorys we want to toggle
			List<BuiltInCategory> toBeEnabled = new List<BuiltInCategory>();

			foreach (Category	cat in doc.Settings.Categories) {
				BuiltInCategory builtInCategory = cat.ToBuiltinCategory();
				//exclude the cats we do not want to add
				if (builtInCategory != BuiltInCategory.INVALID && !cats_to_exclude.Contains(builtInCategory)) {
					toBeEnabled.Add(builtInCategory);
				}
			}

			// Both calls pass true, so every valid category ends up switched the same way. Only
			// the result of the second call is returned.
			Toggle.ToggleBIC(commandData, ref message, elements, toBeEnabled.ToArray(),true);
			return Toggle.ToggleBIC(commandData, ref message, elements, cats_to_exclude.ToArray(),true);
		}
		#endregion //IExternalCommand Members    
	}
	#endregion // RefPlanesAndDimensionsOnCommand
}
