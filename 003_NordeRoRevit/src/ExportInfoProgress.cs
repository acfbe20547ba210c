namespace NordeRo.Revit
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Progress window of the export and update commands: the step bar and the lines telling what
    /// is being done.
    /// </summary>
    public class ExportInfoProgress : Form
    {
        public ProgressBar progressBar;
        private Label labelLines;

        public ExportInfoProgress()
        {
            Text = "NordeRo";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 200);

            labelLines = new Label();
            labelLines.Location = new Point(12, 12);
            labelLines.Size = new Size(296, 140);

            // Three steps: examining the elements, starting AutoCAD, preparing AutoCAD.
            progressBar = new ProgressBar();
            progressBar.Location = new Point(12, 164);
            progressBar.Size = new Size(296, 20);
            progressBar.Minimum = 0;
            progressBar.Maximum = 3;
            progressBar.Step = 1;

            Controls.Add(labelLines);
            Controls.Add(progressBar);
        }

        public string[] Lines
        {
            set { labelLines.Text = string.Join("\n", value); }
        }
    }
}
