namespace Altavan.RevitXT.Family.Models
{
    /// <summary>
    /// A parameter that elements (IsInstance) or types of a category have, as the category form lists it.
    /// </summary>
    class DataLinkCategoryModel
    {
        public string ParameterName { get; set; }
        public string ParameterGroup { get; set; }
        public bool IsInstance { get; set; }
    }
}
