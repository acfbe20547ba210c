/*
 * Provides a dialog inside AutoCAD that builds a list of drawing cleanup actions, each a filter on
 * entity type, layer, colour index and block name plus an action name, then counts, runs or
 * previews them on the active drawing. The constructor picks the INI file, OnLoad fills the action
 * choices and preset names from it, and ResetComboboxes fills the filter combo boxes from model
 * space and the implied selection. GetCurrentActionString turns the filter and action controls
 * into a "type;layer;colour;block;action" string. AddAction parses such strings, whether from the
 * controls or from a saved preset, into list rows whose Tag holds a cleanup function object.
 * ExecuteAction runs a row's object under a document lock, while buttonPreview_Click runs a
 * throwaway object in preview mode, shows its corrections and rolls them back. Presets are stored
 * in the INI as rows joined by "|" under sections named "[Cleanup/Presets]" plus the list name.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Drawing;

using System.Text;

using System.Windows.Forms;

using System.Data;

using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.AutoCAD.EditorInput;

using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.Internal;

using Microsoft.Win32;

using melrorio.Settings.Legacy;

using melrorio.Settings;



using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;



namespace melrorio.Acad.CleanupComponents

{

	/// <summary>
	/// The rows of listViewActions and their Tag objects are the only place the action list lives;
	/// saving, executing and recounting all read them back from the control.
	/// </summary>
	public class xx_CleanupWizard : System.Windows.Forms.Form

	{

		#region Acad members



		/// <summary>
		/// Reference to the most recently constructed wizard; the constructor sets it and OnClosed
		/// clears it, so ActiveInstance returns null once that form has closed.
		/// </summary>
		static xx_CleanupWizard m_activeInstance = null;

		/// <summary>
		/// Path used both to load preset names in OnLoad and to read and write presets; it is fixed
		/// once in the constructor.
		/// </summary>
		string m_iniFilename = "";

		/// <summary>
		/// Ids of the objects selected before the dialog opened, captured in ResetComboboxes; they
		/// become each cleanup function's Selection whenever "Apply to" is at index 1.
		/// </summary>
		ObjectIdCollection m_selectImplied = new ObjectIdCollection();

		/// <summary>
		/// The INI under the local application data folder is preferred; AppInifile is used only
		/// when that file is missing and CreateDefaultINI returns false.
		/// </summary>
		public xx_CleanupWizard(string AppInifile, int ScrambleKey)

		{

			InitializeComponent();



			// Registered before any other set-up, so ActiveInstance points at this form as soon as
			// the constructor has run InitializeComponent.
			m_activeInstance = this;

			



			// *******************

			// INI/GENERAL		

			string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

			// The default path does not depend on AppInifile; it is always the same file under the
			// per-user local application data folder.
			string iniDefault = System.IO.Path.Combine(commonAppData, "pelvoVan\\DrawingCleanup.INI");



			if (System.IO.File.Exists(iniDefault) == false)

			{

				// Default path does not exists - create default ini.

				bool res = xx_CleanupUtilities.CreateDefaultINI(iniDefault);



				// If INI is created - use it

				if (res)

					m_iniFilename = iniDefault;

				else

					m_iniFilename = AppInifile; // Otherwise, use ini from the command line								

			}

			else

				m_iniFilename = iniDefault;

		}



		/// <summary>
		/// Returns the open wizard, or null when none has been constructed or the last one has
		/// closed.
		/// </summary>
		public static xx_CleanupWizard ActiveInstance

		{

			get

			{

				return m_activeInstance;

			}

		}



		#endregion



		#region Public properties



		/// <summary>
		/// Read-only; the value cannot change after construction.
		/// </summary>
		public string IniFilename

		{

			get

			{

				return m_iniFilename;

			}

		}



		#endregion



		#region Form event handlers



		/// <summary>

		/// On Load Event - lit the gears

		/// </summary>

		protected override void OnLoad(EventArgs e)

		{

            // The base call comes first so any Load handlers run before the form is moved and
            // filled.
            base.OnLoad(e);

			xx_WinFormUtil.MoveFormOnScreen(this);

			this.Text = "Cleanup Wizard";
			this.Icon = xx_Translate.IconTs;



			// Both buttons stay disabled until listViewActions_SelectedIndexChanged sees at least
			// one selected row.
			buttonExecute.Enabled = false;

			buttonRemove.Enabled = false;

			string sectionName = "";

			// Image index 0 is the information icon and 1 the warning icon; AddInfo and
			// AddWarningInfo pass these indices, and AddWarningInfo uses index 1 to tell warnings
			// from plain messages.
			ImageList ilist = new ImageList();

			ilist.Images.Add(System.Drawing.SystemIcons.Information);

			ilist.Images.Add(System.Drawing.SystemIcons.Warning);

			listBoxInfo.SmallImageList = ilist;



			ColumnHeader columnheader = listBoxInfo.Columns.Add("Info / Errors");

			// The single column spans the list width minus 25 pixels; listBoxInfo_Resize reapplies
			// the same rule when the list changes size.
			columnheader.Width = listBoxInfo.Width - 25;



			this.listBoxInfo.Resize += new EventHandler(listBoxInfo_Resize);



			// These texts must match the case labels in AddAction and buttonPreview_Click exactly;
			// any other text falls through to the generic xx_CleanupFunction.
			this.comboBoxAction.Items.Add("Explode");

			this.comboBoxAction.Items.Add("Join Pseudo Nodes");

			this.comboBoxAction.Items.Add("Remove Double Vertices");

			this.comboBoxAction.Items.Add("Trim/Extend");



			// Preselecting index 0 lets GetCurrentActionString index Items[SelectedIndex] when the
			// "Other" radio button is chosen.
			this.comboBoxAction.SelectedIndex = 0;



			// Checking these boxes fires their CheckedChanged handlers, which enable the matching
			// combo boxes; the block name box stays unchecked, so its combo keeps the disabled
			// state set in InitializeComponent.
			this.checkBoxType.Checked = true;

			this.checkBoxLayer.Checked = true;

			this.checkBoxColor.Checked = true;



			// Passing false lists every layer of the drawing, not only the layer of the selected
			// entity.
			ResetComboboxes(false);



			this.listViewActions.KeyUp += new KeyEventHandler(listViewActions_KeyUp);



			// Load Presets

			xx_IniEdit inifile = new xx_IniEdit(this.IniFilename);



			// If the INI cannot be opened the method ends here, leaving the preset combo empty
			// while all controls above are already set up.
			bool opened = inifile.Open();

			if (opened == false)

				return;



			// Each returned key is a section name beginning with "[Cleanup/Presets]".
			Dictionary<string, string> theStrings = inifile.GetWcString("[Cleanup/Presets]*", false);

			inifile.Close();



			// Whatever key comes first is dropped without being checked, so the preset list
			// depends on GetWcString returning that section before the presets.
			bool isFirst = true;



			foreach (KeyValuePair<string, string> one in theStrings)

			{

				sectionName = one.Key;

				if (isFirst == false)

				{

					// Stripping the prefix leaves the list name, for example
					// "[Cleanup/Presets]Roads" becomes "Roads"; a key equal to the bare prefix
					// gives an empty name and is not listed.
					sectionName = sectionName.Replace("[Cleanup/Presets]", "");

					if (string.IsNullOrEmpty(sectionName) == false)

						comboBoxPreset.Items.Add(sectionName);

				}

				else

				{

					isFirst = false;// Skip FileInfo section

				}

			}

		}



		/// <summary>
		/// Delete in the action list does the same as the "Remove selected" button.
		/// </summary>
		void listViewActions_KeyUp(object sender, KeyEventArgs e)

		{

			if (e.KeyCode == System.Windows.Forms.Keys.Delete)

				this.buttonRemove_Click(null, null);

		}



		/// <summary>
		/// Keeps the single info column at the list width minus 25 pixels.
		/// </summary>
		void listBoxInfo_Resize(object sender, EventArgs e)

		{

			if (this.listBoxInfo.Columns.Count > 0)

				this.listBoxInfo.Columns[0].Width = this.listBoxInfo.Width - 25;

		}



		/// <summary>

		/// Reset Comboboxes

		/// </summary>

		public void ResetComboboxes(bool currentSelection)

		{

			// Every combo is cleared first, so repeated calls rebuild the lists instead of
			// appending to them; when currentSelection is true the layer list holds only the first
			// selected entity's layer.
			this.comboBox_Type.Items.Clear();

			this.comboBox_Layer.Items.Clear();

			this.comboBox_Blockname.Items.Clear();

			this.comboBox_ApplyTo.Items.Clear();

			// Item 0 is ByLayer (colour index 256) and item k is colour index k - 1, as the
			// preselection below and GetCurrentActionString read them.
			this.comboBox_Color.Items.Clear();
			this.comboBox_Color.Items.Add("ByLayer");
			// Adds 256 entries after "ByLayer", so the list holds 257 items and colour index 0 is
			// labelled "ByBlock".
			for (int color = 0; color < 256; color++)
				this.comboBox_Color.Items.Add(color == 0 ? "ByBlock" : color.ToString());



			// The implied selection is read once here; later selections in AutoCAD are only seen
			// if this method runs again.
			this.m_selectImplied = xx_Editor.SelectImplied;



			// A count of 3 shows "(3 objects selected)"; a count of 0 shows "(No objects
			// selected)".
			this.labelSelection.Text = "(" + (this.m_selectImplied.Count == 0 ? "No" : this.m_selectImplied.Count.ToString()) + " objects selected)";

			

			comboBox_ApplyTo.Items.Add("Entire drawing");



			// "Current selection" exists only when objects were preselected, which is why index 1
			// of this combo means "use m_selectImplied" elsewhere.
			if (this.m_selectImplied.Count > 0)

				comboBox_ApplyTo.Items.Add("Current selection");



			// Selects the last entry, so a preselection makes "Current selection" the default; the
			// change fires comboBox_ApplyTo_SelectedIndexChanged, which recounts every row.
			comboBox_ApplyTo.SelectedIndex = comboBox_ApplyTo.Items.Count - 1;



			Autodesk.AutoCAD.DatabaseServices.Database thedb = AcApp.DocumentManager.MdiActiveDocument.Database;



			if (thedb != null)

			{

				// Every object below is opened ForRead; the finally block disposes the transaction
				// whether it committed or failed.
				Transaction ta = thedb.TransactionManager.StartTransaction();



				try

				{

					// Open the block table and the model space

					BlockTable bt = (BlockTable)ta.GetObject(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead);

					// Only model space entities contribute type names; paper space and block
					// definitions are not walked here.
					BlockTableRecord btr = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);



					// Lets loop all

					foreach (ObjectId id in btr)

					{

						// Get one entitie

						Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)ta.GetObject(id, OpenMode.ForRead);



						if (ent != null)

						{

							// Each type name is added once; comboBox_Type is Sorted in
							// InitializeComponent, so the names appear alphabetically.
							string entname = xx_CleanupUtilities.GetEntityName(ent);



							if (this.comboBox_Type.Items.Contains(entname) == false)

								this.comboBox_Type.Items.Add(entname);

						}

					}



					// Add all layers of the drawing unless only the current selection is used

					if (currentSelection == false)

					{

						// Layer names come from the whole layer table only when currentSelection
						// is false.
						LayerTable lt = (LayerTable)ta.GetObject(thedb.LayerTableId, OpenMode.ForRead);



						if (lt != null)

						{

							foreach (ObjectId id in lt)

							{

								LayerTableRecord ltr = (LayerTableRecord)ta.GetObject(id, OpenMode.ForRead);



								if (ltr != null)

								{

									this.comboBox_Layer.Items.Add(ltr.Name);

								}

							}

						}

					}



					// Add blocknames - always from Entire drawing. Otherwise we would have empty list

					foreach (ObjectId id in bt)

					{

						// Get one entitie

						BlockTableRecord ent = (Autodesk.AutoCAD.DatabaseServices.BlockTableRecord)ta.GetObject(id, OpenMode.ForRead);



						if (ent != null)

						{

							// Names starting with "*" belong to AutoCAD's anonymous and layout
							// blocks, such as *Model_Space, and are left out of the block list.
							if (string.IsNullOrEmpty(ent.Name) == false && ent.Name.StartsWith("*") == false)

							{

								this.comboBox_Blockname.Items.Add(ent.Name);

							}

						}

					}

					// Defaults to the first sorted entry; the block below overrides it when an
					// implied selection exists.
					if (this.comboBox_Layer.Items.Count > 0)

						this.comboBox_Layer.SelectedIndex = 0;



					if (this.comboBox_Type.Items.Count > 0)

						this.comboBox_Type.SelectedIndex = 0;



					// update comboboxes with first selected entitie properties

					if (m_selectImplied.Count > 0)

					{

						// Only the first selected id seeds the filter: its type, layer, block name
						// and colour are added if missing and then selected.
						Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)ta.GetObject(m_selectImplied[0], OpenMode.ForRead);



						if (ent != null)

						{

							string entname = xx_CleanupUtilities.GetEntityName(ent);



							if (this.comboBox_Type.Items.Contains(entname) == false)

								this.comboBox_Type.Items.Add(entname);



							this.comboBox_Type.SelectedIndex = this.comboBox_Type.Items.IndexOf(entname);



							string layername = ent.Layer;

							if (string.IsNullOrEmpty(layername) == false && this.comboBox_Layer.Items.Contains(layername) == false)

								this.comboBox_Layer.Items.Add(layername);



							this.comboBox_Layer.SelectedIndex = this.comboBox_Layer.Items.IndexOf(layername);



							// The block name is taken only when the type name is exactly
							// "BlockReference".
							if (entname == "BlockReference")

							{

								BlockReference blockreference = ent as BlockReference;



								if (blockreference != null)

								{

									string blockname = blockreference.Name;



									if (string.IsNullOrEmpty(blockname) == false && blockname.StartsWith("*") == false && this.comboBox_Blockname.Items.Contains(blockname) == false)

										this.comboBox_Blockname.Items.Add(blockname);



									this.comboBox_Blockname.SelectedIndex = this.comboBox_Blockname.Items.IndexOf(blockname);

								}

							}



							// ColorIndex 256 (ByLayer) selects item 0; any other index selects
							// item index + 1, so ByBlock (0) selects item 1 and red (1) selects
							// item 2.
							int ind = ent.ColorIndex;



							if (ind == 256)

								this.comboBox_Color.SelectedIndex = 0;

							else

								this.comboBox_Color.SelectedIndex = ind + 1;

						}

					}



					ta.Commit();

				}

				catch (System.Exception ex)

				{

					// On any exception the transaction is not committed and the combos keep
					// whatever was filled before the failure.
					xx_Debug.Fail("Error while enumerating layers", 55412, ex);

				}

				finally

				{

					ta.Dispose();

				}

			}

		}



		/// <summary>

		/// On Closed Form Event

		/// </summary>

		protected override void OnClosed(System.EventArgs e)

		{

			base.OnClosed(e);



			// Clearing the static reference makes ActiveInstance return null after the form
			// closes.
			m_activeInstance = null;

		}



		/// <summary>
		/// Switching between the whole drawing and the current selection changes every row's object
		/// count, so all rows are recounted.
		/// </summary>
		void comboBox_ApplyTo_SelectedIndexChanged(object sender, EventArgs e)

		{

			RecalculateNumberOfObjects();

		}



		/// <summary>
		/// Each of these four handlers ties one filter combo's Enabled state to its check box;
		/// checkBoxFilter_CheckedChanged calls them with null arguments to restore that state.
		/// </summary>
		void checkBoxType_CheckedChanged(object sender, EventArgs e)

		{

			this.comboBox_Type.Enabled = this.checkBoxType.Checked;

		}



		void checkBoxLayer_CheckedChanged(object sender, EventArgs e)

		{

			this.comboBox_Layer.Enabled = this.checkBoxLayer.Checked;

		}



		void checkBoxColor_CheckedChanged(object sender, EventArgs e)

		{

			this.comboBox_Color.Enabled = this.checkBoxColor.Checked;

		}



		void checkBoxBlockname_CheckedChanged(object sender, EventArgs e)

		{

			this.comboBox_Blockname.Enabled = this.checkBoxBlockname.Checked;

		}



		/// <summary>

		/// Click event on 'Selecty Entities' button

		/// </summary>

		void buttonSelect_Click(object sender, EventArgs e)

		{

			// Set empty selection

			xx_Editor.SelectImplied = new ObjectIdCollection();



			// The implied selection above is cleared before the quiescence check, so it is emptied
			// even when no prompt follows.
			Editor ed = AcApp.DocumentManager.MdiActiveDocument.Editor;



			// When the editor is busy with a command the button does nothing further; otherwise
			// the form is hidden so the user can pick in the drawing.
			if (ed.IsQuiescent)

			{

				// Hide form

				this.Visible = false;



				// Set focus to AutoCAD

				Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();



				// Seletc

				PromptSelectionOptions pso = new PromptSelectionOptions();

				pso.MessageForAdding = "\nSelect objects:";

				PromptSelectionResult selRes = ed.GetSelection();



				ObjectIdCollection selectedIds = new ObjectIdCollection();



				// A cancelled or failed prompt leaves the filter combos unchanged once the form is
				// shown again.
				bool isOk = selRes.Status == PromptStatus.OK;



				if (isOk)

				{

					selectedIds = new ObjectIdCollection(selRes.Value.GetObjectIds());

				}



				// Unhide form

				this.Visible = true;



				if (isOk && selectedIds.Count > 0)

				{

					List<string> entnames = new List<string>();

					List<string> layers = new List<string>();



					Autodesk.AutoCAD.DatabaseServices.Database thedb = AcApp.DocumentManager.MdiActiveDocument.Database;



					if (thedb != null)

					{

						Transaction ta = thedb.TransactionManager.StartTransaction();



						try

						{

							// At most the first 20 selected entities are examined, so the type and
							// layer lists reflect no more than 20 objects.
							for (int i = 0; i < selectedIds.Count && i < 20; i++)

							{

								Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)ta.GetObject(selectedIds[i], OpenMode.ForRead);

								string entname = xx_CleanupUtilities.GetEntityName(ent);

								string layername = ent.Layer;



								if (entnames.Contains(entname) == false)

									entnames.Add(entname);

								if (layers.Contains(layername) == false)

									layers.Add(layername);

							}



							// Names are joined with commas in first-seen order; selecting a Line
							// and a Circle on layers 0 and Walls gives "Line,Circle" and
							// "0,Walls".
							string entnametxt = "";

							string layertxt = "";



							for (int i = 0; i < entnames.Count - 1; i++)

								entnametxt += entnames[i] + ",";

							// Last() always has an element, because this block runs only when at
							// least one id was selected and each examined entity adds its name.
							entnametxt += entnames.Last();



							for (int i = 0; i < layers.Count - 1; i++)

								layertxt += layers[i] + ",";

							layertxt += layers.Last();



							// The joined strings become new combo entries and are selected, so
							// GetCurrentActionString later copies the comma list into the
							// condition.
							if (this.comboBox_Type.Items.Contains(entnametxt) == false)

								this.comboBox_Type.Items.Add(entnametxt);



							if (this.comboBox_Layer.Items.Contains(layertxt) == false)

								this.comboBox_Layer.Items.Add(layertxt);



							this.comboBox_Type.SelectedIndex = this.comboBox_Type.Items.IndexOf(entnametxt);

							this.comboBox_Layer.SelectedIndex = this.comboBox_Layer.Items.IndexOf(layertxt);

						}

						finally

						{

							// Disposing without Commit ends the transaction; only reads happened
							// inside it.
							ta.Dispose();

						}

					}

				}

			}

		}



		/// <summary>

		/// Close - click event

		/// </summary>

		void buttonClose_Click(object sender, EventArgs e)

		{

			this.Close();

		}



		/// <summary>

		/// Add to list - click event

		/// </summary>

		void buttonAdd_Click(object sender, EventArgs e)

		{

			// Get three condition for analeze

            // and action

            // Add new record

            string curAction = GetCurrentActionString();

            // The row index returned by AddAction is not needed here; buttonAddExecute_Click uses
            // it to select the new row.
            AddAction(curAction);

        }



		/// <summary>

		/// Remove selected - click event

		/// </summary>

		void buttonRemove_Click(object sender, EventArgs e)

		{

			// Rows are removed from the highest selected index down, because removing a lower row
			// first would shift the indices still to be removed; with rows 1 and 3 selected, 3
			// goes first, then 1.
			System.Windows.Forms.ListView.SelectedIndexCollection sic = this.listViewActions.SelectedIndices;



			for (int i = sic.Count - 1; i >= 0; i--)

			{

				this.listViewActions.Items.RemoveAt(sic[i]);

			}

		}



		/// <summary>

		/// OnSelectedIndexChange - enable delete button

		/// </summary>

		void listViewActions_SelectedIndexChanged(object sender, EventArgs e)

		{

			// Both Remove and Execute act on selected rows, so both are enabled only while at
			// least one row is selected.
			bool enable = this.listViewActions.SelectedIndices.Count > 0;

			this.buttonRemove.Enabled = enable;

			this.buttonExecute.Enabled = enable;

		}



		/// <summary>

		/// OnSelectedIndexChanged of preset list

		/// </summary>

		void comboBoxPreset_SelectedIndexChanged(object sender, EventArgs e)

		{

			// Choosing a preset replaces the whole action list rather than adding to it.
			this.listViewActions.Items.Clear();

			string section = this.comboBoxPreset.Text; 



			xx_Settings setting = new xx_Settings(IniFilename);



			// The value is read from section "[Cleanup/Presets]" plus the list name, with "" as
			// the default, so an unknown name leaves the list empty.
			string res = setting.QueryValue<string>("[Cleanup/Presets]" + section, "");



			if (string.IsNullOrEmpty(res) == false)

			{

				// Each "|"-separated part is one action string; empty parts are dropped before
				// AddAction sees them.
				string[] taskgroups = res.Split(new String[] { "|" }, StringSplitOptions.RemoveEmptyEntries);



				foreach (string taskgroup in taskgroups)

				{

					AddAction(taskgroup);

				}

			}

		}



		/// <summary>

		/// Execute selected Cleanup Corrections

		/// </summary>

		void buttonExecute_Click(object sender, EventArgs e)

		{

			// The info list is cleared once per button press, so messages from all rows of this
			// run stay visible together.
			this.listBoxInfo.Items.Clear();



			if (this.listViewActions.SelectedIndices.Count > 0)

			{

				System.Windows.Forms.ListView.SelectedIndexCollection sic = this.listViewActions.SelectedIndices;



				// Rows run in ascending index order, each through ExecuteAction.
				for (int i = 0; i < sic.Count; i++)

				{

					ExecuteAction(sic[i]);

				}

			}

		}



		/// <summary>

		/// Execute all Cleanup Corrections

		/// </summary>

		void buttonExecuteAll_Click(object sender, EventArgs e)

		{

			this.listBoxInfo.Items.Clear();



			for (int i = 0; i < this.listViewActions.Items.Count; i++)

			{

				ExecuteAction(i);

			}

		}



		/// <summary>
		/// Runs one row's cleanup function with the active document locked; the recount and info
		/// message also happen inside the lock.
		/// </summary>
		void ExecuteAction(int index)

		{

			Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;



			if (doc != null)

			{

				using (DocumentLock theLock = doc.LockDocument())

				{



					// Every row built by AddAction carries a xx_CleanupFunction or subclass in its
					// Tag.
					xx_CleanupFunction cleanup = this.listViewActions.Items[index].Tag as xx_CleanupFunction;



					// Ask the user to confirm each entity that is modified or deleted.

					cleanup.FixAll = false;



					// Ignores user's corrections request - simplified user's input request (ussefull in batch mode)

					cleanup.IgnoreAll = false; // If true - Corrections.Fixed=false



					// Set selection

					if (this.comboBox_ApplyTo.SelectedIndex == 1)

					{

						// Index 1 exists only when objects were preselected; otherwise Selection
						// keeps the empty collection that RecalculateNumberOfObjects last
						// assigned.
						cleanup.Selection = m_selectImplied;

					}



					// On AutoCAD 2009 there is a bug with Zoom - make an update

					AcApp.UpdateScreen();



					// Run fuction

					cleanup.Run(this, false);



					// Reset ProgressBar

					this.progressBar1.Value = 0;



					// Recalculate index of function

					this.RecalculateNumberOfObjects();



					// Output info

					this.listBoxInfo.Items.Add(cleanup.Key + " executed.", 0);

				}

			}

		}



		/// <summary>

		/// Save list - click event

		/// </summary>

		void buttonSave_Click(object sender, EventArgs e)

		{

			// The list name is the combo's text, so it may be a typed new name as well as an
			// existing preset.
			string name = this.comboBoxPreset.Text;



			if (string.IsNullOrEmpty(name) == false)

			{

				List<string> list = new List<string>();



				System.Windows.Forms.ListView.ListViewItemCollection lsvItems = this.listViewActions.Items;



				foreach (ListViewItem lsvItem in lsvItems)

				{

					// Columns 0 to 4 are written in the same order as GetCurrentActionString; the
					// object count in column 5 is not saved.
					string typ = lsvItem.SubItems[0].Text;

					string lay = lsvItem.SubItems[1].Text;

					string color = lsvItem.SubItems[2].Text;

					string blockname = lsvItem.SubItems[3].Text;

					string action = lsvItem.SubItems[4].Text;



					string res = string.Format("{0};{1};{2};{3};{4}", typ, lay, color, blockname, action);

					list.Add(res);

				}



				// Save to INI

				xx_IniEdit inifile = new xx_IniEdit(this.IniFilename);



				// Open INI file

				bool opened = inifile.Open();



				if (opened)

				{

					string txt = "";



					// Rows are joined with "|" and no trailing separator, for example
					// "Line;0;*;*;Erase|*;*;256;*;Hide".
					for (int i = 0; i < list.Count; i++)

					{

						txt += list[i];



						if (i < list.Count - 1)

							txt += "|";

					}



					// The section name uses the same prefix that OnLoad strips and
					// comboBoxPreset_SelectedIndexChanged adds back.
					inifile.WriteString("[Cleanup/Presets]" + name, txt, xx_IniEditMode.CreateNewSection);



					inifile.Close();

				}



				// A new name is added and selected even when the INI could not be opened;
				// selecting it fires comboBoxPreset_SelectedIndexChanged, which reloads the list
				// from the INI.
				if (this.comboBoxPreset.Items.Contains(name) == false)

				{

					int ind = this.comboBoxPreset.Items.Add(name);

					this.comboBoxPreset.SelectedIndex = ind;

				}

			}

			else

				MessageBox.Show("List name cannot be empty!");

		}



		#endregion



		#region My functions



		/// <summary>

		/// Get Acion string from UI

		/// </summary>

		private string GetCurrentActionString()

		{

			// "*" stays in every condition whose check box is off, and in all four when the Filter
			// box is off.
			string typeCondition = "*";

			string layerCondition = "*";

			string colorCondition = "*";

			string blocknameCondition = "*";



            if (this.checkBoxFilter.Checked)
            {
                if (this.checkBoxType.Checked)

                    typeCondition = "" + this.comboBox_Type.Text + "";



                if (this.checkBoxLayer.Checked)

                    layerCondition = "" + this.comboBox_Layer.Text + "";



                // Item 0 (ByLayer) gives "256" and item k gives k - 1, so item 8 gives "7"; typed
                // text with no selected item leaves "*".
                if (this.checkBoxColor.Checked && this.comboBox_Color.SelectedIndex >= 0)

                    colorCondition = "" + (this.comboBox_Color.SelectedIndex != 0 ? (this.comboBox_Color.SelectedIndex - 1).ToString() : "256") + "";



                if (this.checkBoxBlockname.Checked)

                    blocknameCondition = "" + this.comboBox_Blockname.Text + "";

            }



			string action = "";



			// Hide is tested first, then Erase, then Unhide; InitializeComponent checks Erase, so
			// that is the default action.
			if (this.radioButtonHide.Checked)

				action = "Hide";

			else if (this.radioButtonErase.Checked)

				action = "Erase";

			else if (this.radioButtonUnhide.Checked)

				action = "Unhide";

			else

				action = this.comboBoxAction.Items[this.comboBoxAction.SelectedIndex].ToString();



			// With type Line, layer Walls, colour ByLayer and no block filter, the result is
			// "Line;Walls;256;*;Erase".
			string actionString = string.Format("{0};{1};{2};{3};{4}", typeCondition, layerCondition, colorCondition, blocknameCondition, action);



			return actionString;

		}



		/// <summary>

		/// Reconstruct Action, string for Cleanup Function 

		/// </summary>

		private int AddAction(string actionString)

		{

			int index = -1;



			// StringSplitOptions.None keeps empty fields in place; strings with fewer than five
			// fields add no row and return -1, and fields beyond the fifth are ignored.
			string[] items = actionString.Split(new String[] { ";" }, StringSplitOptions.None);



			if (items.Count() > 4)

			{

				string typeCondition = items[0];

				string layerCondition = items[1];

				string colorCondition = items[2];

				string blocknameCondition = items[3];

				string action = items[4];



				// The row holds six columns: the four conditions, the action, and an object count
				// that starts at "0" until RecalculateNumberOfObjects fills it.
				ListViewItem item = this.listViewActions.Items.Add(typeCondition);

				item.SubItems.Add(layerCondition);

				item.SubItems.Add(colorCondition);

				item.SubItems.Add(blocknameCondition);

				item.SubItems.Add(action);

				item.SubItems.Add("0");



				index = item.Index;



				// The action text picks the subclass stored in Tag; this switch must stay in step
				// with the one in buttonPreview_Click.
				switch (action)

				{

					case "Erase":

						xx_EraseFunction eraseFunction = new xx_EraseFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						item.Tag = eraseFunction;

						break;

					case "Hide":

						xx_HideFunction hideFunction = new xx_HideFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						item.Tag = hideFunction;

						break;

					case "Join Pseudo Nodes":

						xx_JoinPseudoNodesFunction joinpseudonodesFunction = new xx_JoinPseudoNodesFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						item.Tag = joinpseudonodesFunction;

						break;

					case "Remove Double Vertices":

						xx_RemoveDoubleVerticesFunction removedoubleverticesFunction = new xx_RemoveDoubleVerticesFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						item.Tag = removedoubleverticesFunction;

						break;

					case "Explode":

						xx_ExplodeFunction explodeFunction = new xx_ExplodeFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						item.Tag = explodeFunction;

						break;

					case "Trim/Extend":

						xx_TrimAndExtendFunction TrimAndExtendFunction = new xx_TrimAndExtendFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						item.Tag = TrimAndExtendFunction;

						break;

                    case "Unhide":

                        xx_UnhideFunction UnhideFunction = new xx_UnhideFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

                        item.Tag = UnhideFunction;

                        break;

                    default:

						xx_CleanupFunction cleanupFunction = new xx_CleanupFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						item.Tag = cleanupFunction;

						break;

				}



				// All rows are recounted, not only the new one.
				RecalculateNumberOfObjects();

			}



			return index;

		}



		/// <summary>

		/// Recalculate Field number of objects

		/// </summary>

		public void RecalculateNumberOfObjects()

		{

			// For each row, sets the selection according to "Apply to" and writes the size of
			// GetFilteredEntities into column 5.
			foreach (ListViewItem item in this.listViewActions.Items)

			{

				xx_CleanupFunction cleanup = item.Tag as xx_CleanupFunction;



				if (cleanup != null)

				{

					// Create filtered selection

					if (this.comboBox_ApplyTo.SelectedIndex == 1)

						cleanup.Selection = m_selectImplied;

					else

						cleanup.Selection = new ObjectIdCollection();



					string res = cleanup.GetFilteredEntities().Count.ToString();

					item.SubItems[5].Text = res;

				}

			}

		}



		/// <summary>

		/// Add new Info to ListBox

		/// </summary>

		public void AddInfo(string info)

		{

			listBoxInfo.Items.Add(info, 0);



			// Repaints every row at once after the new message is added.
			this.listBoxInfo.RedrawItems(0, this.listBoxInfo.Items.Count - 1, false);

		}



		/// <summary>

		/// Add new Warning to ListBox

		/// </summary>

		public void AddWarningInfo(string info)

		{

			bool found = false;



			// Only rows with the warning image are compared, so a warning is added once even if
			// the same text already appears as an information message.
			for (int i = 0; i < this.listBoxInfo.Items.Count; i++)

			{

				// Skip normal messages

				if (this.listBoxInfo.Items[i].ImageIndex == 1)

				{

					if (this.listBoxInfo.Items[i].Text == info)

					{

						found = true;

						break;

					}

				}

			}



			if (found == false)

			{

				listBoxInfo.Items.Add(info, 1);



				this.listBoxInfo.RedrawItems(0, this.listBoxInfo.Items.Count - 1, false);

			}

		}



		void radioButtonOther_CheckedChanged(object sender, EventArgs e)

		{

			// The action combo is usable only while "Other" is chosen.
			this.comboBoxAction.Enabled = this.radioButtonOther.Checked;

		}



		/// <summary>

		/// Preview current...

		/// </summary>

		void buttonPreview_Click(object sender, EventArgs e)

		{

			this.listBoxInfo.Items.Clear();



			// Get three condition for analeze

			// and action

			string curAction = GetCurrentActionString();



			// Parses the same string format as AddAction, but the object built here is never added
			// to the action list.
			string[] items = curAction.Split(new String[] { ";" }, StringSplitOptions.None);



			if (items.Count() > 4)

			{

				string typeCondition = items[0];

				string layerCondition = items[1];

				string colorCondition = items[2];

				string blocknameCondition = items[3];

				string action = items[4];



				xx_CleanupFunction cleanup = null;



				switch (action)

				{

					case "Erase":

						xx_EraseFunction eraseFunction = new xx_EraseFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						cleanup = eraseFunction;

						break;

					case "Hide":

						xx_HideFunction hideFunction = new xx_HideFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						cleanup = hideFunction;

						break;

					case "Join Pseudo Nodes":

						xx_JoinPseudoNodesFunction joinpseudonodesFunction = new xx_JoinPseudoNodesFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						cleanup = joinpseudonodesFunction;

						break;

					case "Remove Double Vertices":

						xx_RemoveDoubleVerticesFunction removedoubleverticesFunction = new xx_RemoveDoubleVerticesFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						cleanup = removedoubleverticesFunction;

						break;

					case "Explode":

						xx_ExplodeFunction explodeFunction = new xx_ExplodeFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						cleanup = explodeFunction;

						break;

					case "Trim/Extend":

						xx_TrimAndExtendFunction TrimAndExtendFunction = new xx_TrimAndExtendFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						cleanup = TrimAndExtendFunction;

						break;

                    case "Unhide":

                        xx_UnhideFunction UnhideFunction = new xx_UnhideFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

                        cleanup = UnhideFunction;

                        break;

                    default:

						cleanup = new xx_CleanupFunction(action, typeCondition, layerCondition, colorCondition, blocknameCondition);

						break;

				}



				if (cleanup != null)

				{

					Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;



					if (doc != null)

					{

						using (DocumentLock theLock = doc.LockDocument())

						{

							// Preview mode: each correction's fixed state is shown, the user is
							// held at a prompt, then the original state is shown and the function
							// is rolled back, all under the document lock.
							cleanup.Run(this, true);



							foreach (xx_CleanupCorrection res in cleanup.Corrections)

								res.ShowFixed();



							Editor ed = AcApp.DocumentManager.MdiActiveDocument.Editor;



							// When the editor is busy there is no pause, and the fixed and
							// original states are shown one straight after the other.
							if (ed.IsQuiescent)

							{

								// Hide form

								this.Visible = false;



								// Set focus to AutoCAD

								Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();



								// Preview corrections

								PromptStringOptions pso = new PromptStringOptions("Press ENTER to Return ");

								// With spaces disallowed, ENTER or space ends the prompt; the
								// typed text is not inspected.
								pso.AllowSpaces = false;



								PromptResult pr = ed.GetString(pso);



								// Unhide form

								this.Visible = true;

							}



							foreach (xx_CleanupCorrection res in cleanup.Corrections)

								res.ShowOriginal();



							// RollBack comes after ShowOriginal, once the drawing shows the
							// original state again.
							cleanup.RollBack();

						}

					}

				}



				// Clear progress bar if used

				this.progressBar1.Value = 0;

			}

		}



		/// <summary>
		/// Moves the bar one step and repaints it at once; no code in this class calls it.
		/// </summary>
		public void ProgressStep()

		{

			// Increment stops at Maximum, so extra calls leave the bar full.
			progressBar1.Increment(1);

			this.progressBar1.Invalidate();

			this.progressBar1.Update();

		}



		public void SetProgressMax(int maximum)

		{

			// The value is reset before the new maximum is set, so each run starts from an empty
			// bar.
			this.progressBar1.Value = 0;

			this.progressBar1.Maximum = maximum;

			this.progressBar1.Step = 1;

			this.progressBar1.Invalidate();

			this.progressBar1.Update();

		}



		/// <summary>

		/// Add current and execute items

		/// </summary>

		void buttonAddExecute_Click(object sender, EventArgs e)

		{

			string curAction = GetCurrentActionString();



			// Adds the current filter and action as a row, then runs only that row.
			int index = AddAction(curAction);



			if (index > -1)

			{

				// Clearing and reselecting makes the new row the only selection, which is all
				// buttonExecute_Click runs.
				this.listViewActions.SelectedIndices.Clear();

				this.listViewActions.SelectedIndices.Add(index);



				this.buttonExecute_Click(null, null);

			}

		}



		void checkBoxFilter_CheckedChanged(object sender, EventArgs e)

		{

			// Turning the filter off disables the four condition boxes and the pick button, which
			// GetCurrentActionString matches by writing "*" for every condition.
			bool enabled = this.checkBoxFilter.Checked;



			this.checkBoxLayer.Enabled = enabled;

			this.checkBoxColor.Enabled = enabled;

			this.checkBoxType.Enabled = enabled;

			this.checkBoxBlockname.Enabled = enabled;

			this.buttonSelect.Enabled = enabled;



			if (enabled)

			{

				// Replaying each check box handler restores every combo to its own box's state
				// instead of enabling all four.
				this.checkBoxType_CheckedChanged(null, null);

				this.checkBoxLayer_CheckedChanged(null, null);

				this.checkBoxColor_CheckedChanged(null, null);

				this.checkBoxBlockname_CheckedChanged(null, null);

			}

			else

			{

				this.comboBox_Type.Enabled = enabled;

				this.comboBox_Layer.Enabled = enabled;

				this.comboBox_Color.Enabled = enabled;

				this.comboBox_Blockname.Enabled = enabled;

			}

		}



		#endregion



		#region Windows Form Designer generated code



        /// <summary>

        /// Required designer variable.

        /// </summary>

        private System.ComponentModel.IContainer components = null;



        /// <summary>

        /// Clean up any resources being used.

        /// </summary>

        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>

        protected override void Dispose(bool disposing)

        {

            if (disposing && (components != null))

            {

                components.Dispose();

            }

            base.Dispose(disposing);

        }



        #region Windows Form Designer generated code



        /// <summary>

        /// Required method for Designer support - do not modify

        /// the contents of this method with the code editor.

        /// </summary>

        private void InitializeComponent()

		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(xx_CleanupWizard));
			this.checkBoxType = new System.Windows.Forms.CheckBox();
			this.checkBoxLayer = new System.Windows.Forms.CheckBox();
			this.checkBoxColor = new System.Windows.Forms.CheckBox();
			this.checkBoxBlockname = new System.Windows.Forms.CheckBox();
			this.comboBox_Type = new System.Windows.Forms.ComboBox();
			this.comboBox_Layer = new System.Windows.Forms.ComboBox();
			this.comboBox_Color = new System.Windows.Forms.ComboBox();
			this.comboBox_Blockname = new System.Windows.Forms.ComboBox();
			this.buttonClose = new System.Windows.Forms.Button();
			this.comboBox_ApplyTo = new System.Windows.Forms.ComboBox();
			this.labelApplyTo = new System.Windows.Forms.Label();
			this.buttonSelect = new System.Windows.Forms.Button();
			this.groupBoxAction = new System.Windows.Forms.GroupBox();
			this.radioButtonUnhide = new System.Windows.Forms.RadioButton();
			this.radioButtonOther = new System.Windows.Forms.RadioButton();
			this.comboBoxAction = new System.Windows.Forms.ComboBox();
			this.radioButtonErase = new System.Windows.Forms.RadioButton();
			this.radioButtonHide = new System.Windows.Forms.RadioButton();
			this.buttonAddExecute = new System.Windows.Forms.Button();
			this.buttonPreview = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.listViewActions = new System.Windows.Forms.ListView();
			this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.columnHeader5 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.columnHeader6 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.buttonExecute = new System.Windows.Forms.Button();
			this.buttonExecuteAll = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.comboBoxPreset = new System.Windows.Forms.ComboBox();
			this.labelPreset = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.listBoxInfo = new System.Windows.Forms.ListView();
			this.checkBoxFilter = new System.Windows.Forms.CheckBox();
			this.labelSelection = new System.Windows.Forms.Label();
			this.groupBoxAction.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkBoxType
			// 
			this.checkBoxType.AutoSize = true;
			this.checkBoxType.Location = new System.Drawing.Point(46, 81);
			this.checkBoxType.Name = "checkBoxType";
			this.checkBoxType.Size = new System.Drawing.Size(83, 17);
			this.checkBoxType.TabIndex = 0;
			this.checkBoxType.Text = "Object type:";
			this.checkBoxType.UseVisualStyleBackColor = true;
			this.checkBoxType.CheckedChanged += new System.EventHandler(this.checkBoxType_CheckedChanged);
			// 
			// checkBoxLayer
			// 
			this.checkBoxLayer.AutoSize = true;
			this.checkBoxLayer.Location = new System.Drawing.Point(46, 106);
			this.checkBoxLayer.Name = "checkBoxLayer";
			this.checkBoxLayer.Size = new System.Drawing.Size(55, 17);
			this.checkBoxLayer.TabIndex = 1;
			this.checkBoxLayer.Text = "Layer:";
			this.checkBoxLayer.UseVisualStyleBackColor = true;
			this.checkBoxLayer.CheckedChanged += new System.EventHandler(this.checkBoxLayer_CheckedChanged);
			// 
			// checkBoxColor
			// 
			this.checkBoxColor.AutoSize = true;
			this.checkBoxColor.Location = new System.Drawing.Point(46, 131);
			this.checkBoxColor.Name = "checkBoxColor";
			this.checkBoxColor.Size = new System.Drawing.Size(53, 17);
			this.checkBoxColor.TabIndex = 2;
			this.checkBoxColor.Text = "Color:";
			this.checkBoxColor.UseVisualStyleBackColor = true;
			this.checkBoxColor.CheckedChanged += new System.EventHandler(this.checkBoxColor_CheckedChanged);
			// 
			// checkBoxBlockname
			// 
			this.checkBoxBlockname.AutoSize = true;
			this.checkBoxBlockname.Location = new System.Drawing.Point(46, 156);
			this.checkBoxBlockname.Name = "checkBoxBlockname";
			this.checkBoxBlockname.Size = new System.Drawing.Size(85, 17);
			this.checkBoxBlockname.TabIndex = 3;
			this.checkBoxBlockname.Text = "Block name:";
			this.checkBoxBlockname.UseVisualStyleBackColor = true;
			this.checkBoxBlockname.CheckedChanged += new System.EventHandler(this.checkBoxBlockname_CheckedChanged);
			// 
			// comboBox_Type
			// 
			this.comboBox_Type.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_Type.FormattingEnabled = true;
			this.comboBox_Type.Location = new System.Drawing.Point(144, 79);
			this.comboBox_Type.Name = "comboBox_Type";
			this.comboBox_Type.Size = new System.Drawing.Size(406, 21);
			this.comboBox_Type.Sorted = true;
			this.comboBox_Type.TabIndex = 4;
			// 
			// comboBox_Layer
			// 
			this.comboBox_Layer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_Layer.FormattingEnabled = true;
			this.comboBox_Layer.Location = new System.Drawing.Point(144, 104);
			this.comboBox_Layer.Name = "comboBox_Layer";
			this.comboBox_Layer.Size = new System.Drawing.Size(406, 21);
			this.comboBox_Layer.Sorted = true;
			this.comboBox_Layer.TabIndex = 5;
			// 
			// comboBox_Color
			// 
			this.comboBox_Color.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_Color.FormattingEnabled = true;
			this.comboBox_Color.Location = new System.Drawing.Point(144, 129);
			this.comboBox_Color.Name = "comboBox_Color";
			this.comboBox_Color.Size = new System.Drawing.Size(406, 21);
			this.comboBox_Color.TabIndex = 6;
			// 
			// comboBox_Blockname
			// 
			this.comboBox_Blockname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_Blockname.FormattingEnabled = true;
			this.comboBox_Blockname.Location = new System.Drawing.Point(144, 154);
			this.comboBox_Blockname.Name = "comboBox_Blockname";
			this.comboBox_Blockname.Size = new System.Drawing.Size(406, 21);
			this.comboBox_Blockname.Sorted = true;
			this.comboBox_Blockname.TabIndex = 7;
			this.comboBox_Blockname.Enabled = false;
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.Location = new System.Drawing.Point(460, 810);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(90, 23);
			this.buttonClose.TabIndex = 11;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// comboBox_ApplyTo
			// 
			this.comboBox_ApplyTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBox_ApplyTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_ApplyTo.FormattingEnabled = true;
			this.comboBox_ApplyTo.Location = new System.Drawing.Point(144, 16);
			this.comboBox_ApplyTo.Name = "comboBox_ApplyTo";
			this.comboBox_ApplyTo.Size = new System.Drawing.Size(406, 21);
			this.comboBox_ApplyTo.TabIndex = 12;
			this.comboBox_ApplyTo.SelectedIndexChanged += new System.EventHandler(this.comboBox_ApplyTo_SelectedIndexChanged);
			// 
			// labelApplyTo
			// 
			this.labelApplyTo.AutoSize = true;
			this.labelApplyTo.Location = new System.Drawing.Point(63, 19);
			this.labelApplyTo.Name = "labelApplyTo";
			this.labelApplyTo.Size = new System.Drawing.Size(48, 13);
			this.labelApplyTo.TabIndex = 13;
			this.labelApplyTo.Text = "Apply to:";
			// 
			// buttonSelect
			// 
			this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSelect.Location = new System.Drawing.Point(556, 76);
			this.buttonSelect.Image = xx_AcadTranslate.ImageSelect;
            this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new System.Drawing.Size(26, 26);
			this.buttonSelect.TabIndex = 14;
			this.buttonSelect.UseVisualStyleBackColor = true;
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// groupBoxAction
			// 
			this.groupBoxAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxAction.Controls.Add(this.radioButtonUnhide);
			this.groupBoxAction.Controls.Add(this.radioButtonOther);
			this.groupBoxAction.Controls.Add(this.buttonPreview);
			this.groupBoxAction.Controls.Add(this.comboBoxAction);
			this.groupBoxAction.Controls.Add(this.radioButtonErase);
			this.groupBoxAction.Controls.Add(this.radioButtonHide);
			this.groupBoxAction.Location = new System.Drawing.Point(46, 192);
			this.groupBoxAction.Name = "groupBoxAction";
			this.groupBoxAction.Size = new System.Drawing.Size(504, 122);
			this.groupBoxAction.TabIndex = 16;
			this.groupBoxAction.TabStop = false;
			this.groupBoxAction.Text = "Action:";
			// 
			// radioButtonUnhide
			// 
			this.radioButtonUnhide.AutoSize = true;
			this.radioButtonUnhide.Location = new System.Drawing.Point(98, 22);
			this.radioButtonUnhide.Name = "radioButtonUnhide";
			this.radioButtonUnhide.Size = new System.Drawing.Size(59, 17);
			this.radioButtonUnhide.TabIndex = 4;
			this.radioButtonUnhide.TabStop = true;
			this.radioButtonUnhide.Text = "Unhide";
			this.radioButtonUnhide.UseVisualStyleBackColor = true;
			// 
			// radioButtonOther
			// 
			this.radioButtonOther.AutoSize = true;
			this.radioButtonOther.Location = new System.Drawing.Point(18, 51);
			this.radioButtonOther.Name = "radioButtonOther";
			this.radioButtonOther.Size = new System.Drawing.Size(54, 17);
			this.radioButtonOther.TabIndex = 3;
			this.radioButtonOther.TabStop = true;
			this.radioButtonOther.Text = "Other:";
			this.radioButtonOther.UseVisualStyleBackColor = true;
			this.radioButtonOther.CheckedChanged += new System.EventHandler(this.radioButtonOther_CheckedChanged);
			// 
			// comboBoxAction
			// 
			this.comboBoxAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxAction.Enabled = false;
			this.comboBoxAction.FormattingEnabled = true;
			this.comboBoxAction.Location = new System.Drawing.Point(98, 50);
			this.comboBoxAction.Name = "comboBoxAction";
			this.comboBoxAction.Size = new System.Drawing.Size(400, 21);
			this.comboBoxAction.TabIndex = 2;
			// 
			// radioButtonErase
			// 
			this.radioButtonErase.AutoSize = true;
			this.radioButtonErase.Checked = true;
			this.radioButtonErase.Location = new System.Drawing.Point(179, 22);
			this.radioButtonErase.Name = "radioButtonErase";
			this.radioButtonErase.Size = new System.Drawing.Size(52, 17);
			this.radioButtonErase.TabIndex = 1;
			this.radioButtonErase.TabStop = true;
			this.radioButtonErase.Text = "Erase";
			this.radioButtonErase.UseVisualStyleBackColor = true;
			// 
			// radioButtonHide
			// 
			this.radioButtonHide.AutoSize = true;
			this.radioButtonHide.Location = new System.Drawing.Point(18, 22);
			this.radioButtonHide.Name = "radioButtonHide";
			this.radioButtonHide.Size = new System.Drawing.Size(47, 17);
			this.radioButtonHide.TabIndex = 0;
			this.radioButtonHide.TabStop = true;
			this.radioButtonHide.Text = "Hide";
			this.radioButtonHide.UseVisualStyleBackColor = true;
			// 
			// buttonAddExecute
			// 
			this.buttonAddExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonAddExecute.Location = new System.Drawing.Point(144, 328);
			this.buttonAddExecute.Name = "buttonAddExecute";
			this.buttonAddExecute.Size = new System.Drawing.Size(149, 23);
			this.buttonAddExecute.TabIndex = 20;
			this.buttonAddExecute.Text = "Add && Execute current";
			this.buttonAddExecute.UseVisualStyleBackColor = true;
			this.buttonAddExecute.Click += new System.EventHandler(this.buttonAddExecute_Click);
			// 
			// buttonPreview
			// 
			this.buttonPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonPreview.Location = new System.Drawing.Point(98, 87);
			this.buttonPreview.Name = "buttonPreview";
			this.buttonPreview.Size = new System.Drawing.Size(149, 23);
			this.buttonPreview.TabIndex = 2;
			this.buttonPreview.Text = "Preview current";
			this.buttonPreview.UseVisualStyleBackColor = true;
			this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonAdd.Location = new System.Drawing.Point(302, 328);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(110, 23);
			this.buttonAdd.TabIndex = 18;
			this.buttonAdd.Text = "Add current";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonRemove.Location = new System.Drawing.Point(302, 357);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(110, 23);
			this.buttonRemove.TabIndex = 19;
			this.buttonRemove.Text = "Remove selected";
			this.buttonRemove.UseVisualStyleBackColor = true;
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// listViewActions
			// 
			this.listViewActions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listViewActions.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
			this.listViewActions.FullRowSelect = true;
			this.listViewActions.Location = new System.Drawing.Point(46, 386);
			this.listViewActions.Name = "listViewActions";
			this.listViewActions.Size = new System.Drawing.Size(504, 262);
			this.listViewActions.TabIndex = 17;
			this.listViewActions.UseCompatibleStateImageBehavior = false;
			this.listViewActions.View = System.Windows.Forms.View.Details;
			this.listViewActions.SelectedIndexChanged += new System.EventHandler(this.listViewActions_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Type";
			this.columnHeader1.Width = 92;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Layer";
			this.columnHeader2.Width = 81;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Color";
			this.columnHeader3.Width = 61;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Block name";
			this.columnHeader4.Width = 85;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Action";
			this.columnHeader5.Width = 78;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "Number of objects";
			this.columnHeader6.Width = 102;
			// 
			// buttonExecute
			// 
			this.buttonExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonExecute.Location = new System.Drawing.Point(418, 357);
			this.buttonExecute.Name = "buttonExecute";
			this.buttonExecute.Size = new System.Drawing.Size(132, 23);
			this.buttonExecute.TabIndex = 20;
			this.buttonExecute.Text = "Execute selected";
			this.buttonExecute.UseVisualStyleBackColor = true;
			this.buttonExecute.Click += new System.EventHandler(this.buttonExecute_Click);
			// 
			// buttonExecuteAll
			// 
			this.buttonExecuteAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonExecuteAll.Location = new System.Drawing.Point(418, 328);
			this.buttonExecuteAll.Name = "buttonExecuteAll";
			this.buttonExecuteAll.Size = new System.Drawing.Size(132, 23);
			this.buttonExecuteAll.TabIndex = 21;
			this.buttonExecuteAll.Text = "Execute list";
			this.buttonExecuteAll.UseVisualStyleBackColor = true;
			this.buttonExecuteAll.Click += new System.EventHandler(this.buttonExecuteAll_Click);
			// 
			// buttonSave
			// 
			this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSave.Location = new System.Drawing.Point(401, 652);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(149, 23);
			this.buttonSave.TabIndex = 22;
			this.buttonSave.Text = "Save list";
			this.buttonSave.UseVisualStyleBackColor = true;
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// comboBoxPreset
			// 
			this.comboBoxPreset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxPreset.FormattingEnabled = true;
			this.comboBoxPreset.Location = new System.Drawing.Point(111, 654);
			this.comboBoxPreset.Name = "comboBoxPreset";
			this.comboBoxPreset.Size = new System.Drawing.Size(284, 21);
			this.comboBoxPreset.TabIndex = 23;
			this.comboBoxPreset.SelectedIndexChanged += new System.EventHandler(this.comboBoxPreset_SelectedIndexChanged);
			// 
			// labelPreset
			// 
			this.labelPreset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelPreset.AutoSize = true;
			this.labelPreset.Location = new System.Drawing.Point(43, 657);
			this.labelPreset.Name = "labelPreset";
			this.labelPreset.Size = new System.Drawing.Size(58, 13);
			this.labelPreset.TabIndex = 24;
			this.labelPreset.Text = "List name:";
			// 
			// progressBar1
			// 
			this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar1.Location = new System.Drawing.Point(46, 770);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(504, 23);
			this.progressBar1.TabIndex = 25;
			// 
			// listBoxInfo
			// 
			this.listBoxInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxInfo.FullRowSelect = true;
			this.listBoxInfo.Location = new System.Drawing.Point(46, 691);
			this.listBoxInfo.Name = "listBoxInfo";
			this.listBoxInfo.Size = new System.Drawing.Size(504, 73);
			this.listBoxInfo.TabIndex = 26;
			this.listBoxInfo.UseCompatibleStateImageBehavior = false;
			this.listBoxInfo.View = System.Windows.Forms.View.Details;
			// 
			// checkBoxFilter
			// 
			this.checkBoxFilter.AutoSize = true;
			this.checkBoxFilter.Checked = true;
			this.checkBoxFilter.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxFilter.Location = new System.Drawing.Point(46, 53);
			this.checkBoxFilter.Name = "checkBoxFilter";
			this.checkBoxFilter.Size = new System.Drawing.Size(51, 17);
			this.checkBoxFilter.TabIndex = 27;
			this.checkBoxFilter.Text = "Filter:";
			this.checkBoxFilter.UseVisualStyleBackColor = true;
			this.checkBoxFilter.CheckedChanged += new System.EventHandler(this.checkBoxFilter_CheckedChanged);
			// 
			// labelSelection
			// 
			this.labelSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelSelection.AutoSize = true;
			this.labelSelection.Location = new System.Drawing.Point(447, 42);
			this.labelSelection.Name = "labelSelection";
			this.labelSelection.Size = new System.Drawing.Size(107, 13);
			this.labelSelection.TabIndex = 28;
			this.labelSelection.Text = "(No objects selected)";
			// 
			// xx_CleanupWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(603, 846);
			this.Controls.Add(this.buttonAddExecute);
			this.Controls.Add(this.labelSelection);
			this.Controls.Add(this.checkBoxFilter);
			this.Controls.Add(this.listBoxInfo);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.labelPreset);
			this.Controls.Add(this.comboBoxPreset);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonRemove);
			this.Controls.Add(this.buttonExecuteAll);
			this.Controls.Add(this.buttonExecute);
			this.Controls.Add(this.listViewActions);
			this.Controls.Add(this.groupBoxAction);
			this.Controls.Add(this.buttonSelect);
			this.Controls.Add(this.labelApplyTo);
			this.Controls.Add(this.comboBox_ApplyTo);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.comboBox_Blockname);
			this.Controls.Add(this.comboBox_Color);
			this.Controls.Add(this.comboBox_Layer);
			this.Controls.Add(this.comboBox_Type);
			this.Controls.Add(this.checkBoxBlockname);
			this.Controls.Add(this.checkBoxColor);
			this.Controls.Add(this.checkBoxLayer);
			this.Controls.Add(this.checkBoxType);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(619, 885);
			this.Name = "xx_CleanupWizard";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Cleanup Wizard";
			this.groupBoxAction.ResumeLayout(false);
			this.groupBoxAction.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}


		#endregion

		private CheckBox checkBoxType;
		private CheckBox checkBoxLayer;
		private CheckBox checkBoxColor;
		private CheckBox checkBoxBlockname;
		private ComboBox comboBox_Type;
		private ComboBox comboBox_Layer;
		private ComboBox comboBox_Color;
		private ComboBox comboBox_Blockname;
		private Button buttonClose;
		private ComboBox comboBox_ApplyTo;
		private Label labelApplyTo;
		private Button buttonSelect;
		private GroupBox groupBoxAction;
		private RadioButton radioButtonErase;
		private RadioButton radioButtonHide;
		/// <summary>
		/// Each row's Tag holds the cleanup function built by AddAction; columns are type, layer,
		/// colour, block name, action and object count.
		/// </summary>
		private ListView listViewActions;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private Button buttonAdd;
		private Button buttonRemove;
		private Button buttonExecute;
		private Button buttonExecuteAll;
		private Button buttonSave;
		private ComboBox comboBoxPreset;
		private Label labelPreset;
		private ColumnHeader columnHeader6;
		private ProgressBar progressBar1;
		/// <summary>
		/// Shown in details view with the information and warning icons set up in OnLoad.
		/// </summary>
		private ListView listBoxInfo;
		private ComboBox comboBoxAction;
		private Button buttonPreview;
		private RadioButton radioButtonOther;
		private RadioButton radioButtonUnhide;
		private CheckBox checkBoxFilter;
		private Button buttonAddExecute;
		private Label labelSelection;

		#endregion
	}
}
