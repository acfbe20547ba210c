using System.Collections.Generic;

namespace Altavan.RevitXT.Family.Business
{
    /// <summary>
    /// A named list of view names, as ProjectCleanupModel keeps it in its store. The name is the key
    /// that Update and Delete look it up by.
    /// </summary>
    internal class ViewConfgurationData
    {
        public ViewConfgurationData(string configurationName, List<string> viewNames)
        {
            ConfigurationNameProperty = configurationName;
            ViewNamesProperty = viewNames;
        }

        public string ConfigurationNameProperty { get; set; }
        public List<string> ViewNamesProperty { get; set; }
    }
}
