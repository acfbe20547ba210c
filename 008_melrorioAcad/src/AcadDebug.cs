/*
 * Forwards trace output to xx_Editor through a TraceListener, which receives messages only once
 * added to Trace.Listeners or Debug.Listeners.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Reflection;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace melrorio.Acad
{
    public class xx_AcadDebugListener : TraceListener
    {
        public override void Write(string message)
        {
            xx_Editor.WriteMessage(message);
        }
        /// <summary>
        /// Line-terminated messages go through xx_Editor.WriteLine rather than WriteMessage.
        /// </summary>
        public override void WriteLine(string message)
        {
            xx_Editor.WriteLine(message);
        }
    }
}
