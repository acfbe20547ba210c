// Stand-in for the Revit API (Autodesk.Revit.UI.Events and dialogs): idling, dialog-showing events and TaskDialog.
using System;

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs { }
    public class DialogBoxShowingEventArgs : EventArgs
    {
        internal DialogBoxShowingEventArgs(string dialogId) { DialogId = dialogId; }
        public string DialogId { get; }
        internal int OverriddenResult { get; private set; }
        public bool OverrideResult(int resultCode) { OverriddenResult = resultCode; return true; }
    }
    public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
    {
        /// <summary>Stand-in's own: the host makes one for a task dialog it is about to show.</summary>
        public TaskDialogShowingEventArgs(string dialogId, string message) : base(dialogId) { Message = message; }
        public string Message { get; }
    }
}

namespace Autodesk.Revit.UI
{
    public enum TaskDialogResult { No = 7, Close = 8 }

    /// <summary>Shows its text on standard output and is closed (the stand-in has no dialog of its own).</summary>
    public class TaskDialog
    {
        readonly string _title;
        public TaskDialog(string title) { _title = title; }
        public string MainInstruction { get; set; }
        public static TaskDialogResult Show(string title, string mainInstruction) => new TaskDialog(title) { MainInstruction = mainInstruction }.Show();
        public TaskDialogResult Show()
        {
            Console.WriteLine("[TaskDialog] " + _title + ": " + MainInstruction);
            return TaskDialogResult.Close;
        }
    }
}
