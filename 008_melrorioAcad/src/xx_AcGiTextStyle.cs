using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.PAL.FontUtils;

namespace melrorio.Acad
{
    /// <summary>
    /// Read-only font details. Nothing unmanaged is held, so Dispose releases nothing.
    /// </summary>
    public class xx_AcGiTextStyle : IDisposable
    {
        private string m_typeFace;
        private bool m_bold;
        private bool m_italic;
        private Charset m_charSet;
        private Autodesk.AutoCAD.PAL.FontUtils.FontPitch m_pitch;
        private Autodesk.AutoCAD.PAL.FontUtils.FontFamily m_family;

        private void xx_delete()
        {
        }
		        /// DOM-IGNORE-BEGIN
        public bool Bold
        {
            // Marshals as a one-byte bool for native callers.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                if (m_bold == true)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        public bool Italic
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                if (m_italic == true)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        public Int32 CharSet
        {
            get
            {
                Int32 result;
                // Exposed as a plain integer, so callers need not reference the Charset type.
                result = (Int32)m_charSet;
                return result;
            }
        }

        public Autodesk.AutoCAD.PAL.FontUtils.FontPitch Pitch
        {
            get
            {
                Autodesk.AutoCAD.PAL.FontUtils.FontPitch result;
                result = (Autodesk.AutoCAD.PAL.FontUtils.FontPitch)m_pitch;
                return result;
            }
        }

        public Autodesk.AutoCAD.PAL.FontUtils.FontFamily Family
        {
            get
            {
                Autodesk.AutoCAD.PAL.FontUtils.FontFamily result;
                result = (Autodesk.AutoCAD.PAL.FontUtils.FontFamily)m_family;
                return result;
            }
        }

        public String TypeFace
        {
            get
            {
                String result;
                // Null until m_typeFace is assigned.
                result = (String)m_typeFace;
                return result;
            }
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
