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
    public interface IExternalApplication { Result OnStartup(UIControlledApplication application); Result OnShutdown(UIControlledApplication application); }
    public interface IExternalCommandAvailability { bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories); }

    public class ExternalCommandData
    {
        /// <summary>Stand-in's own: the host makes one for each command it runs.</summary>
        public ExternalCommandData(UIApplication app) { Application = app; }
        public UIApplication Application { get; }
        public View View => Application.ActiveUIDocument?.Document.ActiveView;
    }

    public class UIApplication
    {
        /// <summary>Stand-in's own: the UI session over an application (host runner and tests).</summary>
        public UIApplication(ApplicationServices.Application app) { Application = app; }
        public ApplicationServices.Application Application { get; }
        /// <summary>The active document is the session's: every UIApplication over one Application sees the same.</summary>
        public UIDocument ActiveUIDocument { get { return Application.ActiveUIDocument as UIDocument; } private set { Application.ActiveUIDocument = value; } }
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<Events.DialogBoxShowingEventArgs> DialogBoxShowing;

        public UIDocument OpenAndActivateDocument(string path)
        {
            var doc = Application.OpenDocumentFile(path);
            ActiveUIDocument = new UIDocument(doc);
            return ActiveUIDocument;
        }
        /// <summary>Stand-in's own: the host calls this when it has nothing to do.</summary>
        public void RaiseIdling() => Idling?.Invoke(this, new IdlingEventArgs());
        /// <summary>Stand-in's own: the host shows a dialog; handlers may answer it. Returns the answer, or 0 when it is left to the user.</summary>
        public int RaiseDialogBoxShowing(Events.DialogBoxShowingEventArgs e) { DialogBoxShowing?.Invoke(this, e); return e.OverriddenResult; }
    }


    public class UIDocument
    {
        /// <summary>Stand-in's own: the UI side of a document.</summary>
        public UIDocument(Document doc) { Document = doc; Selection = new Selection.Selection(doc); }
        public Document Document { get; }
        public Selection.Selection Selection { get; }
        public View ActiveView { get { return Document.ActiveView; } set { Document.ActiveView = value; } }
        // Zooming and redrawing change nothing in the model: the stand-in has no screen.
        public void ShowElements(ICollection<ElementId> ids) { }
        public void ShowElements(ElementId id) { }
        public void ShowElements(Element e) { }
        public void RefreshActiveView() { }
        public IList<UIView> GetOpenUIViews() => Document.ActiveView == null ? new List<UIView>() : new List<UIView> { new UIView(Document.ActiveView) };
    }

    public class UIView
    {
        internal UIView(View v) { ViewId = v.Id; }
        public ElementId ViewId { get; }
        public void ZoomAndCenterRectangle(XYZ a, XYZ b) { }
        public void ZoomToFit() { }
    }

    public class UIControlledApplication
    {
        readonly UIApplication _ui;
        readonly List<RibbonPanel> _panels = new List<RibbonPanel>();
        /// <summary>Stand-in's own: what the host hands to an add-in's OnStartup.</summary>
        public UIControlledApplication(UIApplication ui) { _ui = ui; ControlledApplication = new ApplicationServices.ControlledApplication(ui.Application); }
        public ApplicationServices.ControlledApplication ControlledApplication { get; }
        public IntPtr MainWindowHandle => IntPtr.Zero;
        public event EventHandler<IdlingEventArgs> Idling { add { _ui.Idling += value; } remove { _ui.Idling -= value; } }
        public event EventHandler<Events.DialogBoxShowingEventArgs> DialogBoxShowing { add { _ui.DialogBoxShowing += value; } remove { _ui.DialogBoxShowing -= value; } }

        public void CreateRibbonTab(string tabName)
        {
            if (Autodesk.Windows.RibbonControl.Shared.Tabs.Any(t => t.Title == tabName)) throw new Exceptions.ArgumentException("Tab " + tabName + " already exists.");
            Autodesk.Windows.RibbonControl.Shared.Tabs.Add(new Autodesk.Windows.RibbonTab { Title = tabName, Id = tabName, Name = tabName });
        }
        public RibbonPanel CreateRibbonPanel(string panelName) => CreateRibbonPanel("Add-Ins", panelName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (_panels.Any(p => p.Tab == tabName && p.Name == panelName)) throw new Exceptions.ArgumentException("Panel " + panelName + " already exists.");
            var p = new RibbonPanel(tabName, panelName);
            _panels.Add(p);
            return p;
        }
        public List<RibbonPanel> GetRibbonPanels() => _panels.ToList();
        public List<RibbonPanel> GetRibbonPanels(string tabName) => _panels.Where(p => p.Tab == tabName).ToList();
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }
    public interface ISelectionFilter { bool AllowElement(Element elem); bool AllowReference(Reference reference, XYZ position); }

    public class Selection
    {
        readonly Document _doc;
        List<ElementId> _ids = new List<ElementId>();
        internal Selection(Document doc) { _doc = doc; }
        public ICollection<ElementId> GetElementIds() => _ids.Where(i => _doc.GetElement(i) != null).ToList();
        public void SetElementIds(ICollection<ElementId> ids) { _ids = ids.ToList(); }
        /// <summary>Picking needs a user at the model: the stand-in has none, so a pick is cancelled as Escape would.</summary>
        public Reference PickObject(ObjectType t) => throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
        public Reference PickObject(ObjectType t, string prompt) => PickObject(t);
        public Reference PickObject(ObjectType t, ISelectionFilter f, string prompt) => PickObject(t);
        public IList<Reference> PickObjects(ObjectType t) => throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
        public IList<Reference> PickObjects(ObjectType t, string prompt) => PickObjects(t);
        public IList<Reference> PickObjects(ObjectType t, ISelectionFilter f, string prompt) => PickObjects(t);
        public XYZ PickPoint(string prompt) => throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
    }
}
