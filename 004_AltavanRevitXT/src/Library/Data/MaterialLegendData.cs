/*
 * Describes a Revit material for a material legend: its name, a description, its element id, a
 * pattern label and whether it should appear in the legend. The material constructor reads all of
 * these from the material; the Material/bool constructor runs it first and then recomputes
 * UseInLegend with the caller's flag. The name/description/id constructor builds an entry with no
 * material, leaving the pattern label, the type name and UseInLegend at their defaults.
 */
#region namespaces

using System;
using Altavan.Library;

#endregion namespaces

namespace Altavan.RevitXT.Library.Data
{
    using System.Reflection;
    using Autodesk.Revit.DB;
    using RevitXT.Library.Extensions;

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class MaterialLegendData
    {
        #region Fields

        /// <summary>
        /// This stays false until the Material/bool constructor assigns it, so the one-argument
        /// constructor always reads it as false.
        /// </summary>
        private bool _includeInLegend;

        #endregion Fields

        #region Properties

        public const string DESCRIPTION_PROPERTY = "DescriptionProperty";
        public const string MATERIAL_NAME_PROPERTY = "MaterialNameProperty";
        public const string MATERIAL_TYPE_PROPERTY = "MaterialTypeProperty";

        public string DescriptionProperty { get; set; }
        public string MaterialNameProperty { get; set; }
        public Material Material { get; set; }
        public bool UseInLegend { get; set; }
        public string HatchType { get; set; }
        public string MaterialTypeProperty { get; set; }
        public ElementId ElemId { get; set; }

        #endregion Properties

        #region Constructor

        public MaterialLegendData(Material material, bool includeInLegend)
            : this(material)
        {
            _includeInLegend = includeInLegend;
            // A cut pattern always qualifies; a surface pattern alone qualifies only when
            // includeInLegend is true.
            UseInLegend = Material.GetCutPattern() != null || (_includeInLegend && Material.GetSurfacePattern() != null);
        }

        public MaterialLegendData(string name, string desc, ElementId id)
        {
            Material = null;
            MaterialNameProperty = name;
            DescriptionProperty = desc;
            ElemId = id;
        }

        public MaterialLegendData(Material material)
        {
            Material = material;
            ElemId = material.Id;
            MaterialNameProperty = material.Name;
            MaterialTypeProperty = material.GetType().Name;
            UseInLegend = Material.GetCutPattern() != null || (_includeInLegend && Material.GetSurfacePattern() != null);

            // The description starts as the material name and is replaced by a non-empty
            // Description parameter; e.g. an empty or missing parameter keeps the name.
            DescriptionProperty = Material.Name;
            foreach (var p in Material.GetVisibleParameters())
            {
                if (p.Definition is InternalDefinition && ((InternalDefinition)p.Definition).BuiltInParameter == BuiltInParameter.ALL_MODEL_DESCRIPTION)
                {
                    if (p.AsString() != null && p.AsString().Length > 0)
                    {
                        DescriptionProperty = p.AsString();
                    }
                }
            }

            // The label shows which of the two patterns are non-null: both, cut only, surface only
            // or neither.
            if (Material.GetCutPattern() != null && Material.GetSurfacePattern() != null)
                HatchType = "Cut & Surface Pattern"._T();
            else if (Material.GetCutPattern() != null)
                HatchType = "Cut Pattern"._T();
            else if (Material.GetSurfacePattern() != null)
                HatchType = "Surface Pattern"._T();
            else HatchType = "No Pattern"._T();
        }
    }
    #endregion Constructor
}
