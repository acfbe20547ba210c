using System.ComponentModel;

namespace Altavan.Library
{
    /// <summary>
    /// A display name (of a grid column or a property) given as a key of the language file, shown translated.
    /// </summary>
    public class LocalizedDisplayNameAttribute : DisplayNameAttribute
    {
        public LocalizedDisplayNameAttribute(string key) : base(key)
        {
        }

        public override string DisplayName => Locale._T(DisplayNameValue);
    }
}
