// Stand-in for AutoCAD's runtime classes (Autodesk.AutoCAD.Runtime): class descriptions and the
// wrapper of unmanaged objects, plain managed objects here. Not the real AutoCAD.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Describes the class of a database object; one instance per managed type.</summary>
    public class RXClass
    {
        private static readonly Dictionary<Type, RXClass> s_classes = new Dictionary<Type, RXClass>();
        private readonly Type m_type;

        private RXClass(Type type) { m_type = type; }

        /// <summary>True when this class is a proper descendant of the other.</summary>
        public bool IsDerivedFrom(RXClass other)
        {
            return other != null && other.m_type != m_type && other.m_type.IsAssignableFrom(m_type);
        }

        internal static RXClass Of(Type type)
        {
            lock (s_classes)
            {
                RXClass c;
                if (!s_classes.TryGetValue(type, out c))
                    s_classes[type] = c = new RXClass(type);
                return c;
            }
        }
    }

    public class RXObject : DisposableWrapper
    {
        public static RXClass GetClass(Type type) { return RXClass.Of(type); }
    }

    /// <summary>
    /// Base of objects that the real program backs by native memory. Nothing here is: UnmanagedObject
    /// is a key into a table of live wrappers, and Create finds the wrapper again from that key.
    /// </summary>
    public class DisposableWrapper : IDisposable
    {
        private static readonly Dictionary<long, DisposableWrapper> s_live = new Dictionary<long, DisposableWrapper>();
        private static long s_next = 0x1000;
        private long m_key;

        public IntPtr UnmanagedObject
        {
            get
            {
                lock (s_live)
                {
                    if (m_key == 0) { m_key = ++s_next; s_live[m_key] = this; }
                    return new IntPtr(m_key);
                }
            }
        }

        public static DisposableWrapper Create(Type type, IntPtr unmanagedPointer, bool autoDelete)
        {
            DisposableWrapper w;
            lock (s_live) s_live.TryGetValue(unmanagedPointer.ToInt64(), out w);
            if (w == null || !type.IsInstanceOfType(w)) throw new ArgumentException("No " + type.Name + " at " + unmanagedPointer);
            return w;
        }

        public void Dispose()
        {
            lock (s_live) s_live.Remove(m_key);
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing) { }
    }
}
