// Stand-in for DevComponents DotNetBar (DevComponents.DotNetBar, .Controls): the super tooltip, shown as a plain
// Windows Forms tooltip (its header and body text; the image is not drawn), and TextBoxX, a text box with a border style.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eTooltipColor { Default, Office2003, Gray }
    public enum eCornerType { Square, Rounded }

    public class SuperTooltipInfo
    {
        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        {
            HeaderText = headerText; BodyText = bodyText; BodyImage = bodyImage;
        }
        public string HeaderText { get; }
        public string BodyText { get; }
        public Image BodyImage { get; }
    }

    public class SuperTooltip : Component
    {
        readonly ToolTip _tip = new ToolTip();
        public SuperTooltipInfo DefaultTooltipSettings { get; set; }
        public string LicenseKey { get; set; }
        public void SetSuperTooltip(Control control, SuperTooltipInfo info) => _tip.SetToolTip(control, ((info.HeaderText ?? "") + "\n" + (info.BodyText ?? "")).Trim());
        protected override void Dispose(bool disposing) { if (disposing) _tip.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>The border style of a DotNetBar control (kept, not drawn).</summary>
    public class ElementStyle
    {
        public string Class { get; set; }
        public eCornerType CornerType { get; set; }
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class TextBoxX : TextBox
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ElementStyle Border { get; } = new ElementStyle();
    }
}
