/*
 * Keeps a list of exception strings and moves it to and from JSON. A model comes from LoadJson,
 * either deserialized or built fresh with an empty list. Upgrade can then stamp it with the
 * current version, AddException, DeleteException or Reset edit it, and GetJson writes it back.
 */
using Altavan.Library.Extensions;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace Altavan.RevitXT.Annotation.Models
{
    [Obfuscation(ApplyToMembers = true, Feature = "renaming")]

    [JsonObject(MemberSerialization.OptIn)]
    internal class ToUpperCaseModel 
    {
        /// <summary>
        /// Current schema version, which both the constructor and Upgrade write into Version.
        /// </summary>
        private const int VERSION_NUMBER = 1;

        /// <summary>
        /// The class opts in to serialization, so only members marked this way are written to JSON,
        /// and that includes the internal Version.
        /// </summary>
        [JsonProperty]
        public BindingList<string> Exceptions { get; set; }

        [JsonProperty]
        internal int Version { get; set; }

        public ToUpperCaseModel()
        {
            Version = VERSION_NUMBER;
            // Json.NET runs this constructor before filling properties, so JSON that lacks
            // Exceptions still leaves an empty, non-null list.
            Exceptions = new BindingList<string>();
        }

        /// <summary>
        /// Replaces whatever Version was read from JSON with the current one, so the next GetJson
        /// records the current version.
        /// </summary>
        public void Upgrade()
        {
            int readerVersion = Version;

            Version = VERSION_NUMBER;
        }

        /// <summary>
        /// Returns a fresh model with an empty list when the string is reported empty; otherwise it
        /// deserializes the string.
        /// </summary>
        public static ToUpperCaseModel LoadJson(string settingsJson)
        {
            if (settingsJson.IsNotEmpty())
            {
                return JsonConvert.DeserializeObject<ToUpperCaseModel>(settingsJson);
            }
            else
            {
                return new ToUpperCaseModel();
            }
        }

        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        #region exceptions

        internal void AddException(string inputValue)
        {
            // Strings compare by exact, case-sensitive equality, so only identical values count as
            // duplicates and are skipped.
            if (!Exceptions.Contains(inputValue))
                Exceptions.Add(inputValue);            
        }

        internal void DeleteException(string inputValue)
        {
            if (Exceptions.Contains(inputValue))
                Exceptions.Remove(inputValue);            
        }

        /// <summary>
        /// Replaces the whole list with 24 fixed defaults. Clearing first means repeated calls
        /// never duplicate them, but any entries added earlier are lost.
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
        #endregion
    }
}
