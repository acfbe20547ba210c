using Altavan.RevitXT.Library.Data;
using System.Windows.Forms;

namespace Altavan.RevitXT.Library.Components
{
    /// <summary>
    /// MaterialListViewItem
    /// </summary>
    internal class MaterialListViewItem : ListViewItem
    {
        public int SortIndex { get; set; }
        public MaterialLegendData Data { get; set; }
        public bool SurfacePattern { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="MaterialListViewItem"/> class.
        /// </summary>
        /// <param name="md">
        /// The <see cref="MaterialLegendData"/>.
        /// </param>
        public MaterialListViewItem(MaterialLegendData md) : base()
        {
            // Data must not be null, since the description is read from it at once. Items start
            // with sort index 0.
            this.Data = md; this.SortIndex = 0;
            this.Text = (this.Data.DescriptionProperty);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return this.Data.DescriptionProperty;
        }
    }
}
