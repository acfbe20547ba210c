using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Altavan.RevitXT.Library
{
    public static class Parameters
    {
        public static Parameter get_Parameter(Element element, ALTAVAN_Parameter param)
        {
            return param.BuiltIn != BuiltInParameter.INVALID ? element.get_Parameter(param.BuiltIn) : element.LookupParameter(param.Name);
        }

        /// <summary>
        /// False when the element has no such parameter or it is read-only.
        /// </summary>
        public static bool set_Parameter(Element element, ALTAVAN_Parameter param, double value)
        {
            var p = get_Parameter(element, param);
            if (p == null || p.IsReadOnly) return false;
            switch (p.StorageType)
            {
                case StorageType.Integer: return p.Set((int)System.Math.Round(value));
                case StorageType.String: return p.Set(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                default: return p.Set(value);
            }
        }

        /// <summary>
        /// Binds the add-in's shared parameter to its category in the active document, as an instance
        /// parameter or, with instance false, a type parameter. The definition is taken from, or added to,
        /// the shared parameter file. False when no shared parameter file is set.
        /// </summary>
        public static bool CreateInstanceParameter(UIApplication app, ALTAVAN_Parameter param, bool instance)
        {
            var doc = app.ActiveUIDocument.Document;
            var file = app.Application.OpenSharedParameterFile();
            if (file == null || param.Group == null) return false;
            var group = file.Groups.get_Item(param.Group) ?? file.Groups.Create(param.Group);
            var definition = group.Definitions.get_Item(param.Name) ?? group.Definitions.Create(new ExternalDefinitionCreationOptions(param.Name, param.Type));
            if (doc.ParameterBindings.Contains(definition)) return true;
            var categories = new CategorySet();
            categories.Insert(Category.GetCategory(doc, param.Category));
            Binding binding = instance ? (Binding)new InstanceBinding(categories) : new TypeBinding(categories);
            return doc.ParameterBindings.Insert(definition, binding, param.ParameterGroup);
        }
    }
}
