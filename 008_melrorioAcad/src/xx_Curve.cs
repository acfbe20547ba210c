/*
 * Holds no state or behaviour beyond a disposal pattern whose cleanup step is empty, so creating
 * and disposing an instance has no effect at all.
 */
using System;
using System.Runtime.InteropServices;

namespace melrorio.Acad
{
    public class xx_Curve : IDisposable
    {
        public xx_Curve()
        {
        }

        private void xx_delete()
        {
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
