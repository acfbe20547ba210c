/*
 * Keeps a list of exception patterns with a version number and moves it to and from JSON for
 * stored settings. LoadJson returns a new empty model when the text is empty. Reset restores the
 * default pattern set, and AddException and DeleteException edit the list without creating
 * duplicates. The list is a BindingList, so bound controls see each change.
 */
using System.ComponentModel;
using System.Reflection;
using Altavan.Library.Extensions;
using Newtonsoft.Json;

namespace Altavan.RevitXT.Annotation.Models
{ 
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class ToUpperCaseModel
    {
       #region Private Fields
       /// <summary>
       /// The current settings format version, written by the constructor and by Upgrade.
       /// </summary>
       private const int VERSION_NUMBER = 1;

        #endregion Private Fields

        #region Public Properties

        [JsonProperty]
        public BindingList<string> Exceptions { get; set; }

       #endregion Public Properties

       #region Internal Properties
        // Private can not be used for JSON because of the Obfuscation module.
        [JsonProperty]
        internal int Version { get; set; }
        #endregion Internal Properties

        #region Public Constructors

        public ToUpperCaseModel()
        {
            Version = VERSION_NUMBER;
            Exceptions = new BindingList<string>();
        }

        #endregion Public Constructors

        #region Public Methods

        // When a model is loaded, this method must be called first.
        public void Upgrade()
        {
            // Whatever version was loaded, the model is marked as current; no field depends on the
            // old value.
            var version = Version;

            Version = VERSION_NUMBER;
        }

        #endregion Public Methods

        #region Static Methods

        public static ToUpperCaseModel LoadJson(string settingsJson)
        {
            // Empty settings text yields a default model with an empty list, not the patterns from
            // Reset.
            if (!settingsJson.IsNotEmpty())
                return new ToUpperCaseModel();

            var model = Newtonsoft.Json.JsonConvert.DeserializeObject<ToUpperCaseModel>(settingsJson);
            return model;
        }

        #endregion Static Methods

        #region Public Methods

        public string GetJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Adds only values not already present, so repeated adds keep a single copy.
        /// </summary>
        internal void AddException(string inputValue)
        {
            if (!Exceptions.Contains(inputValue))
            {
                Exceptions.Add(inputValue);
            }
        }

        internal void DeleteException(string inputValue)
        {
            if (Exceptions.Contains(inputValue))
            {
                Exceptions.Remove(inputValue);
            }
        }

        /// <summary>
        /// Replaces the whole list. Each pattern starts with \d and is followed by x, by a unit
        /// such as mm, cm, m, kg, g or lb, or by a foot or inch mark, in both spaced and unspaced
        /// forms. In verbatim strings a doubled quote is one quote, so @"\d""x" holds \d"x.
        /// </summary>
        internal void Reset()
        {
            Exceptions.Clear();

            Exceptions.Add(@"\dx\d");
            Exceptions.Add(@"\d x \d");
            Exceptions.Add(@"\d'x");
            Exceptions.Add(@"\d""x");
            Exceptions.Add(@"\d' x");
            Exceptions.Add(@"\d"" x");

            Exceptions.Add(@"\dmmx");
            Exceptions.Add(@"\dcmx");
            Exceptions.Add(@"\dmx");
            Exceptions.Add(@"\dmm x ");
            Exceptions.Add(@"\dcm x ");
            Exceptions.Add(@"\dm x ");

            Exceptions.Add(@"\dmm");
            Exceptions.Add(@"\d mm");

            Exceptions.Add(@"\dcm");
            Exceptions.Add(@"\d cm");

            Exceptions.Add(@"\dm");
            Exceptions.Add(@"\d m");

            Exceptions.Add(@"\d kg");
            Exceptions.Add(@"\d g");
            Exceptions.Add(@"\d lb");

            Exceptions.Add(@"\dkg");
            Exceptions.Add(@"\dg");
            Exceptions.Add(@"\dlb");
        }
       #endregion Internal Methods

   }
}
