// Stand-in for Telerik WinForms controls: a colour box and a desktop alert, built on Windows Forms (the drop-down list: DropDownList.cs).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls
{
    /// <summary>The application-wide theme name; the stand-in's controls draw no themes.</summary>
    public static class ThemeResolutionService
    {
        public static string ApplicationThemeName { get; set; }
    }
}

namespace Telerik.WinControls.UI
{
    /// <summary>A colour value with a swatch; clicking it opens the colour dialog.</summary>
    public class RadColorBox : Control, ISupportInitialize
    {
        Color _value = Color.Empty;
        public RadColorBox() { Size = new Size(86, 20); }
        public string ThemeName { get; set; }
        public Color Value
        {
            get { return _value; }
            set { if (_value == value) return; _value = value; Invalidate(); ValueChanged?.Invoke(this, EventArgs.Empty); }
        }
        public event EventHandler ValueChanged;
        public void BeginInit() { }
        public void EndInit() { }
        protected override void OnPaint(PaintEventArgs e)
        {
            using (var b = new SolidBrush(_value)) e.Graphics.FillRectangle(b, 1, 1, Width - 3, Height - 3);
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (var d = new ColorDialog { Color = _value })
                if (d.ShowDialog(this) == DialogResult.OK) Value = d.Color;
        }
    }

    /// <summary>A small window near the screen corner that closes itself after AutoCloseDelay seconds.</summary>
    public class RadDesktopAlert : Component
    {
        Form _form;
        public string CaptionText { get; set; }
        public string ContentText { get; set; }
        public int AutoCloseDelay { get; set; } = 5;
        public bool IsDisposed { get; private set; }
        public bool IsDisposing { get; private set; }

        public void Show()
        {
            Hide();
            _form = new Form { FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false, TopMost = true, Text = CaptionText ?? "", Size = new Size(320, 110), StartPosition = FormStartPosition.Manual };
            _form.Controls.Add(new Label { Dock = DockStyle.Fill, Text = ContentText ?? "", Padding = new Padding(8) });
            var area = Screen.PrimaryScreen.WorkingArea;
            _form.Location = new Point(area.Right - _form.Width - 8, area.Bottom - _form.Height - 8);
            var t = new Timer { Interval = Math.Max(1, AutoCloseDelay) * 1000 };
            t.Tick += (s, e) => { t.Dispose(); Hide(); };
            t.Start();
            _form.Show();
        }
        void Hide() { if (_form != null && !_form.IsDisposed) _form.Close(); _form = null; }
        protected override void Dispose(bool disposing)
        {
            IsDisposing = true;
            if (disposing) Hide();
            base.Dispose(disposing);
            IsDisposing = false;
            IsDisposed = true;
        }
    }
}
