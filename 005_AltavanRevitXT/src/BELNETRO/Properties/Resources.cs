using System.Drawing;
using System.Resources;

namespace Altavan.RevitXT.BELNETRO.Properties
{
    /// <summary>
    /// The images of the BELNETRO forms (Resources.resx beside this file; blank placeholders).
    /// </summary>
    internal class Resources
    {
        static ResourceManager _resourceMan;

        internal static ResourceManager ResourceManager => _resourceMan ?? (_resourceMan = new ResourceManager("Altavan.RevitXT.BELNETRO.Properties.Resources", typeof(Resources).Assembly));

        static Bitmap Get(string name) => (Bitmap)ResourceManager.GetObject(name);

        internal static Bitmap import => Get(nameof(import));
        internal static Bitmap export => Get(nameof(export));
        internal static Bitmap delete_16 => Get(nameof(delete_16));
        internal static Bitmap param_type_16 => Get(nameof(param_type_16));
        internal static Bitmap param_instance_16 => Get(nameof(param_instance_16));
        internal static Bitmap param_shared_16 => Get(nameof(param_shared_16));
    }
}
