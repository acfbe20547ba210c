using Autodesk.Revit.DB;

using Altavan.RevitXT.Library.Extensions;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// Assembly model used by the add-in.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class AssemblyModel
    {
        #region Property names
        //object properties
        public const string ASSEMBLY_NAME_PROPERTY = "AssemblyName";
        public const string ASSEMBLY_CATEGORY_PROPERTY = "AssemblyCategory";
        #endregion

        /// <summary>
        /// Revit element this model stores.
        /// </summary>
        public Element RvtElement
        {
            get;
            set;
        }

        /// <summary>
        /// Revit base element of assembly.
        /// </summary>
        public Element RvtBaseElement
        {
            get;
            set;
        }

        /// <summary>
        /// Name of assembly.
        /// </summary>
        public string AssemblyName
        {
            get;
            set;
        }

        /// <summary>
        /// Category of assembly.
        /// </summary>
        public string AssemblyCategory
        {
            get;
            set;
        }

        /// <summary>
        /// Revit assembly element this model stores.
        /// </summary>
        public AssemblyInstance RvtAssembly
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">Element for the model.</param>
        public AssemblyModel(Element element)
        {
            Document doc = element.Document;
            RvtElement = element;
            // The cast yields null rather than throwing when the element is not an
            // AssemblyInstance, so RvtAssembly is only set for assembly elements.
            RvtAssembly = RvtElement as AssemblyInstance;

            AssemblyName = RvtElement.Name;
            // AssemblyCategory stays null when the element has no Uniformat code parameter.
            Parameter categoryParameter = RvtElement.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
            if (categoryParameter != null)
            {
                AssemblyCategory = categoryParameter.AsValueString();
            }
        }

        /// <summary>
        /// Deletes existing views assigned to assembly.
        /// </summary>
        /// <param name="doc">Active document.</param>
        internal void DeleteExisting(Document doc)
        {
            // Views are looked up from RvtAssembly, so this depends on the constructor having
            // received an AssemblyInstance.
            foreach (var view in Altavan.RevitXT.Library.Views.GetAssemblyViews(RvtAssembly))
            {
                doc.DeleteElement(view);
            }
        }
    }
}
