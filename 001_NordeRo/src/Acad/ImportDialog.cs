using System.Windows.Forms;

namespace NordeRo.Acad
{
    /// <summary>
    /// The import window of PriteVoImport: it shows the drawing exported from Revit (DwgFileName).
    /// </summary>
    public class ImportDialog : Form
    {
        /// <summary>The drawing exported from Revit (%TEMP%\tmpPritevo.dwg).</summary>
        public string DwgFileName { get; set; }
    }
}
