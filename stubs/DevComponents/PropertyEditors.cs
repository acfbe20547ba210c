// Stand-in for DevComponents DotNetBar's property grid editors: the attribute that marks a property to be
// edited as a double. The Windows Forms PropertyGrid that shows the add-in's models edits doubles itself.
using System;

namespace DevComponents.DotNetBar
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyDoubleEditor : Attribute { }
}
