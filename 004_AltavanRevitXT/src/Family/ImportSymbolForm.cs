using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Altavan.Library;
using Altavan.RevitXT.Library.Data;

namespace Altavan.RevitXT.Family
{
    /// <summary>
    /// Lists the types of the families that have a type catalog (one ImportFamilyData per type) and loads the
    /// checked ones into the document with the given load options. Cancel loads nothing.
    /// </summary>
    public class ImportSymbolForm : Form
    {
        private readonly Document _doc;
        private readonly List<ImportFamilyData> _families;
        private readonly IFamilyLoadOptions _loadOptions;

        private CheckedListBox lstTypes;
        private Button btnOK;
        private Button btnCancel;

        public ImportSymbolForm(Document doc, List<ImportFamilyData> families, IFamilyLoadOptions loadOptions)
        {
            InitializeComponent();
            ControlLocalizator.Localize(this);
            WindowHandle.FixDisplayScaling(this);

            _doc = doc;
            _families = families;
            _loadOptions = loadOptions;
            foreach (ImportFamilyData data in _families)
            {
                lstTypes.Items.Add(data.FamilyDescription);
            }
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            foreach (int index in lstTypes.CheckedIndices)
            {
                ImportFamilyData data = _families[index];
                FamilySymbol symbol;
                _doc.LoadFamilySymbol(data.FamilyPath, data.FamilyType, _loadOptions, out symbol);
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lstTypes = new CheckedListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lstTypes
            // 
            this.lstTypes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lstTypes.CheckOnClick = true;
            this.lstTypes.Location = new System.Drawing.Point(12, 12);
            this.lstTypes.Name = "lstTypes";
            this.lstTypes.Size = new System.Drawing.Size(360, 289);
            this.lstTypes.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new System.Drawing.Point(216, 312);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Tag = "Import";
            this.btnOK.Text = "Import";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(297, 312);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Tag = "Cancel";
            this.btnCancel.Text = "Cancel";
            // 
            // ImportSymbolForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 347);
            this.Controls.Add(this.lstTypes);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "ImportSymbolForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Tag = "Specify Types";
            this.Text = "Specify Types";
            this.ResumeLayout(false);
        }
    }
}
