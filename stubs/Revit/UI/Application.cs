// Stand-in for the Revit API (Autodesk.Revit.UI): the UI session, documents with a selection, commands and applications.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalCommand { Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements); }
    public interface IExternalCommandAvailability { bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories); }
    public interface IExternalApplication { Result OnStartup(UIControlledApplication application); Result OnShutdown(UIControlledApplication application); }

    public class ExternalCommandData
    {
        /// <summary>Stand-in's own: the host makes one for each command it runs.</summary>
        public ExternalCommandData(UIApplication app) { Application = app; }
        public UIApplication Application { get; }
    }

    public class UIApplication
    {
        /// <summary>Stand-in's own: the UI session over an application (host runner and tests).</summary>
        public UIApplication(ApplicationServices.Application app) { Application = app; }
        public ApplicationServices.Application Application { get; }
        /// <summary>The active document is the session's: every UIApplication over one Application sees the same.</summary>
        public UIDocument ActiveUIDocument => Application.ActiveUIDocument as UIDocument;
        /// <summary>The drawing area: the screen's working area.</summary>
        public Rectangle DrawingAreaExtents { get { var a = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea; return new Rectangle(a.Left, a.Top, a.Right, a.Bottom); } }
        public event EventHandler<IdlingEventArgs> Idling;
        internal event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

        public UIDocument OpenAndActivateDocument(string path)
        {
            var ui = new UIDocument(Application.OpenDocumentFile(path));
            Application.ActiveUIDocument = ui;
            return ui;
        }
        /// <summary>Stand-in's own: the host calls this when it has nothing to do.</summary>
        public void RaiseIdling() => Idling?.Invoke(this, new IdlingEventArgs());
        /// <summary>Stand-in's own: the host shows a dialog; handlers may answer it. Returns the answer, or 0 when it is left to the user.</summary>
        public int RaiseDialogBoxShowing(DialogBoxShowingEventArgs e) { DialogBoxShowing?.Invoke(this, e); return e.OverriddenResult; }
    }

    public class Rectangle
    {
        public Rectangle(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }

    public class UIDocument
    {
        internal UIDocument(Document doc) { Document = doc; Selection = new Selection.Selection(doc); }
        public Document Document { get; }
        public Selection.Selection Selection { get; }
        // Zooming and redrawing change nothing in the model: the stand-in has no screen.
        public void ShowElements(ICollection<ElementId> ids) { }
        public void RefreshActiveView() { }
        /// <summary>The views open in the window: the active one.</summary>
        public IList<UIView> GetOpenUIViews() => new List<UIView> { new UIView(Document.ActiveView.Id) };
        public View ActiveView { get => Document.ActiveView; set => Document.ActiveView = value; }
    }

    public class UIView
    {
        internal UIView(ElementId viewId) { ViewId = viewId; }
        public ElementId ViewId { get; }
        public void ZoomAndCenterRectangle(XYZ corner1, XYZ corner2) { }
        public void ZoomToFit() { }
    }

    public class UIControlledApplication
    {
        readonly UIApplication _ui;
        readonly List<RibbonPanel> _panels = new List<RibbonPanel>();
        /// <summary>Stand-in's own: what the host hands to an add-in's OnStartup.</summary>
        public UIControlledApplication(UIApplication ui) { _ui = ui; ControlledApplication = new ApplicationServices.ControlledApplication(ui.Application); }
        public ApplicationServices.ControlledApplication ControlledApplication { get; }
        public event EventHandler<IdlingEventArgs> Idling { add { _ui.Idling += value; } remove { _ui.Idling -= value; } }
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing { add { _ui.DialogBoxShowing += value; } remove { _ui.DialogBoxShowing -= value; } }

        public void CreateRibbonTab(string tabName)
        {
            if (Autodesk.Windows.RibbonControl.Shared.Tabs.Any(t => t.Title == tabName)) throw new ArgumentException("Tab " + tabName + " already exists.");
            Autodesk.Windows.RibbonControl.Shared.Tabs.Add(new Autodesk.Windows.RibbonTab { Title = tabName });
        }
        public RibbonPanel CreateRibbonPanel(string panelName) => CreateRibbonPanel("Add-Ins", panelName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (_panels.Any(p => p.Tab == tabName && p.Name == panelName)) throw new ArgumentException("Panel " + panelName + " already exists.");
            var p = new RibbonPanel(tabName, panelName);
            _panels.Add(p);
            return p;
        }
        public List<RibbonPanel> GetRibbonPanels() => _panels.ToList();
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element, Face }
    public interface ISelectionFilter { bool AllowElement(Element elem); bool AllowReference(Reference reference, XYZ position); }

    public class Selection
    {
        readonly Document _doc;
        List<ElementId> _ids = new List<ElementId>();
        internal Selection(Document doc) { _doc = doc; }
        public ICollection<ElementId> GetElementIds() => _ids.Where(i => _doc.GetElement(i) != null).ToList();
        public void SetElementIds(ICollection<ElementId> ids) { _ids = ids.ToList(); }
        /// <summary>Stand-in's own: the user at the model, given the prompt, answers an element id (for a face, the id and a
        /// face of its box: top, bottom, north, south, east or west); an empty answer,
        /// "Escape" or none (null, no one set to answer) cancels the pick, as Escape does in Revit.</summary>
        public static Func<string, string> PickInput { get; set; }
        public Reference PickObject(ObjectType t, string prompt) => PickObject(t, null, prompt);
        /// <summary>An element that the filter refuses can't be picked: the prompt is given again.</summary>
        public Reference PickObject(ObjectType t, ISelectionFilter filter, string prompt)
        {
            while (true)
            {
                var answer = (PickInput?.Invoke(prompt) ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                int id;
                if (answer.Length == 0 || answer[0].Equals("Escape", StringComparison.OrdinalIgnoreCase) || !int.TryParse(answer[0], out id))
                    throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
                var e = _doc.GetElement(new ElementId(id));
                var face = t == ObjectType.Face ? Array.IndexOf(new[] { "east", "west", "north", "south", "top", "bottom" }, answer.Length > 1 ? answer[1].ToLowerInvariant() : "") : -1;
                if (e != null && (filter == null || filter.AllowElement(e)) && (t != ObjectType.Face || face >= 0 && e.BoxFace(face) != null)) return new Reference(e.Id, face >= 0 ? e.BoxFace(face) : null);
            }
        }
        /// <summary>A point on the work plane: the answer "x,y" or "x,y,z" (z: the plane's height, 0 without one); another answer cancels.</summary>
        public XYZ PickPoint(ObjectSnapTypes snap, string prompt)
        {
            var c = (PickInput?.Invoke(prompt) ?? "").Split(',').Select(x => { double d; return double.TryParse(x.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (double?)d : null; }).ToList();
            if ((c.Count != 2 && c.Count != 3) || c.Any(x => x == null))
                throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return new XYZ(c[0].Value, c[1].Value, c.Count == 3 ? c[2].Value : _doc.ActiveView?.SketchPlane?.GetPlane().Origin.Z ?? 0);
        }
    }
    public enum ObjectSnapTypes { Nearest }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>Thrown when the user cancels a pick with Escape.</summary>
    public class OperationCanceledException : System.OperationCanceledException
    {
        public OperationCanceledException(string message) : base(message) { }
    }
}
