using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace melrorio.Acad
{
    /// <summary>
    /// Static helpers over the active document's editor. Every member quietly does nothing, or
    /// returns a default, when no document is active.
    /// </summary>
    public class xx_Editor
    {
        /// <summary>
        /// Prints a message to the command prompt.
        /// </summary>
        /// <param name="message">See AutoCAD API Editor.WriteMessage.</param>
        /// <returns>See AutoCAD API Editor.WriteMessage.</returns>
        public static void WriteMessage(string message)
        {
            // With no active document the message is dropped silently instead of throwing.
            Autodesk.AutoCAD.EditorInput.Editor editor = GetCurrentEditor();
            if (editor != null)
                editor.WriteMessage(message);
        }

        /// <summary>
        /// Prints a formated message to the command prompt.
        /// </summary>
        /// <param name="message">See AutoCAD API Editor.WriteMessage.</param>
        /// <param name="parameters">See AutoCAD API Editor.WriteMessage.</param>
        /// <returns>See AutoCAD API Editor.WriteMessage.</returns>
        public static void WriteMessage(string message, params object[] parameters)
        {
            Autodesk.AutoCAD.EditorInput.Editor editor = GetCurrentEditor();
            if (editor != null)
                editor.WriteMessage(message, parameters);
        }

        /// <summary>
        /// Writes a message.
        /// </summary>
        /// <param name="message">The message to write.</param>
        /// <param name="parameters">If there is a parameter a writemessage with parameters is called otherwise a standard write message.</param>
        /// <returns>See AutoCAD API Editor.WriteMessage.</returns>
        public static void WriteLine(string message,
            params object[] parameters)
        {
            // A null or empty parameter array takes the plain overload, so braces in a literal
            // message are not read as format placeholders.
            if ((parameters != null) && (parameters.Length > 0))
                WriteMessage(message + "\n", parameters);
            else
                WriteMessage(message + "\n");
        }

        /// <summary>
        /// See AutoCAD API Editor.SelectImplied
        /// </summary>
        public static ObjectIdCollection SelectImplied
        {
            get
            {
                // A fresh collection is built on every read, so changing it does not change the
                // editor's selection.
                ObjectIdCollection idCollection = new ObjectIdCollection();
                Autodesk.AutoCAD.EditorInput.Editor curEditor = GetCurrentEditor();
                if (curEditor != null)
                {
                    PromptSelectionResult psr = curEditor.SelectImplied();
                    // Any status other than OK, including an empty pickfirst set, gives an empty
                    // collection rather than null.
                    if (psr.Status == PromptStatus.OK)
                    {
                        for (int i = 0; i < psr.Value.Count; i++)
                        {
                            idCollection.Add(psr.Value[i].ObjectId);
                        }
                    }
                }
                return idCollection;
            }
            set
            {
                // The ids are copied into an array because SetImpliedSelection takes an array, not
                // an ObjectIdCollection. A null value throws from the foreach before any editor is
                // touched.
                List<ObjectId> objsToAdd = new List<ObjectId>();
                foreach (ObjectId ent in value)
                    objsToAdd.Add(ent);
                Autodesk.AutoCAD.EditorInput.Editor ed = GetCurrentEditor();
                if (ed != null)
                    ed.SetImpliedSelection(objsToAdd.ToArray());
            }
        }

        public static void Regen()
        {
            Autodesk.AutoCAD.EditorInput.Editor curEditor = GetCurrentEditor();
            if (curEditor != null)
                curEditor.Regen();
        }

        /// <summary>
        /// CurrentUserCoordinateSystem maps UCS coordinates to WCS. With no editor this falls back
        /// to identity, which treats UCS as equal to WCS.
        /// </summary>
        private static Matrix3d GetUcs2WcsMatrix()
        {
            Matrix3d ucs2wcs = Matrix3d.Identity;
            Autodesk.AutoCAD.EditorInput.Editor curEdit = GetCurrentEditor();
            if (curEdit != null)
            {
                ucs2wcs = curEdit.CurrentUserCoordinateSystem;
            }
            return ucs2wcs;
        }

        private static Matrix3d GetWcs2UcsMatrix()
        {
            // A UCS matrix is a rigid frame, so its inverse always exists and maps WCS back to
            // UCS.
            Matrix3d ucs2wcs = GetUcs2WcsMatrix();
            return ucs2wcs.Inverse();
        }

        /// <summary>
        /// Gets a single point in current coordinate system.
        /// </summary>
        /// <param name="point">Point with respect to the UCS in 3d.</param>
        /// <returns>Point expressed in WCS in 3d.</returns>
        public static Point3d Ucs2Wcs(Point3d point)
        {
            Matrix3d ucs2wcs = GetUcs2WcsMatrix();
            return point.TransformBy(ucs2wcs);
        }

        /// <summary>
        /// Gets a collection of points in the current coordinate system.
        /// </summary>
        /// <param name="points">Points with respect to the UCS in 3d.</param>
        /// <returns>Points expressed in WCS in 3d.</returns>
        public static Point3dCollection Ucs2Wcs(Point3dCollection points)
        {
            Point3dCollection wcsPoints = new Point3dCollection();
            // The matrix is read once, so every point in the batch is converted with the same UCS.
            Matrix3d ucs2wcs = GetUcs2WcsMatrix();
            foreach (Point3d point in points)
            {
                wcsPoints.Add(point.TransformBy(ucs2wcs));
            }
            return wcsPoints;
        }

        /// <summary>
        /// Gets a single point in WCS and converts it to the current UCS.
        /// </summary>
        /// <param name="point">Point with respect to the WCS in 3d.</param>
        /// <returns>Point expressed in UCS in 3d.</returns>
        public static Point3d Wcs2Ucs(Point3d point)
        {
            Matrix3d ucs2wcs = GetWcs2UcsMatrix();
            return point.TransformBy(ucs2wcs);
        }

        /// <summary>
        /// Gets a collection of points from the WCS and converts to the current UCS.
        /// </summary>
        /// <param name="points">Points with respect to the WCS in 3d.</param>
        /// <returns>Points expressed in UCS in 3d.</returns>
        public static Point3dCollection Wcs2Ucs(Point3dCollection points)
        {
            Point3dCollection wcsPoints = new Point3dCollection();
            // The local and result names say ucs2wcs and wcsPoints, but they hold the WCS to UCS
            // inverse and UCS results.
            Matrix3d ucs2wcs = GetWcs2UcsMatrix();
            foreach (Point3d point in points)
            {
                wcsPoints.Add(point.TransformBy(ucs2wcs));
            }
            return wcsPoints;
        }

        private static Autodesk.AutoCAD.EditorInput.Editor GetCurrentEditor()
        {
            Document curDoc = null;
            // DocumentManager is checked for null in case this is called before the application
            // has initialised it. MdiActiveDocument is null when no drawing is open.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager != null)
            {
                curDoc = Autodesk.AutoCAD.    ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            }
            Autodesk.AutoCAD.EditorInput.Editor retEd = null;
            if (curDoc != null)
                retEd = curDoc.Editor;
            return retEd;
        }
    }
}
