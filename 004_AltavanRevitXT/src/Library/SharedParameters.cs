using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library.Extensions;

namespace Altavan.RevitXT.Library
{
    /// <summary>
    /// The session's shared parameter file: its definitions by group, and new definitions added to it.
    /// </summary>
    public class SharedParameters
    {
        readonly UIApplication _uiapp;

        public SharedParameters(UIApplication uiapp)
        {
            _uiapp = uiapp;
            DefFile = uiapp.Application.OpenSharedParameterFile();
        }

        /// <summary>
        /// The open file; null when the session names none.
        /// </summary>
        public DefinitionFile DefFile { get; private set; }

        /// <summary>
        /// Makes the file the session's shared parameter file and opens it.
        /// </summary>
        public void LoadFile(string fileName)
        {
            _uiapp.Application.SharedParametersFilename = fileName;
            DefFile = _uiapp.Application.OpenSharedParameterFile();
        }

        public bool IsFileReadOnly()
        {
            var fileName = _uiapp.Application.SharedParametersFilename;
            return System.IO.File.Exists(fileName) && new FileInfo(fileName).IsReadOnly;
        }

        /// <summary>
        /// Finds the definition of that name in the group of that name, or in any group when the group name is empty.
        /// </summary>
        public bool Exists(string name, string groupName, out DefinitionGroup group, out Definition definition)
        {
            group = null;
            definition = null;
            if (DefFile == null) return false;
            foreach (DefinitionGroup g in DefFile.Groups)
            {
                if (groupName.IsNotEmpty() && g.Name.IsNotEqualTo(groupName)) continue;
                definition = g.Definitions.get_Item(name);
                if (definition != null)
                {
                    group = g;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a definition to the group (made when missing); null when no file is open.
        /// </summary>
        public Definition AddToFile(string name, string groupName, ParameterType type, bool visible)
        {
            if (DefFile == null) return null;
            var group = DefFile.Groups.get_Item(groupName) ?? DefFile.Groups.Create(groupName);
            return group.Definitions.Create(new ExternalDefinitionCreationOptions(name, type) { Visible = visible });
        }
    }
}
