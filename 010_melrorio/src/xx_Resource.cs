using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace melrorio
{
    /// <summary>
    /// Localised texts and images of an assembly, read from its embedded resources in the
    /// current UI culture. Each assembly registers its resource base name once through Init.
    /// </summary>
    public static class xx_Resource
    {
        private static readonly Dictionary<Assembly, ResourceManager> s_managers = new Dictionary<Assembly, ResourceManager>();

        /// <summary>
        /// Registers the base name of the assembly's resources, e.g. "NordeRo.Resource.Properties.Resources".
        /// A later call for the same assembly replaces the earlier one.
        /// </summary>
        public static void Init(Assembly assembly, string baseName)
        {
            lock (s_managers)
            {
                s_managers[assembly] = new ResourceManager(baseName, assembly);
            }
        }

        private static ResourceManager GetManager(Assembly assembly)
        {
            ResourceManager manager = null;
            lock (s_managers)
            {
                if (assembly != null)
                {
                    s_managers.TryGetValue(assembly, out manager);
                }
            }
            return manager;
        }

        /// <summary>
        /// The text of the key; the key itself when the assembly is not registered or has no such text.
        /// </summary>
        public static string GetString(string key, Assembly assembly)
        {
            string text = null;
            ResourceManager manager = GetManager(assembly);
            if (manager != null)
            {
                try
                {
                    text = manager.GetString(key, Thread.CurrentThread.CurrentUICulture);
                }
                catch (Exception ex)
                {
                    xx_Debug.Fail("Unable to read resource text '{0}'", 1201, ex, key);
                }
            }
            return text ?? key;
        }

        /// <summary>
        /// The image of the key; null when the assembly is not registered or has no such image.
        /// </summary>
        public static Image GetImage(string key, Assembly assembly)
        {
            ResourceManager manager = GetManager(assembly);
            if (manager != null)
            {
                try
                {
                    return manager.GetObject(key, Thread.CurrentThread.CurrentUICulture) as Image;
                }
                catch (Exception ex)
                {
                    xx_Debug.Fail("Unable to read resource image '{0}'", 1202, ex, key);
                }
            }
            return null;
        }
    }
}
