using System.Linq;
using System.Windows.Forms;

namespace Altavan.Library.Components
{
    /// <summary>
    /// A list box whose items keep the order of their SortIndex.
    /// </summary>
    public class SortedListBox : ListBox
    {
        /// <summary>
        /// Puts the items in the order of their SortIndex property (items without one first, as they stand).
        /// </summary>
        public void SortMe()
        {
            var items = Items.Cast<object>().OrderBy(SortIndex).ToArray();
            BeginUpdate();
            Items.Clear();
            Items.AddRange(items);
            EndUpdate();
        }

        static int SortIndex(object item)
        {
            var property = item.GetType().GetProperty("SortIndex");
            return property == null ? int.MinValue : (int)property.GetValue(item, null);
        }
    }
}
