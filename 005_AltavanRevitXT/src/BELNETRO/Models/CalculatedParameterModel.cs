/*
 * Evaluates formulas stored as JSON on Revit elements and applies their results. Update and
 * UpdateSelected pass each element to HandleInstance when it is a FamilyInstance and to
 * HandleSystemFamily otherwise. Each handler parses a JSON object whose keys name a target
 * parameter or a special key (message box, colour, family-and-type, visibility, duplicate) and
 * whose values are NCalc expressions. Custom function names are answered by an EvaluateFunction
 * delegate and bare identifiers by GetParamValue. The result is then written to the target, used
 * to hide, colour or retype the element, shown in a message, or collected into the static sum,
 * count and renumber lists. All of that state lives in static properties, so InitializeLogs must
 * run before a batch that may log, ClearSumCountParameters resets the collections between batches,
 * and GetStorageType seeds the sum, count and renumber state lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NCalc;
using DocumentExtensions = Altavan.RevitXT.Library.Extensions.DocumentExtensions;

namespace Altavan.RevitXT.BELNETRO.Models
{
    using Family = Autodesk.Revit.DB.Family;

    /// <summary>
    /// Every member is static, so the collections and flags filled while one batch of elements is
    /// processed stay in place for the caller to read afterwards. They remain until
    /// ClearSumCountParameters or the next batch replaces them. The two handlers repeat most of
    /// their logic, so a change to one function or dispatch branch usually needs the matching
    /// change in the other.
    /// </summary>
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    internal class CalculatedParameterModel
    {
        /// <summary>
        /// Receives warnings for unknown targets and NCalc parse errors, and errors for wrong
        /// argument counts and caught exceptions. It stays null until InitializeLogs runs. The
        /// catch blocks of the handlers also add to it, so a null list there lets the exception
        /// escape the handler.
        /// </summary>
        public static List<LogModel> Logs { get; set; }
        /// <summary>
        /// Replaced with an empty list at the start of Update and UpdateSelected; the handlers
        /// write their messages to Logs instead.
        /// </summary>
        public static List<string> Errors { get; set; }
        /// <summary>
        /// Tells whether the formula just evaluated touched a parameter or a handled function. Each
        /// handler sets it false once per element, not once per JSON key, and the delegates set it
        /// true. SetParameterValue reads it to choose between writing the decoded formula text and
        /// the evaluated result, and HandleSystemFamily also uses it to gate its dispatch.
        /// </summary>
        public static bool ParametersEvaluated { get; set; }
        /// <summary>
        /// Name of the target parameter for summed results, or the literal MessageBox when the
        /// summing key is the message-box key; empty after ClearSumCountParameters. A later summing
        /// key overwrites it, so it holds the name set by the last element added.
        /// </summary>
        public static string SumParameterName { get; set; }
        /// <summary>
        /// Running total built with dynamic addition. GetStorageType seeds it on its first call
        /// after a clear: 0.0 when the first target is missing or a Double, 0 for an Integer, and
        /// an empty string otherwise. With a 0.0 seed, results 2.5 and 1.5 give 4.0; with a string
        /// seed, results are concatenated as text.
        /// </summary>
        public static dynamic SumParameterValue { get; set; }
        /// <summary>
        /// Elements whose sum result was actually added, that is, those for which the summing
        /// function left addToSum true.
        /// </summary>
        public static List<Element> SumElements { get; set; }
        /// <summary>
        /// Holds the decoded formula text when the message-box key takes part in a sum, and the
        /// literal MessageBox when it takes part in a count; cleared to empty by
        /// ClearSumCountParameters.
        /// </summary>
        public static string MessageName { get; set; }
        /// <summary>
        /// Count groups keyed by CountModel.Identifier. It is null after ClearSumCountParameters
        /// and is recreated by GetStorageType before evaluation, so the count branch can look up
        /// and add groups without a null check.
        /// </summary>
        public static List<CountModel> CountElements { get; set; } 
        /// <summary>
        /// Elements collected by the Renumber function, each paired with the RenumberMethod current
        /// when it was added; created lazily by GetStorageType like CountElements.
        /// </summary>
        public static List<RenumberModel> RenumberElements { get; set; }
        /// <summary>
        /// Cache of the document's levels sorted by ascending Elevation. The first level or floor
        /// function that needs it fills it, and the rest of the batch reuses it.
        /// ClearSumCountParameters sets it to null so the next batch queries the document again.
        /// </summary>
        public static List<Level> Levels { get; set; }
        /// <summary>
        /// Method text from the last Renumber call. It is read when the RenumberModel is created,
        /// so an element records the method from its own formula as long as that formula called
        /// Renumber.
        /// </summary>
        public static string RenumberMethod { get; set; }

        /// <summary>
        /// Runs the stored formulas of the current selection. Passing a null formula makes each
        /// handler read the formula text from the element itself.
        /// </summary>
        internal static void UpdateSelected(UIApplication uiapp)
        {
            Errors = new List<string>();
            var doc = uiapp.ActiveUIDocument.Document;
            // Unit data is built once per batch and handed down, so conversions inside the
            // delegates such as GetProjectLength and ConvertLengthFromAPI use this document's
            // units.
            var pud = new ProjectUnitData(doc.MyUnits(), uiapp);
            var elements = uiapp.ActiveUIDocument.Selection.GetElements(doc);
            foreach (var elem in elements)
            {
                // FamilyInstances get host, nested-family and symbol lookups; any other element,
                // such as a room, a detail line or a system family, is handled through its element
                // type instead.
                if (elem is FamilyInstance)
                {
                    HandleInstance(elem as FamilyInstance, null, pud);
                }
                else
                {
                    HandleSystemFamily(elem, null, pud);
                }
            }
        }

        /// <summary>
        /// Must run before any Update or UpdateSelected call that may log, because the handlers add
        /// to Logs without creating it.
        /// </summary>
        internal static void InitializeLogs()
        {
            Logs = new List<LogModel>();
        }

        /// <summary>
        /// Resets the batch state. SumParameterValue goes back to null so GetStorageType reseeds it
        /// from the next target's storage type. CountElements and RenumberElements become null and
        /// are recreated there, and Levels is dropped so a new level query is made. SumElements is
        /// created here and must be non-null before a summing formula adds to it.
        /// </summary>
        internal static void ClearSumCountParameters()
        {
            Levels = null;
            SumElements = new List<Element>();
            SumParameterName = string.Empty;
            SumParameterValue = null;
            MessageName = string.Empty;
            CountElements = null;
            RenumberElements = null;
        }

        /// <summary>
        /// Same flow as UpdateSelected, but over a caller-supplied list with one formula for all of
        /// the elements. An empty or null formula still lets each handler fall back to the formula
        /// stored on the element.
        /// </summary>
        internal static void Update(UIApplication uiapp, List<Element> elements, string formula)
        {
            Errors = new List<string>();
            var pud = new ProjectUnitData(uiapp.ActiveUIDocument.Document.MyUnits(), uiapp);
            foreach (var elem in elements)
            {
                if (elem is FamilyInstance)
                {
                    HandleInstance(elem as FamilyInstance, formula, pud);
                }
                else
                {
                    HandleSystemFamily(elem, formula, pud);
                }
            }
        }

        /// <summary>
        /// Adds one result to the running sum. The value is first turned into text and then into
        /// the numeric or string form matching storageType. The dynamic + then adds numbers or
        /// concatenates text, depending on how GetStorageType seeded SumParameterValue. For an
        /// Integer target with the total at 3 and a result of 4, the total becomes 7.
        /// </summary>
        internal static void SetSumParameterValue(StorageType storageType, object val, ProjectUnitData pud)
        {
            if (storageType == StorageType.Double)
            {
                // A result such as 12.5 arrives as an object, is turned to text and parsed back to
                // double, so boxed numbers and numeric strings are handled the same way.
                SumParameterValue += val.ToString().ToDouble();
            }
            else if (storageType == StorageType.Integer)
            {
                SumParameterValue += val.ToString().ToInt();
            }
            else
            {
                // For other storage types the text form is appended.
                SumParameterValue += val.ToString();
            }
        }

        /// <summary>
        /// Writes a result into the target parameter. A Double parameter goes through Revit's
        /// value-string parser, which reads text in the project's display units. Other storage
        /// types go through the SetParameterValue extension with the project decimal symbol.
        /// </summary>
        internal static void SetParameterValue(Parameter p1, string html, object val, ProjectUnitData pud)
        {
            if (p1.StorageType == StorageType.Double)
            {
                // When no parameter or function was read, the decoded formula text itself, for
                // example a constant typed as the formula, is handed to the parser instead of the
                // evaluated result.
                if (!ParametersEvaluated)
                    p1.SetValueString(html);
                else
                {
                    // SetValueString returns false when it cannot parse the text. The result is
                    // then reformatted through the project unit data and tried once more, and a
                    // second failure is not logged.
                    if (!p1.SetValueString(val.ToString()))
                    {
                        p1.SetValueString(pud.ToProjectNubmer(val.ToString()));
                    }
                }
            }
            else
                if (p1.StorageType == StorageType.String)
                {
                    // String targets receive the text form of the result.
                    p1.SetParameterValue(val.ToString(), pud.DecimalSymbol);
                }
                else
                {
                    // Integer and ElementId targets receive the result object as evaluated.
                    p1.SetParameterValue(val, pud.DecimalSymbol);
                }
        }

        /// <summary>
        /// Evaluates the formulas of one family instance. The formula comes from the caller or from
        /// the symbol's type mark. Each key of the JSON object is resolved to a target parameter,
        /// its expression is evaluated with the delegates below, and the result is dispatched. The
        /// key-kind flags are recomputed for every key, while function flags such as isSumFunction,
        /// addToSum, isCountFunction and isRenumberFunction are set false once per element and only
        /// switched on by the delegates.
        /// </summary>
        private static void HandleInstance(FamilyInstance fi, string formula, ProjectUnitData pud)
        {
            var doc = fi.Document;
            // content starts as the caller's formula and is replaced by the stored one when that
            // is empty.
            var content = formula;
            // Set by the Count function to the host it found and stored with the instance in its
            // count group.
            var rvtHost = (Element)null;
            // Storage type of the current key's target. The delegates read it when they build
            // default values, so it is assigned before Evaluate runs.
            var sType = StorageType.String;
            // Label built by the Count function and kept by the count group it creates.
            var countFormula = string.Empty;
            ParametersEvaluated = false;
            var isMessageBoxParameter = false;
            var isColorizeParameter = false;
            var isSumFunction = false;
            bool addToSum = false;
            var isCountFunction = false;
            var isTypeParameter = false;
            var isVisibilityParameter = false;
            var isRenumberFunction = false;
            var isDuplicateParameter = false;
            var isHostParameter = false;
            // Set by the Location function and only used inside it.
            LocationModel locationModel = null;
            // With no formula from the caller, the type mark of the instance's symbol is read as
            // the JSON text, so instances of one type share a formula.
            if (content.IsEmpty())
                content = fi.Symbol.GetParameter(BuiltInParameter.ALL_MODEL_TYPE_MARK);
            if (content.IsNotEmpty())
            {
                try
                {
                    // A top-level value that is not an object fails the cast. Any exception from
                    // here on is caught once for the whole loop, so an error in one key stops the
                    // remaining keys of this element and is logged as a single error.
                    JObject json = (JObject)JsonConvert.DeserializeObject(content);
                    if (json.HasValues)
                    {
                        // JObject keeps the property order of the text, so keys are processed in
                        // the order they are written.
                        foreach (var x in json)
                        {
                            // The key itself selects special behaviour; comparisons use IsEqualTo,
                            // as do the function names in the delegate.
                            isMessageBoxParameter = x.Key.IsEqualTo("MessageBox");
                            isColorizeParameter = x.Key.IsEqualTo(ResourceMgr.COLOR_PARMETER);
                            isTypeParameter = x.Key.IsEqualTo(ResourceMgr.FAMILY_AND_TYPE_PARAMETER);
                            isVisibilityParameter = x.Key.IsEqualTo(ResourceMgr.CALC_PARAM_VISIBILITY);
                            isDuplicateParameter = x.Key.IsEqualTo(ResourceMgr.CALC_PARAM_DUPLICATE);
                            // The target is looked up first on the instance and then on its
                            // symbol, so an instance parameter wins over a type parameter of the
                            // same name.
                            var p1 = fi.GetParameterByName(x.Key);
                            if (p1 == null)
                            {
                                p1 = fi.Symbol.GetParameterByName(x.Key);
                            }
                            if (p1 == null)
                            {
                                #region Host

                                // A key that names no parameter is read as host syntax. The text
                                // before the opening parenthesis picks the host, and the text
                                // inside the parentheses, with single quotes removed, names the
                                // parameter on that host. For the key Room('Name') this gives
                                // hostName Room and rvtParameter Name.
                                string hostName = x.Key.GetBefore("(").Trim();
                                string rvtParameter = x.Key.GetBetween("(", ")").ReplaceWith("'", "");
                                string hostValue;
                                // GetHost falls back to the instance itself when hostName matches
                                // none of its host words. host is therefore non-null here and
                                // isHostParameter is set even then, and the count branch copies
                                // that flag into ApplyToHost.
                                var host = GetHost(fi, hostName, StorageType.None, out hostValue);
                                if (host != null)
                                {
                                    isHostParameter = true;
                                    // The host's own parameter is tried before its type.
                                    p1 = host.GetParameterByName(rvtParameter);
                                    if (p1 == null)
                                    {
                                        // If the host has no such instance parameter, its type is
                                        // searched.
                                        p1 = host.GetParameterObjFromType(rvtParameter);
                                    }
                                }
                                #endregion
                            }
                            // Only a found target, or the message-box, colour or family-and-type
                            // key, lets the expression run. For instances, the visibility and
                            // duplicate keys pass only when a target parameter was also found.
                            if (p1 != null || isMessageBoxParameter || isColorizeParameter || isTypeParameter)
                            {
                                // Besides returning the storage type that the delegates use for
                                // default values, this call seeds SumParameterValue and creates
                                // CountElements and RenumberElements when they are null.
                                sType = GetStorageType(p1, isMessageBoxParameter, isColorizeParameter,
                                    isTypeParameter, isVisibilityParameter, isDuplicateParameter);

                                // Formulas may be stored HTML-encoded, for example &gt; for >.
                                // They are decoded before NCalc parses them.
                                var html = WebUtility.HtmlDecode(x.Value.ToString());
                                var ex = new Expression(html);
                                // MatchStringsWithIgnoreCase makes string comparisons inside the
                                // formula case-insensitive, so 'yes' == 'YES' is true.
                                ex.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                // A formula NCalc cannot parse is not evaluated; its parser
                                // message is logged as a warning and the next key is taken.
                                if (!ex.HasErrors())
                                {
                                    // Answers the custom functions. The blocks are separate ifs,
                                    // not else-ifs, so a name is compared against every block.
                                    // Arguments are mostly not evaluated: their parsed text is
                                    // taken as a name or literal after an outer [ ] and, in many
                                    // blocks, single quotes are stripped. So Date('yyyy') yields
                                    // the format yyyy, and Host([Width]) yields the name Width.
                                    // Every block in this delegate sets ParametersEvaluated to
                                    // true.
                                    ex.EvaluateFunction += delegate(string name, FunctionArgs args)
                                    {
                             
                                        #region Name

                                        // Returns the Revit user name of the running application.
                                        if (name.IsEqualTo("UserName"))
                                        {
                                            args.Result = doc.Application.Username;
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Date

                                        // An empty format gives the current UTC time in the
                                        // default string form, and the word UTC gives the UTC tick
                                        // count as text. Any other text is used as a .NET custom
                                        // format on local time, so Date('yyyy-MM-dd') gives the
                                        // local date in that pattern.
                                        if (name.IsEqualTo("Date"))
                                        {
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                // The format argument loses an outer bracket pair
                                                // and every single quote.
                                                var format = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'","");
                                                if (format.IsEmpty())
                                                {
                                                    args.Result = DateTime.UtcNow.ToString();
                                                }
                                                else if (format.IsEqualTo("UTC"))
                                                {
                                                    args.Result = DateTime.UtcNow.Ticks.ToString();
                                                }
                                                else
                                                {
                                                    args.Result = DateTime.Now.ToString(format);
                                                }
                                            }
                                            else
                                            {
                                                // Logged as an error; the result stays unset and
                                                // evaluation continues.
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), "Date"), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Host

                                        if (name.IsEqualTo("Host"))
                                        {
                                            var host = fi.Host;
                                            if (host == null)
                                            {
                                                var elem = fi as Element;
                                                if (elem != null)
                                                {
                                                    var r = elem as Rebar;
                                                    if (r != null)
                                                    {
                                                        host = doc.GetElement(r.GetHostId());
                                                    }
                                                }
                                            }
                                            // A nested instance with no direct host reads from the
                                            // family instance that contains it.
                                            if (host == null)
                                            {
                                                host = fi.SuperComponent;
                                            }
                                            if (host != null)
                                            {
                                                // Each argument names a parameter on the host, and
                                                // when several are given the last one's value
                                                // becomes the result. A FamilyInstance host falls
                                                // back to its symbol's parameters, and any other
                                                // host falls back to its type.
                                                foreach (Expression e in args.Parameters)
                                                {
                                                    e.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                                    // Brackets are removed but quotes are kept, so the
                                                    // name is written as a bracketed identifier such as
                                                    // Host([Width]).
                                                    var p = e.ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                    var hostFamilyInstance = host as FamilyInstance;
                                                    if (hostFamilyInstance != null)
                                                    {
                                                        args.Result = GetAnyParamValue(hostFamilyInstance, p, sType);
                                                    }
                                                    else
                                                    {
                                                        args.Result = GetAnyParamValue(host, p, sType);
                                                    }
                                                }
                                            }
                                            ParametersEvaluated = true;
                                            // Fills 0 or an empty string when no host or parameter
                                            // gave a value, so the formula still evaluates and the
                                            // target keeps a value of its own kind.
                                            SetDefaultValue(ref args, p1);
                                        }

                                        #endregion
                                         
                                        #region Level

                                        // Needs two arguments: a parameter on the instance that
                                        // holds a level's element id, and a parameter on that
                                        // level. Level([Reference Level], [Elevation]) returns the
                                        // referenced level's Elevation. With fewer than two
                                        // arguments no block answers the name.
                                        if (name.IsEqualTo("Level") && args.Parameters.Count() >= 2)
                                        {
                                            // Starts from 0, so a broken chain of lookups still
                                            // returns a number.
                                            args.Result = 0;
                                            var pName = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                            var valName = args.Parameters[1].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", ""); 
                                            var p = fi.GetParameterByName(pName);
                                            if (p != null)
                                            {
                                                // The instance parameter's element id is resolved in
                                                // this document and must be a Level.
                                                var l = doc.GetElementFromDocument(p.AsElementId()) as Level;
                                                if (l != null)
                                                {
                                                    var lp = l.GetParameterByName(valName);
                                                    if (lp != null)
                                                    {
                                                        args.Result = GetParamValue(l, valName, sType);
                                                    }
                                                }
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion                         

                                        #region EleaFloorBelow

                                        // Measures the vertical gap between this instance and the
                                        // first Floor found in the current selection. It compares
                                        // model bounding boxes in internal units and converts with
                                        // GetProjectLength. For Below, a floor top at 10 and an
                                        // instance bottom at 13 give 3 before conversion; for
                                        // Above, the floor bottom must lie above the instance top.
                                        // Overlap in height, or no floor selected, leaves 0.
                                        if (name.IsEqualTo("EleaFloorBelow") || name.IsEqualTo("EleaFloorAbove")) 
                                        {
                                            args.Result = 0;
                                            if (Levels == null)
                                            {
                                                // Fills the shared level cache if an earlier call
                                                // has not.
                                                Levels = doc.GetLevels().OrderBy(l => l.Elevation).ToList();
                                            }

                                            // The selection is read from the active UI document,
                                            // so the result depends on what the user has selected,
                                            // not on where the instance is.
                                            var elements = new UIApplication(doc.Application).ActiveUIDocument.Selection.GetElements(doc);

                                            Floor floor = null;
                                            foreach (var element in elements)
                                            {
                                                // Only the first Floor in the selection is used;
                                                // other selected elements are skipped.
                                                var Floor = element as Floor;
                                                if (Floor != null)
                                                {
                                                    floor = Floor;
                                                    break;
                                                }
                                            }

                                            if (floor != null)
                                            {
                                                // A null view asks Revit for the model bounding box
                                                // rather than one tied to a view.
                                                var rFloor = floor.get_BoundingBox(null);
                                                var rInstance = ((Element) fi).get_BoundingBox(null);

                                                if (name.IsEqualTo("EleaFloorBelow"))
                                                {
                                                    if (rFloor.Max.Z < rInstance.Min.Z)
                                                    {
                                                        args.Result = pud.GetProjectLength(rInstance.Min.Z - rFloor.Max.Z);
                                                    }
                                                }
                                                else
                                                {
                                                    if (rFloor.Min.Z > rInstance.Max.Z)
                                                    {
                                                        args.Result = pud.GetProjectLength(rFloor.Min.Z - rInstance.Max.Z);
                                                    }
                                                }
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region FloorAbove

                                        // Casts a ray from the centre of the instance's bounding
                                        // box and returns the distance to the first element hit,
                                        // converted from API units. The ray runs downward from the
                                        // bottom face for FloorBelow or upward from the top face
                                        // for FloorAbove. No bounding box, or no hit, gives 0.0.
                                        if (name.IsEqualTo("FloorAbove") || name.IsEqualTo("FloorBelow")) 
                                        {
                                            var distance = 0.0;
                                            args.Result = 0;
                                            Element closestElement;
                                            var boundingBox = ((Element)fi).get_BoundingBox(null);
                                            if (boundingBox != null)
                                            {
                                                var midPoint = boundingBox.GetMidPoint();
                                                // GetClosestElement needs a 3D view, so a view with
                                                // a unique GUID name is created inside a
                                                // sub-transaction. The finally block rolls it back,
                                                // leaving no view in the model even if the ray cast
                                                // throws.
                                                using (var subTransaction = new MySubTransaction(doc))
                                                {
                                                    subTransaction.Start("Temp 3D view");
                                                    try
                                                    {
                                                        var view3D = doc.Create3DView(Guid.NewGuid().ToString());
                                                        if (view3D != null)
                                                        {
                                                            // The default direction points down from the bottom
                                                            // face; FloorAbove flips it and starts from the top
                                                            // face.
                                                            var direction = XYZ.BasisZ.Negate();
                                                            var origin = new XYZ(midPoint.X, midPoint.Y, boundingBox.Min.Z);
                                                            if (name.IsEqualTo("FloorAbove"))
                                                            {
                                                                direction = XYZ.BasisZ;
                                                                origin = new XYZ(midPoint.X, midPoint.Y, boundingBox.Max.Z);
                                                            }
                                                            var closestDistance = fi.GetClosestElement(origin, view3D, direction, out closestElement);
                                                            if (closestElement != null)
                                                            {
                                                                // closestDistance is in API units and is converted
                                                                // only when an element was hit.
                                                                distance = pud.ConvertLengthFromAPI(closestDistance);
                                                            }
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        subTransaction.RollBack();
                                                    }
                                                }
                                            }
                                            args.Result = distance;
                                            ParametersEvaluated = true;

                                        }

                                        #endregion

                                        #region Count

                                        // Groups instances for a later count. The argument names a
                                        // host word handled by GetHost (Host, Room, Space or Type)
                                        // or, failing that, a parameter of the instance. The
                                        // result is the host's id hash as text or that parameter's
                                        // value, and it becomes the group identifier. The invalid
                                        // id's hash is the starting result, and the dispatch
                                        // treats that value as no group.
                                        if (name.IsEqualTo("Count") && args.Parameters.Count() >= 1)
                                        {
                                            var locName = string.Empty;
                                            args.Result = ElementId.InvalidElementId.GetHashCode();
                                            var Host = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").ReplaceWith("'","");
                                            var hostValue = string.Empty;
                                            // Brackets and single quotes are removed, so
                                            // Count('Room') and Count([Room]) give the same host
                                            // word.
                                            var rvth = GetHost(fi, Host, sType, out hostValue);
                                            if (rvth != null)
                                            {
                                                args.Result = hostValue;
                                                locName = rvth.GetElementDescription();
                                                // Kept so the count group can store the host next to
                                                // the instance.
                                                rvtHost = rvth;
                                            }
                                            // The label combines the host's description with the
                                            // instance's category, for example a room description
                                            // followed by Count ('Doors'). Only the first member
                                            // of a group stores it.
                                            countFormula = string.Format("{0}: Count ('{1}')", locName, fi.GetCategoryName());
                                            isCountFunction = true;
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Space

                                        // RoomAny tries the room, the space, the from-room and the
                                        // to-room in that order and stops at the first one found;
                                        // the other names try only their own lookup. Each argument
                                        // names a parameter of the found element, and the last
                                        // argument's value is the result.
                                        if (name.IsEqualTo("Room") || name.IsEqualTo("FromRoom") 
                                            || name.IsEqualTo("ToRoom") || name.IsEqualTo("RoomAny") || name.IsEqualTo("Space"))
                                        {
                                            Element r = null;
                                            if (name.IsEqualTo("Room") || name.IsEqualTo("RoomAny"))
                                            {
                                                r = fi.GetRoom();
                                            }
                                            if (r == null)
                                            {
                                                if (name.IsEqualTo("Space") || name.IsEqualTo("RoomAny"))
                                                {
                                                    r = fi.GetSpace();
                                                }
                                            }
                                            if (r == null)
                                            {
                                                if (name.IsEqualTo("FromRoom") || name.IsEqualTo("RoomAny"))
                                                {
                                                    r = fi.GetFromRoom();
                                                }
                                            }
                                            if (r == null)
                                            {
                                                if (name.IsEqualTo("ToRoom") || name.IsEqualTo("RoomAny"))
                                                {
                                                    r = fi.GetToRoom();
                                                }
                                            }
                                            if (r != null)
                                            {
                                                foreach (Expression rm in args.Parameters)
                                                {
                                                    rm.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                                    var p = rm.ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                    args.Result = GetParamValue(r, p, sType);
                                                }
                                            }
                                            ParametersEvaluated = true;
                                            SetDefaultValue(ref args, p1);
                                        }

                                        #endregion

                                        #region SumIf
                                        // Decides whether this instance joins the sum. An argument
                                        // that parses as a binary expression, such as [Mark] ==
                                        // 'A', is evaluated separately with identifiers resolved
                                        // on the instance, and its bool sets addToSum. Any other
                                        // argument names the parameter whose value becomes the
                                        // result. So sumif([Area], [Mark] == 'A') adds the Area of
                                        // instances marked A; without a condition addToSum stays
                                        // false and nothing is added.
                                        if (name.IsEqualTo("sumif"))
                                        {
                                            addToSum = false;
                                            foreach (Expression param in args.Parameters)
                                            {
                                                if (param.ParsedExpression is NCalc.Domain.BinaryExpression)
                                                {
                                                    // The condition is wrapped in its own Expression so
                                                    // it can be evaluated with a parameter resolver
                                                    // bound to this instance.
                                                    Expression newExp = new Expression(param.ParsedExpression);
                                                    newExp.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                                    newExp.EvaluateParameter += delegate(string name2, ParameterArgs args2)
                                                    {
                                                        args2.Result = GetParamValue(fi, name2, sType);
                                                    };
                                                    var newVal = newExp.Evaluate();
                                                    // A value that is not a bool makes this cast throw;
                                                    // the element's catch logs it and its remaining keys
                                                    // are skipped.
                                                    addToSum = (bool)newVal;
                                                }
                                                else
                                                {
                                                    // A plain argument gives the value to sum; if
                                                    // several are given, the last one wins.
                                                    var p = param.ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                    args.Result = GetParamValue(fi, p, sType);
                                                }
                                            }
                                            // isSumFunction sends the result to the sum branch
                                            // even when the condition failed, so the target is not
                                            // written in that case either.
                                            isSumFunction = true;
                                            ParametersEvaluated = true;
                                            SetDefaultValue(ref args, p1);
                                        }
                                        #endregion

                                        #region SumParams
                                        // Adds the named parameters of the instance and sets
                                        // addToSum to true with no condition. Each value is
                                        // converted through text to double, so sumparams([A], [B])
                                        // with A at 2.5 and B at 1.5 returns 4.0.
                                        if (name.IsEqualTo("sumparams"))
                                        {
                                            addToSum = false;
                                            var total = 0.0;
                                            foreach (Expression param in args.Parameters)
                                            {
                                                param.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                                var p = param.ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                // The existence check looks only at the instance,
                                                // not at its symbol.
                                                if (fi.GetParameterByName(p) != null)
                                                {
                                                    total += GetParamValue(fi, p, sType).ToString().ToDouble();
                                                }
                                            }
                                            args.Result = total;
                                            addToSum = true;
                                            isSumFunction = true;
                                            ParametersEvaluated = true;
                                            SetDefaultValue(ref args, p1);
                                        }
                                        #endregion

                                        #region ProjectInfo
                                        // Reads one parameter of the project information element;
                                        // an unknown name leaves the result unset.
                                        if (name.IsEqualTo("ProjectInfo"))
                                        {
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                // Project information is the single project-wide
                                                // information element of the document.
                                                var doct = doc.ProjectInformation;
                                                var p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                if (doct.GetParameterByName(p) != null)
                                                {
                                                    args.Result = GetParamValue(doct, p, sType);
                                                }
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), "ProjectInfo"), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }
                                        #endregion

                                        #region Renumber

                                        // Stores the method text in the shared RenumberMethod and
                                        // returns an empty string. The dispatch then queues the
                                        // instance in RenumberElements instead of writing a
                                        // parameter.
                                        if (name.IsEqualTo("Renumber"))
                                        {
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                // Brackets and quotes are removed, so Renumber('X')
                                                // stores X.
                                                RenumberMethod = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'","");
                                                args.Result = string.Empty;
                                                isRenumberFunction = true;
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), "Renumber"), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Location

                                        // Needs two arguments, an orientation and an offset, both
                                        // taken as text; LocationModel turns them into a point
                                        // value for the instance.
                                        if (name.IsEqualTo("Location"))
                                        {
                                            if (args.Parameters.Count() >= 2)
                                            {
                                                locationModel = new LocationModel(fi);
                                                var orient = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                var offset = args.Parameters[1].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'","");
                                                args.Result = locationModel.GetPoint(orient, offset);
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), "Location"), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region SheetNumberName

                                        // The three sheet functions read the active view, so their
                                        // result follows whichever view is active when the formula
                                        // runs.
                                        if (name.IsEqualTo("SheetNumberName"))
                                        {
                                            args.Result = doc.ActiveView.SheetNumberName();
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region SheetNumber

                                        if (name.IsEqualTo("SheetNumber"))
                                        {
                                            args.Result = doc.ActiveView.SheetNumber();
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region SheetName

                                        if (name.IsEqualTo("SheetName"))
                                        {
                                            args.Result = doc.ActiveView.SheetName();
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Case

                                        // The argument names a parameter that must exist on the
                                        // instance itself; a type-only parameter leaves the result
                                        // unset.
                                        if (name.IsEqualTo("ToUpperCase") || name.IsEqualTo("ToLowerCase") ||
                                            name.IsEqualTo("ToTitleCase"))
                                        {
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                var p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                if (fi.GetParameterByName(p) != null)
                                                {
                                                    if (name.IsEqualTo("ToUpperCase"))
                                                    {
                                                        args.Result = GetParamValue(fi, p, sType).ToString().ToUpper();
                                                    }
                                                    else
                                                        if (name.IsEqualTo("ToLowerCase"))
                                                        {
                                                            args.Result = GetParamValue(fi, p, sType).ToString().ToLower();
                                                        }
                                                        else
                                                            if (name.IsEqualTo("ToTitleCase"))
                                                            {
                                                                args.Result = GetParamValue(fi, p, sType).ToString().ToTitleCase();
                                                            }
                                                }
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), name), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region ActiveView

                                        // Reads a parameter of the active view by name, giving an
                                        // empty string when the view has no such parameter.
                                        if (name.IsEqualTo("ActiveView"))
                                        {
                                            args.Result = string.Empty;
                                            // Quotes are removed here, so both ActiveView('Name')
                                            // and ActiveView([Name]) work.
                                            var p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                            if (doc.ActiveView.GetParameterByName(p) != null)
                                            {
                                                args.Result = GetParamValue(doc.ActiveView, p, sType);
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region RoundUp

                                        // The argument's text is converted, not evaluated:
                                        // RoundUp(2.3) gives 3 and RoundUp(-2.3) gives -2, because
                                        // Math.Ceiling rounds toward positive infinity.
                                        if (name.IsEqualTo("RoundUp"))
                                        {
                                            var p = string.Empty;
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'","");
                                                args.Result = System.Math.Ceiling(p.GetRegionalNumber().ToDouble()).ToInt();
                                            }
                                            else
                                            {
                                                // With no argument p is still empty, so the logged
                                                // message names an empty value.
                                                Logs.Add(new LogModel(string.Format(Locale._T("Can not convert {0} to integer."), p), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;                                    
                                        }

                                        #endregion

                                        #region RoundDown

                                        // Mirror of RoundUp using Math.Floor: RoundDown(2.7) gives
                                        // 2 and RoundDown(-2.3) gives -3.
                                        if (name.IsEqualTo("RoundDown"))
                                        {
                                            var p = string.Empty;
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                args.Result = System.Math.Floor(p.GetRegionalNumber().ToDouble()).ToInt();
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Can not convert {0} to integer."), p), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                    #endregion

                                    #region Duplicate Schedule

                                    // Takes six arguments: the source schedule's name, a prefix, a
                                    // suffix, a fourth argument read into paramName, the schedule
                                    // column to filter, and the instance parameter whose value
                                    // fills the filter. The schedule is duplicated and renamed to
                                    // prefix + value + suffix, and filters on that column get the
                                    // value. The new name is returned, or an empty string when a
                                    // step fails.
                                    if (name.IsEqualTo("DuplicateSchedule"))
                                    {
                                        var newName = string.Empty;
                                        if (args.Parameters.Count() >= 6)
                                        {
                                            var scheduleName = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'","");
                                            var sPrefix = args.Parameters[1].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                            var sSuffix = args.Parameters[2].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                            var paramName = args.Parameters[3].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                            var colName = args.Parameters[4].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                            var filterValue = args.Parameters[5].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                            var schedules = doc.GetSchedules();
                                            // FirstOrDefault yields a default pair when no name
                                            // matches, and its Value is null, so the null test
                                            // covers a missing schedule.
                                            var vs = schedules.Where(s => s.Value.Name.IsEqualTo(scheduleName)).FirstOrDefault().Value;
                                            if (vs != null)
                                            {
                                                var orginalSchedule = vs as ViewSchedule;
                                                if (orginalSchedule != null)
                                                {
                                                    var dupId = orginalSchedule.Duplicate(ViewDuplicateOption.Duplicate);
                                                    if (dupId != null)
                                                    {
                                                        var doublicateSchedule = doc.GetElementFromDocument(dupId) as ViewSchedule;
                                                        // The document is regenerated before the duplicate's
                                                        // definition is read.
                                                        doc.RegenerateDocument();
                                                        if (doublicateSchedule != null)
                                                        {
                                                            // The filter value is the instance's value, as text,
                                                            // of the parameter named by the sixth argument.
                                                            var filterValString = GetParamValue(fi, filterValue, sType).ToString();
                                                            // The schedule list was collected before
                                                            // duplicating, so only names that already existed
                                                            // are checked. Each clash appends a space and the
                                                            // next counter to the name built so far: with S-A
                                                            // and S-A 2 both taken, the name becomes S-A 2 3.
                                                            newName = string.Format("{0}{1}{2}", sPrefix, filterValString, sSuffix);
                                                            int counter = 2;
                                                            while (schedules.Where(s => s.Value.Name.IsEqualTo(newName)).Count() > 0)
                                                            {
                                                                newName = string.Format("{0} {1}", newName, counter.ToString());
                                                                counter++;
                                                            }
                                                            doublicateSchedule.Name = newName;
                                                            // Filters are walked from the last index to the
                                                            // first. A filter whose field name matches colName
                                                            // gets the new value and is stored back at the same
                                                            // index.
                                                            var filtersCount = doublicateSchedule.Definition.GetFilters().Count() - 1;
                                                            for (int filterIndex = filtersCount; filterIndex >= 0; filterIndex--)
                                                            {
                                                                var filter = doublicateSchedule.Definition.GetFilter(filterIndex);
                                                                var field = doublicateSchedule.Definition.GetField(filter.FieldId);
                                                                if (field.GetName().IsEqualTo(colName))
                                                                {
                                                                    filter.SetFilterValue(filterValString);
                                                                    field.Definition.SetFilter(filterIndex, filter);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // An empty name shows that the schedule was not found or
                                        // not duplicated.
                                        args.Result = newName;
                                        ParametersEvaluated = true;
                                    }

                                        #endregion                      

                                        #region TypeName

                                        // Returns the name of the instance's symbol.
                                        if (name.IsEqualTo("TypeName"))
                                        {
                                            args.Result = string.Empty;
                                            args.Result = fi.Symbol.Name;
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region FamilyName

                                        // Returns the name of the family that owns the symbol.
                                        if (name.IsEqualTo("FamilyName"))
                                        {
                                            args.Result = string.Empty;
                                            args.Result = fi.Symbol.Family.Name;
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Replace

                                        // Replace([Mark], '-', '_') turns a Mark of A-1 into A_1.
                                        // The first argument names an instance parameter, and the
                                        // other two are literal text with quotes removed.
                                        // string.Replace matches ordinally and case-sensitively.
                                        if (name.IsEqualTo("Replace"))
                                        {
                                            if (args.Parameters.Count() >= 3)
                                            {
                                                var p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                var p2 = args.Parameters[1].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                var p3 = args.Parameters[2].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                if (fi.GetParameterByName(p) != null)
                                                {
                                                    args.Result = GetParamValue(fi, p, sType).ToString().Replace(p2, p3);
                                                    ParametersEvaluated = true;
                                                }
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), "Replace"), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion
                                    };
                                    // Bare identifiers such as [Width] are read from the instance
                                    // and then from its symbol. An unknown name gives the default
                                    // for the target's storage type: 0 for numbers, -1 for element
                                    // ids, and the name itself for strings, so [Foo] on a text
                                    // target yields Foo.
                                    ex.EvaluateParameter += delegate(string name, ParameterArgs args)
                                    {
                                        args.Result = GetParamValue(fi, name, sType);
                                        ParametersEvaluated = true;
                                    };
                                    var result = ex.Evaluate();
                                    // A duplicate key exists for the side effect of its function,
                                    // such as DuplicateSchedule. Its result is not dispatched,
                                    // though graphics are still refreshed.
                                    if (!isDuplicateParameter)
                                    {
                                        // A summing formula does not write its target here; it
                                        // only adds to the batch totals, and only when addToSum
                                        // was left true.
                                        if (isSumFunction)
                                        {
                                            if (addToSum)
                                            {
                                                // The element is recorded before its value is added.
                                                SumElements.Add(fi);
                                                if (isMessageBoxParameter)
                                                {
                                                    SumParameterName = "MessageBox";
                                                    MessageName = html;
                                                }
                                                else
                                                {
                                                    // GetDefinitionName gives an empty string when the
                                                    // key found no target parameter.
                                                    SumParameterName = GetDefinitionName(p1);
                                                }
                                                SetSumParameterValue(sType, result, pud);
                                            }
                                        }
                                        else
                                        {
                                            if (isCountFunction)
                                            {
                                                // The result is parsed back to an integer
                                                // identifier. A value equal to the invalid id's hash
                                                // means nothing was found, and the instance is not
                                                // counted.
                                                var identifier = result.ToString().ToInt();
                                                if (identifier != ElementId.InvalidElementId.GetHashCode())
                                                {
                                                    // Instances with the same identifier share one
                                                    // CountModel. The first creates it with a count of 1
                                                    // and its formula, target name and ApplyToHost;
                                                    // later ones only raise the count and add their
                                                    // element and host pair.
                                                    var count =
                                                        CountElements.Where(c => c.Identifier == identifier).FirstOrDefault();
                                                    if (count == null)
                                                    {
                                                        count = new CountModel();
                                                        count.Identifier = identifier;
                                                        count.Count = 1;
                                                        count.Elements.Add(new ElementHostModel() { RvtElement = fi, RvtHost = rvtHost });
                                                        count.Formula = countFormula;
                                                        // ApplyToHost records whether the target was reached
                                                        // through host syntax, and ParameterName stays unset
                                                        // when the key found no target.
                                                        count.ApplyToHost = isHostParameter;
                                                        if (p1 != null)
                                                            count.ParameterName = GetDefinitionName(p1);
                                                        CountElements.Add(count);
                                                    }
                                                    else
                                                    {
                                                        count.Count += 1;
                                                        count.Elements.Add(new ElementHostModel() { RvtElement = fi, RvtHost = rvtHost });
                                                    }
                                                    if (isMessageBoxParameter)
                                                    {
                                                        // A message-box key combined with Count sets
                                                        // MessageName to MessageBox for the batch.
                                                        MessageName = "MessageBox";
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // The visibility key changes the active view, not a
                                                // parameter. True, Yes or Show unhide the element,
                                                // Halftone unhides it and draws it halftone, and the
                                                // words Hide or No hide it.
                                                if (isVisibilityParameter)
                                                {
                                                    List<ElementId> ids = new List<ElementId>();
                                                    ids.Add(fi.Id);

                                                    bool visibility = false;
                                                    // bool.TryParse accepts True and False in any letter
                                                    // case.
                                                    var parse = bool.TryParse(result.ToString(), out visibility);
                                                    if (visibility || result.ToString().IsEqualTo("Yes") || result.ToString().IsEqualTo("Show"))
                                                    {
                                                        doc.ActiveView.UnhideElements(ids);
                                                    }
                                                    else if (result.ToString().IsEqualTo("Halftone"))
                                                    { 
                                                        doc.ActiveView.UnhideElements(ids);
                                                        // Halftone is applied after unhiding, so a hidden
                                                        // element becomes visible in halftone.
                                                        doc.ActiveView.SetHalftone(fi, true);
                                                    }
                                                    else if (visibility == parse)
                                                    {
                                                        if (result.ToString().IsEqualTo("Hide") || result.ToString().IsEqualTo("No"))
                                                        {
                                                            doc.ActiveView.HideElements(ids);
                                                        }
                                                    }
                                                    // return leaves HandleInstance altogether, so JSON
                                                    // keys after a visibility key are not processed and
                                                    // the graphics refresh is skipped for this element.
                                                    return;
                                                }

                                                // Shows the decoded formula and its value, for
                                                // example [Width] * 2 = 1200.
                                                if (isMessageBoxParameter)
                                                {
                                                    Messages.ShowInfo("Calculated Parameter", string.Format("{0} = {1}", html, result));
                                                }
                                                else
                                                    if (isColorizeParameter)
                                                    {
                                                        // The colour result is R,G,B text such as 255,0,0.
                                                        // The first three parts become bytes and are passed
                                                        // to SetColor for the active view, parts after the
                                                        // third are ignored, and a result with fewer parts
                                                        // changes nothing.
                                                        if (result.ToString().IsNotEmpty())
                                                        {
                                                            var colors = result.ToString().Split(',');
                                                            if (colors != null && colors.Count() >= 3)
                                                            {
                                                                fi.SetColor(doc.ActiveView, colors[0].ToByte(), colors[1].ToByte(), colors[2].ToByte());
                                                            }
                                                        }
                                                    }
                                                    else
                                                        if (isTypeParameter)
                                                        {
                                                            // The result must be Family:Type with exactly one
                                                            // colon, for example Desk : Large. Both sides are
                                                            // trimmed, and the family is searched among families
                                                            // of the instance's category. The instance is
                                                            // switched to the matching symbol, and any part not
                                                            // found leaves the type as it was.
                                                            if (result.ToString().IsNotEmpty())
                                                            {
                                                                var types = result.ToString().Split(':');
                                                                if (types != null && types.Count() == 2 && fi.Category != null)
                                                                {
                                                                    var familyName = types[0].Trim();
                                                                    var typeName = types[1].Trim();
                                                                    // The first family of that category whose name
                                                                    // matches with IsEqualTo is used.
                                                                    var family = doc.GetFamilies(fi.Category.ToBuiltinCategory())
                                                                        .Where(f => f.Name.IsEqualTo(familyName)).FirstOrDefault();
                                                                    if (family != null)
                                                                    {
                                                                        var fam = family as Family;
                                                                        if (fam != null)
                                                                        {
                                                                            var type = fam.GetFamilySymbol(typeName);
                                                                            if (type != null)
                                                                            {
                                                                                // Assigning Symbol changes the instance's type in
                                                                                // place.
                                                                                fi.Symbol = type;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                                if (isRenumberFunction)
                                                                {
                                                                    // Queues the instance with the method text stored by
                                                                    // the Renumber function; no parameter is written
                                                                    // here.
                                                                    RenumberElements.Add(new RenumberModel(fi, RenumberMethod));
                                                                }
                                                                else
                                                                {
                                                                    // Plain target keys end here, writing the result
                                                                    // into the target parameter.
                                                                    SetParameterValue(p1, html, result, pud);
                                                                }
                                            }
                                        }
                                    }
                                    // Unpinned instances have their display refreshed after their
                                    // values or overrides change.
                                    if (fi.Pinned == false)
                                    {
                                        fi.UpdateGraphics(fi.Document);
                                    }
                                }
                                else
                                {
                                    // ex.Error holds the parser message for the formula that
                                    // failed HasErrors.
                                    Logs.Add(new LogModel(ex.Error, LogLevel.Warning));
                                }
                            }
                            else
                            {
                                // The key matched no parameter on the instance, its symbol or a
                                // host, and was not a special key.
                                Logs.Add(new LogModel(string.Format("Target parameter doesn't exist: {0}", x.Key), LogLevel.Warning));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                }
            }
        }

        /// <summary>
        /// Resolves a host word to an element and an identifier. Host gives the instance's host or
        /// its containing family instance, Room gives GetRoomAny, Space gives the space and Type
        /// gives the symbol. A found element yields its id hash as hostValue. Any other word, or a
        /// word whose element is missing, is read as a parameter name on the instance, and the
        /// instance itself is returned, so the result is not null for a non-null instance. For
        /// hostName Mark, hostValue is the instance's Mark.
        /// </summary>
        private static Autodesk.Revit.DB.Element GetHost(FamilyInstance fi, string hostName, StorageType sType, out string hostValue)
        {
            hostValue = string.Empty;
            Autodesk.Revit.DB.Element h = null;
            if (hostName.IsEqualTo("Host"))
            {
                h = fi.Host;
                if (h == null)
                {
                    h = fi.SuperComponent;
                }
            }
            else
                if (hostName.IsEqualTo("Room"))
                {
                    h = fi.GetRoomAny();
                }
                else
                    if (hostName.IsEqualTo("Space"))
                    {
                        h = fi.GetSpace();
                    }
                    else
                        if (hostName.IsEqualTo("Type"))
                        {
                            h = fi.Symbol;
                        }
            if (h != null)
            {
                // The id's hash, as a string, is the form used as a count identifier.
                hostValue = h.Id.GetHashCode().ToString();
            }
            else
            {
                // With sType None, GetDefaultValue supplies an empty string when the parameter is
                // missing.
                hostValue = GetParamValue(fi, hostName, sType).ToString();
                h = fi;
            }
            return h;
        }

        /// <summary>
        /// Counterpart of HandleInstance for elements that are not family instances. Rooms keep
        /// their formula in the comments parameter, and other elements in a parameter named
        /// Calculated Parameter or, without one, in their type mark. Targets fall back to the
        /// element type instead of host syntax. It adds SharedElevation, ProjectElevation,
        /// LevelAbove, LevelBelow and Pipe, lacks Count, Location, FloorAbove, TypeName and
        /// FamilyName, and gates its dispatch on ParametersEvaluated.
        /// </summary>
        private static void HandleSystemFamily(Element elem, string formula, ProjectUnitData pud)
        {
            var doc = elem.Document;
            var content = formula;
            var sType = StorageType.String;
            ParametersEvaluated = false;
            var isMessageBoxParameter = false;
            var isColorizeParameter = false;
            var isSumFunction = false;
            var addToSum = false;
            var isTypeParameter = false;
            var isRenumberFunction = false;
            var isVisibilityParameter = false;
            var isDuplicateParameter = false;

            var room = elem as Autodesk.Revit.DB.Architecture.Room;
            // A room with no caller formula reads its formula from the instance comments; the type
            // mark is not consulted for it.
            if (room != null && content.IsEmpty())
                content = room.GetParameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
            else if (content.IsEmpty())
            {
                // Other elements look first for a parameter literally named Calculated Parameter,
                // whose text is the formula.
                var commentParameter = elem.GetParameterByName("Calculated Parameter");
                if (commentParameter != null)
                {
                    content = elem.GetParameter(commentParameter);
                }
                else
                {
                    // Without that parameter, the type mark of the element's type is used, as for
                    // family instances.
                    content = elem.GetParameterFromType(BuiltInParameter.ALL_MODEL_TYPE_MARK);
                }
            }
            if (content.IsNotEmpty())
            {
                try
                {
                    JObject json = (JObject)JsonConvert.DeserializeObject(content);
                    if (json.HasValues)
                    {
                        foreach (var x in json)
                        {
                            isMessageBoxParameter = x.Key.IsEqualTo("MessageBox");
                            isColorizeParameter = x.Key.IsEqualTo(ResourceMgr.COLOR_PARMETER);
                            isTypeParameter = x.Key.IsEqualTo(ResourceMgr.FAMILY_AND_TYPE_PARAMETER);
                            isVisibilityParameter = x.Key.IsEqualTo(ResourceMgr.CALC_PARAM_VISIBILITY);
                            isDuplicateParameter = x.Key.IsEqualTo(ResourceMgr.CALC_PARAM_DUPLICATE);
                            // The target is searched on the element and then on its type.
                            var p1 = elem.GetParameterByName(x.Key);
                            if (p1 == null)
                            {
                                p1 = elem.GetParameterObjFromType(x.Key);
                            }
                            // Here the visibility and duplicate keys run even without a target
                            // parameter, while the family-and-type key needs a target parameter to
                            // run.
                            if (p1 != null || isMessageBoxParameter || isVisibilityParameter || isDuplicateParameter || isColorizeParameter)
                            {
                                sType = GetStorageType(p1, isMessageBoxParameter, isColorizeParameter,
                                    isTypeParameter, isVisibilityParameter, isDuplicateParameter);

                                var html = WebUtility.HtmlDecode(x.Value.ToString());
                                var ex = new Expression(html);
                                ex.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                if (!ex.HasErrors())
                                {
                                    ex.EvaluateFunction += delegate(string name, FunctionArgs args)
                                    {

                                        #region Name

                                        if (name.IsEqualTo("UserName"))
                                        {
                                            args.Result = doc.Application.Username;
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Date

                                        if (name.IsEqualTo("Date"))
                                        {
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                var format = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                if (format.IsEmpty())
                                                {
                                                    args.Result = DateTime.UtcNow.ToString();
                                                }
                                                else if (format.IsEqualTo("UTC"))
                                                {
                                                    args.Result = DateTime.UtcNow.Ticks.ToString();
                                                }
                                                else
                                                {
                                                    args.Result = DateTime.Now.ToString(format);
                                                }
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), "Date"), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Host

                                        // Only a Rebar finds a host here, through its host id;
                                        // other elements leave the result to SetDefaultValue.
                                        if (name.IsEqualTo("Host"))
                                        {
                                            var host = (Element)null;
                                            if (host == null)
                                            {
                                                var r = elem as Rebar;
                                                if (r != null)
                                                {
                                                    host = doc.GetElement(r.GetHostId());
                                                }
                                            }
                                            if (host != null)
                                            {
                                                foreach (Expression e in args.Parameters)
                                                {
                                                    e.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                                    var p = e.ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                    var hostFamilyInstance = host as FamilyInstance;
                                                    if (hostFamilyInstance != null)
                                                    {
                                                        args.Result = GetAnyParamValue(hostFamilyInstance, p, sType);
                                                    }
                                                    else
                                                    {
                                                        args.Result = GetAnyParamValue(host, p, sType);
                                                    }
                                                }
                                            }
                                            ParametersEvaluated = true;
                                            SetDefaultValue(ref args, p1);
                                        }

                                        #endregion

                                        #region Level

                                        if (name.IsEqualTo("Level") && args.Parameters.Count() >= 2)
                                        {
                                            args.Result = 0;
                                            var pName = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                            var valName = args.Parameters[1].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                            var p = elem.GetParameterByName(pName);
                                            if (p != null)
                                            {
                                                var l = doc.GetElementFromDocument(p.AsElementId()) as Level;
                                                if (l != null)
                                                {
                                                    var lp = l.GetParameterByName(valName);
                                                    if (lp != null)
                                                    {
                                                        args.Result = GetParamValue(l, valName, sType);
                                                    }
                                                }
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region SharedElevation

                                        // The argument's text is read as a height in Revit
                                        // internal units and placed at X and Y zero. The point is
                                        // converted to shared or to project coordinates, and its Z
                                        // is returned in project length units. Both conversions
                                        // run, and the name picks one of them.
                                        if (name.IsEqualTo("SharedElevation") || name.IsEqualTo("ProjectElevation"))
                                        {
                                            args.Result = 0;
                                            var height = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").ToDouble();
                                            XYZ point = new XYZ(0, 0, height);
                                            XYZ shared = point.ToSharedCoordinates(doc.GetUiApplication().ActiveUIDocument);
                                            XYZ project = point.ToProjectCoordinates(doc.GetUiApplication().ActiveUIDocument);
                                            if (name.IsEqualTo("SharedElevation"))
                                            {
                                                point = shared;
                                            }
                                            else
                                            {
                                                point = project;
                                            }
                                            // pud converts the internal Z value into the project's
                                            // length units.
                                            args.Result = pud.ConvertLengthFromAPI(point.Z);
                                            ParametersEvaluated = true;
                                        }

                                        #endregion
                                        #region EleaFloorBelow

                                        // Not supported for these elements. The result is empty
                                        // text and ParametersEvaluated is set back to false.
                                        // Unless a later lookup in the same formula sets it again,
                                        // the result goes to the ungated write at the end.
                                        if (name.IsEqualTo("EleaFloorBelow") || name.IsEqualTo("EleaFloorAbove"))
                                        {
                                            args.Result = "";
                                            ParametersEvaluated = false;
                                        }

                                        #endregion

                                        #region LevelAbove

                                        // Finds the nearest level strictly above or below the
                                        // midpoint of the element's bounding box and returns a
                                        // named parameter of it. With levels at 0, 10 and 20 and a
                                        // midpoint of 12, LevelBelow picks 10 and LevelAbove picks
                                        // 20. When no level qualifies, or it lacks the parameter,
                                        // the result is 0.
                                        if (name.IsEqualTo("LevelAbove") || name.IsEqualTo("LevelBelow"))
                                        {

                                            if (args.Parameters.Count() >= 1)
                                            {
                                                args.Result = 0;
                                                var valName = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                if (Levels == null)
                                                {
                                                    // Shares the level cache with the other level
                                                    // functions.
                                                    Levels = doc.GetLevels().OrderBy(l => l.Elevation).ToList();
                                                }
                                                Level foundedLevel = null;
                                                // The bound starts at the opposite extreme, so the
                                                // first level on the correct side is accepted and
                                                // later ones replace it only when closer to the
                                                // element.
                                                var foundedLevelElevation = name.IsEqualTo("LevelAbove") ? double.MaxValue : double.MinValue;
                                                // The reference height is the Z of the element's
                                                // bounding-box midpoint, compared against each
                                                // level's ProjectElevation.
                                                var instanceElevation = elem.get_BoundingBox(null).GetMidPoint().Z;
                                                foreach (var lev in Levels)
                                                {
                                                    if (lev.ProjectElevation < instanceElevation && lev.ProjectElevation > foundedLevelElevation && name.IsEqualTo("LevelBelow"))
                                                    {
                                                        foundedLevel = lev;
                                                        foundedLevelElevation = foundedLevel.ProjectElevation;
                                                    }
                                                    if (lev.ProjectElevation > instanceElevation && lev.ProjectElevation < foundedLevelElevation && name.IsEqualTo("LevelAbove"))
                                                    {
                                                        foundedLevel = lev;
                                                        foundedLevelElevation = foundedLevel.ProjectElevation;
                                                    }
                                                }
                                                if (foundedLevel != null)
                                                {
                                                    var lp = foundedLevel.GetParameterByName(valName);
                                                    if (lp != null)
                                                    {
                                                        args.Result = GetParamValue(foundedLevel, valName, sType);
                                                    }
                                                }
                                                ParametersEvaluated = true;
                                            }
                                        }

                                        #endregion

                                        #region Space

                                        // Only Room and RoomAny look anything up here, through
                                        // GetRoom(true); Space, FromRoom and ToRoom find nothing
                                        // and fall to SetDefaultValue.
                                        if (name.IsEqualTo("Room") || name.IsEqualTo("FromRoom")
                                            || name.IsEqualTo("ToRoom") || name.IsEqualTo("RoomAny") || name.IsEqualTo("Space"))
                                        {
                                            Element r = null;
                                            if (name.IsEqualTo("Room") || name.IsEqualTo("RoomAny"))
                                            {
                                                r = elem.GetRoom(true);
                                            }
                                            if (r != null)
                                            {
                                                foreach (Expression ex2 in args.Parameters)
                                                {
                                                    ex2.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                                    var p = ex2.ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                    args.Result = GetParamValue(r, p, sType);
                                                }
                                            }
                                            ParametersEvaluated = true;
                                            SetDefaultValue(ref args, p1);
                                        }

                                        #endregion

                                        #region SumIf
                                        // Same as for instances, with conditions and values read
                                        // from the element and then its type.
                                        if (name.IsEqualTo("sumif"))
                                        {
                                            addToSum = false;
                                            foreach (Expression param in args.Parameters)
                                            {
                                                if (param.ParsedExpression is NCalc.Domain.BinaryExpression)
                                                {
                                                    Expression newExp = new Expression(param.ParsedExpression);
                                                    newExp.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                                    newExp.EvaluateParameter += delegate(string name2, ParameterArgs args2)
                                                    {
                                                        args2.Result = GetParamValue(elem, name2, sType);
                                                    };
                                                    var newVal = newExp.Evaluate();
                                                    addToSum = (bool)newVal;
                                                }
                                                else
                                                {
                                                    var p = param.ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                    args.Result = GetParamValue(elem, p, sType);
                                                }
                                            }
                                            isSumFunction = true;
                                            ParametersEvaluated = true;
                                            SetDefaultValue(ref args, p1);
                                        }
                                        #endregion

                                        #region SumParams
                                        // As for instances, only parameters found on the element
                                        // itself are added.
                                        if (name.IsEqualTo("sumparams"))
                                        {
                                            addToSum = false;
                                            var total = 0.0;
                                            foreach (Expression param in args.Parameters)
                                            {
                                                param.Options = EvaluateOptions.MatchStringsWithIgnoreCase;
                                                var p = param.ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                if (elem.GetParameterByName(p) != null)
                                                {
                                                    total += GetParamValue(elem, p, sType).ToString().ToDouble();
                                                }
                                            }
                                            args.Result = total;
                                            addToSum = true;
                                            isSumFunction = true;
                                            ParametersEvaluated = true;
                                            SetDefaultValue(ref args, p1);
                                        }
                                        #endregion

                                        #region ProjectInfo
                                        if (name.IsEqualTo("ProjectInfo"))
                                        {
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                var doct = doc.ProjectInformation;
                                                var p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                if (doct.GetParameterByName(p) != null)
                                                {
                                                    args.Result = GetParamValue(doct, p, sType);
                                                }
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), "ProjectInfo"), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }
                                        #endregion

                                        #region Renumber

                                        if (name.IsEqualTo("Renumber"))
                                        {
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                RenumberMethod = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                args.Result = string.Empty;
                                                isRenumberFunction = true;
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), "Renumber"), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }
                                        #endregion

                                        #region SheetNumberName

                                        if (name.IsEqualTo("SheetNumberName"))
                                        {
                                            args.Result = doc.ActiveView.SheetNumberName();
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region SheetNumber

                                        if (name.IsEqualTo("SheetNumber"))
                                        {
                                            args.Result = doc.ActiveView.SheetNumber();
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region SheetName

                                        if (name.IsEqualTo("SheetName"))
                                        {
                                            args.Result = doc.ActiveView.SheetName();
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Case

                                        if (name.IsEqualTo("ToUpperCase") || name.IsEqualTo("ToLowerCase") ||
                                            name.IsEqualTo("ToTitleCase"))
                                        {
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                var p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                if (elem.GetParameterByName(p) != null)
                                                {
                                                    if (name.IsEqualTo("ToUpperCase"))
                                                    {
                                                        args.Result = GetParamValue(elem, p, sType).ToString().ToUpper();
                                                    }
                                                    else
                                                        if (name.IsEqualTo("ToLowerCase"))
                                                        {
                                                            args.Result = GetParamValue(elem, p, sType).ToString().ToLower();
                                                        }
                                                        else
                                                            if (name.IsEqualTo("ToTitleCase"))
                                                            {
                                                                args.Result = GetParamValue(elem, p, sType).ToString().ToTitleCase();
                                                            }
                                                }
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), name), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region ActiveView

                                        if (name.IsEqualTo("ActiveView"))
                                        {
                                            args.Result = string.Empty;
                                            var p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                            if (doc.ActiveView.GetParameterByName(p) != null)
                                            {
                                                args.Result = GetParamValue(doc.ActiveView, p, sType);
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region RoundUp

                                        if (name.IsEqualTo("RoundUp"))
                                        {
                                            var p = string.Empty;
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                args.Result = System.Math.Ceiling(p.GetRegionalNumber().ToDouble()).ToInt();
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Can not convert {0} to integer."), p), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region RoundDown

                                        if (name.IsEqualTo("RoundDown"))
                                        {
                                            var p = string.Empty;
                                            if (args.Parameters.Count() >= 1)
                                            {
                                                p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                args.Result = System.Math.Floor(p.GetRegionalNumber().ToDouble()).ToInt();
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Can not convert {0} to integer."), p), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Duplicate Schedule

                                        if (name.IsEqualTo("DuplicateSchedule"))
                                        {
                                            var newName = string.Empty;
                                            if (args.Parameters.Count() >= 6)
                                            {
                                                var scheduleName = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                var sPrefix = args.Parameters[1].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                var sSuffix = args.Parameters[2].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                var paramName = args.Parameters[3].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                var colName = args.Parameters[4].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                var filterValue = args.Parameters[5].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                var schedules = doc.GetSchedules();
                                                var vs = schedules.Where(s => s.Value.Name.IsEqualTo(scheduleName)).FirstOrDefault().Value;
                                                if (vs != null)
                                                {
                                                    var orginalSchedule = vs as ViewSchedule;
                                                    if (orginalSchedule != null)
                                                    {
                                                        var dupId = orginalSchedule.Duplicate(ViewDuplicateOption.Duplicate);
                                                        if (dupId != null)
                                                        {
                                                            var doublicateSchedule = doc.GetElementFromDocument(dupId) as ViewSchedule;
                                                            doc.RegenerateDocument();
                                                            if (doublicateSchedule != null)
                                                            {
                                                                var filterValString = GetParamValue(elem, filterValue, sType).ToString();
                                                                newName = string.Format("{0}{1}{2}", sPrefix, filterValString, sSuffix);
                                                                int counter = 2;
                                                                while (schedules.Where(s => s.Value.Name.IsEqualTo(newName)).Count() > 0)
                                                                {
                                                                    newName = string.Format("{0} {1}", newName, counter.ToString());
                                                                    counter++;
                                                                }
                                                                doublicateSchedule.Name = newName;
                                                                var filtersCount = doublicateSchedule.Definition.GetFilters().Count() - 1;
                                                                for (int filterIndex = filtersCount; filterIndex >= 0; filterIndex--)
                                                                {
                                                                    var filter = doublicateSchedule.Definition.GetFilter(filterIndex);
                                                                    var field = doublicateSchedule.Definition.GetField(filter.FieldId);
                                                                    if (field.GetName().IsEqualTo(colName))
                                                                    {
                                                                        filter.SetFilterValue(filterValString);
                                                                        field.Definition.SetFilter(filterIndex, filter);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            args.Result = newName;
                                            ParametersEvaluated = true;
                                        }

                                        #endregion

                                        #region Replace

                                        if (name.IsEqualTo("Replace"))
                                        {
                                            if (args.Parameters.Count() >= 3)
                                            {
                                                var p = args.Parameters[0].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "");
                                                var p2 = args.Parameters[1].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                var p3 = args.Parameters[2].ParsedExpression.ToString().ReplaceWith(@"^\[", "").ReplaceWith(@"\]$", "").Replace("'", "");
                                                if (elem.GetParameterByName(p) != null)
                                                {
                                                    args.Result = GetParamValue(elem, p, sType).ToString().Replace(p2, p3);
                                                    ParametersEvaluated = true;
                                                }
                                            }
                                            else
                                            {
                                                Logs.Add(new LogModel(string.Format(Locale._T("Wrong number of parameters for function {0}."), "Replace"), LogLevel.Error));
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion
                                        #region Pipe
                                        // Turns a detail line into a pipe. The start and last
                                        // points of its curve are used with the first PipeType and
                                        // the first PipingSystemType the collectors return.
                                        // Nothing is created when no pipe type exists, and the
                                        // function sets no result.
                                        if (name.IsEqualTo("Pipe"))
                                        {
                                            var d = elem as DetailLine;
                                            if (d != null)
                                            {
                                                XYZ startPoint = d.GeometryCurve.GetStartPoint();
                                                XYZ endPoint = d.GeometryCurve.GetLastPoint();
                                                FilteredElementCollector col = new FilteredElementCollector(doc);
                                                col.OfClass(typeof(PipeType));
                                                var pType = col.FirstElement() as PipeType;
                                                FilteredElementCollector col2 = new FilteredElementCollector(doc);
                                                col2.OfClass(typeof(PipingSystemType));
                                                // FirstElementId returns InvalidElementId when the
                                                // document has no piping system type.
                                                var sytemTypeId = col2.FirstElementId();
                                                if (pType != null)
                                                {
                                                    doc.CreatePipe(startPoint, endPoint, pType, sytemTypeId);
                                                }
                                            }
                                            ParametersEvaluated = true;
                                        }

                                        #endregion
                                    };
                                    // Identifiers are read from the element and then from its
                                    // type; missing names get the storage-type default.
                                    ex.EvaluateParameter += delegate(string name, ParameterArgs args)
                                    {
                                        args.Result = GetParamValue(elem, name, sType);
                                        ParametersEvaluated = true;
                                    };
                                    var result = ex.Evaluate();
                                    // Only for system-family elements is the dispatch gated on
                                    // ParametersEvaluated. A formula for a target parameter that
                                    // touched no parameter and called no handled function, such as
                                    // a bare constant, skips the sum, count, visibility and type
                                    // branches. It falls through to the else branch, which writes
                                    // the raw result straight into the target parameter. Keys
                                    // without a target parameter are always dispatched.
                                    if (ParametersEvaluated || p1 == null)
                                    {
                                        // The dispatch repeats the instance version without its
                                        // count branch.
                                        if (!isDuplicateParameter)
                                        {
                                            if (isSumFunction)
                                            {
                                                if (addToSum)
                                                {
                                                    SumElements.Add(elem);
                                                    if (isMessageBoxParameter)
                                                    {
                                                        SumParameterName = "MessageBox";
                                                        MessageName = html;
                                                    }
                                                    else
                                                    {
                                                        SumParameterName = GetDefinitionName(p1);
                                                    }
                                                    SetSumParameterValue(sType, result, pud);
                                                }
                                            }
                                            else
                                            {
                                                // Visibility words are handled as for instances:
                                                // True, Yes or Show unhide, Halftone unhides and
                                                // draws halftone, Hide or No hide.
                                                if (isVisibilityParameter)
                                                {
                                                    List<ElementId> ids = new List<ElementId>();
                                                    ids.Add(elem.Id);

                                                    bool visibility = false;
                                                    var parse = bool.TryParse(result.ToString(), out visibility);
                                                    if (visibility || result.ToString().IsEqualTo("Yes") || result.ToString().IsEqualTo("Show"))
                                                    {
                                                        doc.ActiveView.UnhideElements(ids);
                                                    }
                                                    else if (result.ToString().IsEqualTo("Halftone"))
                                                    {
                                                        doc.ActiveView.UnhideElements(ids);
                                                        doc.ActiveView.SetHalftone(elem, true);
                                                    }
                                                    else if (visibility == parse)
                                                    {
                                                        if (result.ToString().IsEqualTo("Hide") || result.ToString().IsEqualTo("No"))
                                                        {
                                                            doc.ActiveView.HideElements(ids);
                                                        }
                                                    }
                                                    // return leaves the method, so JSON keys after a
                                                    // visibility key are not processed for this element.
                                                    return;
                                                }
                                                if (isMessageBoxParameter)
                                                {
                                                    Messages.ShowInfo("Calculated Parameter", string.Format("{0} = {1}", html, result));
                                                }
                                                else
                                                    if (isColorizeParameter)
                                                    {
                                                        if (result.ToString().IsNotEmpty())
                                                        {
                                                            var colors = result.ToString().Split(',');
                                                            if (colors != null & colors.Count() >= 3)
                                                            {
                                                                elem.SetColor(doc.ActiveView, colors[0].ToByte(), colors[1].ToByte(), colors[2].ToByte());
                                                            }
                                                        }
                                                    }
                                                    else
                                                        if (isTypeParameter)
                                                        {
                                                            // The result is Family:Type as for instances, but
                                                            // the new type is sought among the current type's
                                                            // similar types. A similar type whose name matches
                                                            // is chosen when the current type's family name
                                                            // equals the requested family. With Family A : Type
                                                            // B on an element of Family A, the element switches
                                                            // to Type B if that type exists.
                                                            if (result.ToString().IsNotEmpty())
                                                            {
                                                                var types = result.ToString().Split(':');
                                                                if (types != null && types.Count() == 2 && elem.Category != null)
                                                                {
                                                                    var familyName = types[0].Trim();
                                                                    var typeName = types[1].Trim();
                                                                    // GetSimilarTypes lists the types this element's
                                                                    // type can be changed to.
                                                                    var currentType = elem.GetObjectType();
                                                                    foreach (var typeId in currentType.GetSimilarTypes())
                                                                    {
                                                                        var similarType = doc.GetElementFromDocument(typeId);
                                                                        if (similarType != null && similarType is ElementType && currentType.FamilyName.IsEqualTo(familyName) &&
                                                                            similarType.Name.IsEqualTo(typeName))
                                                                        {
                                                                            // ChangeTypeId switches the element, and the loop
                                                                            // stops at the first match.
                                                                            elem.ChangeTypeId(typeId);
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                            if (isRenumberFunction)
                                                            {
                                                                RenumberElements.Add(new RenumberModel(elem, RenumberMethod));
                                                            }
                                                            else
                                                            {
                                                                SetParameterValue(p1, html, result, pud);
                                                            }
                                            }
                                        }
                                        if (elem.Pinned == false)
                                        {
                                            elem.UpdateGraphics(doc);
                                        }
                                    }
                                    else
                                    {
                                        // Here ParametersEvaluated is false, so a Double target is
                                        // handed the decoded formula text by SetParameterValue,
                                        // while other storage types receive the evaluated result.
                                        SetParameterValue(p1, html, result, pud);
                                    }
                                }
                                else
                                {
                                    Logs.Add(new LogModel(ex.Error, LogLevel.Warning));
                                }
                            }
                            else
                            {
                                Logs.Add(new LogModel(string.Format("Target parameter doesn't exist: {0}", x.Key), LogLevel.Warning));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                }
            }
        }

        /// <summary>
        /// Gives a function a neutral result when it produced none and a target exists: 0 for
        /// Double and Integer targets and an empty string for the rest. A result already set, or a
        /// key with no target, is left alone.
        /// </summary>
        private static void SetDefaultValue(ref FunctionArgs args, Parameter p1)
        {
            if (p1 != null && args.Result == null)
            {
                if (p1.StorageType == StorageType.Double || p1.StorageType == StorageType.Integer)
                {
                    args.Result = 0;
                }
                else
                {
                    args.Result = string.Empty;
                }
            }
        }

        /// <summary>
        /// Empty string for a missing target, otherwise the name of the parameter's definition.
        /// </summary>
        private static string GetDefinitionName(Parameter p1)
        {
            if (p1 == null)
                return string.Empty;

            return p1.Definition.Name;
        }

        /// <summary>
        /// Chooses the storage type the delegates use for defaults and seeds the batch state. The
        /// seeding acts only on null fields, so the first key processed after
        /// ClearSumCountParameters fixes the kind of SumParameterValue for the batch. An Integer
        /// target first gives 0, and a text target first gives an empty string, after which numeric
        /// results are concatenated as text.
        /// </summary>
        private static StorageType GetStorageType(Parameter p1, bool isMessageBoxParameter, 
            bool isColorizeParameter, bool isTypeParameter, bool isVisibilityParameter, bool isDuplicateParameter)
        {

            // Runs for every key but assigns only while SumParameterValue is null.
            if (SumParameterValue == null)
            {
                if (p1 == null)
                {
                    SumParameterValue = 0.0;
                }
                else if (p1.StorageType == StorageType.Double)
                {
                    SumParameterValue = 0.0;
                }
                else if (p1.StorageType == StorageType.Integer)
                {
                    SumParameterValue = 0;
                }
                else
                {
                    SumParameterValue = string.Empty;
                }
            }
            // Creating the lists here means they exist before any delegate or dispatch branch adds
            // to them.
            if (CountElements == null)
            {
                CountElements = new List<CountModel>();
            }
            if (RenumberElements == null)
            {
                RenumberElements = new List<RenumberModel>();
            }

            // The colour, family-and-type, visibility and duplicate keys produce text, so they are
            // evaluated as String whatever the target is.
            if (isColorizeParameter || isTypeParameter)
            {
                return StorageType.String;
            }
            if (isVisibilityParameter || isDuplicateParameter)
            {
                return StorageType.String;
            }

            // With no target, or for a message box, numbers are assumed, so unknown identifiers
            // default to 0.
            if (p1 == null || isMessageBoxParameter)
            {
                return StorageType.Double;
            }
            return p1.StorageType;
        }

        /// <summary>
        /// The FamilyInstance overloads search the symbol after the instance. GetParamValue uses
        /// GetParameterByName and GetAnyParamValue uses GetAnyParameterByName, chosen by
        /// lookupOnly.
        /// </summary>
        private static object GetParamValue(FamilyInstance fi, string name, StorageType sType)
        {
            return GetParamValue(fi, name, sType, true);
        }

        private static object GetAnyParamValue(FamilyInstance fi, string name, StorageType sType)
        {
            return GetParamValue(fi, name, sType, false);
        }

        /// <summary>
        /// Resolves one name on an instance. Otherwise the default from GetDefaultValue is replaced
        /// by ParseParameter's value when a parameter is found. A Double parameter's text then
        /// passes through StripUnits, GetRegionalNumber and ToObject, so callers get the converted
        /// value instead of a display string.
        /// </summary>
        private static object GetParamValue(FamilyInstance fi, string name, StorageType sType, bool lookupOnly)
        {
            // Id is checked first and returns the element id as text, so a parameter named Id is
            // not read through this method.
            if (name.IsEqualTo("Id"))
            {
                return fi.Id.ToString();
            }

            var val = GetDefaultValue(name, sType);
            Parameter p = null;

            if (lookupOnly)
            {
                p = fi.GetParameterByName(name);
                // The symbol is searched only when the instance has no such parameter and the
                // symbol exists.
                if (p == null && fi.Symbol != null)
                {
                    p = fi.Symbol.GetParameterByName(name);
                }
            }
            else
            {
                p = fi.GetAnyParameterByName(name);
                if (p == null && fi.Symbol != null)
                {
                    p = fi.Symbol.GetAnyParameterByName(name);
                }
            }

            if (p != null)
            {
                // ParseParameter produces the value from the parameter using the element's
                // document.
                val = p.ParseParameter(fi.Document);
            }
            if (p != null && p.StorageType == StorageType.Double)
            {
                return val.ToString().StripUnits().ToString().GetRegionalNumber().ToObject();
            }

            return val;
        }

        private static object GetParamValue(Element elem, string name, StorageType sType)
        {
            return GetParamValue(elem, name, sType, true);
        }

        private static object GetAnyParamValue(Element elem, string name, StorageType sType)
        {
            return GetParamValue(elem, name, sType, false);
        }

        /// <summary>
        /// Element counterpart of the instance lookup: the same Id shortcut, default and Double
        /// conversion, but the fallback is the element's type instead of a symbol.
        /// </summary>
        private static object GetParamValue(Element elem, string name, StorageType sType, bool lookupOnly)
        {
            if (name.IsEqualTo("Id"))
            {
                return elem.Id.ToString();
            }

            var val = GetDefaultValue(name, sType);
            Parameter p = null;

            if (lookupOnly)
            {
                p = elem.GetParameterByName(name);
                if (p == null)
                {
                    // Falls back to a parameter of the element type through
                    // GetParameterObjFromType.
                    p = elem.GetParameterObjFromType(name);
                }
            }
            else
            {
                p = elem.GetAnyParameterByName(name);
                if (p == null)
                {
                    p = elem.GetAnyParameterObjFromType(name);
                }
            }

            if (p != null)
            {
                val = p.ParseParameter(elem.Document);
            }
            if (p != null && p.StorageType == StorageType.Double)
            {
                return val.ToString().StripUnits().ToString().GetRegionalNumber().ToObject();
            }

            return val;
        }

        /// <summary>
        /// Defaults for names that resolve to no parameter: empty for None, 0 for numbers, -1 for
        /// element ids and the name itself for strings. GetHost passes None, so a missing parameter
        /// gives an empty identifier, and a text target evaluating [Foo] with no Foo parameter
        /// shows Foo.
        /// </summary>
        private static string GetDefaultValue(string parameterName, StorageType sType)
        {
            switch (sType)
            {
                case StorageType.None:
                    return string.Empty;
                case StorageType.Double:
                case StorageType.Integer:
                    return "0";
                case StorageType.ElementId:
                    return "-1";
                case StorageType.String:
                    return parameterName;
                default:
                    return string.Empty;
            }
        }
    }
}
