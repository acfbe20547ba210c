using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Altavan.RevitXT.Analysis
{
    internal partial class RoomsDataForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Altavan.Library.Components.TreeViewToolbar treeViewCtrl;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
                
        private MyComboBox _combo = new MyComboBox();
        private List<RoomData> _data = new List<RoomData>();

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
            this.treeViewCtrl = new Altavan.Library.Components.TreeViewToolbar();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // treeViewCtrl
            // 
            this.treeViewCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewCtrl.TALNENIX_ExpandOnClick = true;
            this.treeViewCtrl.TALNENIX_ShowCheckBox = true;
            this.treeViewCtrl.TALNENIX_ShowCheckButtons = true;
            this.treeViewCtrl.TALNENIX_ShowCheckSelectedButton = false;
            this.treeViewCtrl.TALNENIX_ShowExpandSelected = true;
            this.treeViewCtrl.TALNENIX_ShowFilterButton = false;
            this.treeViewCtrl.TALNENIX_ShowFilterTextBox = true;
            this.treeViewCtrl.Location = new System.Drawing.Point(12, 12);
            this.treeViewCtrl.Name = "treeViewCtrl";
            this.treeViewCtrl.Size = new System.Drawing.Size(770, 469);
            this.treeViewCtrl.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(626, 487);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 100;
            this.btnOK.Tag = "OK";
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(707, 487);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 101;
            this.btnCancel.Tag = "Cancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // RoomsDataForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(794, 522);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.treeViewCtrl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "RoomsDataForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "RoomsDataForm";
            this.Text = "RoomsDataForm";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Выпадающий список категории помещения
        /// </summary>
        internal class MyComboBox : ComboBox, DevComponents.AdvTree.ICellEditControl
        {
            private Object _value;            

            public MyComboBox()
            {
                this.DropDownStyle = ComboBoxStyle.DropDownList;
            }

            public void BeginEdit()
            {
                this.Show();

                this.DroppedDown = true;

            }

            public object CurrentValue
            {
                get
                {
                    return _value;
                }
                set
                {
                    if (this.Items.Contains(value))
                    {
                        this.SelectedItem = value;
                        _value = this.SelectedItem;
                    }
                }
            }


            protected override void OnKeyUp(KeyEventArgs e)
            {
                if (e.KeyData == Keys.Escape)
                {
                    e.Handled = true;
                    this.DroppedDown = false;
                    this.Hide();

                    if (CancelEdit != null)
                    {
                        CancelEdit(this, new EventArgs());
                    }
                }

                base.OnKeyUp(e);
            }

            protected override void OnDropDownClosed(EventArgs e)
            {
                base.OnDropDownClosed(e);
            }


            protected override void OnSelectedValueChanged(EventArgs e)
            {
                _value = this.SelectedValue;

                if (EditComplete != null)
                {
                    EditComplete(this, e);
                }

                base.OnSelectedValueChanged(e);
            }


            public event EventHandler CancelEdit;

            public event EventHandler EditComplete;

            public bool EditWordWrap
            {
                get
                {
                    return false;
                }
                set
                {

                }
            }

            public void EndEdit()
            {
                this.DroppedDown = false;
                this.Hide();
            }
        }
    }
}
