/*
 * Extends the preview control with a dispose override that runs Start before the base cleanup, but
 * only on an explicit dispose.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;

namespace melrorio.Acad
{
    public class xx_PreviewCtrlHlr : PreviewControl
    {
        #region Overrides
        private void Start()
        {
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes the base control still dispose even if Start throws.
                try
                {
                    Start();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        #endregion
    }
}
