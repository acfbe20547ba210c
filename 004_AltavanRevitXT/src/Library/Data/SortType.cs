namespace Altavan.RevitXT.Library.Data
{
    /// <summary>
    /// How a grouping's sort column compares.
    /// </summary>
    public enum SortType
    {
        SortByString,
        SortByDouble
    }
}
