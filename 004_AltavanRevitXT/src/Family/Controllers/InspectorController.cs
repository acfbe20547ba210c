/*
 * Inspector controller with no behaviour of its own: every overridden method has an empty body.
 * Only the constructor does work, creating an empty ModelElements list.
 */
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Family.Models;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Extensions;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Altavan.RevitXT.Family.Controllers
{
	class InspectorController : RvtController
    {
        #region [ Properties ]
        public List<InspectorModel> ModelElements { get; set; }
        /// <summary>
        /// The constructor does not assign this list, so it stays null until something else sets
        /// it.
        /// </summary>
        public List<InspectorModel> FilteredElements { get; set; }
        /// <summary>
        /// The constructor does not assign this list either, so it is also null until set
        /// elsewhere.
        /// </summary>
        public List<InspectorModel> SelectedElements { get; set; }
        public string TreeViewDisplayMembers { get; set; }
        public string TreeViewGroupingMembers { get; set; }
        #endregion

        #region [ Constructors ]
        public InspectorController(Autodesk.Revit.UI.UIApplication uiapp) : base(uiapp)
        {
            ModelElements = new List<InspectorModel>();
        }
        #endregion

        #region [ Methods - Override ]
        public override void LoadSettings()
        {
        }

        public override void SaveSettings()
        {
        }

        public override void Execute()
        {
        }

        /// <summary>
        /// Empty, so ModelElements stays empty after a read.
        /// </summary>
        public override void ReadData()
        {
        }

        public override void SaveData()
        {
        }

        public override void FilterData(string filter)
        {
        }

        public override void CheckedToSelected(int i)
        {
        }
        #endregion
    }
}
