/*
 * Loads a Revit room into a grid row and writes edits back to it. The constructor reads the room's
 * name, number, finishes, converted area and custom size parameter from the element. The form's
 * GetData later adds the window count and window area to each row, and the ratio column is derived
 * from those totals. SaveData writes the name, number and size back to the element.
 * CalculateRoomSize replaces the size text with the room's three extents.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

using Altavan.Library;
using Altavan.Library.Forms;

using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Analysis
{
	using Math = System.Math; // Altavan.RevitXT.Library.Math would be found too
	using View = Autodesk.Revit.DB.View;

	partial class RoomLightingReportForm
	{
		class RoomData
		{
			
			/// <summary>
			/// Entity is the element the row was built from and the target of SaveData and
			/// CalculateRoomSize; RoomObj is the same element cast to Room, which is null when the
			/// element is not a Room.
			/// </summary>
			public Element Entity;
			public Room RoomObj;

			private ProjectUnitData _pud;

			[LocalizedDisplayName("Room Name Column")]
			public string RoomName { get; set; }


			[LocalizedDisplayName("Room Number Column")]
			public string RoomNumber { get; set; }

			[LocalizedDisplayName("Room Area Column")]
			[ReadOnly(true)]
			public string AreaString { get {
					// The value is rounded to two decimals only for display; the unrounded double
					// stays in Area for the lighting ratio.
					return Math.Round(Area, 2).ToString();
				}
			}

			[LocalizedDisplayName("Windows in Room Column")]
			[ReadOnly(true)]
			public int WindowCount { get; set; }

			[LocalizedDisplayName("Window Area in Room Column")]
			[ReadOnly(true)]
			public string WindowAreaString { get {
					return Math.Round(WindowArea, 2).ToString(); 
				}
			}

			[LocalizedDisplayName("Room Lighting Percentage Column")]
			[ReadOnly(true)]
			public string LightingPercentage { get {
					// This is the window-to-room area ratio and is not multiplied by 100: 3.5 of
					// window area in a room of 14 gives 0.25. An Area of 0 makes the double
					// division give Infinity or NaN rather than throwing.
					return Math.Round((WindowArea/Area), 2).ToString();
				}
			}

			[LocalizedDisplayName("Room Size Column")]
			[ReadOnly(false)]
			public string RoomSize { get; set; }
			
			[Browsable(false)]
			public ElementId RoomId { get; set; }

			[Browsable(false)]
			public string FloorFinish { get; set; }

			[Browsable(false)]
			public string WallFinish { get; set; }

			/// <summary>
			/// Area and WindowArea are hidden from the grid; WindowArea starts at 0 and is summed
			/// by the form's GetData.
			/// </summary>
			[Browsable(false)]
			public double Area { get; set; }

			[Browsable(false)]
			public double WindowArea { get; set; }


			/// <summary>
			/// Grid List Data Element for grid. 
			/// Each row in the grid will connect to this class record 1x1.
			/// </summary>
			/// <param name="e">Element from Revit database</param>
			public RoomData(Element e, ProjectUnitData pud)
			{
				Entity = e;
				_pud = pud;
				
				// initialize Room Data for Datagrid with parameters.
				RoomName = e.GetParameter(BuiltInParameter.ROOM_NAME);
				RoomNumber = e.GetParameter(BuiltInParameter.ROOM_NUMBER);
				
				RoomId = e.Id;	
				FloorFinish = e.GetParameter(BuiltInParameter.ROOM_FINISH_FLOOR);
				WallFinish = e.GetParameter(BuiltInParameter.ROOM_FINISH_WALL);
				
				// The area is read in API units and converted through the ProjectUnitData, so it
				// is in the same units as the window areas it is compared with.
				Area = _pud.ConvertAreaFromAPI(e.GetParameterD(BuiltInParameter.ROOM_AREA));
				
				// Get the parameter of ALTAVAN Room Size
				Parameter param = Parameters.get_Parameter(Entity, ALTAVAN_Parameters.ALTAVAN_ROOM_SIZE);
				this.RoomSize = param.ParseParameter(Entity.Document);
				
				// Create the room object
				RoomObj = e as Room;
			}

			public void SaveData()
			{
				// Save Related
				Entity.SetParameter(BuiltInParameter.ROOM_NAME, this.RoomName);
				Entity.SetParameter(BuiltInParameter.ROOM_NUMBER, this.RoomNumber);

				// Room Size ALTAVAN Parameter
				Parameter param = Parameters.get_Parameter(Entity, ALTAVAN_Parameters.ALTAVAN_ROOM_SIZE);
                
				// Only the room size is guarded here: it is written only when the element carries
				// the custom parameter.
				if (param != null) 
				{	
					Parameters.SetParameterValue(param, RoomSize);
				}
			}

			public void CalculateRoomSize(UIApplication uiapp, ProjectUnitData pud)
			{
				// Create Instance Parameter ALTAVAN_ROOM_SIZE
				Parameters.CreateInstanceParameter(uiapp, ALTAVAN_Parameters.ALTAVAN_ROOM_SIZE, true);
				
				// Extents are taken relative to the active view.
				View view = uiapp.ActiveUIDocument.ActiveView;
				double dimX = Entity.get_DX(view);
				double dimY = Entity.get_DY(view);
				double dimZ = Entity.get_DZ(view);
				
				StringBuilder sb = new StringBuilder();
				
				// Formatting runs inside a sub-transaction that is always rolled back, so only the
				// text built in sb outlasts the block. The result has the form "dx x dy x dz" in
				// project length format.
				using (MySubTransaction subTrans = new MySubTransaction(pud.GetDocument())) 
				{
					subTrans.Start("Set Tmp Length");
					
					sb.Append(pud.GetProjectLength(dimX));
					sb.Append(" x ");
					sb.Append(pud.GetProjectLength(dimY));
					sb.Append(" x ");
					sb.Append(pud.GetProjectLength(dimZ));
					
					subTrans.RollBack();
				}
				
				// save to data table
				RoomSize = sb.ToString();
			}
		}
	}
}
