using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace Altavan.Library
{
    public static class TelerikUtilities
    {
        /// <summary>
        /// The theme every Telerik control of the add-in uses.
        /// </summary>
        public const string THEME = "Windows8";

        public static void SetTheme(RadColorBox control)
        {
            control.ThemeName = THEME;
        }

        public static void SetTheme(RadGridView control)
        {
            control.ThemeName = THEME;
        }

        public static void SetTheme(RadDropDownList control)
        {
            control.ThemeName = THEME;
        }

        /// <summary>
        /// Makes THEME the theme of every Telerik control that names none.
        /// </summary>
        public static void SetGlobalTheme()
        {
            ThemeResolutionService.ApplicationThemeName = THEME;
        }

        /// <summary>
        /// Text = the translation of the element's Tag, as ControlLocalizator does for controls;
        /// an element without a Tag keeps its text.
        /// </summary>
        public static void Localize(this RadItem item)
        {
            var key = item.Tag as string;
            if (!string.IsNullOrEmpty(key))
            {
                item.Text = Locale._T(key);
            }
        }
    }
}
