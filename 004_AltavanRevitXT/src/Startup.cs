/*
 * Revit external application that builds the add-in's ribbon and hosts the modeless filter form.
 * OnStartup records the executing assembly, starts logging and localisation and attaches document
 * and dialog events. It then looks for *.ribbon files in the add-in folder and hands them to
 * RibbonService; outside demo mode it may build the about form. ShowFilterForm creates a single
 * form and attaches the Idling handler, which runs that form's queued requests inside Revit's API
 * context and refreshes its filter. DocumentChanged forwards changed element ids to the form's
 * controller, and OnShutdown disposes the form and the alert and detaches handlers.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Analysis;
using Altavan.RevitXT.Loader;
using Altavan.RevitXT.WPF;
using Altavan.RevitXT.Loader.Template;
using Altavan.RevitXT.WPF.ModelessFilter;
using RibbonService = Altavan.RevitXT.Library.RibbonService;
using Application = Altavan.RevitXT.Library.Application;
using Settings = Altavan.RevitXT.Properties.Settings;

using static Altavan.Library.Messages;

namespace Altavan.RevitXT
{
    /// <summary>
    /// Application to setup the ribbon
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    public class Startup : IExternalApplication
    {
        /// <summary>
        /// The add-in folder, filled in OnStartup from Application.ApplicationPath. It is passed by
        /// ref to LoadRibbonFiles, which may replace it.
        /// </summary>
        private string _rootFolder = "";

        /// <summary>
        /// Ribbon panels, keyed by string. Like the two collections below, it is filled through ref
        /// parameters of LoadRibbonFiles during OnStartup.
        /// </summary>
        Dictionary<string, RibbonPanel> _panels = new Dictionary<string, RibbonPanel>();
        Dictionary<string, PulldownButton> _pullDowns = new Dictionary<string, PulldownButton>();
        List<RibbonItem> _buttons = new List<RibbonItem>();

        /// <summary>
        /// Set through a ref parameter by LoadRibbonFiles.
        /// </summary>
        private bool _ribbonAvailable;

        /// <summary>
        /// The current process handle, captured at startup just before the about form is built.
        /// </summary>
        private WindowHandle _hWndRevit;

        /// <summary>
        /// Static reference to the running instance, assigned at the start of OnStartup, which
        /// gives static code access to instance members such as ShowFilterForm.
        /// </summary>
        internal static Startup _thisApp = null;

        /// <summary>
        /// Holds at most one live filter form. ShowFilterForm replaces it only once it is null or
        /// disposed, and IdlingHandler detaches itself when the form is gone.
        /// </summary>
        private ModelessForm _filterForm = null;
        /// <summary>
        /// Reset to CommandEnum.None after each document change that reaches an open filter form.
        /// </summary>
        internal static CommandEnum _activeCommand;

        #region OnShutdown
        /// <summary>
        ///  Shut down the add-in
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            // All cleanup steps share one try with an empty catch. A failure skips the remaining
            // steps, but shutdown still reports Succeeded.
            try
            {
                // Both flags are checked first so the alert is never disposed twice or while its
                // disposal is under way.
                if (Msg.DesktopAlert != null && !Msg.DesktopAlert.IsDisposed && !Msg.DesktopAlert.IsDisposing)
                {
                    Msg.DesktopAlert.Dispose();
                }

                // A new delegate that wraps the same instance method compares equal to the one
                // added in OnStartup, so this line detaches it.
                application.DialogBoxShowing -= new EventHandler<DialogBoxShowingEventArgs>(application_DialogBoxShowing);

                // close filter form

                if (_filterForm != null && !_filterForm.IsDisposed)
                {
                    _filterForm.Dispose();
                    _filterForm = null;
                }

                // Detaching Idling here stops filter processing even if the form is still open.
                application.Idling -= IdlingHandler;
            }
            catch (Exception) { }
            return Result.Succeeded;
        }
        #endregion

        #region OnStartup
        /// <summary>
        ///  initialize all set up stuff
        /// </summary>
        public Result OnStartup(UIControlledApplication application)
        {
            _filterForm = null;
            _thisApp = this;

            try
            {
                // This is set first, before ApplicationPath, the log file name and the language
                // file are read from Application.
                RevitXT.Library.Application.BaseAssembly = Assembly.GetExecutingAssembly();
                _rootFolder = Application.ApplicationPath;
                TalnenixLog.Init(Application.LogFilename);
                Locale.Init(Application.LanguageFile());
                application.ControlledApplication.DocumentChanged
                    += new EventHandler<DocumentChangedEventArgs>
                        (ControlledApplication_DocumentChanged);
                application.ControlledApplication.DocumentClosed
                    += new EventHandler<DocumentClosedEventArgs>
                        (ControlledApplication_DocumentClosed);
                application.ControlledApplication.DocumentCreated
                    += new EventHandler<DocumentCreatedEventArgs>
                        (ControlledApplication_DocumentCreated);
                application.ControlledApplication.DocumentOpened
                    += new EventHandler<DocumentOpenedEventArgs>
                        (ControlledApplication_DocumentOpened);
                // Only the add-in folder itself is searched. With no *.ribbon file the add-in
                // warns and reports Failed, and the four document events above stay attached.
                var rootfolder = new DirectoryInfo(_rootFolder);
                var ribbonFile = rootfolder.GetFiles("*.ribbon");
                if (ribbonFile.Count() == 0)
                {
                    ShowWarning(Locale._T("No ribbon file found."));
                    return Result.Failed;
                }
                // The module id comes from the first name that GetFiles returns; the full array
                // still goes to LoadRibbonFiles.
                Msg.RefreshModuleID(ribbonFile[0].Name);
                
                // The save, sync and dialog handlers are attached only after a ribbon file has
                // been found.
                application.ControlledApplication.DocumentSaving += new EventHandler<DocumentSavingEventArgs>(ControlledApplication_DocumentSaving);
                application.ControlledApplication.DocumentSynchronizingWithCentral += new EventHandler<DocumentSynchronizingWithCentralEventArgs>(ControlledApplication_DocumentSynchronizingWithCentral);
                application.DialogBoxShowing += new EventHandler<DialogBoxShowingEventArgs>(application_DialogBoxShowing);

                // Set through ref by LoadRibbonFiles; when it is true, the update check is
                // skipped.
                bool demoMode = false;
                // True means the ribbon loaded and startup succeeds. False reports Cancelled and
                // leaves all attached handlers in place.
                if (RibbonService.LoadRibbonFiles(
                    application, 
                    ref _ribbonAvailable, 
                    ref _rootFolder, 
                    ribbonFile, 
                    true, 
                    ref _panels, 
                    ref _pullDowns, 
                    ref _buttons, 
                    ref demoMode))
                {
                    // check for updates online
                    if (!demoMode)
                    {
                        // The update check runs only when the ribbon loaded, demo mode is off and
                        // this setting is on.
                        if (Settings.Default.CheckForNewVersionOnStartup)
                        {
                            try
                            {
                                _hWndRevit = ProcessFocus.GetCurrentProcessHandle();
                                // The about form is built and its reference discarded. Any
                                // exception is logged rather than thrown, so startup still returns
                                // Succeeded.
                                var da = new AboutForm(Msg.GetPartnerEnum(), true);
                            }
                            catch (Exception ex)
                            {
                                TalnenixLog.LogError(ex.ToString());
                            }
                        }
                    }
                    return Result.Succeeded;
                }
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region ControlledApplication_DocumentOpened
        private void ControlledApplication_DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {

        }
        #endregion
        #region ControlledApplication_DocumentCreated
        private void ControlledApplication_DocumentCreated(object sender, DocumentCreatedEventArgs e)
        {

        }
        #endregion
        #region ControlledApplication_DocumentClosed
        private void ControlledApplication_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
        }
        #endregion

        #region ControlledApplication_DocumentChanged
        private void ControlledApplication_DocumentChanged(
            object sender, DocumentChangedEventArgs e)
        {
            // All three id sets are read on every change, even with no form open. The transaction
            // names are read and discarded.
            var added = e.GetAddedElementIds();
            var deleted = e.GetDeletedElementIds();
            var modified = e.GetModifiedElementIds();
            var _ = e.GetTransactionNames();

            // Ids reach the controller in add, remove, modify order. The active command is reset
            // only when a form exists.
            if (_filterForm != null)
            { 
            _filterForm.Controller.AddElements(added);
            _filterForm.Controller.RemoveElements(deleted);
            _filterForm.Controller.ModifyElements(modified);
            _activeCommand = CommandEnum.None;
            }
        }
        #endregion

        #region application_DialogBoxShowing
        private void application_DialogBoxShowing(object sender, DialogBoxShowingEventArgs e)
        {
            // Only task dialogs whose message ends with this exact text get an automatic No. Every
            // other dialog shows normally, as do all dialogs when the setting is off.
            if (Settings.Default.DismissAttachFloorDialog)
            {
                // We are only suppressing task dialogs.
                var td = e as TaskDialogShowingEventArgs;

                // Filter on the message text so we only suppress the
                // attach-to-floor dialog.
                if (td != null && td.Message.EndsWith("to attach to its bottom?"))
                {
                    e.OverrideResult((Int32)Autodesk.Revit.UI.TaskDialogResult.No);
                }
            }
        }
        #endregion
        #region ControlledApplication_DocumentPrinting
        private void ControlledApplication_DocumentPrinting(object sender, DocumentPrintingEventArgs e)
        {

        }
        #endregion

        #region ControlledApplication_DocumentSynchronizingWithCentral - detect worksharing
        private void ControlledApplication_DocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs e)
        {
            // update analyses
            if (Settings.Default.UpdateValuesOnSync)
            {
                // Sync and save each update analyses under their own setting. With both on, a save
                // and a later sync each run the update.
                AnalysisUpdateCommand.UpdateAnalysis(e.Document);
            }
        }
        #endregion

        #region ControlledApplication_DocumentSaving
        private void ControlledApplication_DocumentSaving(object sender, DocumentSavingEventArgs e)
        {
            if (Settings.Default.UpdateValuesOnSave)
            {
                AnalysisUpdateCommand.UpdateAnalysis(e.Document);
            }
        }

        #endregion

        public void IdlingHandler(object sender, IdlingEventArgs args)
        {
            // Revit passes the UIApplication as the Idling sender. A failed cast or a missing
            // active document takes the early path.
            var uiapp = sender as UIApplication;
            if (uiapp == null || uiapp.ActiveUIDocument == null
              || uiapp.ActiveUIDocument.Document == null)
            {
                // With no active document, a live controller filters once more and is then
                // dropped. The next idle that has a document builds a fresh controller in
                // FilterForm_Idling, and the handler stays attached.
                if (_filterForm.Controller != null)
                {
                    _filterForm.FilterModelElements();
                    _filterForm.Controller = null;
                }
                return;
            }

            // Once the form is closed, the handler removes itself; ShowFilterForm attaches it
            // again with the next form.
            if (_filterForm == null || _filterForm.IsDisposed)
            {
                uiapp.Idling -= IdlingHandler;
            }
            else
            {
                FilterForm_Idling(uiapp);
            }
        }
        public void ShowFilterForm(UIApplication uiapp)
        {
            // Checking for a live form keeps one form and one Idling subscription, so repeated
            // calls while it is open do nothing.
            if (_filterForm == null || _filterForm.IsDisposed)
            {
                _filterForm = new ModelessForm(uiapp);
                _filterForm.Show();
                uiapp.Idling += IdlingHandler;
            }
        }


        private void FilterForm_Idling(UIApplication uiapp)
        {
            if (_filterForm != null)
            {
                // A new controller is built when none exists or its file name differs from the
                // active document's path, for example after switching from one open project to
                // another.
                if (_filterForm.Controller == null
                  || _filterForm.Controller.FileName.IsNotEqualTo(
                    uiapp.ActiveUIDocument.Document.PathName))
                {
                    _filterForm.Controller = new ModelessFilterController(uiapp);
                }

                // The pending request id and the selection are read from the form's request object
                // on each idle.
                RequestId request = _filterForm.Request.Take();
                List<Element> selection = _filterForm.Request.SelectedElements;

                // Requests run here because Revit allows API calls during Idling, which a modeless
                // form's own event handlers cannot make directly.
                if (RequestId.None != request)
                {
                    try
                    {                        
                        // Exceptions from the handler are swallowed. The finally block still wakes
                        // the form, so it is re-enabled even after a failed request.
                        RequestHandler.Execute(uiapp, request, selection, 
                            _filterForm.Request.PaintColor);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Re-enable main dialog too:
                        _filterForm.WakeUp();
                    }
                }
                else
                {
                    // Console thread was idle without ERF requests.
                    // Routine model and dimension change checks go here:

                    _filterForm.FilterModelElements();
                }
            }
        }

        /// <summary>
        /// Dropping the controller makes the next FilterForm_Idling build a new one for the active
        /// document.
        /// </summary>
        private void DisposeControllers()
        {
            if (_filterForm != null)
            {
                _filterForm.Controller = null;
            }
        }
    }
}
