using System;
using System.Linq;
using System.Text.RegularExpressions;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Family.Controllers;
using Altavan.RevitXT.Library.Data;

namespace Altavan.RevitXT.Family.Models
{
    /// <summary>
    /// One entry of a BIM query's SELECT list: category.applyTo.parameter, each part "*" (or left
    /// out) for all. "Walls.*" takes every parameter of walls, "Walls.Type.*" their type
    /// parameters, "Walls.Instance.Comments" one instance parameter and "*" everything.
    /// </summary>
    class DataLinkParameterModel : ICloneable
    {
        public DataLinkParameterModel()
        {
        }

        /// <summary>
        /// Reads an entry as GetPropertyString writes it; the parameter name keeps any further dots.
        /// </summary>
        public DataLinkParameterModel(string property)
        {
            var parts = Regex.Split(property, BIMQLController.BIMQL_PROPERTY_SPLIT_DELIMETER);
            CategoryName = parts[0];
            ApplyTo = parts.Length > 1 ? parts[1] : null;
            ParameterName = parts.Length > 2 ? string.Join(BIMQLController.BIMQL_PROPERTY_DELIMETER, parts.Skip(2)) : null;
        }

        public string CategoryName { get; set; }
        public string ApplyTo { get; set; }
        public string ParameterName { get; set; }

        public object Clone() => MemberwiseClone();

        public string GetPropertyString()
        {
            var s = CategoryName;
            if (ApplyTo.IsNotEmpty())
            {
                s = s.ConcatWith(BIMQLController.BIMQL_PROPERTY_DELIMETER, ApplyTo);
            }
            if (ParameterName.IsNotEmpty())
            {
                s = s.ConcatWith(BIMQLController.BIMQL_PROPERTY_DELIMETER, ParameterName);
            }
            return s;
        }

        /// <summary>
        /// Whether the entry takes the parameter d of the category, as an instance or a type
        /// parameter (applyTo compared with instanceString or typeString). Names ignore case.
        /// </summary>
        public bool ShouldExport(string categoryName, DataLinkData d, bool isInstance, string instanceString, string typeString)
        {
            return IsAll(CategoryName, categoryName)
                && IsAll(ApplyTo, isInstance ? instanceString : typeString)
                && IsAll(ParameterName, d.Name);
        }

        static bool IsAll(string part, string value) =>
            part.IsEmpty() || part == BIMQLController.BIMQL_PROPERTY_ALL || part.IsEqualTo(value);
    }
}
