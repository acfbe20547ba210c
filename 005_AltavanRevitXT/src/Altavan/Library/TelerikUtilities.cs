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
    }
}
