/*
 * Supplies the graphics-system Context for a PreviewControl by handing the control's Database to
 * the drawing pipeline. When the control has no database, it creates one empty, document-less
 * Database on first need, reuses it until the context is disposed, and disposes it then. Boundary
 * clipping, plot generation and PostScript output are all reported as off.
 */
using Autodesk.AutoCAD.GraphicsSystem;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;


namespace melrorio.Acad
{
    public class CustomContext : Context
    {
        /// <summary>
        /// Fallback database owned by this context; null until the Database getter first finds the
        /// control without one.
        /// </summary>
        private Database m_dummyDb;

        private PreviewControl mParent = null;
        public CustomContext(PreviewControl parent )
        {
            mParent = parent;
        }

        protected override void Dispose(bool A_1)
        {
            base.Dispose(A_1);
            // Runs after the base disposal and only if the fallback was created and is still live;
            // clearing the field lets a later Database call build a fresh one.
            if (m_dummyDb != null && !m_dummyDb.IsDisposed)
            {
                m_dummyDb.Dispose();
                m_dummyDb = null;
            }
        }

        public override Database Database
        {
            get
            {
                Database pDb = mParent.Database;

                if (pDb == null)
                {
                    if (m_dummyDb == null)
                    {
                        // Database(false, true) builds no default drawing objects and attaches to
                        // no document.
                        m_dummyDb = new Database(false, true);
                    }

                    pDb = m_dummyDb;
                }

                return pDb;
            }
        }

        public override bool IsBoundaryClipping
        {
            get
            {
                return false;
            }
        }

        public override bool IsPlotGeneration
        {
            get
            {
                return false;
            }
        }

        public override bool IsPostScriptOut
        {
            get
            {
                return false;
            }
        }
    }
}
