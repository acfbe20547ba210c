using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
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
