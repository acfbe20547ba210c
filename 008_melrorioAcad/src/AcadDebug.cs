using System;
using System.Text;
using System.Diagnostics;
using System.Reflection;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace melrorio.Acad
{
    class xx_AcadDebug
    {
        public static void Message(string message, params object[] list)
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                // With no arguments the message is appended as is, so braces in it are never read
                // as placeholders.
                if (list == null || list.Length == 0)
                {
                    sb.AppendLine(message);
                }
                else
                {
                    sb.AppendFormat(message, list);
                }
            }
            catch (Exception)
            {
                // A malformed format string or too few arguments lands here; the raw message is
                // kept and each value goes on its own line.
                sb.AppendLine(message);

                if (list != null)
                {
                    foreach (object v in list)
                    {
                        sb.AppendFormat("{0}", v);
                        sb.AppendLine();
                    }
                }
            }
        }

        public static void Fail(string message, int errorCode)
        {
            StackFrame stackFrame = null;
            string method = "N/A";
            string file;
            string methodName;
            int line;

            StackTrace trace = new StackTrace();
            // Frame 0 is this method. Without a caller frame, method stays "N/A".
            if (trace.FrameCount > 1)
            {
                // Frame 1 is the direct caller, so a call through one of the overloads below
                // reports that overload, not the code that called it.
                stackFrame = trace.GetFrame(1);
                methodName = stackFrame.GetMethod().ToString();
                file = stackFrame.GetFileName();
                line = stackFrame.GetFileLineNumber();

                // The file name and line come back only when debug symbols are available.
                // Otherwise only the method signature is shown.
                if (file != null)
                {
                    method = string.Format("{0},{1},{2}", methodName, file, line);
                }
                else
                {
                    method = string.Format("{0}", methodName);
                }
            }

            // The placeholders are out of order on purpose, so the code prints first, e.g.
            // "ErrorCode: 5, bad input @ Void Run(),C:\a.cs,12".
            string error = string.Format("ErrorCode: {1}, {0} @ {2}", message, errorCode, method);

            Message(error);
        }

        public static void Fail(string message, int errorCode, object value1)
        {
            Fail(string.Format(message, value1), errorCode);
        }

        public static void Fail(string message, int errorCode, object value1, object value2)
        {
            Fail(string.Format(message, value1, value2), errorCode);
        }

        public static void Fail(string message, int errorCode, Exception ex)
        {
            Fail(message + "\n" + FormatException(ex), errorCode);
        }

        public static void Fail(string message, int errorCode, Exception ex, params object[] args)
        {
            Fail(string.Format(message, args), errorCode, ex);
        }

        public static string FormatException(Exception ex)
        {
            StringBuilder sb = new StringBuilder();

            if (ex != null)
            {
                // Braces are doubled so the text can later be used as a format string without
                // being read as placeholders.
                sb.Append(ex.ToString().Replace("{", "{{").Replace("}", "}}"));
            }

            if (ex is ReflectionTypeLoadException)
            {
                ReflectionTypeLoadException rtle = ex as ReflectionTypeLoadException;
                if (rtle.LoaderExceptions != null)
                {
                    sb.AppendLine();
                    sb.AppendLine("LoaderExceptions are: ");
                    foreach (Exception v in rtle.LoaderExceptions)
                    {
                        // Each loader exception is formatted recursively, so nested type-load
                        // failures are expanded too.
                        sb.AppendLine(FormatException(v));
                    }
                }
            }

            string s = sb.ToString();
            return s;
        }
    }

    public class xx_AcadDebugListener : TraceListener
    {
        /// <summary>
        /// Sends Trace and Debug output to the editor command line once this listener is
        /// registered.
        /// </summary>
        public override void Write(string message)
        {
            xx_Editor.WriteMessage(message);
        }
        public override void WriteLine(string message)
        {
            xx_Editor.WriteLine(message);
        }
    }
}
