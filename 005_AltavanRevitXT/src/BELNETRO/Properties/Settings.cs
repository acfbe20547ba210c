using System.Configuration;

namespace Altavan.RevitXT.BELNETRO.Properties
{
    /// <summary>
    /// User settings of the BELNETRO tools, with their defaults.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        static readonly Settings _default = (Settings)Synchronized(new Settings());

        public static Settings Default => _default;

        [UserScopedSetting, DefaultSettingValue("")]
        public string UiUpdateCategoryModel { get { return (string)this[nameof(UiUpdateCategoryModel)]; } set { this[nameof(UiUpdateCategoryModel)] = value; } }
    }
}
