namespace Altavan.RevitXT.View
{
	#region NameSpaces
	using System;
	using System.Linq;
	
	using System.Collections.Generic;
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

	#region ComponentOffCommand
	/// <summary>
	/// Revit external command ComponentOff.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class ComponentOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements)	{
			// This list must match ComponentOnCommand, which passes the same six categories with
			// true. A category added to only one of the two is switched in one direction only.
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_DetailComponents,
			                        	BuiltInCategory.OST_Furniture,
			                        	BuiltInCategory.OST_FurnitureSystems,
			                        	BuiltInCategory.OST_Casework,
			                        	BuiltInCategory.OST_Entourage,
			                        	BuiltInCategory.OST_Site
			                        }, false);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // ComponentOffCommand

	#region ComponentOnCommand
	/// <summary>
	/// Revit external command ComponentOn.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class ComponentOnCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			// This mirrors ComponentOffCommand. Only the final argument differs.
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_DetailComponents,
			                        	BuiltInCategory.OST_Furniture,
			                        	BuiltInCategory.OST_FurnitureSystems,
			                        	BuiltInCategory.OST_Casework,
			                        	BuiltInCategory.OST_Entourage,
			                        	BuiltInCategory.OST_Site
			                        }, true);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // ComponentOnCommand

	#region ElevationOffCommand
	/// <summary>
	/// Revit external command ElevationOff.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class ElevationOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			// Only OST_Elev is passed. ElevationOnCommand passes the same category with true, and
			// the two must name the same category for the pair to undo each other.
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Elev
			                        }, false);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // ElevationOffCommand
	
	#region ElevationOnCommand
	/// <summary>
	/// Revit external command ElevationOn.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class ElevationOnCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Elev
			                        }, true);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // ElevationOnCommand

	#region FloorOffCommand
	/// <summary>
	/// Revit external command FloorOff.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class FloorOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			// Floors are switched alone here. The same category sits in no other list in this
			// file, so this pair is the only place that controls it.
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Floors
			                        }, false);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // FloorOffCommand

	#region FloorOnCommand
	/// <summary>
	/// Revit external command FloorOn.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class FloorOnCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Floors
			                        }, true);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // FloorOnCommand

	#region GridOffCommand
	/// <summary>
	/// Revit external command GridOff.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class GridOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			// Grids and levels are separate pairs, so switching grids off leaves levels untouched.
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Grids
			                        }, false);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // GridOffCommand
	
	#region GridOnCommand
	/// <summary>
	/// Revit external command GridOn.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class GridOnCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Grids
			                        }, true);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // GridOnCommand
	
	#region LevelOffCommand
	/// <summary>
	/// Revit external command LevelOff.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class LevelOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Levels
			                        }, false);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // LevelOffCommand

	#region LevelOnCommand
	/// <summary>
	/// Revit external command LevelOn.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class LevelOnCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Levels
			                        }, true);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // LevelOnCommand

	#region ReferencePlaneOffCommand
	/// <summary>
	/// Revit external command ReferencePlaneOff.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class ReferencePlaneOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			// This pair uses OST_CLines, the reference planes' category, which
			// RefPlanesAndDimensionsOff shows too.
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_CLines
			                        }, false);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // ReferencePlaneOffCommand

	#region ReferencePlaneOnCommand
	/// <summary>
	/// Revit external command ReferencePlaneOn.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class ReferencePlaneOnCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_CLines
			                        }, true);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // ReferencePlaneOnCommand

	#region RoomSeparatorOffCommand
	/// <summary>
	/// Revit external command RoomSeparatorOff.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class RoomSeparatorOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			// Room separation lines are a category of their own, so they are not covered by the
			// reference plane commands.
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_RoomSeparationLines
			                        }, false);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // RoomSeparatorOffCommand

	#region RoomSeparatorOnCommand
	/// <summary>
	/// Revit external command RoomSeparatorOn.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class RoomSeparatorOnCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_RoomSeparationLines
			                        }, true);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // RoomSeparatorOnCommand

	#region SectionOffCommand
	/// <summary>
	/// Revit external command SectionOff.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class SectionOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			// Sections are switched independently of elevations, even though both mark other
			// views.
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Sections
			                        }, false);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // SectionOffCommand

	#region SectionOnCommand
	/// <summary>
	/// Revit external command SectionOn.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class SectionOnCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements) {
			return Toggle.ToggleBIC(commandData, ref message, elements, new BuiltInCategory[]
			                        {
			                        	BuiltInCategory.OST_Sections
			                        }, true);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // SectionOnCommand

	#region TagOffCommand
	/// <summary>
	/// Revit external command TagOff.
	/// </summary>
	[Attributes.Regeneration(Attributes.RegenerationOption.Manual)]
	[Attributes.Transaction(Attributes.TransactionMode.Manual)]
	class TagOffCommand : UI.IExternalCommand
	{
		#region IExternalCommand Members
		/// <summary>
		/// Implementing the Execute method of the IExternalCommand interface.
		/// </summary>
		public UI.Result Execute(UI.ExternalCommandData commandData,
			ref string message, ElementSet elements)
		{
			// The list is built by name at run time rather than written out. Which categories it
			// holds therefore depends on the BuiltInCategory members in the Revit API being
			// loaded.
			List<BuiltInCategory> builtInCategoryList = new List<BuiltInCategory>();
			foreach (BuiltInCategory builtInCategory in Enum.GetValues(typeof(BuiltInCategory))) {
				// ToString gives the enum member name, and Contains is ordinal and case-sensitive.
				// Only names with "Tag" spelled exactly that way are picked, for example
				// OST_DoorTags or OST_RoomTags.
				if (builtInCategory.ToString().Contains("Tag")) {
					builtInCategoryList.Add(builtInCategory);
				}
			}

			// Every matched category is passed with false in a single call. An empty list is
			// passed unchanged if no name matches.
			return Toggle.ToggleBIC(commandData, ref message, elements, builtInCategoryList.ToArray(), false);
		}
		#endregion // IExternalCommand Members    
	}
	#endregion // TagOffCommand
}
