/*
 * Holds stored options for importing a spreadsheet (a name, a line style name, and column width
 * and row height factors) and converts them to and from JSON with a version number. LoadJson
 * upgrades every deserialized model, so older settings get values for the factors.
 */
using System.Reflection;
using Altavan.Library.Extensions;
using Newtonsoft.Json;

namespace Altavan.RevitXT.Annotation.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class UiImportSpreadsheetModel
    {
        #region Private Fields

        /// <summary>
        /// Version 2 is current; Upgrade fills in the factors for version 1 settings.
        /// </summary>
        private const int VERSION_NUMBER = 2;

        #endregion Private Fields

        #region Public Properties

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string LineStyleName { get; set; }

        [JsonProperty]
        public double ColumnWidthFactor { get; set; }

        [JsonProperty]
        public double RowHeightFactor { get; set; }

        #endregion Public Properties

        #region Internal Properties
        // Private can not be used for JSON because of the Obfuscation module.
        [JsonProperty]
        internal int Version { get; set; }
        #endregion Internal Properties

        #region Public Constructors

        public UiImportSpreadsheetModel()
        {
            Version = VERSION_NUMBER;
            // A new model, as returned for empty settings text, starts with both factors at zero
            // and is not upgraded.
            ColumnWidthFactor = 0.00;
            RowHeightFactor = 0.00;
        }

        #endregion Public Constructors

        #region Public Methods

        // When a model is loaded, this method must be called first.
        public void Upgrade()
        {
            var version = Version;

            // Version 1 settings get factor 1 for columns and 1.5 for rows, then become version 2.
            // JSON without a Version field keeps the 2 set by the constructor before
            // deserialization and is left unchanged.
            if (version == 1)
            {
                ColumnWidthFactor = 1;
                RowHeightFactor = 1.50;
            }

            Version = VERSION_NUMBER;
        }

        #endregion Public Methods

        #region Static Methods

        public static UiImportSpreadsheetModel LoadJson(string settingsJson)
        {
            if (!settingsJson.IsNotEmpty())
                return new UiImportSpreadsheetModel();

            var model = JsonConvert.DeserializeObject<UiImportSpreadsheetModel>(settingsJson);
            model.Upgrade();
            return model;
        }

        #endregion Static Methods

        #region Public Methods

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        #endregion Public Methods
    }
}
