/*
 * Shows a room lighting report as an editable grid. The constructor reads every room and window in
 * the model and links each window record to its room by RoomId to total window counts and areas.
 * It then binds the room rows to the grid. OK writes each row back to its room. The other buttons
 * delete zero-area rooms and reload the grid, or fill in each room's size text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Telerik.WinControls;
using Telerik.WinControls.Localization;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;
using Telerik.WinControls.Themes;

using Altavan.Library;
using Altavan.Library.Components;
using Altavan.Library.Forms;

using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Analysis
{
	public partial class RoomLightingReportForm : System.Windows.Forms.Form
	{
		#region Private Fields

		UIApplication _uiapp;
		UIDocument _uidoc;

		List<RoomData> _rd;
		List<WindowData> _wd;
		ProjectUnitData _pud;

		#endregion Private Fields

		#region Form Constructor and Unloader

		/// <summary>
		/// pts must hold at least four values. The waiting dialog is centred between
		/// (pts[0],pts[1]) and (pts[2],pts[3]); for example, {100,200,500,600} gives (300,400). The
		/// Shown handler closes it.
		/// </summary>
		public RoomLightingReportForm(UIApplication uiapp, List<int>pts)
		{
			InitializeComponent();

			_uiapp = uiapp;
			_uidoc = _uiapp.ActiveUIDocument;
			_pud = new ProjectUnitData(_uidoc.Document.MyUnits(), _uiapp);

			ControlLocalizator.Localize(this);
			this.Text = Locale._T(this.Tag.ToString());
			
			// Set Grid Language.
			LocalizationProvider<RadGridLocalizationProvider>.CurrentProvider = new RadGridLocalization();
			
			// Apply Settings to Table
			TelerikUtilities.SetTheme(this.grid);

			// GetData must run before BindData, because BindData binds the list that GetData
			// creates.
			GetData(); 
			BindData();  
			
			WaitingDialog.ShowOneLiner(
				Locale._T("Please wait..."),
				Locale._T("Analyzing room data."),
				(pts[0]+pts[2])/2, 
				(pts[1] + pts[3])/2
			);
		}

		void RoomLightingReportForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cleaning ProjectUnit Data
			_pud.Cleanup();
		}

		#endregion Form Constructor and Unloader
				#region Grid Events

		void grid_ContextMenuOpening(object sender, ContextMenuOpeningEventArgs e)
		{
		}
		#endregion Grid Events
		#region Form and UI Events
		void RoomLightingReportForm_Load(object sender, EventArgs e)
		{
		}

		void RoomLightingReportForm_Shown(object sender, EventArgs e)
		{
			// Close Waiting Dialog calculation is done.
			WaitingDialog.CloseDialog();
		}

		void btnOK_Click(object sender, EventArgs e)
		{
			
			// save the room view data.
			foreach(RoomData r in _rd)
			{
				// Every row is written back, whether it was edited or not; the designer gives this
				// button a DialogResult of OK.
				r.SaveData();
			}
			
			this.Close(); 
		}

		void btnDeleteUndefined_Click(object sender, EventArgs e)
		{
			if (Messages.ShowYesNo(
				Locale._T("Delete Undefined"),
				Locale._T("Do you really want to delete not placed rooms?")
			) == DialogResult.OK)
			{
				foreach(RoomData r in _rd)
				{
					
					// A room with zero area is treated as not placed and is deleted from the
					// document.
					if (r.RoomObj.Area == 0) 
					{
						_uidoc.Document.DeleteElement(r.Entity);
					}
				}
				
				// Refresh
				this.GetData();
				// GetData rebuilds both lists from the model so deleted rooms drop out, and the
				// grid is then rebound to the new list.
				this.BindData();
				this.grid.MasterTemplate.Refresh();
			}
		}

		void btnRoomSize_Click(object sender, EventArgs e)
		{
			foreach(RoomData r in _rd)
			{
				// The size text is stored in each row and is written to the room by SaveData only
				// when OK is pressed.
				r.CalculateRoomSize(_uiapp, _pud);
			}
		}

		#endregion Form and UI Events
		#region Form Helper Functions

		void BindData()
		{
			// Columns are cleared first so that each rebind regenerates them from the browsable
			// properties of RoomData.
			grid.Columns.Clear();
			grid.BeginUpdate();
			grid.DataSource = _rd;
			
			// Set Special Format Things to Columns
			foreach (var c in this.grid.Columns)
			{
				// Every column after the first is right-aligned.
				if (c.Index >= 1)
				{
					c.TextAlignment = ContentAlignment.MiddleRight;
				}
			}
			RadGridColumns.AutoSizeColumns(this.grid);
			grid.EndUpdate();
		}

		void GetData()
		{
			
			// New lists on each call mean that WindowCount and WindowArea start at zero, so a
			// refresh does not add the same windows twice.
			_rd = new List<RoomData>();
			_wd = new List<WindowData>();
			
			List<Element> rooms = Selection.GetFromModel(_uidoc.Document, BuiltInCategory.OST_Rooms);
			List<Element> windows = Selection.GetFromModel(_uidoc.Document, BuiltInCategory.OST_Windows);
			
			foreach(Element e in rooms)
			{
				_rd.Add( new RoomData(e, _pud));
			}

			foreach(Element e in windows)
			{
				_wd.Add(new WindowData(e, _pud));
			}


			// Analyse All rooms and their windows.
			foreach(RoomData r in _rd)
			{
				// Windows are matched by RoomId. For example, two windows with areas 1.5 and 2.0
				// in one room give that room a WindowCount of 2 and a WindowArea of 3.5.
				IEnumerable<WindowData> w = 
					from wndo in _wd 
						where wndo.RoomId == r.RoomId 
						select wndo;
				
				// Do Room Positioning on the Window Class
				if(w.Count() > 0)
				{	
					foreach(WindowData wnd in w)
					{
						r.WindowCount += 1;
						r.WindowArea += wnd.Area;
					}
				}
			}
		} 


		#endregion Form Helper Functions
	}
}
