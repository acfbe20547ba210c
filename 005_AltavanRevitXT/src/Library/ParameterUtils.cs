/*
 * Edits the parameters of a family document through its FamilyManager. It adds parameters from
 * exported JSON models, turns family parameters into shared ones, attaches formulas and writes
 * per-type values. ImportJsonDefinition drives the main path: it first adds missing parameters to
 * the _params list, then calls MakeShared and SetFormula for those marked shared or carrying a
 * formula. Results and caught exceptions go into the caller's log list rather than being thrown.
 * The ref _defaultGroup holds the shared parameter group name typed into an input box, so later
 * conversions reuse it and the user is asked again only while it is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.Models;
using Autodesk.Revit.DB.Analysis;

namespace Altavan.RevitXT.Library
{
    public class ParameterUtils
    {
        /// <summary>
        /// Replaces a family parameter with a shared one named newName, keeping its group, instance
        /// flag, per-type values, formula and dimension labels. RemoveParameter runs outside the
        /// MySubTransaction block, so an enclosing transaction must already be open. The method
        /// returns the new ParameterData on success. On a type mismatch, a null definition or an
        /// exception before the swap it returns pd unchanged, and failures are logged rather than
        /// thrown.
        /// </summary>
        internal static Data.ParameterData MakeShared(Document doc, Data.ParameterData pd, string newName,
            ref List<LogModel> _logs, ref SharedParameters _sharedParams, ref string _defaultGroup)
        {
            var u = pd.ParameterName;
            try
            {
                var fm = doc.FamilyManager;
                Definition definition;
                DefinitionGroup dg;

                // These are captured up front because the parameter object is removed before the
                // shared one is added.
                var isInstance = pd.FamilyParameterObj.IsInstance;
                var bg = pd.FamilyParameterObj.Definition.ParameterGroup;
                var ft = pd.FamilyParameterObj.Definition.ParameterType;

                // get existing values
                var dict = new Dictionary<string, string>();
                // Each type's current value is stored as text, keyed by type name; a repeated name
                // would make Add throw and send control to the catch.
                foreach (FamilyType t in fm.Types)
                {
                    var s = t.ParseParameter(pd.FamilyParameterObj).ToString();
                    dict.Add(t.Name, s);
                }

                // create shared parameter
                var paramName = newName;
                if (!_sharedParams.Exists(paramName, string.Empty, out dg, out definition))
                {
                    // The group prompt appears only while no default group is known. A cancelled
                    // dialog leaves it empty, so nothing is added to the shared parameter file and
                    // the next call asks again.
                    if (_defaultGroup.IsEmpty())
                    {
                        var response = new InputBox();
                        response.Text = "BIMLIB";
                        response.FormPrompt = "Shared Parameter Group".Translate().ConcatWith(": ").ConcatWith(newName);
                        var dialogResult = response.ShowDialog();
                        if (response != null && dialogResult == System.Windows.Forms.DialogResult.OK)
                            _defaultGroup = response.InputResponse;
                    }
                    if (_defaultGroup.IsNotEmpty())
                        definition = _sharedParams.AddToFile(paramName, _defaultGroup, ft, true);
                }
                if (definition != null)
                {
                    // A shared definition whose type differs from the existing parameter stops the
                    // swap with a warning before anything is removed.
                    if (definition.ParameterType != pd.ParameterTypeObj)
                    {
                        _logs.Add(new LogModel("Existing parameter type and shared parameter type does not match.".Translate().ConcatWith(string.Format(" {0}", pd.ParameterName)), LogLevel.Warning)
                        { FileName = doc.PathName });
                        return pd;
                    }

                    // collect links
                    var allElements = Selection.GetFromModel(doc, BuiltInCategory.OST_Dimensions);
                    var toUpdate = new List<Element>();
                    foreach (var element in allElements)
                    {
                        var toUpdateParam = element.get_Parameter(BuiltInParameter.DIM_LABEL);
                        if (toUpdateParam != null)
                        {
                            if (toUpdateParam.AsElementId().IntegerValue == pd.FamilyParameterObj.Id.IntegerValue)
                                toUpdate.Add(element);
                        }
                    }

                    // Rebuilding the formula
                    var formula = string.Empty;
                    formula = pd.FamilyParameterObj.Formula;

                    // Removing first frees the name, so the shared definition can take it when
                    // newName equals the old name, as both callers here pass.
                    fm.RemoveParameter(pd.FamilyParameterObj);
                    using (var trans = new MySubTransaction(doc))
                    {
                        trans.Start("Import Shared Parameter");
                        // Only an ExternalDefinition, one read from a shared parameter file, is
                        // added as a shared family parameter.
                        if (definition is ExternalDefinition ed)
                            pd = new Data.ParameterData(fm.AddParameter(ed, bg, isInstance));
                        trans.Commit();
                    }

                    // Rebuilding values event if no formula is assigned
                    if (formula.IsEmpty())
                    {
                        // Without a formula, the saved values are written back type by type.
                        // CurrentType is switched first because SetParameter writes to the current
                        // type. A type with no saved entry gets a default pair whose null Value
                        // skips it.
                        foreach (FamilyType t in fm.Types)
                        {
                            var value = dict.Where(d => d.Key.IsEqualTo(t.Name)).FirstOrDefault().Value;
                            if (value != null)
                            {
                                fm.CurrentType = t;
                                fm.SetParameter(doc, pd.FamilyParameterObj, value);
                            }
                        }
                    }
                    else
                    {
                        // A formula is set only when the family has at least one type; otherwise
                        // an error is logged and the formula is not applied.
                        if (fm.Types == null || fm.Types.Size == 0)
                        {
                            _logs.Add(new LogModel("Can not update formula if no type exists in a family.".Translate(), LogLevel.Error) { FileName = doc.PathName });
                        }
                        else
                        {
                            fm.SetFormula(pd.FamilyParameterObj, formula);
                        }
                        
                    }

                    // Update links
                    foreach (var element in toUpdate)
                    {
                        var toUpdateParam = element.get_Parameter(BuiltInParameter.DIM_LABEL);
                        if (toUpdateParam != null)
                            toUpdateParam.Set(pd.FamilyParameterObj.Id);
                    }

                    if (formula.IsNotEmpty())
                    {
                        if (fm.Types == null || fm.Types.Size == 0)
                        {
                            _logs.Add(new LogModel("Can not update formula if no type exists in a family.".Translate(), LogLevel.Error) { FileName = doc.PathName });
                        }
                        else
                        {
                            fm.SetFormula(pd.FamilyParameterObj, formula);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the document path, and pd then holds whatever the
                // last completed step assigned.
                _logs.Add(new LogModel(ex.Message, LogLevel.Error) { FileName = doc.PathName });
            }

            return pd;
        }

        /// <summary>
        /// Adds the first entry of _shared whose name matches paramName as a shared family
        /// parameter in paramGroup. It returns null when no entry matches, when fm.ParameterExists
        /// reports the name, when the definition is not an ExternalDefinition, or when AddParameter
        /// throws; only that last case is logged.
        /// </summary>
        internal static Data.ParameterData ImportSharedParameter(Document doc, List<Altavan.RevitXT.Library.Data.SharedParameterData> _shared, string paramName,
            BuiltInParameterGroup paramGroup, bool isInstance, ref List<LogModel> _logs)
        {
            Data.ParameterData parameterData = null;
            var fm = doc.FamilyManager;
            var shPModel = _shared.Where(s => s.ParameterName.IsEqualTo(paramName)).FirstOrDefault();
            // This condition governs the whole try/catch below, so nothing is attempted or logged
            // when it is false.
            if (shPModel != null && !fm.ParameterExists(shPModel.ParameterName))

                try
                {
                    var def = shPModel.DefinitionObj;
                    var type = def.ParameterType;

                    if (def is ExternalDefinition ed)
                        parameterData = new Data.ParameterData(fm.AddParameter(ed, paramGroup, isInstance));
                }
                catch (Exception ex)
                {
                    _logs.Add(new LogModel(ex.Message, LogLevel.Error) { FileName = doc.PathName });
                }

            return parameterData;
        }

        /// <summary>
        /// Works in two passes over exportParams. The first pass adds each model whose name is not
        /// yet in _params as a plain family parameter and appends it to _params, so the second pass
        /// can find it. Names already present only get a warning and keep their current definition.
        /// The second pass converts parameters to shared and applies formulas.
        /// </summary>
        internal static void ImportJsonDefinition(
            Document doc, FamilyManager fm
            , List<ParameterExportModel> exportParams
            , List<Data.ParameterData> _params
            , ref List<LogModel> _logs, ref SharedParameters _sharedParams, ref string _defaultGroup)
        {
            foreach (var pm in exportParams)
            {
                if (_params.Exists(p => p.ParameterName.IsEqualTo(pm.ParameterName)))
                {
                    _logs.Add(new LogModel(
                        string.Format("Parameter exists: {0}".Translate(), pm.ParameterName),
                        LogLevel.Warning)
                    { FileName = doc.PathName });
                }

                else
                {
                    try
                    {
                        var familyParameter = fm.AddParameter(
                            pm.ParameterName, pm.GetParameterGroup(),
                            pm.GetParameterType(), pm.IsInstance);
                        if (familyParameter != null)
                        {
                            var pe = new Data.ParameterData(familyParameter);
                            _params.Add(pe);
                            _logs.Add(new LogModel(string.Format("Added parameter: {0}".Translate(), pm.ParameterName),
                                LogLevel.Information) { FileName = doc.PathName });
                        }
                    }
                    catch (Exception ex)
                    {
                        _logs.Add(new LogModel(ex.Message, LogLevel.Error) { FileName = doc.PathName });
                    }
                }
            }

            // CONVERTING TO SHARED PARAMETER, IMPORTING FORMULAS
            _defaultGroup = string.Empty;
            // The default group is cleared just before this pass, so the first conversion prompts
            // for a group instead of reusing an earlier answer.
            foreach (var pm in exportParams)
            {
                // For example, a model Width with IsShared true and formula Length / 2, matched to
                // a non-shared Width, is made shared and then given that formula. A model with a
                // formula and IsShared false only gets the formula.
                var pe = _params.Where(p => p.ParameterName.IsEqualTo(pm.ParameterName)).FirstOrDefault();
                // IMPORTING FORMULAS ONLY
                if (pe != null && pm.Formula != null && pm.Formula.IsNotEmpty())
                {
                    // if there is no shared parameter exists...
                    if (pe != null && !pe.IsShared && pm.IsShared)
                    {
                        pe = ParameterUtils.MakeShared(doc, pe, pe.ParameterName, ref _logs, ref _sharedParams, ref _defaultGroup);
                        _logs.Add(new LogModel(string.Format("Moved to shared: {0}".Translate(), pm.ParameterName), LogLevel.Information)
                        { FileName = doc.PathName });
                    }
                    // When the entry has no FamilyParameterObj, the formula is skipped and a
                    // warning is logged.
                    if (pe.FamilyParameterObj != null)
                    {
                        try
                        {
                            if (fm.Types == null || fm.Types.Size == 0)
                            {
                                _logs.Add(new LogModel("Can not update formula if no type exists in a family.".Translate(), LogLevel.Error) { FileName = doc.PathName });
                            }
                            else
                            {
                                fm.SetFormula(pe.FamilyParameterObj, pm.Formula);
                                _logs.Add(new LogModel(string.Format("Set formula: {0}: {1}".Translate(), pm.ParameterName, pm.Formula), LogLevel.Information)
                                { FileName = doc.PathName });
                            }
                        }
                        catch (Exception ex)
                        {
                            _logs.Add(new LogModel(string.Format("Can not import formula: {0} for parameter {1}".Translate(), ex.Message, pm.Formula), LogLevel.Error)
                            { FileName = doc.PathName });
                        }
                    }
                    else
                    {
                        _logs.Add(new LogModel(string.Format("Can not create shared parameter: {0}".Translate(), pm.ParameterName), LogLevel.Warning)
                        { FileName = doc.PathName });
                    }
                }
                // RE EXPORT (!) - IF SHARED PARAMETER, FIRST NULL, RE EXPORT
                else if (pe != null && pm.IsShared)
                {
                    // Shared models without a formula still go through MakeShared, even when the
                    // parameter is already shared. The formula read from the family before the
                    // swap is then set on the new parameter.
                    var f = pe.FamilyParameterObj.Formula;
                    var npe = ParameterUtils.MakeShared(doc, pe, pe.ParameterName, ref _logs, ref _sharedParams, ref _defaultGroup);
                    if (f != null)
                    {
                        if (fm.Types == null || fm.Types.Size == 0)
                        {
                            _logs.Add(new LogModel("Can not update formula if no type exists in a family.".Translate(), LogLevel.Error) { FileName = doc.PathName });
                        }
                        else
                        {
                            fm.SetFormula(npe.FamilyParameterObj, f);
                            _logs.Add(new LogModel(string.Format("Set formula: {0}: {1}".Translate(), pm.ParameterName, pm.Formula), LogLevel.Information)
                            { FileName = doc.PathName });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes text values into family types. Every pair of family type and TypeExportModel is
        /// tried in list order, so when two models match the same type and parameter, the later one
        /// wins. For example, a model with FamilyName *, TypeName 600x600 and Height = 600 sets
        /// Height only on types named 600x600, in any family.
        /// </summary>
        internal static void ImportParameterValues(
             Document doc, string familyName
            , List<TypeExportModel> teModels // parameters that will be used for update
            , List<Data.ParameterData> _params
            , ref List<LogModel> logs, ref SharedParameters SharedParams, ref string DefaultGroup)
        {
            var fm = doc.FamilyManager;

            foreach (FamilyType t in fm.Types)
            {
                foreach (var e in teModels)
                {
                    // check if family name should be updated ...
                    if (e.FamilyName.IsEqualTo("*") || e.FamilyName.IsEqualTo(familyName))
                    {
                        // check if type name should be updated
                        if (e.TypeName.IsEqualTo("*") || e.TypeName.IsEqualTo(t.Name))
                        {
                            if (fm.CurrentType != t)
                                fm.CurrentType = t;

                            // find parameters and set values
                            foreach (var pm in e.ParameterValues)
                            {
                                var p = fm.get_Parameter(pm.ParameterName);
                                // Read-only parameters and those driven by a formula are skipped,
                                // since their values cannot be set directly.
                                if (p != null && !p.IsReadOnly)
                                {
                                    if (p.Formula.IsEmpty())
                                    {
                                        fm.SetParameter(doc, p, pm.ParameterValue);
                                        logs.Add(
                                            new LogModel(string.Format("{0} = {1}", pm.ParameterName, pm.ParameterValue),
                                            LogLevel.Information)
                                            { FileName = familyName });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
