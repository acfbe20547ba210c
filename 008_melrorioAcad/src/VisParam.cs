/*
 * Wraps a pointer to a native visual-parameter record and reads or writes its layer and linetype
 * texts through calls into Module1. The object owns the record: Dispose runs xx_delete, which
 * destroys and frees the record and then clears the pointer, so every accessor must cope with a
 * null pointer. FromEntity builds one by allocating a fresh record and filling it from a drawing
 * entity inside a read transaction.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace melrorio.Acad
{
    public partial class VisParam : IDisposable
    {
        private unsafe global::xx_VisParam* m_pVisParam;

        /// <summary>
        /// Takes ownership of the pointer without copying it, so the record is freed when this
        /// object is disposed and must not be released anywhere else.
        /// </summary>
        public unsafe VisParam(System.IntPtr pParam)
        {
            m_pVisParam = (global::xx_VisParam*)pParam.ToPointer();
        }

        public unsafe VisParam()
        {
            m_pVisParam = null;
        }

        private unsafe void xx_delete()
        {
            global::xx_VisParam* pVisParam = m_pVisParam;
            if (pVisParam != null)
            {
                global::Module1.xx_param_destroy(pVisParam);
                global::Module1.delete((void*)pVisParam, 32ul);
            }
            m_pVisParam = null;
        }

        /// DOM-IGNORE-BEGIN
        public unsafe string Layer
        {
            get
            {
                string result = null;

                result = null;
                // A null pointer yields null rather than an empty string; otherwise the native
                // text is copied into a new managed string up to its terminating zero character.
                if (m_pVisParam != null)
                {
                    result = new string(global::Module1.xx_param_layer(m_pVisParam));
                }

                return result;
            }
            set
            {
                if (m_pVisParam != null)
                {
                    char* pString;
                    // The UTF-16 copy exists only until FreeHGlobal below, so the native call gets
                    // a buffer that is valid just for its own duration. A set on a null pointer is
                    // silently ignored.
                    System.IntPtr pIntPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value);
                    pString = (char*)pIntPtr.ToPointer();
                    global::Module1.xx_param_set_layer(m_pVisParam, pString, 0);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)pString);
                }
            }

        }

        public unsafe string Linetype
        {
            get
            {
                string result = null;

                result = null;
                if (m_pVisParam != null)
                {
                    result = new string(global::Module1.xx_param_linetype(m_pVisParam));
                }


                return result;
            }
            set
            {
                if (m_pVisParam != null)
                {
                    char* pString;
                    System.IntPtr pIntPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(value);
                    pString = (char*)pIntPtr.ToPointer();
                    global::Module1.xx_param_set_linetype(m_pVisParam, pString, 0);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)pString);
                }
            }
        }

        public unsafe IntPtr VisParamPtr
        {
            get
            {
                IntPtr result;
                // Exposes the raw pointer without passing ownership, so it goes stale once this
                // object is disposed; it is IntPtr.Zero when nothing is wrapped.
                var temp = new IntPtr(m_pVisParam);
                result = temp;

                return result;
            }
        }
        public static VisParam FromEntity(Autodesk.AutoCAD.DatabaseServices.ObjectId objId)
        {
            VisParam newVisParam = null;

            var t = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
            // A zeroed block of the size xx_delete frees: no texts, colour and line weight 0.
            System.IntPtr pParam = Marshal.AllocHGlobal(32);
            Marshal.Copy(new byte[32], 0, pParam, 32);
            newVisParam = new VisParam(pParam);

            // If no transaction was started, the zeroed record is returned unfilled.
            if (t != null)
            {
                try
                {


                    var entity = t.GetObject(objId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    if (entity != null)
                    {
                        newVisParam.Layer = entity.Layer;
                        // Both casts are unchecked, so a negative value such as -1 wraps to 65535
                        // in the record.
                        newVisParam.Color = (ushort)entity.ColorIndex;
                        newVisParam.Linetype = entity.Linetype;
                        newVisParam.LineWeight = (ushort)entity.LineWeight;
                        // Commit is reached only after all four fields are set. A missing or
                        // non-entity object, or a swallowed exception, leaves whatever was filled
                        // so far, and the instance is still returned.
                        t.Commit();
                    }
                }
                catch (Exception ex)
                {

                }
                t.Dispose();

            }
            return newVisParam;
        }
        /// DOM-IGNORE-END
        #region IDisposable Members
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool _disposing)
        {
            if (_disposing)
            {
                xx_delete();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
