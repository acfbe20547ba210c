/*
 * Wraps a Revit material as a legend entry, recording its id, name, runtime type name,
 * description, pattern kind and whether it belongs in the legend. The single-material constructor
 * reads all of these from the material. The two-argument constructor chains to it and then
 * recomputes legend inclusion using the flag. The name-based constructor builds an entry with no
 * material at all, and the string constants name the display properties.
 */
using System.Reflection;
using Autodesk.Revit.DB;
using Altavan.RevitXT.Library.Extensions;
using Altavan.Library;

namespace Altavan.RevitXT.Library.Data
{
    using Material = Autodesk.Revit.DB.Material;

	[Obfuscation(Feature = "renaming", ApplyToMembers = true)]
	public class MaterialLegendData
	{
		public const string DESCRIPTION_PROPERTY = "DescriptionProperty";
	 
		public const string MATERIAL_NAME_PROPERTY = "MaterialNameProperty";

		public const string MATERIAL_TYPE_PROPERTY = "MaterialTypeProperty";

		private bool _includeInLegend = false;
	   
		public string DescriptionProperty { get; set; }

		public string MaterialNameProperty { get; set; }

		public Material Material { get; set; }

		public bool UseInLegend { get; set; }

		public string HatchType { get; set; }

		public string MaterialTypeProperty  { get; set; }

        public ElementId ElemId { get; set; }
		
		public MaterialLegendData(Material material, bool includeInLegend) : this(material)
		{
            // The chained constructor has already run while _includeInLegend was still false, so
            // UseInLegend must be recomputed here for the flag to have any effect.
            this._includeInLegend = includeInLegend;
			
		    // A cut pattern alone qualifies the material; a surface pattern qualifies it only when
		    // includeInLegend is true.
		    this.UseInLegend = this.Material.GetCutPattern() != null ||
		           (this._includeInLegend && this.Material.GetSurfacePattern() != null);     
		}

        public MaterialLegendData(string name, string desc, ElementId id)
        {
            // With no material, MaterialTypeProperty and HatchType stay null and UseInLegend stays
            // false.
            this.Material = null;
            this.MaterialNameProperty = name;
            this.DescriptionProperty = desc;
            this.ElemId = id;
        }

		public MaterialLegendData(Material material)
		{
			this.Material = material;
            this.ElemId = material.Id;
			this.MaterialNameProperty = material.Name;
            this.MaterialTypeProperty = material.GetType().Name;
		    this.UseInLegend = this.Material.GetCutPattern() != null || 
		           (this._includeInLegend && this.Material.GetSurfacePattern() != null);
            
            
            // Default description
            this.DescriptionProperty = this.Material.Name;

            // Every visible parameter is checked, and a non-empty built-in model description
            // replaces the default name. If several parameters match, the last one wins.
            foreach (Parameter param in this.Material.GetVisibleParameters())
            {
                var internalDef = param.Definition as InternalDefinition;
                if (internalDef != null && internalDef.BuiltInParameter == BuiltInParameter.ALL_MODEL_DESCRIPTION)
                {
                    if (param.AsString() != null)
                    {
                        if (param.AsString().Length > 0)
                        {
                           this.DescriptionProperty = param.AsString();
                        }
                    }
                    
                }
            }

			// The cut and surface patterns give four labels. For example, a cut pattern with no
			// surface pattern gives the "Cut Pattern" text.
			if (this.Material.GetCutPattern() != null &&
			    this.Material.GetSurfacePattern() != null)
			{
				this.HatchType = Locale._T("Cut & Surface Pattern");
			}
			else if (this.Material.GetCutPattern() != null)
			{
				this.HatchType = Locale._T("Cut Pattern");
			}
			else if (this.Material.GetSurfacePattern() != null)
			{
				this.HatchType = Locale._T("Surface Pattern");
			}
			else
			{
				this.HatchType = Locale._T("No Pattern");
			}
		}
	}
}
