using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using melrorio.Settings.Legacy;
using NordeRo.Resource;

namespace NordeRo.Acad
{
    /// <summary>
    /// The import window of PriteVoImport: it shows the drawing exported from Revit (DwgFileName) with
    /// one tab per family of the elements in the XML beside it (tmpPritevo.xml), each holding a
    /// TabPageUserControl. "Generate all" places the views and sections of every tab in the drawing from
    /// the point to place (typed as x,y[,z] or picked with Select), one family under the other.
    /// </summary>
    public class ImportDialog : Form
    {
        /// <summary>The drawing exported from Revit (%TEMP%\tmpPritevo.dwg).</summary>
        public string DwgFileName { get; set; }

        private Database m_dwg;
        private TabControl tabControl;
        private TextBox textBoxPoint;
        private CheckBox checkBoxCreateGroups;
        private CheckBox checkBoxPromptPlacement;

        public ImportDialog()
        {
            ClientSize = new Size(760, 560);
            StartPosition = FormStartPosition.CenterScreen;
            tabControl = new TabControl { Dock = DockStyle.Fill };
            Panel panel = new Panel { Dock = DockStyle.Bottom, Size = new Size(760, 40) };
            Label labelPoint = new Label { Text = Translate.PointToPlace, Location = new Point(8, 12), AutoSize = true };
            textBoxPoint = new TextBox { Text = "0,0,0", Location = new Point(96, 9), Width = 110 };
            Button buttonSelect = new Button { Text = Translate.Select, Location = new Point(212, 8), Width = 70 };
            buttonSelect.Click += buttonSelect_Click;
            checkBoxCreateGroups = new CheckBox { Text = Translate.CreateGroups, Location = new Point(296, 10), AutoSize = true };
            checkBoxPromptPlacement = new CheckBox { Text = Translate.PromptPlacement, Location = new Point(420, 10), AutoSize = true };
            Button buttonGenerateAll = new Button { Text = Translate.GenerateAll, Location = new Point(640, 8), Width = 110, Anchor = AnchorStyles.Top | AnchorStyles.Right };
            buttonGenerateAll.Click += buttonGenerateAll_Click;
            panel.Controls.AddRange(new Control[] { labelPoint, textBoxPoint, buttonSelect, checkBoxCreateGroups, checkBoxPromptPlacement, buttonGenerateAll });
            Controls.Add(tabControl);
            Controls.Add(panel);

            xx_IniEdit ini = new xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
            if (ini.Open())
            {
                checkBoxCreateGroups.Checked = ini.GetBool("CreateGroups") == true;
                checkBoxPromptPlacement.Checked = ini.GetBool("PromptPointEachView") == true;
                ini.Close();
            }
            checkBoxCreateGroups.CheckedChanged += delegate { WriteSetting("CreateGroups", checkBoxCreateGroups.Checked); };
            checkBoxPromptPlacement.CheckedChanged += delegate { WriteSetting("PromptPointEachView", checkBoxPromptPlacement.Checked); };
        }

        /// <summary>Reads the drawing and the XML beside it and makes a tab for each family, in the order of the XML.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ExportXMLInfo.RevitElements elements = ExportXMLInfo.test.Load(Path.ChangeExtension(DwgFileName, ".xml"));
            if (elements == null || elements.Solids == null)
                return;
            m_dwg = new Database(false, true);
            m_dwg.ReadDwgFile(DwgFileName, FileShare.Read, false, string.Empty);
            foreach (string family in elements.Solids.Select(s => s.Name).Distinct())
            {
                TabPage page = new TabPage(family);
                page.Controls.Add(new TabPageUserControl(family, elements, m_dwg) { Dock = DockStyle.Fill });
                tabControl.TabPages.Add(page);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (m_dwg != null)
                m_dwg.Dispose();
        }

        private static void WriteSetting(string key, bool value)
        {
            xx_IniEdit ini = new xx_IniEdit(Constants.GetFileName("NordeRo.ini"));
            if (ini.Open())
            {
                ini.WriteInt(key, value ? 1 : 0);
                ini.Close();
            }
        }

        private void buttonSelect_Click(object sender, EventArgs e)
        {
            PromptPointResult result = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument
                .Editor.GetPoint("\n" + Translate.PointToPlace);
            if (result.Status == PromptStatus.OK)
                textBoxPoint.Text = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", result.Value.X, result.Value.Y, result.Value.Z);
        }

        private void buttonGenerateAll_Click(object sender, EventArgs e)
        {
            string[] parts = textBoxPoint.Text.Split(',');
            double[] v = new double[3];
            if (parts.Length < 2 || parts.Length > 3
                || !parts.Select((p, i) => double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])).All(ok => ok))
            {
                MessageBox.Show(this, Translate.SpecifyPoint, Text);
                textBoxPoint.Focus();
                return;
            }
            Point3d drawPt = new Point3d(v[0], v[1], v[2]);
            foreach (TabPage page in tabControl.TabPages)
                drawPt = ((TabPageUserControl)page.Controls[0]).generateViews(drawPt);
            DialogResult = DialogResult.OK;
        }
    }
}
