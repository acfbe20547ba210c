// Stand-in for DevComponents DotNetBar controls used by the Altavan forms: the combo box, the property grid and the
// style manager, on Windows Forms (the style manager paints nothing: Windows Forms keeps its own look); the super
// tooltip, shown as a plain tooltip (its header and body text; the image is not drawn), and TextBoxX, a text box with a border style.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class ComboBoxEx : ComboBox { }
}

namespace DevComponents.DotNetBar
{
    public enum ePropertySort { Alphabetical, Categorized }
    public enum eStyle { Office2010Blue }

    /// <summary>A Windows Forms property grid.</summary>
    public class AdvPropertyGrid : PropertyGrid, ISupportInitialize
    {
        public Color GridLinesColor { get { return LineColor; } set { LineColor = value; } }
        public new ePropertySort PropertySort { get; set; }
        public bool SearchBoxVisible { get; set; }
        public void BeginInit() { }
        public void EndInit() { base.PropertySort = PropertySort == ePropertySort.Alphabetical ? System.Windows.Forms.PropertySort.Alphabetical : System.Windows.Forms.PropertySort.Categorized; }
    }

    public class StyleManager : Component
    {
        public StyleManager(IContainer container) { container.Add(this); }
        public eStyle ManagerStyle { get; set; }
        public Metro.ColorTables.MetroColorGeneratorParameters MetroColorParameters { get; set; }
    }
}

namespace DevComponents.DotNetBar.Metro.ColorTables
{
    public struct MetroColorGeneratorParameters
    {
        public MetroColorGeneratorParameters(Color canvasColor, Color baseColor) { }
    }
}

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
