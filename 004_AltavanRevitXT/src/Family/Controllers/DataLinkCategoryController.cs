using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Family.Models;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Data;

namespace Altavan.RevitXT.Family.Controllers
{
    /// <summary>
    /// Behind the category form of the BIM query: the instance and type parameters of the category
    /// being looked at, and the categories and parameters the user chose.
    /// </summary>
    class DataLinkCategoryController : RvtController
    {
        internal DataLinkCategoryController(UIApplication uiapp)
            : base(uiapp)
        {
            InstanceString = _T(BIMQLController.INSTANCE_CONST);
            TypeString = _T(BIMQLController.TYPE_CONST);
            InstanceParameterString = _T(BIMQLController.INSTANCE_PARAMETER_CONST);
            TypeParameterString = _T(BIMQLController.TYPE_PARAMETER_CONST);
        }

        public string InstanceString { get; }
        public string TypeString { get; }
        public string InstanceParameterString { get; }
        public string TypeParameterString { get; }

        /// <summary>The parameters found so far, each name once per group and kind.</summary>
        public List<DataLinkCategoryModel> Model { get; } = new List<DataLinkCategoryModel>();

        /// <summary>The element (name and type) and type keys whose parameters are in Model.</summary>
        public List<string> Families { get; } = new List<string>();
        public List<string> Types { get; } = new List<string>();

        public List<CategoryData2> SelectedCategories { get; } = new List<CategoryData2>();
        public List<DataLinkParameterModel> SelectedParameters { get; } = new List<DataLinkParameterModel>();

        public void ResetModel()
        {
            Model.Clear();
            Families.Clear();
            Types.Clear();
        }

        public void AddParameter(Parameter p, bool isInstance)
        {
            var name = p.Definition.Name;
            var group = LabelUtils.GetLabelFor(p.Definition.ParameterGroup);
            if (!Model.Any(m => m.IsInstance == isInstance && m.ParameterName.IsEqualTo(name) && m.ParameterGroup.IsEqualTo(group)))
            {
                Model.Add(new DataLinkCategoryModel { ParameterName = name, ParameterGroup = group, IsInstance = isInstance });
            }
        }
    }
}
