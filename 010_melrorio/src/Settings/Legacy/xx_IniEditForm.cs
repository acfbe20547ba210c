using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace melrorio.Settings.Legacy
{
    /// <summary>
    /// The ini editor window: pick a data source and a section, change values or add keys in the
    /// grid (a new key in the grid's last row), add sections, and save.
    /// </summary>
    internal class xx_IniEditForm : Form
    {
        private readonly xx_Settings m_settings;
        private readonly List<xx_DataSource> m_sources;
        private readonly List<xx_Section> m_sections = new List<xx_Section>();
        private readonly ComboBox comboSources = new ComboBox();
        private readonly ListBox listSections = new ListBox();
        private readonly DataGridView gridValues = new DataGridView();
        private readonly TextBox textSection = new TextBox();
        private readonly Button buttonAddSection = new Button();
        private readonly Button buttonSave = new Button();
        private readonly Button buttonClose = new Button();
        private bool m_filling;

        public xx_IniEditForm(xx_Settings settings, string fileName)
        {
            m_settings = settings;
            m_sources = settings.DataSources.ToList();

            Text = "Ini editor - " + fileName;
            Size = new Size(760, 480);
            StartPosition = FormStartPosition.CenterScreen;

            comboSources.Name = "comboSources";
            comboSources.Dock = DockStyle.Top;
            comboSources.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (xx_DataSource ds in m_sources)
                comboSources.Items.Add(ds.DisplayName);
            comboSources.SelectedIndexChanged += (s, e) => FillSections();

            listSections.Name = "listSections";
            listSections.Dock = DockStyle.Fill;
            listSections.IntegralHeight = false;
            listSections.SelectedIndexChanged += (s, e) => FillValues();

            gridValues.Name = "gridValues";
            gridValues.Dock = DockStyle.Fill;
            gridValues.Columns.Add("Key", "Key");
            gridValues.Columns.Add("Value", "Value");
            gridValues.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            gridValues.RowHeadersVisible = false;
            gridValues.CellValueChanged += gridValues_CellValueChanged;

            SplitContainer split = new SplitContainer();
            split.Size = ClientSize;
            split.FixedPanel = FixedPanel.Panel1;
            split.SplitterDistance = 220;
            split.Dock = DockStyle.Fill;
            split.Panel1.Controls.Add(listSections);
            split.Panel2.Controls.Add(gridValues);

            textSection.Name = "textSection";
            textSection.Width = 200;
            buttonAddSection.Name = "buttonAddSection";
            buttonAddSection.Text = "Add section";
            buttonAddSection.AutoSize = true;
            buttonAddSection.Click += buttonAddSection_Click;
            buttonSave.Name = "buttonSave";
            buttonSave.Text = "Save";
            buttonSave.Click += (s, e) => m_settings.Save();
            buttonClose.Name = "buttonClose";
            buttonClose.Text = "Close";
            buttonClose.Click += (s, e) => Close();

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 36;
            buttons.Controls.AddRange(new Control[] { textSection, buttonAddSection, buttonSave, buttonClose });

            Controls.Add(split);
            Controls.Add(comboSources);
            Controls.Add(buttons);

            // The ini file itself is shown first; sources chained before it are in the list above.
            if (comboSources.Items.Count > 0)
                comboSources.SelectedIndex = Math.Max(0, m_sources.FindIndex(ds => ds is xx_IniDataSource && !(ds is xx_IprDataSource)));
        }

        private xx_DataSource Source
        {
            get { return comboSources.SelectedIndex < 0 ? null : m_sources[comboSources.SelectedIndex]; }
        }

        private void FillSections()
        {
            m_sections.Clear();
            listSections.Items.Clear();
            if (Source != null)
            {
                foreach (xx_Section section in Source.Sections)
                {
                    m_sections.Add(section);
                    listSections.Items.Add(section.Name.Length == 0 ? "(no section)" : section.Name);
                }
            }
            if (listSections.Items.Count > 0)
                listSections.SelectedIndex = 0;
            else
                FillValues();
        }

        private void FillValues()
        {
            m_filling = true;
            gridValues.Rows.Clear();
            bool readOnly = Source == null || Source.ReadOnly || listSections.SelectedIndex < 0;
            gridValues.ReadOnly = readOnly;
            gridValues.AllowUserToAddRows = !readOnly;
            if (listSections.SelectedIndex >= 0)
            {
                foreach (xx_Value val in m_sections[listSections.SelectedIndex])
                {
                    int row = gridValues.Rows.Add(val.Name, val.As<string>(string.Empty));
                    gridValues.Rows[row].Cells[0].ReadOnly = true;
                }
            }
            m_filling = false;
        }

        private void gridValues_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (m_filling || e.RowIndex < 0 || listSections.SelectedIndex < 0)
                return;
            DataGridViewRow row = gridValues.Rows[e.RowIndex];
            string key = Convert.ToString(row.Cells[0].Value).Trim();
            if (key.Length == 0)
                return;
            Source.Put(m_sections[listSections.SelectedIndex].Name, key, Convert.ToString(row.Cells[1].Value));
            row.Cells[0].ReadOnly = true;
        }

        private void buttonAddSection_Click(object sender, EventArgs e)
        {
            string name = textSection.Text.Trim();
            if (Source == null || Source.ReadOnly || name.Length == 0)
                return;
            xx_Section section = Source.CreateSection(name);
            FillSections();
            listSections.SelectedIndex = m_sections.IndexOf(section);
            textSection.Text = string.Empty;
        }

        /// <summary>
        /// Unsaved changes are offered for saving before the window closes.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (m_sources.Any(ds => ds.Modified && !ds.ReadOnly))
            {
                DialogResult answer = MessageBox.Show(this, "Save the changes?", Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (answer == DialogResult.Yes)
                    m_settings.Save();
                else if (answer == DialogResult.Cancel)
                    e.Cancel = true;
            }
            base.OnFormClosing(e);
        }
    }
}
