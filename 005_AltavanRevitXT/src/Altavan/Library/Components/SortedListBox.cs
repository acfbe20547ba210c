using System.Linq;
using System.Windows.Forms;

namespace Altavan.Library.Components
{
    /// <summary>
    /// A list box that, sorted, keeps its items in the order of their SortIndex (items without one first, as they stand).
    /// </summary>
    public class SortedListBox : ListBox
    {
        bool _sorting;

        /// <summary>
        /// Puts the items in order again, after their SortIndex changed.
        /// </summary>
        public void SortMe()
        {
            Sort();
        }

        protected override void Sort()
        {
            if (_sorting) return;
            _sorting = true;
            try
            {
                var items = Items.Cast<object>().OrderBy(SortIndex).ToArray();
                Sorted = false;
                Items.Clear();
                Items.AddRange(items);
                Sorted = true;
            }
            finally { _sorting = false; }
        }

        static int SortIndex(object item)
        {
            var property = item.GetType().GetProperty("SortIndex");
            return property == null ? int.MinValue : (int)property.GetValue(item, null);
        }
    }
}
