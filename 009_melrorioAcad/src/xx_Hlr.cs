using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.HiddenLineRemoval;
using Autodesk.AutoCAD.Runtime;
using System;
namespace melrorio.Acad
{
    public class xx_Hlr : IDisposable
    {
        public xx_Hlr()
        {
            // Resets the shared static flag, so creating any instance undoes an earlier
            // SetDrawHiddenLines(false).
            m_drawHiddenLines = true;
        }
        void Start()
        {
        }
        public static void SetDrawHiddenLines(bool draw)
        {
            m_drawHiddenLines = draw;
        }
        /// <summary>
        /// Hands the entities to the hidden-line engine for the view direction: the edges seen are
        /// added to visible, the hidden ones to hidden unless SetDrawHiddenLines(false) left them out.
        /// </summary>
        public static void GetHiddenLines(DBObjectCollection entities, Vector3d viewDir, ref DBObjectCollection visible, ref DBObjectCollection hidden)
        {
            HlrEngine.Run(entities, viewDir, visible, m_drawHiddenLines ? hidden : new DBObjectCollection());
        }
        protected virtual void Dispose(bool disposing)
        {
        }
        //interface
        #region Interface
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Fields
        /// <summary>
        /// Static, so one setting covers every instance.
        /// </summary>
        static bool m_drawHiddenLines = true;
        #endregion

    }
}
