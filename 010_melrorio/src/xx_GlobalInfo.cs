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
        public static readonly xx_GlobalInfo ActiveInstance = new xx_GlobalInfo();

        /// <summary>
        /// The product name of the program that runs, else its process name; used as caption.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                if (entry == null)
                    return Process.GetCurrentProcess().ProcessName;
                AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(entry, typeof(AssemblyProductAttribute));
                return product != null && !string.IsNullOrEmpty(product.Product) ? product.Product : entry.GetName().Name;
            }
        }
    }
}
