/*
 * Shades the active view by depth. Execute measures each model element's distance from the plane
 * through the view origin normal to the view direction, splits the elements into distance bands
 * and gives each band one set of graphic overrides. Override grades colors from a base color and,
 * as the settings allow, sets 3D transparency and line weights; Reset writes the invalid color
 * value and zero transparency instead. Settings are read from JSON in the application settings
 * when the controller is built.
 */
namespace Altavan.RevitXT.View.Controllers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Autodesk.Revit.DB;
	using Autodesk.Revit.UI;
	using Altavan.Library.Extensions;
	using Altavan.RevitXT.Library;
	using Altavan.RevitXT.Library.Controllers;
	using Altavan.RevitXT.Library.Data;
	using Altavan.RevitXT.Library.Extensions;
	using Altavan.RevitXT.Properties;
	using Altavan.RevitXT.View.Models;

	using Newtonsoft.Json;
	using Math = System.Math; // Altavan.RevitXT.Library.Math would be found too

	internal class ViewDepthGrayscaleController : RvtController
	{
		public UiOverrideSettingsModel OverrideSettings { get; set; }

		public bool DefaultSettings { get; set; }

		public ViewDepthGrayscaleEnum Action { get; set; }

		internal ViewDepthGrayscaleController(UIApplication uiapp) : base(uiapp)
		{
			LoadSettings();
			Action = ViewDepthGrayscaleEnum.Override;
		}

		public override void LoadSettings()
		{
			var settingsJson = Settings.Default.ViewDepthOverrideSettings;

			// Empty text or a null result falls back to a new default model, and DefaultSettings
			// records which case applied.
			if (settingsJson.IsNotEmpty())
			{
				var model = JsonConvert.DeserializeObject<UiOverrideSettingsModel>(settingsJson);
				if (model != null)
				{
					OverrideSettings = model;
					DefaultSettings = false;
					return;
				}
			}

			OverrideSettings = new UiOverrideSettingsModel();
			DefaultSettings = true;
		}

		public override void SaveSettings()
		{
			var settingsJson = JsonConvert.SerializeObject(OverrideSettings);

			if (settingsJson.IsNotEmpty())
			{
				Settings.Default.ViewDepthOverrideSettings = settingsJson;
				Settings.Default.Save();
			}
		}

		public override void Execute()
		{
			var n0 = ActiveView.Origin;
			var n = ActiveView.ViewDirection;

			var models = new List<DepthOverrideModel>();
			var min = double.MaxValue;
			var max = double.MinValue;

			foreach (var e in ActiveView.Elements())
			{
				if (e.Category != null && e.Category.GetHashCode() != -2000500)
				{
					// Annotation categories are skipped, so only model elements are measured.
					if (!CategoryModel.GetAnnotationCategories().Contains(e.Category.Id.IntegerValue))
					{
						var bb = e.get_BoundingBox(ActiveView);
						if (bb != null)
						{
							// A failure while measuring one element drops just that element.
							try
							{
								var midPoint = bb.GetMidPoint();
								var dist = Math.Abs(LengthToPlane(n0, n, midPoint));

								models.Add(new DepthOverrideModel(e, dist));

								if (dist < min)
								{
									min = dist;
								}

								if (dist > max)
								{
									max = dist;
								}
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}

			// NumberOfDivisions counts the cuts, so there is one more band than divisions; 4
			// divisions give bands i = 1 to 5.
			var nd = OverrideSettings.NumberOfDivisions + 1;
			for (var i = 1; i <= nd; i++)
			{
				var min1 = min;
				var max1 = max;
				// Bands are open below and closed above, so adjacent bands never share an element.
				var list = models.Where(o => o.Distance > (min1 + max1) * (i - 1) / nd && o.Distance <= (min1 + max1) * i / nd).ToList();

				Color color;
				if (Action == ViewDepthGrayscaleEnum.Override)
				{
					color = NewColor(OverrideSettings.Color, nd, i);
				}
				else
				{
					color = Color.InvalidColorValue;
				}

				var ogs = new OverrideGraphicSettings();

				// With nd = 5, transparency runs 0, 20, 40, 60, 80 for i = 1 to 5, or 80 down to 0
				// when inverted.
				if (ActiveView.ViewType == ViewType.ThreeD && OverrideSettings.Override3DTransparency)
				{
					if (Action == ViewDepthGrayscaleEnum.Override)
					{
						if (OverrideSettings.Invert)
						{
							ogs.SetSurfaceTransparency((100 - (100.0 / nd * i)).ToInt());
						}
						else
						{
							ogs.SetSurfaceTransparency(((100.0 / nd.ToDouble()) * (i.ToDouble() - 1)).ToInt());
						}
					}
					else
					{
						ogs.SetSurfaceTransparency(0);
					}
				}

				// Reset always writes its color, Override only with OverrideColor; fill colors
				// follow only with OverrideHatchPattern.
				if (Action == ViewDepthGrayscaleEnum.Reset || (Action == ViewDepthGrayscaleEnum.Override && OverrideSettings.OverrideColor))
				{
					ogs.SetProjectionLineColor(color);
					ogs.SetCutLineColor(color);

					if (OverrideSettings.OverrideHatchPattern)
					{
						ogs.SetProjectionFillColor(color);
						ogs.SetCutFillColor(color);
					}
				}

				if (Action == ViewDepthGrayscaleEnum.Override)
				{
					if (OverrideSettings.ProjectionLineWeight)
					{
						ogs.SetProjectionLineWeight(OverrideSettings.GetLineWeight(nd, i));
					}

					if (OverrideSettings.CutLineWeight)
					{
						ogs.SetCutLineWeight(OverrideSettings.GetLineWeight(nd, i));
					}
				}

				// One settings object is shared by every element in the band.
				foreach (var model in list)
				{
					ActiveView.SetElementOverrides(model.RvtElement.Id, ogs);
				}
			}
		}

		/// <summary>
		/// Writes the plane through n0 with normal n as ax + by + cz + d = 0 and returns |a·px +
		/// b·py + c·pz + d| divided by the length of n; e.g. n = (0, 0, 1), n0 at the origin and pt
		/// = (1, 2, 3) give 3.
		/// </summary>
		private double LengthToPlane(XYZ n0, XYZ n, XYZ pt)
		{
			var a = n.X;
			var b = n.Y;
			var c = n.Z;
			var x = n0.X;
			var y = n0.Y;
			var z = n0.Z;

			var d = (-a * x) + (-b * y) + (-c * z);
			var e = Math.Abs((a * pt.X) + (b * pt.Y) + (c * pt.Z) + d);
			var f = Math.Sqrt((a * a) + (b * b) + (c * c));
			var l = 0.0;
			// A zero-length normal gives 0 instead of a division by zero.
			if (f > 0)
			{
				l = e / f;
			}

			return l;
		}

		/// <summary>
		/// Steps use integer division; with base red 0 and n = 5 the step is 255 / 5 = 51, so red
		/// runs 0, 51, 102, 153, 204 for i = 1 to 5, and 204 down to 0 when inverted.
		/// </summary>
		private Color NewColor(System.Drawing.Color baseColor, int n, int i)
		{
			if (OverrideSettings.Invert)
			{
				var r = Convert.ToByte(255 - Math.Floor(Convert.ToDecimal((255 - baseColor.R) / n * i)).ToInt());
				var g = Convert.ToByte(255 - Math.Floor(Convert.ToDecimal((255 - baseColor.G) / n * i)).ToInt());
				var b = Convert.ToByte(255 - Math.Floor(Convert.ToDecimal((255 - baseColor.B) / n * i)).ToInt());
				return new Color(r, g, b);
			}
			else
			{
				var r = Convert.ToByte(baseColor.R + Math.Floor(Convert.ToDecimal((255 - baseColor.R) / n * (i - 1))).ToInt());
				var g = Convert.ToByte(baseColor.G + Math.Floor(Convert.ToDecimal((255 - baseColor.G) / n * (i - 1))).ToInt());
				var b = Convert.ToByte(baseColor.B + Math.Floor(Convert.ToDecimal((255 - baseColor.B) / n * (i - 1))).ToInt());
				return new Color(r, g, b);
			}
		}

		internal enum ViewDepthGrayscaleEnum
		{
			Override,

			Reset
		}
	}
}
