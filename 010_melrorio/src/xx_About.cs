using System;
using System.Reflection;
using System.Windows.Forms;

namespace melrorio
{
    /// <summary>
    /// The about window of an assembly: its title, version, copyright, company and description.
    /// </summary>
    public class xx_About : Form
    {
        public xx_About(Assembly assembly)
        {
            AssemblyName name = assembly.GetName();
            string title = GetAttribute<AssemblyTitleAttribute>(assembly, a => a.Title) ?? name.Name;

            Text = "About " + title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.TopDown;
            panel.AutoSize = true;
            panel.Padding = new Padding(12);

            AddLine(panel, title);
            AddLine(panel, "Version " + name.Version);
            AddLine(panel, GetAttribute<AssemblyCopyrightAttribute>(assembly, a => a.Copyright));
            AddLine(panel, GetAttribute<AssemblyCompanyAttribute>(assembly, a => a.Company));
            AddLine(panel, GetAttribute<AssemblyDescriptionAttribute>(assembly, a => a.Description));

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            panel.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;

            Controls.Add(panel);
        }

        private static void AddLine(Control panel, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                Label label = new Label();
                label.Text = text;
                label.AutoSize = true;
                panel.Controls.Add(label);
            }
        }

        private static string GetAttribute<T>(Assembly assembly, Func<T, string> value) where T : Attribute
        {
            T attribute = (T)Attribute.GetCustomAttribute(assembly, typeof(T));
            return attribute == null ? null : value(attribute);
        }
    }
}
