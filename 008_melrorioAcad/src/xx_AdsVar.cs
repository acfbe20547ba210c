using System;
using System.Runtime.InteropServices;

namespace melrorio.Acad
{
    /// <summary>
    /// Only the static Set does work. An instance holds nothing to release.
    /// </summary>
    public class xx_AdsVar : IDisposable
    {
        public xx_AdsVar()
        {
        }

        private void xx_delete()
        {
        }
		    
		/// <summary>
		/// Sets the value of AutoCAD variables
		/// For ADS only integer variables are supported. For integration and real variables use another inetrface.
        /// </summary>
        /// <returns>void</returns>
        public unsafe static void Set(String ident, Int32 val)
        {
            char* pString;
            // The unmanaged copy of the name lives only for the native call and is freed right
            // after it.
            System.IntPtr pIntPtr = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(ident);
            pString = (char*)pIntPtr.ToPointer();
            global::Module1.xx_ads_setvar(pString, val);
            System.Runtime.InteropServices.Marshal.FreeHGlobal((System.IntPtr)pString);
        }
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
