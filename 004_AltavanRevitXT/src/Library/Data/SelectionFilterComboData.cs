/*
 * Holds one selection filter entry: a display name, the member strings used for display and
 * grouping, and a sort column, sort type and sort direction, along with a Checked flag. The
 * constructor copies every argument as given, storing groupOrder in GroupingMembers, and starts
 * every entry unchecked. Nothing here validates or parses the member or sort strings.
 */
#region namespaces

using System.ComponentModel;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Extensions;

#endregion namespaces

namespace Altavan.RevitXT.Library.Data
{
    using System.Reflection;
    using Autodesk.Revit.DB;

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class SelectionFilterComboData
    {
        #region Properties

        public string DisplayName { get; set; }
        public string DisplayMembers { get; set; }
        public string GroupingMembers { get; set; }
        public string SortColumn { get; set; }
        public SortType SortType { get; set; }
        public string SortDirection { get; set; }
        public bool Checked { get; set; }

        #endregion Properties

        #region Constructor

        public SelectionFilterComboData(string displayName, string displayMembers, string groupOrder, string sortColumn, SortType sortType, string sortDirection)
        {
            DisplayName = displayName;
            DisplayMembers = displayMembers;
            GroupingMembers = groupOrder;
            SortColumn = sortColumn;
            SortType = sortType;
            SortDirection = sortDirection;
            Checked = false;
        }

        #endregion Constructor
    }
}
