using System;
using System.Runtime.InteropServices;

namespace melrorio.Acad
{
    /// <summary>
    /// All operations are static and forward to native undo calls. Instances hold nothing.
    /// </summary>
    public class xx_Undo : IDisposable
    {
        public xx_Undo()
        {
        }

        private void xx_delete()
        {
        }
        /// <summary>
        /// Marks the current position put the AutoCAD UNDOmechanism
        /// </summary>
        /// <returns>void</returns>
        public static void SetMarker()
        {
            global::Module1.xx_undo_marker();
        }

        /// <summary>
        /// Undoes all calls back to the marker set with SetMarker
        /// </summary>
        /// <returns>void</returns>
        public static void RollBack()
        {
            // The rollback point is the marker recorded by the last SetMarker call.
            global::Module1.xx_undo_back();
        }

        /// <summary>
        /// Informs AutoCAD that next undoable operation must be grouped with those previous
        /// </summary>
        /// <returns>void</returns>
        public static void StartGroup()
        {
            // Pair with EndGroup. Until EndGroup is called, later undoable operations keep joining
            // this group.
            global::Module1.xx_start_undo_group();
        }

        /// <summary>
        /// Informs AutoCAD that the end of a group of undoable operations has been reached, and operations begin
        ///     recording again as standalone undoable operations.
        /// </summary>
        /// <returns>void</returns>
        public static void EndGroup()
        {
            // After this, each undoable operation is recorded on its own again.
            global::Module1.xx_end_undo_group();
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
