using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Altavan.RevitXT.WPF.ModelessFilter
{
    /// <summary>
    /// Carries out the modeless form's requests on the active document, inside the idle event.
    /// </summary>
    public static class RequestHandler
    {
        public static void Execute(UIApplication uiapp, RequestId request, List<Element> elements, Color color)
        {
            var uidoc = uiapp.ActiveUIDocument;
            var doc = uidoc.Document;
            var view = doc.ActiveView;
            var ids = elements.Where(e => e.IsValidObject).Select(e => e.Id).Distinct().ToList();
            switch (request)
            {
                case RequestId.SelectElements:
                    uidoc.Selection.SetElementIds(ids);
                    break;
                case RequestId.ZoomToElements:
                    if (ids.Count > 0) uidoc.ShowElements(ids);
                    break;
                case RequestId.IsolateElements:
                    if (ids.Count > 0) InTransaction(doc, "Isolate elements", () => view.IsolateElementsTemporary(ids));
                    break;
                case RequestId.ResetIsolate:
                    InTransaction(doc, "Reset isolate", () => view.DisableTemporaryViewMode(TemporaryViewMode.TemporaryHideIsolate));
                    break;
                case RequestId.PaintElements:
                case RequestId.ResetPaint:
                    InTransaction(doc, request == RequestId.PaintElements ? "Paint elements" : "Reset paint", () =>
                    {
                        foreach (var id in ids)
                        {
                            var ogs = new OverrideGraphicSettings();
                            if (request == RequestId.PaintElements && color.IsValid)
                                ogs.SetProjectionLineColor(color).SetSurfaceForegroundPatternColor(color).SetCutLineColor(color);
                            view.SetElementOverrides(id, ogs);
                        }
                    });
                    break;
            }
            uidoc.RefreshActiveView();
        }

        static void InTransaction(Document doc, string name, System.Action action)
        {
            using (var t = new Transaction(doc, Msg.GetTranssactionName(name)))
            {
                t.Start();
                action();
                t.Commit();
            }
        }
    }
}
