/*
 * Sequential-layout struct of two bytes and three ushorts, whose byte size is cached for interop
 * use.
 */
using System.Runtime.InteropServices;

namespace Altavan.Library
{
    [StructLayout(LayoutKind.Sequential)]
    public struct ACL
    {
        public byte AclRevision;
        public byte Sbz1;
        public ushort AclSize;
        public ushort AceCount;
        public ushort Sbz2;

        /// <summary>
        /// Marshal.SizeOf gives 1+1+2+2+2 = 8 bytes, with no padding needed.
        /// </summary>
        public static readonly int SizeOf = Marshal.SizeOf(typeof(ACL));
    }
}
