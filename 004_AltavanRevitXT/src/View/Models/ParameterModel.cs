/*
 * Holds one room parameter choice for the UI and produces sequential values for it. Only Id,
 * ComparisonString and Value are serialized, because the class opts in to JSON members. Assigning
 * RvtParameter fills Id from the parameter's definition name. Id then decides both which sequence
 * GetNextValue advances and whether IsDirectionParameter is true. Call ResetSequence or StartWith
 * before a run of GetNextValue calls to set where numbering begins.
 */
using Autodesk.Revit.DB;
using Altavan.Library.Extensions;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Altavan.RevitXT.View.Models
{
    /// <summary>
    /// Model of a custom room parameter
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Feature = "renaming")]
    [JsonObject(MemberSerialization.OptIn)]
    class ParameterModel : ICloneable
    {
        public const string PARAMETER_NAME_PROPERTY = "ParameterName";
        public const string PARAMETER_GROUP_PROPERTY = "ParameterGroup";

        public const string PARAMETER_VALUE = "Value";

        [JsonProperty]
        public string Id { get; set; }
        public string ParameterName { get; set; }
        public string ParameterGroup { get; set; }
        public bool ForceUpdateValue { get; set; } = false;
        public string Guid { get; set; } = string.Empty;
        public string BicId { get; set; } = string.Empty;
        public Parameter _rvtParameter;
        public string ParameterSort { get; set; }
        public Parameter RvtParameter
        {
            get
            {
                return _rvtParameter;
            }
            set
            {
                _rvtParameter = value;
                // use this to store the name
                Id = value.Definition.Name;
            }
        }

        #region Compound String Comparer above here

        private string _comparisonString;
        [JsonProperty]
        public string ComparisonString
        {
            get
            {
                // Built once, on the first read that finds it empty: for example, Id "Direction",
                // ParameterName "Dir" and group "G" give "Direction-Dir-G". Later edits to those
                // three properties leave the cached string unchanged.
                if (_comparisonString.IsEmpty())
                {
                    _comparisonString = $"{Id}-{ParameterName}-{ParameterGroup}";
                }
                return _comparisonString;
            }
            set
            {
                _comparisonString = value;
            }
        }

        #endregion

        /// <summary>
        /// Computed value for a given parameter name
        /// </summary>
        [JsonProperty]
        public string Value { get; set; }

        /// <summary>
        /// Class constructor
        /// </summary>
        internal ParameterModel() 
        {
            // Starts every new model at "A" for letters and 1 for numbers.
            ResetSequence();
        }

        /// <summary>
        /// Return the shallow clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Shallow copy: the clone shares the Revit Parameter reference but holds its own
            // sequence counters, so advancing one model does not move the other.
            return MemberwiseClone();
        }

        /// <summary>
        /// Computed sequence tracking
        /// </summary>
        private string _seqA;
        private int _seqI;
        private string _seqC;

        internal void ResetSequence()
        {
            _seqA = "A";
            _seqI = 1;
            _seqC = "WNES".First<char>().ToString();
        }

        internal void StartWith(int i)
        {
            _seqI = i;
        }

        internal void StartWith(string a)
        {
            _seqA = a;
        }

        internal string GetNextValue()
        {
            var retVal = string.Empty;
            // Numeric Sequence and Direction ids share the integer counter, so after StartWith(3)
            // calls return "3", "4" and so on. Alphabetical Sequence returns the current letters
            // before advancing them. Any other Id gets an empty string and changes nothing.
            if (Id.IsEqualTo("Numeric Sequence") || Id.IsEqualTo("Direction"))
            {
                retVal = _seqI.ToString();
                _seqI++;
            }
            else if (Id.IsEqualTo("Alphabetical Sequence"))
            {
                retVal = _seqA;
                _seqA = _seqA.Increment();
            }
            return retVal;
        }

        /// <summary>
        /// Compose custom string  for room parameters
        /// </summary>
        /// <returns></returns>
        internal string CustomParameterName()
        {
            return $"{ParameterName} ({Value})";
        }

        /// <summary>
        /// Determine if this parameter was generated for direction values
        /// </summary>
        internal bool IsDirectionParameter()
        {
            return Id.IsEqualTo("Direction");
        }

    }
}
