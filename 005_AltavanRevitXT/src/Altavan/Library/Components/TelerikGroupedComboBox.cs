using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.WinControls.UI;

namespace Altavan.Library.Components
{
    /// <summary>
    /// A drop-down list of objects given in groups: the items of each group in turn, each item's value the
    /// object itself. Binding new groups keeps the item chosen before when an item with the same value
    /// member is still there.
    /// </summary>
    public class TelerikGroupedComboBox : RadDropDownList
    {
        public void SetGroupingDataSource<T>(IEnumerable<IGrouping<string, T>> groups, string valueMember, Type itemType)
        {
            var key = itemType.GetProperty(valueMember);
            var chosen = SelectedItem?.Value is T item ? key.GetValue(item) : null;
            var items = groups.SelectMany(g => g).ToList();
            DataSource = items;
            var index = items.FindIndex(i => Equals(key.GetValue(i), chosen));
            if (index >= 0) SelectedIndex = index;
        }
    }
}
