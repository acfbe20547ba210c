// Stand-in for AutoCAD's object contexts (annotation scales) in
// Autodesk.AutoCAD.DatabaseServices: named collections of named contexts. Not the real AutoCAD.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectContext
    {
        public virtual string Name { get; set; }
    }

    public class AnnotationScale : ObjectContext
    {
        public double PaperUnits { get; set; } = 1;
        public double DrawingUnits { get; set; } = 1;
    }

    public class ObjectContextCollection : IEnumerable
    {
        private readonly List<ObjectContext> m_items = new List<ObjectContext>();
        internal ObjectContextCollection(string name) { Name = name; }
        public string Name { get; }
        public bool HasContext(string name) { return GetContext(name) != null; }
        public ObjectContext GetContext(string name) { return m_items.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)); }

        public void AddContext(ObjectContext context)
        {
            if (string.IsNullOrEmpty(context.Name) || HasContext(context.Name)) throw new ArgumentException("eInvalidInput: context '" + context.Name + "'");
            m_items.Add(context);
        }

        public IEnumerator GetEnumerator() { return m_items.ToList().GetEnumerator(); }
    }

    /// <summary>The drawing's context collections; ACDB_ANNOTATIONSCALES starts with 1:1.</summary>
    public class ObjectContextManager
    {
        private readonly Dictionary<string, ObjectContextCollection> m_collections = new Dictionary<string, ObjectContextCollection>();

        internal ObjectContextManager()
        {
            var scales = new ObjectContextCollection("ACDB_ANNOTATIONSCALES");
            scales.AddContext(new AnnotationScale { Name = "1:1" });
            m_collections[scales.Name] = scales;
        }

        public ObjectContextCollection GetContextCollection(string name)
        {
            ObjectContextCollection c;
            return m_collections.TryGetValue(name, out c) ? c : null;
        }
    }
}
