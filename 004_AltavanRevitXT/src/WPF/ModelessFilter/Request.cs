using System.Collections.Generic;
using System.Threading;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.WPF.ModelessFilter
{
    /// <summary>
    /// What the modeless form asks Revit to do on its next idle pass.
    /// </summary>
    public enum RequestId
    {
        None = 0,
        SelectElements,
        IsolateElements,
        ResetIsolate,
        PaintElements,
        ResetPaint,
        ZoomToElements
    }

    /// <summary>
    /// The one pending request of the form, handed across threads without locks.
    /// </summary>
    public class Request
    {
        int _request = (int)RequestId.None;

        public List<Element> SelectedElements { get; set; } = new List<Element>();

        public Color PaintColor { get; set; } = Color.InvalidColorValue;

        /// <summary>
        /// Returns the pending request and leaves None in its place.
        /// </summary>
        public RequestId Take() => (RequestId)Interlocked.Exchange(ref _request, (int)RequestId.None);

        public void Make(RequestId request) => Interlocked.Exchange(ref _request, (int)request);
    }
}
