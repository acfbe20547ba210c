using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace melrorio.Settings.Legacy
{
    /// <summary>
    /// The ini editor window: pick a section, change its values in the grid, and save.
    /// </summary>
    internal class xx_IniEditForm : Form
    {
        private readonly xx_IniDataSource m_source;
        private readonly xx_Section[] m_sections;
        private readonly ListBox listSections = new ListBox();
        private readonly DataGridView gridValues = new DataGridView();
        private bool m_filling;

        public xx_IniEditForm(xx_IniDataSource source)
        {
            m_source = source;
            m_sections = source.Sections.ToArray();

            Text = "Ini editor - " + source.FileName;
            Size = new Size(760, 480);
            StartPosition = FormStartPosition.CenterScreen;

            listSections.Name = "listSections";
            listSections.Dock = DockStyle.Left;
            listSections.Width = 220;
            listSections.IntegralHeight = false;
            foreach (xx_Section section in m_sections)
                listSections.Items.Add(section.Name.Length == 0 ? "(no section)" : section.Name);
            listSections.SelectedIndexChanged += (s, e) => FillValues();

            gridValues.Name = "gridValues";
            gridValues.Dock = DockStyle.Fill;
            gridValues.Columns.Add("Key", "Key");
            gridValues.Columns.Add("Value", "Value");
            gridValues.Columns[0].ReadOnly = true;
            gridValues.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            gridValues.RowHeadersVisible = false;
            gridValues.AllowUserToAddRows = false;
            gridValues.ReadOnly = source.ReadOnly;
            gridValues.CellValueChanged += gridValues_CellValueChanged;

            Button buttonSave = new Button();
            buttonSave.Name = "buttonSave";
            buttonSave.Text = "Save";
            buttonSave.Dock = DockStyle.Bottom;
            buttonSave.Click += (s, e) => m_source.SaveModified();

            Controls.Add(gridValues);
            Controls.Add(listSections);
            Controls.Add(buttonSave);

            if (m_sections.Length > 0)
                listSections.SelectedIndex = 0;
        }

        private void FillValues()
        {
            m_filling = true;
            gridValues.Rows.Clear();
            foreach (xx_Value val in m_sections[listSections.SelectedIndex])
                gridValues.Rows.Add(val.Name, val.As<string>(string.Empty));
            m_filling = false;
        }

        private void gridValues_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (m_filling || e.RowIndex < 0)
                return;
            DataGridViewRow row = gridValues.Rows[e.RowIndex];
            m_sections[listSections.SelectedIndex].Find((string)row.Cells[0].Value).Value = Convert.ToString(row.Cells[1].Value);
        }
    }
}
