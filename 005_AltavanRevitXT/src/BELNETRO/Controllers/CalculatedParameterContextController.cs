/*
 * Derives a controller from RvtController that is built from a UIApplication passed to the base
 * constructor. Every override here has an empty body, so loading and saving settings, executing,
 * reading and saving data, filtering and moving checked items to the selection add nothing beyond
 * the base class.
 */
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Altavan.RevitXT.Library.Controllers;
using System.Windows.Forms;
using Altavan.RevitXT.Library.UI;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.BELNETRO.Models;
using Altavan.Library.IO;
using Altavan.Library.Json;
using Altavan.RevitXT.Library.Filtering;
using Autodesk.Revit.DB;
using Altavan.Library.Growl;
using Altavan.Library.Conditional;

namespace Altavan.RevitXT.BELNETRO.Controllers
{
    class CalculatedParameterContextController : RvtController
    {
        public CalculatedParameterContextController(UIApplication uiapp)
            : base(uiapp)
        {
        }

        public override void LoadSettings()
        {
        }

        public override void SaveSettings()
        {
        }

        public override void Execute()
        {
        }

        public override void ReadData()
        {
        }

        public override void SaveData()
        {
        }

        public override void FilterData(string filter)
        {
        }

        public override void CheckedToSelected(int i)
        {
        }
    }
}
