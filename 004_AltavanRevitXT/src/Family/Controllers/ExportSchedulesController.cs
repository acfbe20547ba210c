/*
 * Exports every schedule view in the document as a CSV file. ReadData collects the ViewSchedule
 * elements, and Execute writes each one into ExportDirectory, which must be set before Execute
 * runs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Controllers;

using System.Collections.Generic;
using System.Windows.Forms;

namespace Altavan.RevitXT.Family.Controllers
{
	internal class ExportSchedulesController : RvtController
	{
		#region [ Properties ]
		public List<ViewSchedule> ModelElements { get; set; }
		public string ExportDirectory { get; set; }
		#endregion

		#region [ Constructors ]
		public ExportSchedulesController(UIApplication uiapp) : base(uiapp)
		{
			ModelElements = new List<ViewSchedule>();
		}
		#endregion

		#region [ Methods - override ]
		public override void Execute()
		{
			ViewScheduleExportOptions options = new ViewScheduleExportOptions();
			foreach(ViewSchedule item in ModelElements)
			{
				// Each file is named after its schedule plus ".csv" and uses default export
				// options.
				item.Export(ExportDirectory, item.Name.ConcatWith(new string[] { ".csv" }), options);
			}
		}

		public override void ReadData()
		{
			// Appends without clearing, so calling ReadData again adds the same schedules a second
			// time.
			foreach(ViewSchedule viewSchedule in new FilteredElementCollector(Doc).OfClass(typeof(ViewSchedule)))
			{
				ModelElements.Add(viewSchedule);
			}
		}

		public override void FilterData(string filter)
		{
		}

		public override void CheckedToSelected(int i)
		{
		}
		#endregion
	}
}
