using System.ComponentModel;

namespace Altavan.RevitXT.Library.Models
{
    /// <summary>
    /// The order the family parameters are sorted in.
    /// </summary>
    public enum ParametersOrder
    {
        [Description("Ascending")]
        Ascending,
        [Description("Descending")]
        Descending
    }
}
