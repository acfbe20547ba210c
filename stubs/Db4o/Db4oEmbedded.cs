// Stand-in for the db4o object database: an embedded container keeps every stored object in one file (JSON of each
// object's fields, with its type name). Objects read from an open container are its own: storing one again updates it in
// place. Query by example matches the objects of the example's class whose fields equal the example's fields that are set
// (null and default values match anything). The file is written when the container closes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Db4objects.Db4o
{
    public interface IEmbeddedConfiguration { }
    public interface IObjectSet : IEnumerable { }

    public interface IEmbeddedObjectContainer
    {
        IObjectSet QueryByExample(object example);
        IList<T> Query<T>();
        void Store(object obj);
        void Delete(object obj);
        bool Close();
    }

    public static class Db4oEmbedded
    {
        public static IEmbeddedConfiguration NewConfiguration() => new Configuration();
        public static IEmbeddedObjectContainer OpenFile(IEmbeddedConfiguration config, string databaseFileName) => new Container(databaseFileName);

        class Configuration : IEmbeddedConfiguration { }

        class ObjectSet : List<object>, IObjectSet { public ObjectSet(IEnumerable<object> items) : base(items) { } }

        class Container : IEmbeddedObjectContainer
        {
            static readonly JsonSerializerSettings Json = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All, ContractResolver = new FieldResolver() };
            readonly string _file;
            readonly List<object> _objects;

            public Container(string file)
            {
                _file = file;
                _objects = File.Exists(file) ? JsonConvert.DeserializeObject<List<object>>(File.ReadAllText(file), Json) : new List<object>();
            }

            public IObjectSet QueryByExample(object example) => new ObjectSet(_objects.Where(o => o.GetType() == example.GetType()
                && Fields(o.GetType()).All(f => IsUnset(f.GetValue(example)) || Equals(f.GetValue(example), f.GetValue(o)))));
            public IList<T> Query<T>() => _objects.OfType<T>().ToList();
            public void Store(object obj) { if (!_objects.Any(o => ReferenceEquals(o, obj))) _objects.Add(obj); }
            public void Delete(object obj) => _objects.RemoveAll(o => ReferenceEquals(o, obj));
            public bool Close()
            {
                File.WriteAllText(_file, JsonConvert.SerializeObject(_objects, Json));
                return true;
            }

            static bool IsUnset(object v) => v == null || (v.GetType().IsValueType && v.Equals(Activator.CreateInstance(v.GetType())));
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>Objects are kept by their fields, as the database keeps them, and made again without a constructor.</summary>
        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) => Fields(t).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                c.DefaultCreator = () => FormatterServices.GetUninitializedObject(t);
                return c;
            }
        }
    }
}
