using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.RevitXT.Library.Extensions;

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
        /// Binds the shared parameter to its category in the active document as an instance parameter. The
        /// definition is taken from the shared parameter file, or, with addDefinition, added to it when missing.
        /// False when no shared parameter file is set or the definition is missing.
        /// </summary>
        public static bool CreateInstanceParameter(UIApplication app, ALTAVAN_Parameter param, bool addDefinition) => Bind(app, param, addDefinition, true);

        /// <summary>
        /// As CreateInstanceParameter, as a type parameter.
        /// </summary>
        public static bool CreateTypeParameter(UIApplication app, ALTAVAN_Parameter param, bool addDefinition) => Bind(app, param, addDefinition, false);

        static bool Bind(UIApplication app, ALTAVAN_Parameter param, bool addDefinition, bool instance)
        {
            var doc = app.ActiveUIDocument.Document;
            var file = app.Application.OpenSharedParameterFile();
            if (file == null || param.Group == null) return false;
            var group = file.Groups.get_Item(param.Group) ?? (addDefinition ? file.Groups.Create(param.Group) : null);
            var definition = group?.Definitions.get_Item(param.Name)
                ?? (addDefinition ? group.Definitions.Create(new ExternalDefinitionCreationOptions(param.Name, param.Type) { Visible = param.Visible }) : null);
            if (definition == null) return false;
            if (doc.ParameterBindings.Contains(definition)) return true;
            var categories = new CategorySet();
            categories.Insert(Category.GetCategory(doc, param.Category));
            Binding binding = instance ? (Binding)new InstanceBinding(categories) : new TypeBinding(categories);
            return doc.ParameterBindings.Insert(definition, binding, param.ParameterGroup);
        }

        /// <summary>
        /// Sets the parameter from a value given as text (numbers with a point); false when it does not fit.
        /// </summary>
        public static bool SetParameterValue(Parameter p, string value) => p.SetParameterValue(value, ".");
    }
}
