using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;

namespace Altavan.RevitXT.Library.Data
{
    using View = Autodesk.Revit.DB.View; // the namespace Altavan.RevitXT.View would be found first

    /// <summary>
    /// One entry of a filter tree: the elements that agree in every grouping property
    /// (category, family, type, level, workset, room, space, phase).
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class SelectionFilterData
    {
        public SelectionFilterData(Document doc, Element element)
        {
            Elements = new List<Element> { element };
            var type = doc.GetElement(element.GetTypeId());
            var fi = element as FamilyInstance;
            CategoryProperty = element.Category?.Name ?? "";
            FamilyProperty = fi?.Symbol?.Family?.Name ?? (type as ElementType)?.FamilyName ?? "";
            TypeProperty = type?.Name ?? element.Name;
            DescriptionProperty = FamilyProperty.Length > 0 ? FamilyProperty + ": " + TypeProperty : TypeProperty;
            var level = doc.GetElement(element.LevelId) as Level;
            LevelProperty = level?.Name ?? "";
            ElevationProperty = level?.Elevation ?? 0;
            WorksetProperty = element.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM)?.AsValueString() ?? "";
            PhaseProperty = element.get_Parameter(BuiltInParameter.PHASE_CREATED)?.AsValueString() ?? "";
            RoomProperty = fi?.Room?.Name ?? "";
            SpaceProperty = fi?.Space?.Name ?? "";
            IsSelectable = element.Category != null && !(element is ElementType) && !(element is View);
        }

        public List<Element> Elements { get; }
        public bool IsSelectable { get; }
        public string DescriptionProperty { get; }
        public string CountProperty => Elements.Count.ToString();
        public string CategoryProperty { get; }
        public string FamilyProperty { get; }
        public string TypeProperty { get; }
        public string LevelProperty { get; }
        public double ElevationProperty { get; }
        public string WorksetProperty { get; }
        public string PhaseProperty { get; }
        public string RoomProperty { get; }
        public string SpaceProperty { get; }

        /// <summary>
        /// Elements with the same key share one entry.
        /// </summary>
        public string GetComparisonKey()
        {
            return string.Join("|", CategoryProperty, FamilyProperty, TypeProperty, LevelProperty, WorksetProperty, RoomProperty, SpaceProperty, PhaseProperty);
        }
    }
}
