namespace NordeRo.Revit
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.Interop;
    using NordeRo.Resource;

    /// <summary>
    /// Lets the user choose where the export goes in AutoCAD: a new drawing from a template, or one
    /// of the drawings already open there; and the unit of the DWG.
    /// </summary>
    public class ChooseProjectDialog : Form
    {
        private readonly string m_defaultTemplate;
        private RadioButton radioNewProject;
        private RadioButton radioOpenDrawing;
        private TextBox textTemplate;
        private ListBox listDrawings;
        private RadioButton radioMeter;
        private RadioButton radioCentimeter;
        private RadioButton radioMillimeter;

        public ChooseProjectDialog(AcadApplication acApp, string template)
        {
            m_defaultTemplate = template;
            AcadTemplate = template;

            Text = Translate.ChooseProject;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 330);

            radioNewProject = new RadioButton { Text = Translate.NewProject, Location = new Point(12, 12), AutoSize = true };
            Label labelTemplate = new Label { Text = Translate.Template, Location = new Point(30, 40), AutoSize = true };
            textTemplate = new TextBox { Text = template, Location = new Point(30, 60), Width = 250 };
            Button buttonBrowse = new Button { Text = "...", Location = new Point(286, 58), Width = 30 };
            buttonBrowse.Click += BrowseTemplate;
            Button buttonDefault = new Button { Text = Translate.Default, Location = new Point(322, 58), Width = 86 };
            buttonDefault.Click += delegate { textTemplate.Text = m_defaultTemplate; };

            radioOpenDrawing = new RadioButton { Text = "AutoCAD", Location = new Point(12, 92), AutoSize = true };
            listDrawings = new ListBox { Location = new Point(30, 116), Size = new Size(378, 90) };
            foreach (IAcadDocument document in acApp.Documents)
            {
                listDrawings.Items.Add(document.Name);
            }
            listDrawings.SelectedIndexChanged += delegate { radioOpenDrawing.Checked = true; };
            if (acApp.ActiveDocument != null)
                listDrawings.SelectedItem = acApp.ActiveDocument.Name;

            GroupBox groupUnits = new GroupBox { Text = Translate.DWGUnitIs, Location = new Point(12, 214), Size = new Size(396, 54) };
            radioMeter = new RadioButton { Text = Translate.Meter, Location = new Point(12, 22), AutoSize = true };
            radioCentimeter = new RadioButton { Text = Translate.Centimeter, Location = new Point(132, 22), AutoSize = true };
            radioMillimeter = new RadioButton { Text = Translate.Millimeter, Location = new Point(252, 22), AutoSize = true };
            groupUnits.Controls.AddRange(new Control[] { radioMeter, radioCentimeter, radioMillimeter });

            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(333, 290) };
            AcceptButton = buttonOk;

            Controls.AddRange(new Control[] { radioNewProject, labelTemplate, textTemplate, buttonBrowse, buttonDefault,
                radioOpenDrawing, listDrawings, groupUnits, buttonOk });

            // Without an open drawing to choose, a new one is made from the template.
            if (listDrawings.SelectedItem != null)
                radioOpenDrawing.Checked = true;
            else
                radioNewProject.Checked = true;

            FormClosing += delegate
            {
                TemplateSelected = radioNewProject.Checked;
                AcadTemplate = textTemplate.Text;
                AcadDrawing = listDrawings.SelectedItem as string;
            };
        }

        public string AcadTemplate { get; set; }

        public bool TemplateSelected { get; set; }

        public string AcadDrawing { get; set; }

        public PriteVoUnits ExportUnits
        {
            get
            {
                if (radioMeter.Checked)
                    return PriteVoUnits.Meter;
                if (radioCentimeter.Checked)
                    return PriteVoUnits.Centimeter;
                return PriteVoUnits.Millimeter;
            }
            set
            {
                radioMeter.Checked = value == PriteVoUnits.Meter;
                radioCentimeter.Checked = value == PriteVoUnits.Centimeter;
                radioMillimeter.Checked = value == PriteVoUnits.Millimeter;
            }
        }

        private void BrowseTemplate(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Translate.Template + " (*.dwt)|*.dwt|*.dwg|*.dwg";
                dialog.FileName = textTemplate.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textTemplate.Text = dialog.FileName;
                    radioNewProject.Checked = true;
                }
            }
        }
    }
}
