using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Altavan.RevitXT.Analysis
{
    public static class AnalysisUpdateCommand
    {
        /// <summary>
        /// Refreshes the analysis values (insertion points, lengths, thicknesses) of every element with a
        /// category that already carries them, in one transaction. The calculators work on the active
        /// document, so a document that is not the active one is left as it is.
        /// </summary>
        public static void UpdateAnalysis(Document doc)
        {
            var uiapp = new UIApplication(doc.Application);
            if (uiapp.ActiveUIDocument?.Document != doc)
                return;
            List<Element> elements = new FilteredElementCollector(doc).WhereElementIsNotElementType().Where(e => e.Category != null).ToList();
            using (var t = new Transaction(doc, Msg.GetTranssactionName("Update analysis")))
            {
                t.Start();
                new ElementInsertionPoint(uiapp, 0, elements).Calculate(true);
                new ElementLength(uiapp, elements).Calculate(true);
                new ElementThickness(uiapp, 0, elements).Calculate(true);
                t.Commit();
            }
        }
    }
}
