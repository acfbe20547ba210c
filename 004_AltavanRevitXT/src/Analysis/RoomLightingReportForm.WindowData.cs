/*
 * Builds one record per window element from its type's family name, type name, width and height,
 * plus the area of that type and the room the window belongs to. The form matches these records to
 * rooms by RoomId to count windows and sum their area.
 */
using System.Linq;
using Autodesk.Revit.DB;

using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Analysis
{
	partial class RoomLightingReportForm
	{
			class WindowData
			{
				#region Properties
				public string RoomName { get; set; }
				public ElementId RoomId { get; set; }
				public string WindowFamily { get; set; }
				public string WindowType { get; set; }
				public double Height { get; set; }
				public double Width { get; set; }
				public double Area { get; set; }
				#endregion Properties
				
				private ProjectUnitData _pud;

				public WindowData(Element e, ProjectUnitData pud)
				{
					_pud = pud;
					FamilyInstance f = e as FamilyInstance;
					
					// An element that is not a FamilyInstance leaves every property at its
					// default, including a null RoomId.
					if (f != null) 
					{
						WindowFamily = f.Symbol.Family.Name;
						WindowType = f.Symbol.Name;
						Height = f.Symbol.GetParameterD(BuiltInParameter.WINDOW_HEIGHT);
						Width = f.Symbol.GetParameterD(BuiltInParameter.WINDOW_WIDTH);
						// The area is multiplied in API units and then converted as an area,
						// rather than being taken from the already converted lengths.
						Area = Width * Height;
						Area = _pud.ConvertAreaFromAPI(Area);
						Height = _pud.ConvertLengthFromAPI(Height);
						Width = _pud.ConvertLengthFromAPI(Width);
						// window can have from room or to room. assign one from selected sides
						
						if (f.FromRoom != null) 
						{
							// FromRoom wins when both sides have a room. When neither side has
							// one, RoomId stays null and the window is counted for no room.
							RoomName = f.FromRoom.GetParameter(BuiltInParameter.ROOM_NAME);
							RoomId = f.FromRoom.Id;
						}
						else if (f.ToRoom != null)
						{	
							RoomName = f.ToRoom.GetParameter(BuiltInParameter.ROOM_NAME);						
							RoomId = f.ToRoom.Id;
						} 
					}
				}
			}
	}
}
