using System.Drawing;
using System.Windows.Forms;

namespace Altavan.Library.Popups
{
    /// <summary>
    /// A small window at a given place that asks where to look: in the whole project (CommandIndex 1) or in
    /// the active view (CommandIndex 2). Either closes it with OK; Escape cancels.
    /// </summary>
    public class ProjectOrView : Form
    {
        public ProjectOrView()
        {
            Text = Locale._T("Select in");
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ClientSize = new Size(180, 64);
            var project = new Button { Text = Locale._T("Project"), Dock = DockStyle.Top, Height = 28, DialogResult = DialogResult.OK };
            var view = new Button { Text = Locale._T("Active View"), Dock = DockStyle.Top, Height = 28, DialogResult = DialogResult.OK };
            project.Click += (s, e) => CommandIndex = 1;
            view.Click += (s, e) => CommandIndex = 2;
            var cancel = new Button { DialogResult = DialogResult.Cancel, Size = Size.Empty, TabStop = false };
            Controls.AddRange(new Control[] { view, project, cancel });
            CancelButton = cancel;
        }

        /// <summary>
        /// 1: the project, 2: the active view, 0: not chosen.
        /// </summary>
        public int CommandIndex { get; private set; }
    }
}
