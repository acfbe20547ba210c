/*
 * Holds the dimension-by-line UI settings and round-trips them through JSON, where opt-in
 * serialization writes only the members marked JsonProperty. LoadJson returns fixed defaults for
 * empty input: walls on, centerline, grids off. GetElementClassFilter and GetBics both turn the
 * two on/off flags into selection criteria, one as an element filter and one as a category list.
 * The constructor stamps the current version, and Upgrade restamps it after a load.
 */
using Autodesk.Revit.DB;
using Altavan.Library;
using Altavan.Library.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Altavan.RevitXT.Annotation.Models
{
    /// <summary>
    /// Store settings for UI, which then can be dumped to Json in StringExtension
    /// Please refer to http://www.newtonsoft.com/json/help/html/T_Newtonsoft_Json_JsonObjectAttribute.htm
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class UiDimensionByLineModel
    {
        private const int VERSION_NUMBER = 1;

        [Newtonsoft.Json.JsonProperty]
        [System.ComponentModel.Browsable(false)]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty]
        [LocalizedDisplayName("Dimension Walls")]
        public bool DimensionWalls { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public UiDimensonWallByLineT WallDimensioningType { get; set; }

        [Newtonsoft.Json.JsonProperty]
        [LocalizedDisplayName("Dimension Grids")]
        public bool DimensionGridlines { get; set; }

        /// <summary>
        /// Serialized even though it is internal, because it carries JsonProperty. On load, the
        /// constructor first sets it to the current number and the stored value then overwrites it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        [System.ComponentModel.Browsable(false)]
        internal int Version { get; set; }


        public UiDimensionByLineModel()
        {
            this.Version = VERSION_NUMBER;
        }


        /// <summary>
        /// Brings Version to VERSION_NUMBER, which is meant to follow LoadJson when the stored
        /// settings were older.
        /// </summary>
        public void Upgrade()
        {
            var sourceVersion = this.Version;

            Version = VERSION_NUMBER;
        }

        /// <summary>
        /// Class has to have default contructor to be able to deserialize any Data any way
        /// </summary>
        /// <param name="settingsJson"></param>
        /// <returns></returns>
        public static UiDimensionByLineModel LoadJson(string settingsJson)
        {
            // The constructor runs before deserialization, so properties missing from the JSON
            // keep their type defaults (false and the enum's zero value), not the values given in
            // the else branch.
            var s = settingsJson;

            if (s.IsNotEmpty())
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<UiDimensionByLineModel>(s);
            }
            else
            {
                //if default contruction is not set, it has to be set like this.
                return new UiDimensionByLineModel() { DimensionWalls = true, WallDimensioningType = UiDimensonWallByLineT.Centerline, DimensionGridlines = false };
            }
        }

        public string GetJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// With both flags on, this returns an OR of the Wall and Grid class filters; with one flag
        /// on, it returns an OR holding that single filter.
        /// </summary>
        internal ElementFilter GetElementClassFilter()
        {
            IList<ElementFilter> elementFilters = new List<ElementFilter>();

            if (DimensionWalls == true)
            {
                elementFilters.Add(new ElementClassFilter(typeof(Wall)));
            }
            if (DimensionGridlines == true)
            {
                elementFilters.Add(new ElementClassFilter(typeof(Grid)));
            }

            // Both flags off gives a filter that no element can pass.
            if (elementFilters.Count == 0)
            {
                return new LogicalAndFilter(new ElementClassFilter(typeof(Wall)), new ElementClassFilter(typeof(Wall), true));
            }
            return new LogicalOrFilter(elementFilters);
        }

        /// <summary>
        /// Unlike GetElementClassFilter, this returns an empty array when both flags are off, so
        /// callers receive no categories rather than a filter that rejects everything.
        /// </summary>
        internal BuiltInCategory[] GetBics()
        {
            List<BuiltInCategory> elementFilters = new List<BuiltInCategory>();

            if (DimensionWalls == true)
            {
                elementFilters.Add(BuiltInCategory.OST_Walls);
            }
            if (DimensionGridlines == true)
            {
                elementFilters.Add(BuiltInCategory.OST_Grids);
            }

            return elementFilters.ToArray();
        }
    }
}
