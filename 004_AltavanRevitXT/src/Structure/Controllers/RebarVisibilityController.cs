/*
 * Changes how rebar is displayed in the active view. The constructor fills ModelElements at once
 * from the rebar-category elements that RvtSelection.GetElementsOrAll returns, so the set is fixed
 * before Method is chosen, and Execute then applies Method to each of them. Obscured and
 * unobscured states are set in any view, while solid and wireframe are set only when the active
 * view is a View3D. The UI model is kept as JSON in the application settings.
 */
namespace Altavan.RevitXT.Structure.Controllers
{
	using System.Collections.Generic;

	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Altavan.RevitXT.Library.Controllers;
	using Altavan.RevitXT.Library.Extensions;
	using Altavan.RevitXT.Properties;
	using Altavan.RevitXT.Structure.Models;

	using Newtonsoft.Json;

	/// <summary>
	/// How the rebar commands show rebar: hidden by or drawn over other elements (any view), solid or
	/// wireframe (3D views).
	/// </summary>
	internal enum VisibilityMethod
	{
		MakeObscured,
		MakeUnobscured,
		MakeSolid,
		MakeWireframe
	}

	internal class RebarVisibilityController : RvtController
	{
		public List<RebarVisibilityModel> ModelElements { get; set; }

		public UiRebarVisibilityModel UiModel { get; set; }

		public VisibilityMethod Method { get; set; }

		public RebarVisibilityController(UIApplication uiapp) : base(uiapp)
		{
			this.ModelElements = new List<RebarVisibilityModel>();
			this.ReadData();
		}

		public override void LoadSettings()
		{
			var settingsJson = Settings.Default.UiRebarVisibilityModel;
			this.UiModel = UiRebarVisibilityModel.LoadJson(settingsJson);
		}

		public override void SaveSettings()
		{
			// UiModel must be loaded or assigned first, since GetJson is called on it.
			var settingsJson = this.UiModel.GetJson();

			Settings.Default.UiRebarVisibilityModel = settingsJson;
			Settings.Default.Save();
		}

		public override void Execute()
		{
			if (this.Method == VisibilityMethod.MakeObscured || this.Method == VisibilityMethod.MakeUnobscured)
			{
				var b = this.Method == VisibilityMethod.MakeUnobscured;

				foreach (var e in this.ModelElements)
				{
					// Only rebar whose current state differs is written, so rebar already in the
					// requested state is left untouched.
					if (e.RvtRebar.IsUnobscuredInView(this.ActiveView) != b)
					{
						e.RvtRebar.SetUnobscuredInView(this.ActiveView, b);
					}
				}
			}
			else if (this.Method == VisibilityMethod.MakeWireframe || this.Method == VisibilityMethod.MakeSolid)
			{
				var b = this.Method == VisibilityMethod.MakeSolid;

				var v3d = this.ActiveView as View3D;
				// In any other kind of view the solid and wireframe methods change nothing.
				if (v3d != null)
				{
					foreach (var e in this.ModelElements)
					{
						if (e.RvtRebar.IsSolidInView(v3d) != b)
						{
							e.RvtRebar.SetSolidInView(v3d, b);
						}
					}
				}
			}
		}

		public override void ReadData()
		{
			// ModelElements is appended to and never cleared here; the constructor calls this
			// once.
			var elems = this.RvtSelection.GetElementsOrAll(this.Doc, BuiltInCategory.OST_Rebar);

			foreach (var e in elems)
			{
				if (e != null)
				{
					var m = new RebarVisibilityModel(e);
					this.ModelElements.Add(m);
				}
			}
		}
	}
}
