using System;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

using Telerik.WinControls.UI;
namespace Altavan.RevitXT.Analysis
{
	partial class RoomLightingReportForm
	{
		#region Private Fields 
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.GroupBox groupBox1;
		private Telerik.WinControls.UI.RadGridView grid;
		private System.Windows.Forms.Button btnRoomSize;
		private System.Windows.Forms.Button btnDeleteUndefined;
		private Telerik.WinControls.Themes.Office2010SilverTheme office2010SilverTheme1;

		#endregion Private Fields

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnDeleteUndefined = new System.Windows.Forms.Button();
			this.btnRoomSize = new System.Windows.Forms.Button();
			this.grid = new Telerik.WinControls.UI.RadGridView();
			this.office2010SilverTheme1 = new Telerik.WinControls.Themes.Office2010SilverTheme();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grid.MasterTemplate)).BeginInit();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(847, 477);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 101;
			this.btnCancel.Tag = "Cancel";
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(766, 477);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 100;
			this.btnOK.Tag = "OK";
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.btnDeleteUndefined);
			this.groupBox1.Controls.Add(this.btnRoomSize);
			this.groupBox1.Controls.Add(this.grid);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(910, 459);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Tag = "Rooms";
			this.groupBox1.Text = "Rooms";
			// 
			// btnDeleteUndefined
			// 
			this.btnDeleteUndefined.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDeleteUndefined.Image = Altavan.RevitXT.Properties.Resources.delete_16;
			this.btnDeleteUndefined.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDeleteUndefined.Location = new System.Drawing.Point(770, 19);
			this.btnDeleteUndefined.Name = "btnDeleteUndefined";
			this.btnDeleteUndefined.Size = new System.Drawing.Size(134, 24);
			this.btnDeleteUndefined.TabIndex = 4;
			this.btnDeleteUndefined.Tag = "Delete Undefined";
			this.btnDeleteUndefined.Text = "Delete Undefined";
			this.btnDeleteUndefined.UseVisualStyleBackColor = true;
			this.btnDeleteUndefined.Click += new System.EventHandler(this.btnDeleteUndefined_Click);
			// 
			// btnRoomSize
			// 
			this.btnRoomSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRoomSize.Image = Altavan.RevitXT.Properties.Resources.param_width_height_16;
			this.btnRoomSize.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnRoomSize.Location = new System.Drawing.Point(770, 49);
			this.btnRoomSize.Name = "btnRoomSize";
			this.btnRoomSize.Size = new System.Drawing.Size(134, 24);
			this.btnRoomSize.TabIndex = 3;
			this.btnRoomSize.Tag = "Room Size";
			this.btnRoomSize.Text = "Room Size";
			this.btnRoomSize.UseVisualStyleBackColor = true;
			this.btnRoomSize.Click += new System.EventHandler(this.btnRoomSize_Click);
			// 
			// grid
			// 
			this.grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grid.EnterKeyMode = Telerik.WinControls.UI.RadGridViewEnterKeyMode.EnterMovesToNextRow;
			this.grid.Location = new System.Drawing.Point(6, 19);
			this.grid.MasterTemplate.AllowAddNewRow = false;
			this.grid.MasterTemplate.AllowCellContextMenu = false;
			this.grid.MasterTemplate.AllowColumnChooser = false;
			this.grid.MasterTemplate.AllowColumnReorder = false;
			this.grid.MasterTemplate.AllowDeleteRow = false;
			this.grid.Name = "grid";
			this.grid.Size = new System.Drawing.Size(758, 434);
			this.grid.TabIndex = 2;
			this.grid.Text = "radGridView1";
			this.grid.ThemeName = "Office2010Silver";
			// 
			// RoomLightingReportForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(934, 512);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(600, 400);
			this.Name = "RoomLightingReportForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "Room Lighting";
			this.Text = "Room Lighting";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RoomLightingReportForm_FormClosing);
			this.Load += new System.EventHandler(this.RoomLightingReportForm_Load);
			this.Shown += new System.EventHandler(this.RoomLightingReportForm_Shown);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grid.MasterTemplate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
