using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using melrorio.Settings.Legacy;
using Xunit;

namespace melrorio.Tests
{
    public class IniEditTests
    {
        [Fact]
        public void StartOpensTheEditorAndSavesAnEditedValue()
        {
            string file = Path.Combine(Path.GetTempPath(), "melrorio-iniedit-" + Guid.NewGuid().ToString("N") + ".ini");
            File.WriteAllLines(file, new[] { "Language=E", "[Export]", "Offset=1", "AcadTemplate=a.dwt" });
            Exception failure = null;
            string[] shownSections = null;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible);
                if (form == null)
                    return;
                timer.Stop();
                try
                {
                    ListBox sections = (ListBox)form.Controls.Find("listSections", true).Single();
                    shownSections = sections.Items.Cast<string>().ToArray();
                    sections.SelectedIndex = sections.Items.IndexOf("Export");
                    DataGridView grid = (DataGridView)form.Controls.Find("gridValues", true).Single();
                    DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().First(r => "Offset".Equals(r.Cells[0].Value));
                    row.Cells[1].Value = "2.5";
                    ((Button)form.Controls.Find("buttonSave", true).Single()).PerformClick();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                form.Close();
            };
            try
            {
                timer.Start();
                new xx_IniEdit(file).Start();
                timer.Dispose();
                Assert.Null(failure);
                Assert.Equal(new[] { "(no section)", "Export" }, shownSections);
                Assert.Equal(new[] { "Language=E", "[Export]", "Offset=2.5", "AcadTemplate=a.dwt" }, File.ReadAllLines(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
