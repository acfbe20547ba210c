namespace Altavan.RevitXT.Library.UI
{
    /// <summary>
    /// Where a calculated parameter takes its elements from: the model's or the active view's
    /// elements of a category, a view (parameter) filter, a saved selection filter, or the selection.
    /// </summary>
    public enum PropertySelectT
    {
        Model,
        View,
        ParameterFilter,
        SelectionFilter,
        Selection
    }
}
