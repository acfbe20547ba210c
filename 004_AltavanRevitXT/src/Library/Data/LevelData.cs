/*
 * Pairs a Revit level with a label of its name followed by its elevation in brackets, e.g. "Level
 * 2[3.5]" for a level named Level 2 at elevation 3.5; the label is fixed at construction.
 */
#region namespaces

using Autodesk.Revit.DB;
using Altavan.Library.Extensions;

#endregion namespaces

namespace Altavan.RevitXT.Library.Data
{
    using System.Reflection;

    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class LevelData
    {
        #region Properties

        public string Description { get; set; }
        public Level Level { get; set; }

        #endregion Properties

        #region Constructor

        public LevelData(Level level)
        {
            this.Level = level;
            this.Description =
                string.Concat(this.Level.Name, "[", this.Level.Elevation, "]");
        }

        #endregion Constructor
    }
}
