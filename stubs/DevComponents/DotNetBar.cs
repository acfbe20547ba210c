// Stand-in for DevComponents DotNetBar: the style manager component (draws nothing here) and the text box.
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class StyleManager : Component { }
}

namespace DevComponents.DotNetBar.Controls
{
    public class TextBoxX : TextBox { }
}
