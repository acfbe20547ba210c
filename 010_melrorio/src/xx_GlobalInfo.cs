using System;
using System.Diagnostics;
using System.Reflection;

namespace melrorio
{
    /// <summary>
    /// Facts about the running application.
    /// </summary>
    public class xx_GlobalInfo
    {
        private static xx_GlobalInfo s_activeInstance;

        public static xx_GlobalInfo ActiveInstance
        {
            get
            {
                if (s_activeInstance == null)
                {
                    s_activeInstance = new xx_GlobalInfo();
                }
                return s_activeInstance;
            }
        }

        /// <summary>
        /// The product name of the program that runs, else its process name; used as caption.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                if (entry != null)
                {
                    AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(entry, typeof(AssemblyProductAttribute));
                    if (product != null && !string.IsNullOrEmpty(product.Product))
                    {
                        return product.Product;
                    }
                    return entry.GetName().Name;
                }
                return Process.GetCurrentProcess().ProcessName;
            }
        }
    }
}
