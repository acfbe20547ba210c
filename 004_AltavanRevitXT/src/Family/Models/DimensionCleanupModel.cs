/*
 * Captures the text overrides of one Revit dimension: value override, prefix, suffix, above and
 * below text, and the equality display setting. They are stored as parallel lists, with one entry
 * per captured segment or one entry for the whole dimension. The element constructor casts the
 * element to Dimension and reads the overrides with the project unit data. It then records the
 * displayed value, the sheet and detail numbers of the owning view, and the document path and file
 * name. CheckFilter compares the summary flags with the form options in UiDimensionCleanupModel,
 * and GetExportString writes one CSV row per list index. The parameterless constructor leaves
 * every list null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using System.IO;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using Altavan.Library;
using Altavan.Library.Extensions;
using System.Runtime.ExceptionServices;
using System.Reflection;

namespace Altavan.RevitXT.Family.Models
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [JsonObject(MemberSerialization.OptIn)]
    class DimensionCleanupModel
    {
        /// <summary>
        /// 
        /// Getter & Setter
        /// 
        /// </summary>

        public Element RvtElement { get; set; }
        /// <summary>
        /// Set with an "as" cast, so it is null when the element is not a Dimension;
        /// ReadDimensionOverrides then does nothing.
        /// </summary>
        public Dimension RvtDimension { get; set; }
        /// <summary>
        /// 
        /// Constants
        /// 
        /// </summary>

        public const string NAME_PROPERTY = "Name";
        public const string NUMBER_PROPERTY = "Number";
        public const string LEVEL_PROPERTY = "Level";
        public const string DESCRIPTION_PROPERTY = "Description";
        public const string PATH_NAME_PROPERTY = "PathName";
        public const string FILE_NAME_PROPERTY = "FileName";
        /// <summary>
        /// 
        /// Property
        /// 
        /// </summary>

        public string Name { get; set; }
        public string Number { get; set; }
        public string Level { get; set; }
        public string Description
        {
            get
            {
                // For example, Number "101" and Name "Lobby" give "101 Lobby"; a null part is
                // formatted as an empty string.
                return string.Format("{0} {1}", this.Number, this.Name);
            }
        }
        public string PathName { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// OverrideText, Prefix, Suffix, Above, Below and Equality are parallel lists: index i in
        /// each belongs to the same segment, and GetExportString reads them by the same index.
        /// </summary>
        public List<string> OverrideText { get; set; }
        public List<string> Prefix { get; set; }
        public List<string> Suffix { get; set; }
        public List<string> Above { get; set; }
        public List<string> Below { get; set; }
        public List<int> Equality { get; set; }
        /// <summary>
        /// Each b flag says whether the matching list holds a non-empty entry; bEquality says
        /// whether the equality setting is 1.
        /// </summary>
        public bool bOverrideText { get; set; }
        public bool bSuffix { get; set; }
        public bool bAbove { get; set; }
        public bool bBelow { get; set; }
        public bool bPrefix { get; set; }
        public bool bEquality { get; set; }
        public string Value { get; set; }
        public string SheetNumber { get; set; }
        public string DetailNumber { get; set; }
        public string ReplaceValue { get; set; }
        public string ViewName { get; set; }
        /// <summary>
        /// 
        /// Constructor
        /// 
        /// </summary>
            
        public DimensionCleanupModel(Element element, ProjectUnitData pud)
        {
            this.OverrideText = new List<string>();
            this.Prefix = new List<string>();
            this.Suffix = new List<string>();
            this.Above = new List<string>();
            this.Above = new List<string>();
            this.Below = new List<string>();
            this.Equality = new List<int>();
            this.RvtElement = element;
            this.RvtDimension = this.RvtElement as Dimension;
            // Overrides are read first; the remaining fields are read directly from the dimension,
            // its view and its document.
            ReadDimensionOverrides(pud);
            this.Value = this.RvtDimension.ValueString;
            this.SheetNumber = this.RvtDimension.View.GetSheetNumber();
            this.DetailNumber = this.RvtDimension.View.GetDetailNumber();
            this.PathName = this.RvtElement.Document.PathName;
            this.FileName = Path.GetFileName(this.PathName);
        }
        /// <summary>
        /// Read all overrides for one dimension object.
        /// One dimension object can have more than one dimension segment. A segment lied between two reference points.
        /// The user has the possibility to override each segment value independent.
        /// For example:
        /// Two dimension segments with values of 10ft and 20ft.
        /// Overrids for first segment are: Prefix "Left Window:", Suffix "Ok" and for the second segment: Prefix "Door:"
        /// </summary>
        /// <param name="pud">Project unit data</param>
        [HandleProcessCorruptedStateExceptions, System.Security.SecurityCritical]
        private void ReadDimensionOverrides(ProjectUnitData pud)
        {
            if (!(RvtDimension is null))
            {
                // The value of this parameter is stored in Equality for every captured entry. It
                // also decides below whether segments are read one by one.
                var para = RvtElement.get_Parameter(BuiltInParameter.DIM_EQ_DISPLAY_FORMULA);

                // Segments are read separately only when there are at least two and the parameter
                // is 0. Otherwise the dimension as a whole yields a single entry.
                if (RvtDimension.Segments.Size > 1 && para.AsInteger() == 0)
                {
                    foreach (DimensionSegment seg in RvtDimension.Segments)
                    {
                        // A segment is skipped when its displayed text still reads as its own
                        // measured value, or when that text is a plain regional number, or when
                        // the segment is read-only or locked. The value test counts either the
                        // converted API value equal to the parsed text, or the parsed project
                        // length equal to the raw value within 0.00001. A skipped segment adds
                        // nothing to any list.
                        if ((pud.ConvertLengthFromAPI(seg.Value.Value)).EQ(seg.ValueString.ToDouble()) || (pud.GetProjectLength(seg.ValueString)).EQ(seg.Value.ToString().ToDouble(), 0.00001d) || seg.ValueString.GetRegionalNumber().IsNumeric() || seg.IsReadOnly || seg.IsLocked)
                            continue;
                        try
                        {
                            this.Above.Add(seg.Above);
                            this.Below.Add(seg.Below);
                            this.OverrideText.Add(seg.ValueOverride);
                            this.Prefix.Add(seg.Prefix);
                            this.Suffix.Add(seg.Suffix);
                            // The flags are OR-ed, so one non-empty segment keeps a flag true
                            // through later segments.
                            this.bOverrideText |= this.OverrideText[OverrideText.Count - 1].IsNotEmpty();
                            this.bPrefix |= this.Prefix[Prefix.Count - 1].IsNotEmpty();
                            this.bSuffix |= this.Suffix[Suffix.Count - 1].IsNotEmpty();
                            this.bAbove |= this.Above[Above.Count - 1].IsNotEmpty();
                            this.bBelow |= this.Below[Below.Count - 1].IsNotEmpty();
                            this.Equality.Add(para.AsInteger());
                            // Every entry holds the same parameter value, so the last entry
                            // decides this flag just as any other would.
                            this.bEquality = Equality[Equality.Count - 1] == 1;
                            // Value overrides of the captured segments are collected into one
                            // string, separated by ";".
                            this.ReplaceValue = this.ReplaceValue.Append(seg.ValueOverride, ";");
                            this.ViewName = this.RvtDimension.View.Name;
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                else
                {
                    try
                    {
                        this.OverrideText.Add(RvtDimension.ValueOverride);
                        this.Prefix.Add(RvtDimension.Prefix);
                        this.Suffix.Add(RvtDimension.Suffix);
                        this.Above.Add(RvtDimension.Above);
                        this.Below.Add(RvtDimension.Below);
                        this.Equality.Add(para.AsInteger());
                        // With a single entry the flags are assigned directly instead of being
                        // OR-ed.
                        this.bOverrideText = this.OverrideText[OverrideText.Count - 1].IsNotEmpty();
                        this.bSuffix = Suffix[Suffix.Count - 1].IsNotEmpty();
                        this.bPrefix = Prefix[Prefix.Count - 1].IsNotEmpty();
                        this.bAbove = Above[Above.Count - 1].IsNotEmpty();
                        this.bBelow = Below[Below.Count - 1].IsNotEmpty();
                        this.bEquality = Equality[Equality.Count - 1] == 1;
                        this.ReplaceValue = this.ReplaceValue.Append(this.RvtDimension.ValueOverride, ";");
                        this.ViewName = RvtDimension.View.Name;
                    }
                    catch
                    {
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// 
        /// Empty Constructor
        /// used for Serialization
        /// 
        /// </summary>

        public DimensionCleanupModel
        () { }

        /// <summary>
        /// Complies to the criteria of the filter form
        /// </summary>
        /// <param name="UiModel">Filter settings from the form</param>
        internal bool CheckFilter(UiDimensionCleanupModel UiModel)
        {
            // Returns true as soon as one option checked in the form meets a flag that is true;
            // unchecked options never match. For example, with only Prefix checked, a dimension
            // with bPrefix true matches whatever its other flags are. With nothing checked the
            // result is false.
            if (UiModel.OverrideText && UiModel.OverrideText == this.bOverrideText)
                return true;
            if (UiModel.Prefix && UiModel.Prefix == this.bPrefix)
                return true;
            if (UiModel.Suffix && UiModel.Suffix == this.bSuffix)
                return true;
            if (UiModel.Above && UiModel.Above == this.bAbove)
                return true;
            if (UiModel.Below && UiModel.Below == this.bBelow)
                return true;
            if (UiModel.Equal && UiModel.Equal == this.bEquality)
                return true;
            return false;
        }
        /// <summary>
        /// Returns all Dimension Overrides as a CSV row.
        /// In case the dimension has more than one segment it will create several rows.
        /// </summary>
        /// <returns>Comma Sepparated Values</returns>
        internal string GetExportString()
        {
            var exportStr = string.Empty;
            // Writes one row per captured entry in this order: element id, the five override
            // texts, value, replace value, view name, sheet number, detail number, equality, then
            // a newline. The dimension-level fields repeat on every row. With no captured entries
            // the result is an empty string.
            for (int i = 0; i < this.OverrideText.Count; i++)
            {
                exportStr = exportStr.ConcatWith(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10},",
                      this.RvtElement.Id.ToString(), OverrideText[i], Prefix[i], Suffix[i], Above[i], Below[i],
                      GetString(this.Value), GetString(this.ReplaceValue), GetString(this.ViewName), GetString(this.SheetNumber), GetString(this.DetailNumber)), Equality[i].ToString(), "\n");
            }
            return exportStr;
        }
        /// <summary>
        /// Returns string.Empty for any value that IsEmpty reports as empty, and the value
        /// unchanged otherwise.
        /// </summary>
        private string GetString(string value)
        {
            if (value.IsEmpty())
                return string.Empty;
            return value;
        }

    }
}
