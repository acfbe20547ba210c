using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.Library.Controllers
{
    using View = Autodesk.Revit.DB.View; // the namespace Altavan.RevitXT.View would be found first

    /// <summary>
    /// The base of the command controllers: the Revit session, document, active view and selection they work
    /// on, the project units, Revit's window as the owner of their dialogs, and the log of what they did.
    /// A controller loads its settings and reads its data itself; the steps it leaves out do nothing.
    /// </summary>
    public class RvtController
    {
        public RvtController(UIApplication uiapp)
        {
            UiApp = uiapp;
            UiDoc = uiapp.ActiveUIDocument;
            Doc = UiDoc.Document;
            ActiveView = Doc.ActiveView;
            RvtSelection = UiDoc.Selection;
            Pud = new ProjectUnitData(Doc.MyUnits(), uiapp);
            HWndRevit = ProcessFocus.GetCurrentProcessHandle();
            Logs = new List<LogModel>();
        }

        public UIApplication UiApp { get; private set; }
        public UIDocument UiDoc { get; private set; }
        public Document Doc { get; private set; }
        public View ActiveView { get; private set; }
        public Autodesk.Revit.UI.Selection.Selection RvtSelection { get; private set; }
        public ProjectUnitData Pud { get; private set; }
        public IWin32Window HWndRevit { get; private set; }
        public List<LogModel> Logs { get; private set; }
        public List<Workset> Worksets { get; set; }

        /// <summary>
        /// The text in the user's language.
        /// </summary>
        protected static string _T(string text) => Locale._T(text);

        public virtual void LoadSettings() { }
        public virtual void SaveSettings() { }
        public virtual void Execute() { }
        public virtual void ReadData() { }
        public virtual void SaveData() { }
        public virtual void FilterData(string filter) { }
        public virtual void CheckedToSelected(int i) { }

        /// <summary>
        /// Lets go of the Revit objects once the command is done with the controller.
        /// </summary>
        public void Cleanup()
        {
            Pud?.Cleanup();
            Pud = null;
            RvtSelection = null;
            ActiveView = null;
            Doc = null;
            UiDoc = null;
            UiApp = null;
        }
    }
}
