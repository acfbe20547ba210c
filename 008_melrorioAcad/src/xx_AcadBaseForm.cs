using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace melrorio.Acad
{
   /// <summary>
   /// Summary description for AcadBaseForm.
   /// </summary>
   public class xx_AcadBaseForm : System.Windows.Forms.Form
   {
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Shared by all live forms so that only one form at a time has its data-changed handlers
      /// attached.
      /// </summary>
      private static List<xx_AcadBaseForm> m_instances = new List<xx_AcadBaseForm>();

      public xx_AcadBaseForm()
      {
         //
         // Required for Windows Form Designer support
         //
         if (!DesignMode) {
            // Detaches every other form's handlers. This form is not in the list yet, so none of
            // its own handlers are touched.
            RemoveAllDataChangedEventHandlers();
            m_instances.Add(this);
         }
         InitializeComponent();
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         // Runs even when disposing is false, so the static list never keeps a disposed form.
         m_instances.Remove(this);
         if( disposing )
         {
            if( components != null )
               components.Dispose();
         }
         base.Dispose( disposing );
      }

      /// <summary>
      /// Clears the handlers of every form first, so after this only this form's handlers are
      /// attached, and never twice.
      /// </summary>
      protected virtual void AddEventHandlers()
      {
         RemoveAllDataChangedEventHandlers();

         OnNotifyAddEventHandlers(EventArgs.Empty);
         AddDataChangedEvents();
      }

      /// <summary>
      /// No other event handlers must be registered
      /// </summary>
      protected static void RemoveAllDataChangedEventHandlers()
      {
         // A handler that opens or disposes a form while this loop runs changes the list and makes
         // the loop throw.
         foreach (xx_AcadBaseForm o in m_instances) {
            o.RemoveEventHandlers();
         }
      }

      protected virtual void RemoveEventHandlers()
      {
         OnNotifyRemoveEventHandlers(EventArgs.Empty);
         RemoveDataChangedEvents();
      }

      protected virtual void AddDataChangedEvents()
      {
         OnNotifyAddDataChangedEvents(EventArgs.Empty);
      }

      protected virtual void RemoveDataChangedEvents()
      {
         OnNotifyRemoveDataChangedEvents(EventArgs.Empty);
      }

      #region Custom Events
      //***************************************************
      // Custom Events

      public event EventHandler NotifyAddDataChangedEvents;

      public event EventHandler NotifyRemoveDataChangedEvents;

      public event EventHandler NotifyAddEventHandlers;

      public event EventHandler NotifyRemoveEventHandlers;

      protected virtual void OnNotifyAddDataChangedEvents(EventArgs e)
      {
         if (NotifyAddDataChangedEvents != null) {
            NotifyAddDataChangedEvents(this, e);
         }
      }

      protected virtual void OnNotifyRemoveDataChangedEvents(EventArgs e)
      {
         if (NotifyRemoveDataChangedEvents != null) {
            NotifyRemoveDataChangedEvents(this, e);
         }
      }

      protected virtual void OnNotifyAddEventHandlers(EventArgs e)
      {
         if (NotifyAddEventHandlers != null) {
            NotifyAddEventHandlers(this, e);
         }
      }

      protected virtual void OnNotifyRemoveEventHandlers(EventArgs e)
      {
         if (NotifyRemoveEventHandlers != null) {
            NotifyRemoveEventHandlers(this, e);
         }
      }
      #endregion Custom Events

      /// <summary>
	   /// On close : Save all Registry values
	   /// </summary>
      protected override void OnClosed(EventArgs e)
      {
         if (!DesignMode) {
            // Runs after Closing was not cancelled, so values are saved only when the form really
            // closes.
            SaveRegistryValues();
         }

         base.OnClosed(e);
      }

      protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
      {
         // The base call runs first so subscribers can set Cancel. Handlers are detached only if
         // the close goes ahead.
         base.OnClosing(e);

         if (!e.Cancel) {
            RemoveEventHandlers();
         }
      }

      /// <summary>
      /// If switching between forms, 
      /// ensure that this form's event handlers are in place
      /// </summary>
      protected override void OnActivated(EventArgs e)
      {
         // Activating a form moves handler ownership to it from whichever form had it.
         base.OnActivated(e);

         if (!DesignMode) {
            RemoveAllDataChangedEventHandlers();
            AddEventHandlers();
         }
      }

      protected override void OnLoad(EventArgs e)
      {
         // The wait cursor stays from load until OnShown restores the default.
         Cursor = Cursors.WaitCursor;
         base.OnLoad(e);
         xx_WinFormUtil.MoveFormOnScreen(this);

         if (!DesignMode) {
            // Values are loaded before handlers are attached, so filling controls does not trigger
            // data-changed handling.
            LoadRegistryValues();
            AddEventHandlers();
         }
      }

      protected override void OnShown(EventArgs e)
      {
         base.OnShown(e);
         Cursor = Cursors.Default;
      }

      #region Registry Values
      //***************************************************
      // Load / Save of Registry Values

      /// <summary>
      /// Called when form loads : Retrieves engineering data from registry
      /// </summary>
      protected virtual void LoadRegistryValues()
      {}

      /// <summary>
      /// Called when form exits : Saves engineering data to registry
      /// </summary>
      protected virtual void SaveRegistryValues()
      {}
      #endregion Registry Values

      #region Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Text = "xx_AcadBaseForm";
      }
      #endregion
   }
}
