/*
 * Describes one calculated-parameter rule: the target parameter, a formula, and how elements are
 * picked. It is saved to JSON, and only the members marked JsonProperty are written. After
 * loading, Upgrade brings older records up to the current version. Select collects the elements by
 * SelectionOption. GetJsonFormula wraps the parameter and formula into a single-pair JSON object.
 * LoadDefault supplies a set of sample rules, and Clone copies a rule.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.UI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Altavan.RevitXT.BELNETRO.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    public class UiCalculatedParameterDefinitionModel : ICloneable
    {
        public const string NAME_PROPERTY = "Name";
        /// <summary>
        /// New instances get this version, and so does every record that passes through Upgrade.
        /// </summary>
        private const int VERSION_NUMBER = 3;

        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        internal int Version { get; set; }
        [JsonProperty]
        public string Parameter { get; set; }
        [JsonProperty]
        public PropertySelectT SelectionOption { get; set; }
        [JsonProperty]
        public int CategoryIndex { get; set; }
        [JsonProperty]
        public string FilterName { get; set; }
        [JsonProperty]
        public string SelectionFilterName { get; set; }
        [JsonProperty]
        public string ParameterFilterName { get; set; }
        [JsonProperty]
        public string Formula { get; set; }
        [JsonProperty]
        public bool Checked { get; set; }
        [JsonProperty]
        public bool RunOnDocumentChange { get; set; }

        /// <summary>
        /// Newtonsoft uses this constructor and then overwrites the properties found in the JSON. A
        /// stored record with no Version is therefore read as the current version.
        /// </summary>
        public UiCalculatedParameterDefinitionModel()
        {
            Version = VERSION_NUMBER;
            RunOnDocumentChange = false;
        }

        /// <summary>
        /// Only version 1 records move FilterName into SelectionFilterName, and only when
        /// SelectionFilterName is empty; FilterName is then cleared. Any other version is just
        /// restamped. Because Version ends at the current value, calling Upgrade again changes
        /// nothing.
        /// </summary>
        public void Upgrade()
        {
            if(Version == 1)
            {
                if (SelectionFilterName.IsEmpty())
                {
                    SelectionFilterName = FilterName;
                    FilterName = string.Empty;
                }
            }

            Version = VERSION_NUMBER;
        }

        /// <summary>
        /// Uses the bic and filter-name arguments rather than CategoryIndex and the filter
        /// properties. The bic argument matters only for the Model and View options.
        /// </summary>
        internal List<Element> Select(UIDocument uidoc, BuiltInCategory bic, string parameterFilterName, string selectionFilterName)
        {
            switch(SelectionOption)
            {
                case PropertySelectT.Model:
                    return Altavan.RevitXT.Library.Selection.GetFromModel(uidoc.Document, bic);
                case PropertySelectT.View:
                    return Altavan.RevitXT.Library.Selection.GetFromActiveView(uidoc.Document, bic);
                case PropertySelectT.ParameterFilter:
                    {
                        List<Element> returnElements = new List<Element>();
                        // Collects model elements from every category the view filter lists.
                        // Categories that cannot be resolved are skipped. A missing filter returns
                        // an empty list.
                        ParameterFilterElement filter = uidoc.Document.GetViewFilterElement(parameterFilterName);
                        if (filter != null)
                        {
                            ICollection<ElementId> categoryIds = filter.GetCategories();
                            foreach (ElementId id in categoryIds)
                            {
                                Category category = id.ToCategory(uidoc);
                                if (category != null)
                                {
                                    foreach (Element element in Altavan.RevitXT.Library.Selection.GetFromModel(uidoc.Document, category.ToBuiltinCategory()))
                                    {
                                        // An element is added once only when every rule passes, so
                                        // the rules are combined with AND here.
                                        if (filter.GetRules().Count > 0 && filter.GetRules().All(rule => rule.ElementPasses(element)))
                                        {
                                            returnElements.Add(element);
                                        }
                                        // A filter with no rules lets every element of its
                                        // categories through.
                                        if (filter.GetRules().Count == 0)
                                        {
                                            returnElements.Add(element);
                                        }
                                    }
                                }
                            }
                        }
                        return returnElements;
                    }
                case PropertySelectT.SelectionFilter:
                    {
                        List<Element> returnElements = new List<Element>();

                        // As in the parameter filter branch, a missing filter gives an empty list.
                        var filter = uidoc.Document.GetSelectionFilterElement(selectionFilterName);
                        if (filter == null)
                        {
                            return returnElements;
                        }
                        foreach(ElementId id in filter.GetElementIds())
                        {
                            // Ids in the selection filter that no longer resolve to an element are
                            // left out.
                            Element element = uidoc.Document.GetElementFromDocument(id);
                            if(element != null)
                            {
                                returnElements.Add(element);
                            }
                        }

                        return returnElements;
                    }
                case PropertySelectT.Selection:
                    // Returns the user's current selection in the document, regardless of
                    // category.
                    return uidoc.Selection.GetElements(uidoc.Document);
                default:
                    // Any other option yields an empty list.
                    return new List<Element>();
            }
        }

        /// <summary>
        /// Builds the text by hand. For example, Parameter "Mark" and Formula "Renumber('Y-X-Z')"
        /// give {"Mark":"Renumber('Y-X-Z')"}.
        /// </summary>
        internal string GetJsonFormula()
        {
            return "{"
                   .ConcatWith(string.Format("\"{0}\":\"{1}\"", Parameter, Formula))
                   .ConcatWith("}");
        }

        /// <summary>
        /// The copy is shallow. Every member is a string, number, bool or enum, so changing one
        /// property on the clone leaves the original as it was.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Every default starts unchecked, with a category taken from the BuiltInCategory enum's
        /// hash code, which is its underlying integer. The two MessageBox entries use the Selection
        /// option, so Select ignores their category and works on the current selection.
        /// </summary>
        internal static List<UiCalculatedParameterDefinitionModel> LoadDefault()
        {
            return new List<UiCalculatedParameterDefinitionModel>
            {
                new UiCalculatedParameterDefinitionModel
                {
                    Name = "Change Family And Type",
                    Parameter = "SetFamilyAndType",
                    SelectionOption = PropertySelectT.Model,
                    CategoryIndex = BuiltInCategory.OST_DuctTerminal.GetHashCode(),
                    Formula = "if([Flow]>300,'M_Supply Diffuser: 600','')",
                    Checked = false
                },
                new UiCalculatedParameterDefinitionModel
                {
                    Name = "Renumber Air Terminals by Location",
                    Parameter = "Mark",
                    SelectionOption = PropertySelectT.Model,
                    CategoryIndex = BuiltInCategory.OST_DuctTerminal.GetHashCode(),
                    Formula = "Renumber('Y-X-Z')",
                    Checked = false
                },
                new UiCalculatedParameterDefinitionModel
                {
                    Name = "Colorize Curtain Panels w<500",
                    Parameter = "SetColor",
                    SelectionOption = PropertySelectT.Model,
                    CategoryIndex = BuiltInCategory.OST_CurtainWallPanels.GetHashCode(),
                    Formula = "if([Width]<501,'255,0,0','')",
                    Checked = false
                },
                new UiCalculatedParameterDefinitionModel
                {
                    Name = "Report Duct Length",
                    Parameter = "MessageBox",
                    SelectionOption = PropertySelectT.Selection,
                    CategoryIndex = BuiltInCategory.OST_CurtainWallPanels.GetHashCode(),
                    Formula = "sumparams([Length], [Duct Length 1], [Duct Length 2], [Duct Length 3])",
                    Checked = false
                },
                new UiCalculatedParameterDefinitionModel
                {
                    Name = "Where's my column?",
                    Parameter = "MessageBox",
                    SelectionOption = PropertySelectT.Selection,
                    CategoryIndex = BuiltInCategory.OST_CurtainWallPanels.GetHashCode(),
                    Formula = "Level([Base Level], [Name])",
                    Checked = false
                },
                new UiCalculatedParameterDefinitionModel
                {
                    Name = "Count Windows on Host",
                    Parameter = "Host(Comments)",
                    SelectionOption = PropertySelectT.Model,
                    CategoryIndex = BuiltInCategory.OST_Windows.GetHashCode(),
                    Formula = "Count('Host')",
                    Checked = false
                },
                new UiCalculatedParameterDefinitionModel
                {
                    Name = "Count Air Terminals in Space",
                    Parameter = "Space('Comments')",
                    SelectionOption = PropertySelectT.Model,
                    CategoryIndex = BuiltInCategory.OST_DuctTerminal.GetHashCode(),
                    Formula = "Count('Space')",
                    Checked = false
                },
                new UiCalculatedParameterDefinitionModel
                {
                    Name = "Fire Rating from Wall",
                    Parameter = "Comments",
                    SelectionOption = PropertySelectT.Model,
                    CategoryIndex = BuiltInCategory.OST_Windows.GetHashCode(),
                    Formula = "Host([Fire Rating])",
                    Checked = false
                },
                new UiCalculatedParameterDefinitionModel
                {
                    Name = "Update from ProjectInfo",
                    Parameter = "Thickness",
                    SelectionOption = PropertySelectT.Model,
                    CategoryIndex = BuiltInCategory.OST_CurtainWallPanels.GetHashCode(),
                    Formula = "ProjectInfo([Panel Thickness])",
                    Checked = false
                }
            };
        }
    }
}
