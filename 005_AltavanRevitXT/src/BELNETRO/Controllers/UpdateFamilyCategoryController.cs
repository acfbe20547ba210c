/*
 * Batch-updates every Revit family (.rfa) file in a folder, and optionally in its subfolders. For
 * each family it can set the category, the OmniClass number and some family flags, then apply a
 * JSON definition that adds, removes, fills and reorders parameters. The constructor calls
 * ReadData and then LoadSettings, which depends on the category list that ReadData builds. Execute
 * walks the folder through ProcessFolder, which opens each file, makes all edits in one
 * transaction and saves the file. User options are kept as a JSON string in application settings,
 * written back by SaveSettings.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Extensions;
using Altavan.RevitXT.BELNETRO.Models;
using Altavan.RevitXT.BELNETRO.Properties;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Library.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Altavan.RevitXT.BELNETRO.Controllers
{
    using View = Autodesk.Revit.DB.View;

    /// <summary>
    /// Updates Revit family's actual category and other essential parameters. Also updates family's parameters and their order to match the selected JSON definition file.
    /// </summary>
    /// <remarks>
    /// Creation date: 21/06/2016
    /// Last modification date: 15/06/2017
    /// </remarks>
    internal class UpdateFamilyCategoryController : RvtController
    {
        #region Properties
        /// <summary>
        /// Category choices: a "Leave Original" entry plus each document category whose hash code
        /// appears in CategoryModel.GetModelCategories(), sorted by display name. Filled by
        /// ReadData.
        /// </summary>
        public List<CategoryData2> ModelElements { get; set; }

        /// <summary>
        /// Category assigned to every processed family, but only when IsBuiltinCategory is true and
        /// CategoryObj is set. Picking the "Leave Original" entry therefore leaves each family's
        /// category unchanged.
        /// </summary>
        public CategoryData2 SelectedCategory { get; set; }

        /// <summary>
        /// User options, deserialized from and serialized to Settings.Default.UiUpdateCategoryModel
        /// as JSON. They drive every step of ProcessFolder.
        /// </summary>
        public UiUpdateFamilyCategoryModel UiModel { get; set; }

        /// <summary>
        /// Maps each ParametersOrder description text to its integer value, for Ascending and
        /// Descending.
        /// </summary>
        public Dictionary<string, int> ParameterOrderOptions { get; set; }

        /// <summary>
        /// Passed by ref to the ParameterUtils import methods, so any change they make carries over
        /// to later files in the same run.
        /// </summary>
        public SharedParameters SharedParams;
        /// <summary>
        /// Passed by ref to the import calls together with SharedParams, so a value set during one
        /// family is reused for the next.
        /// </summary>
        private string DefaultGroup = string.Empty;
        /// <summary>
        /// Every definition from every group of the shared parameter file, sorted by name. It stays
        /// empty when there is no definition file.
        /// </summary>
        private List<SharedParameterData> SharedParamData;
        /// <summary>
        /// Snapshot of the current family's parameters. It is rebuilt in ProcessFolder after the
        /// definition import, because that step changes the parameter set.
        /// </summary>
        private List<ParameterData> _params;

        /// <summary>
        /// Name of the CategoryData2 property shown for each tree view node.
        /// </summary>
        public string TreeViewDisplayMembers { get; set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateFamilyCategoryController" /> class.
        /// </summary>
        /// <param name="uiapp">The uiapp.</param>
        /// <seealso cref="Altavan.RevitXT.Library.Controllers.RvtController" />
        public UpdateFamilyCategoryController(UIApplication uiapp) : base(uiapp)
        {
            // ReadData must come first, because LoadSettings searches ModelElements, which is only
            // created there.
            ReadData();
            LoadSettings();
        }

        /// <summary>
        /// Loads user's settings from application configuration file.
        /// </summary>
        public override void LoadSettings()
        {
            // JSON string; when it is empty, default options are used.
            var settings = Settings.Default.UiUpdateCategoryModel;
            if (settings.IsNotEmpty())
            {
                UiModel = JsonConvert.DeserializeObject<UiUpdateFamilyCategoryModel>(settings);
                // Tentative selection through GetCategory, which falls back to Generic Model when
                // no hash code matches. The try block below overwrites it.
                SelectedCategory = new CategoryData2(GetCategory(UiModel.CategoryId));
            }
            else
            {
                UiModel = new UiUpdateFamilyCategoryModel();
            }

            try
            {
                // A stored id equal to InvalidElementId's hash code stands for "Leave Original",
                // the entry whose IsBuiltinCategory is false. Otherwise the entry whose category
                // id hash matches is chosen, or null if none does. If the lookup throws, the value
                // assigned above remains.
                if (UiModel.CategoryId == ElementId.InvalidElementId.GetHashCode())
                    SelectedCategory = ModelElements.Where(m => !m.IsBuiltinCategory).FirstOrDefault();
                else
                    SelectedCategory = ModelElements.Where(m => m.CategoryObj.Id.GetHashCode() == UiModel.CategoryId).FirstOrDefault();
            }
            catch
            {
            }

        }

        /// <summary>
        /// Saves the user's settings to application configuration file.
        /// </summary>
        public override void SaveSettings()
        {
            // "Leave Original" is stored as InvalidElementId's hash code, so LoadSettings
            // recognises it on the next run.
            if (SelectedCategory.CategoryObj == null)
                UiModel.CategoryId = ElementId.InvalidElementId.GetHashCode();
            else
                UiModel.CategoryId = SelectedCategory.CategoryObj.GetHashCode();

            // The setting is only written and saved when serialization produced text.
            var settings = JsonConvert.SerializeObject(UiModel);
            if (settings.IsNotEmpty())
            {
                Settings.Default.UiUpdateCategoryModel = settings;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public override void Execute()
        {
            // A missing folder ends the run before any file is opened.
            if (!Directory.Exists(UiModel.FamilyPath)) return;

            var folderPath = UiModel.FamilyPath;
            if (Directory.Exists(UiModel.FamilyPath))
            {
                // A trailing backslash is added before the recursive walk; ProcessFolder gives
                // subfolder paths the same treatment.
                folderPath = folderPath.EnsureEndsWithBackslash();
            }

            ProcessFolder(folderPath);
        }

        /// <summary>
        /// The family saved in the previous loop pass. It stays open until the next file has been
        /// opened and activated, and only then is it closed. The last processed family remains open
        /// when the run ends.
        /// </summary>
        private Document _oldDocument;

        /// <summary>
        /// Reads model categories to be processed and shared parameter definitions.
        /// </summary>
        public override void ReadData()
        {
            // Category hash codes are compared against these values to decide which document
            // categories are offered.
            int[] modelCategories = CategoryModel.GetModelCategories().ToArray();

            ModelElements = new List<CategoryData2>();
            // Placeholder with IsBuiltinCategory false, so ProcessFolder never assigns it as a
            // family category.
            ModelElements.Add(new CategoryData2("Leave Original".Translate()) { IsBuiltinCategory = false });

            foreach (Category child in Doc.Settings.Categories)
            {
                if (modelCategories.Contains(child.GetHashCode()))
                {
                    ModelElements.Add(new CategoryData2(child));
                }
            }

            // Sorting happens after the placeholder is added, so its position depends on its
            // translated name.
            ModelElements = ModelElements.OrderBy(c => c.CategoryNameProperty).ToList();

            TreeViewDisplayMembers = "CategoryNameProperty";

            SharedParams = new SharedParameters(UiApp);
            SharedParamData = new List<SharedParameterData>();

            // Without a shared parameter file, SharedParamData stays an empty list.
            if (SharedParams.DefFile != null)
            {
                foreach (DefinitionGroup group in SharedParams.DefFile.Groups)
                {
                    foreach (Definition item in group.Definitions)
                    {
                        SharedParamData.Add(new SharedParameterData(item));
                    }
                }
                SharedParamData = SharedParamData.OrderBy(s => s.ParameterName).ToList();
            }

            ParameterOrderOptions = new Dictionary<string, int>();
            ParameterOrderOptions.Add(ParametersOrder.Ascending.ToDescription(), (int)ParametersOrder.Ascending);
            ParameterOrderOptions.Add(ParametersOrder.Descending.ToDescription(), (int)ParametersOrder.Descending);
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        private Category GetCategory(int index)
        {
            // Linear search of the document categories by hash code. If nothing matches, the
            // Generic Model category is returned instead.
            foreach (Category child in Doc.Settings.Categories)
            {
                if (child.GetHashCode() == index)
                {
                    return child;
                }
            }
            return BuiltInCategory.OST_GenericModel.ToCategory(UiDoc);
        }

        /// <summary>
        /// Processes all RFA files in current folder.
        /// </summary>
        /// <param name="path">The path.</param>
        private void ProcessFolder(string path)
        {
            var dirInfo = new DirectoryInfo(path);

            // Only files directly in this folder are read here; subfolders are handled by the
            // recursion at the end.
            var files = dirInfo.GetFiles("*.rfa");

            foreach (var file in files)
            {
                // Files that IsBackupFile reports are neither opened nor changed.
                if (Altavan.RevitXT.Library.File.IsBackupFile(file.FullName))
                    continue;

                // Each family is opened and made the active document before it is edited.
                var newDoc = UiApp.OpenAndActivateDocument(file.FullName);

                var familyName = Path.GetFileNameWithoutExtension(file.FullName);

                var doc = newDoc.Document;
                var fm = doc.FamilyManager;

                // The previous family is closed only now, after the new document has become the
                // active one.
                if (_oldDocument != null)
                    _oldDocument.Close();

                if (doc != null)
                {
                    // The JSON file is read again for each family. If the path is unset or
                    // missing, the content stays empty and every JSON step below is skipped.
                    var fileContent = string.Empty;

                    if (UiModel.JsonDefinitionFile.IsNotEmpty() && System.IO.File.Exists(UiModel.JsonDefinitionFile))
                    {
                        using (var reader = new StreamReader(UiModel.JsonDefinitionFile))
                        {
                            fileContent = reader.ReadToEnd();
                        }
                    }

                    // All edits to a family share this transaction. On an exception, every change
                    // to that family is rolled back and an error is shown, yet the file is still
                    // saved below and the loop continues with the next file.
                    using (var mt = new MyTransaction(doc))
                    {
                        mt.Start(Msg.ProductName + ": " + "Change Family Category");

                        try
                        {
                            // A family without types gets "Type 1", so the value import further
                            // down has a type to write into.
                            if (fm.Types.Size == 0)
                            {
                                fm.NewType("Type 1");
                                Logs.Add(new LogModel("Created new type: Type 1".Translate(), LogLevel.Information) { FileName = doc.PathName });
                            }

                            if (SelectedCategory.IsBuiltinCategory && SelectedCategory.CategoryObj != null)
                            {
                                doc.OwnerFamily.FamilyCategory = SelectedCategory.CategoryObj;
                            }

                            Parameter omiParam = doc.OwnerFamily.get_Parameter(BuiltInParameter.OMNICLASS_CODE);

                            // Written only when the option is on and the family has an OmniClass
                            // parameter.
                            if (omiParam != null && UiModel.UpdateOmniClassNumber)
                            {
                                omiParam.Set(UiModel.OmniClassNumber);
                                Logs.Add(new LogModel("Updated OmniClass Number: ".Translate() + UiModel.OmniClassNumber, LogLevel.Information) { FileName = doc.PathName });
                            }

                            // Each of the three family flags is set only when its parameter
                            // exists; the option values are converted with ToInt before being
                            // written.
                            if (UiModel.ProcessFamilyParameters)
                            {
                                Parameter roomCalcPointParam = doc.OwnerFamily.get_Parameter(BuiltInParameter.ROOM_CALCULATION_POINT);
                                if (roomCalcPointParam != null)
                                {
                                    roomCalcPointParam.Set(UiModel.RoomCalculationPoint.ToInt());
                                }

                                Parameter cutWithVoidsWhenLoadedParam = doc.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_ALLOW_CUT_WITH_VOIDS);
                                if (cutWithVoidsWhenLoadedParam != null)
                                {
                                    cutWithVoidsWhenLoadedParam.Set(UiModel.CutWithVoidsWhenLoaded.ToInt());
                                }

                                Parameter sharedParam = doc.OwnerFamily.get_Parameter(BuiltInParameter.FAMILY_SHARED);
                                if (sharedParam != null)
                                {
                                    sharedParam.Set(UiModel.Shared.ToInt());
                                }
                            }

                            if (UiModel.JsonDefinitionFile.IsNotEmpty() && System.IO.File.Exists(UiModel.JsonDefinitionFile) && fileContent.IsNotEmpty())
                            {
                                // Parameter snapshot handed to ImportJsonDefinition, which applies
                                // the ExportList definitions and appends its messages to log.
                                _params = ParameterData.GetListOfParameters(doc, true);
                                FamilyProcessModel model = FamilyProcessModel.LoadJson(fileContent);
                                if (model != null)
                                {
                                    var exportList = model.ExportList;
                                    var log = new List<LogModel>();

                                    ParameterUtils.ImportJsonDefinition(doc, doc.FamilyManager, exportList, _params, ref log, ref SharedParams, ref DefaultGroup);
                                    Logs.AddRange(log);

                                    // Refreshed after the import, so the value import and the
                                    // deletions work against the parameters that now exist.
                                    _params = ParameterData.GetListOfParameters(doc, false);

                                    // Parameters are collected before any are removed, and
                                    // repeated names (compared with IsEqualTo) are skipped, so no
                                    // parameter is removed twice. Example: DeleteList
                                    // ["Width","Width"] leads to one removal.
                                    List<FamilyParameter> todelete = new List<FamilyParameter>();
                                    foreach (string s in model.DeleteList)
                                    {
                                        FamilyParameter p = fm.get_Parameter(s);
                                        if (p != null && todelete.Where(r => r.Definition.Name.IsEqualTo(p.Definition.Name)).FirstOrDefault() == null)
                                        {
                                            todelete.Add(p);
                                        }
                                    }

                                    foreach (FamilyParameter p in todelete)
                                    {
                                        if (p.Definition != null)
                                        {
                                            doc.FamilyManager.RemoveParameter(p);
                                        }
                                    }

                                    // The log lists every requested name, including names that
                                    // were not found in the family.
                                    if (model.DeleteList.Count > 0)
                                    {
                                        Logs.Add(new LogModel("Removed parameters :".Translate() + string.Join(", ", model.DeleteList.ToArray()), LogLevel.Information) { FileName = doc.PathName });
                                    }

                                    // Values from TypeList are imported only when the family has
                                    // at least one type.
                                    if (fm.Types == null || fm.Types.Size == 0)
                                    {
                                        Logs.Add(new LogModel("Can not update parameter values if no type exists in a family.".Translate(), LogLevel.Information) { FileName = doc.PathName });
                                    }
                                    else
                                    {
                                        ParameterUtils.ImportParameterValues(doc, familyName, model.TypeList, _params, ref log, ref SharedParams, ref DefaultGroup);
                                    }

                                    List<FamilyParameter> reorderParams = new List<FamilyParameter>();
                                    // The check passes when either list is set; a missing list is
                                    // skipped inside it.
                                    if (model.OrderFirstList != null || model.OrderLastList != null)
                                    {
                                        // Fresh snapshot taken after the deletions and the value
                                        // import. Each name found is removed from this pool, so a
                                        // parameter appears only once in the final order.
                                        var params1 = ParameterData.GetListOfParameters(doc, true);
                                        if (model.OrderFirstList != null)
                                        foreach (string s in model.OrderFirstList)
                                        {
                                            ParameterData p = params1.Where(r => r.ParameterName.IsEqualTo(s)).FirstOrDefault();
                                            if (p != null)
                                            {
                                                reorderParams.Add(p.FamilyParameterObj);
                                                params1.Remove(p);
                                            }
                                        }

                                        // Example: OrderFirstList ["B"], OrderLastList ["A"],
                                        // remaining C and D, direction "desc" gives the order B,
                                        // D, C, A. Names that are not found are ignored.
                                        List<FamilyParameter> lastOrder = new List<FamilyParameter>();
                                        if (model.OrderLastList != null)
                                        foreach (string s in model.OrderLastList)
                                        {
                                            ParameterData p = params1.Where(r => r.ParameterName.IsEqualTo(s)).FirstOrDefault();
                                            if (p != null)
                                            {
                                                lastOrder.Add(p.FamilyParameterObj);
                                                params1.Remove(p);
                                            }
                                        }

                                        // Any direction other than "asc" or "desc" leaves the
                                        // remaining parameters in the order they were retrieved.
                                        if (model.OrderDirection.IsEqualTo("asc"))
                                        {
                                            params1 = params1.OrderBy(m => m.ParameterName).ToList();
                                        }
                                        else if (model.OrderDirection.IsEqualTo("desc"))
                                        {
                                            params1 = params1.OrderByDescending(m => m.ParameterName).ToList();
                                        }

                                        List<FamilyParameter> middleOrder = new List<FamilyParameter>();
                                        foreach (var p in params1)
                                        {
                                            middleOrder.Add(p.FamilyParameterObj);
                                        }


                                        reorderParams.AddRange(middleOrder);
                                        reorderParams.AddRange(lastOrder);

                                        // The combined list is first entries, then the sorted
                                        // middle, then last entries, and it is applied in one
                                        // call.
                                        fm.ReorderParameters(reorderParams);
                                    }

                                    Logs.AddRange(log);
                                }
                            }

                            mt.Commit();
                        }
                        catch (Exception ex)
                        {
                            mt.RollBack();
                            Messages.ShowError(Locale._T("Error processing file"), ex.Message);
                        }
                    }

                    // Saving also happens after a rollback; CompactFiles controls whether the file
                    // is compacted.
                    var saveOptions = new SaveOptions();
                    saveOptions.Compact = UiModel.CompactFiles;

                    // The preview image comes from the view that GetDefault3DView returns for
                    // "View 1", if there is one.
                    View view3D = doc.GetDefault3DView("View 1");
                    if (view3D != null)
                    {
                        saveOptions.PreviewViewId = view3D.Id;
                    }

                    doc.Save(saveOptions);
                    // Remembered so the next loop pass can close it.
                    _oldDocument = doc;
                }
            }

            // Recursion is depth-first: each subfolder is processed only after all files of the
            // current folder.
            if (UiModel.ProcessSubfolders)
            {
                var directories = dirInfo.GetDirectories();
                foreach (var directory in directories)
                {
                    var subFolderPath = directory.FullName.EnsureEndsWithBackslash();
                    ProcessFolder(subFolderPath);
                }
            }
        }

        /// <summary>
        /// Shows the shared log form, grouped by type and by file, only when entries exist.
        /// </summary>
        internal void ShowLogs()
        {
            if (Logs != null && Logs.Count > 0)
            {
                LogForm lf = LogForm.Instance;
                lf.GroupByType = true;
                lf.GroupByFile = true;
                lf.SetLogs(this.Logs);
                lf.Show();
            }

        }
    }
}
