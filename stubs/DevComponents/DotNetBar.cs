// Stand-in for DevComponents DotNetBar controls used by the Altavan forms: the combo box, the property grid and the
// style manager, on Windows Forms. The style manager paints nothing: Windows Forms keeps its own look.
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
