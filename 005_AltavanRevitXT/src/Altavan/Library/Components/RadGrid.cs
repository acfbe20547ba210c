using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;

namespace Altavan.Library.Components
{
    public static class RadGridColumns
    {
        /// <summary>
        /// Makes each column as wide as its header and cells need.
        /// </summary>
        public static void AutoSizeColumns(RadGridView grid)
        {
            grid.BestFitColumns();
        }
    }

    /// <summary>
    /// The grid's own texts, translated by the language file.
    /// </summary>
    public class RadGridLocalization : RadGridLocalizationProvider
    {
        public override string GetLocalizedString(string id)
        {
            return Locale._T(base.GetLocalizedString(id));
        }
    }
}
