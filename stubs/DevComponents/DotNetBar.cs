// Stand-in for DevComponents DotNetBar controls used by the Altavan forms: the combo box, the property grid and the
// style manager, the text box with a border style and the super tooltip, on Windows Forms. The style manager paints
// nothing: Windows Forms keeps its own look.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class ComboBoxEx : ComboBox { }

    /// <summary>A text box with a border style and its own back colour when disabled.</summary>
    public class TextBoxX : TextBox
    {
        Color _enabledBack = SystemColors.Window;
        public ElementStyle Border { get; } = new ElementStyle();
        public Color DisabledBackColor { get; set; } = SystemColors.Control;
        protected override void OnEnabledChanged(System.EventArgs e)
        {
            if (!Enabled) { _enabledBack = BackColor; BackColor = DisabledBackColor; } else BackColor = _enabledBack;
            base.OnEnabledChanged(e);
        }
    }
}

namespace DevComponents.DotNetBar
{
    public enum ePropertySort { Alphabetical }
    public enum eStyle { Office2010Blue }
    public enum eCornerType { Square }
    public enum eTooltipColor { System, Office2003, Gray }

    /// <summary>The look of a control's border: a style class and its corners (drawn as a plain border here).</summary>
    public class ElementStyle
    {
        public string Class { get; set; } = "";
        public eCornerType CornerType { get; set; }
    }

    public class SuperTooltipInfo
    {
        public SuperTooltipInfo(string headerText, string footerText, string bodyText, Image bodyImage, Image footerImage, eTooltipColor color)
        {
            HeaderText = headerText; FooterText = footerText; BodyText = bodyText; BodyImage = bodyImage; FooterImage = footerImage; Color = color;
        }
        public string HeaderText { get; }
        public string FooterText { get; }
        public string BodyText { get; }
        public Image BodyImage { get; }
        public Image FooterImage { get; }
        public eTooltipColor Color { get; }
    }

    /// <summary>Shows the header and body text of a control's tooltip info when the pointer rests on it.</summary>
    public class SuperTooltip : Component
    {
        readonly ToolTip _tip = new ToolTip();
        public SuperTooltipInfo DefaultTooltipSettings { get; set; }
        public string LicenseKey { get; set; }
        public void SetSuperTooltip(Component c, SuperTooltipInfo info)
        {
            if (c is Control control) _tip.SetToolTip(control, info == null ? null : (info.HeaderText + "\n" + info.BodyText).Trim());
        }
        protected override void Dispose(bool disposing) { if (disposing) _tip.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>A Windows Forms property grid.</summary>
    public class AdvPropertyGrid : PropertyGrid, ISupportInitialize
    {
        public Color GridLinesColor { get { return LineColor; } set { LineColor = value; } }
        public new ePropertySort PropertySort { get; set; }
        public bool SearchBoxVisible { get; set; }
        public void BeginInit() { }
        public void EndInit() { base.PropertySort = System.Windows.Forms.PropertySort.Alphabetical; }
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
