/*
 * Converts between database ObjectIds and their numeric old-id forms as 32-bit integers, 64-bit
 * integers or pointers. Every conversion is static, instances hold no state, and Dispose does
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace melrorio.Acad
{
    public class xx_AcadInterop : IDisposable
    {
        public xx_AcadInterop()
        {
        }

        private void xx_delete()
        {
        }
		        /// DOM-IGNORE-BEGIN
        public static Int32 ObjectIdToInt32(Autodesk.AutoCAD.DatabaseServices.ObjectId objectId)
        {
            // This is an unchecked cast: if the id is wider than 32 bits, only the low 32 bits
            // survive, so ToObjectId(Int32) may not rebuild the same id.
            int result = (int)objectId.OldId;
            return result;
        }
        public static IntPtr ObjectIdToIntPtr(Autodesk.AutoCAD.DatabaseServices.ObjectId objectId)
        {
            IntPtr result = objectId.OldIdPtr;
            return result;
        }

        public static Autodesk.AutoCAD.DatabaseServices.ObjectId ToObjectId(Int64 oldId)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectId result;
            // In a 32-bit process this constructor throws OverflowException when the value does
            // not fit in a pointer.
            var ptr = new IntPtr(oldId);
            result = ToObjectId(ptr);
            return result;
        }

        public static Autodesk.AutoCAD.DatabaseServices.ObjectId ToObjectId(Int32 oldId)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectId result;
            // Negative values are sign-extended into the pointer.
            var ptr = new IntPtr(oldId);
            result = ToObjectId(ptr);
            return result;
        }

        public static Autodesk.AutoCAD.DatabaseServices.ObjectId ToObjectId(IntPtr oldId)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectId result;
            var temp = new Autodesk.AutoCAD.DatabaseServices.ObjectId(oldId);
            result = temp;
            return result;
        }
		
        public static Autodesk.AutoCAD.DatabaseServices.ObjectId Int32ToObjectId(Int32 oldId)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectId result;
            result = ToObjectId(oldId);
            return result;
        }
		
        /// <summary>
        /// This is the inverse of ToObjectId(Int64): the pointer form is widened to 64 bits, so the
        /// round trip keeps the id in a process of either width.
        /// </summary>
        public static Int64 FromObjectId(Autodesk.AutoCAD.DatabaseServices.ObjectId objId)
        {
            Int64 result;
            result = objId.OldIdPtr.ToInt64();
            return result;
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
