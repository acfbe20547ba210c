/*
 * Turns Revit model content into spreadsheet-style rows and writes edited spreadsheet values back
 * into element-id parameters. The constructor caches schedules, viewports, sheets, views,
 * materials and family symbols, then loads the saved settings. Each Get…Parameters method builds
 * one row per element, material, workset or type and stores it in a caller-owned dictionary under
 * a key made from the family name, "-", the type name and the element id. As it goes, each method
 * also adds every new column name it meets to a shared list, so that list becomes the union of
 * columns over all rows. Instance and type rows keep only the parameters accepted by
 * SelectedParameters, and presets are stored as JSON through ResourceMgr.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Altavan.Library;
using Altavan.Library.Data;
using Altavan.Library.Extensions;
using Altavan.RevitXT.Library;
using Altavan.RevitXT.Library.Controllers;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Altavan.RevitXT.Family.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SpreadsheetGear;

namespace Altavan.RevitXT.Family.Controllers
{
    using View = Autodesk.Revit.DB.View; // the namespace Altavan.RevitXT.View would be found first
    using Material = Autodesk.Revit.DB.Material; // and the class Altavan.RevitXT.Library.Material
    class BIMQLController : RvtController
    {
        #region Constants
        /// <summary>
        /// Fixed labels used for row entries, sheet names and settings keys; the entry labels are
        /// passed through Locale._T in some places and used raw in others.
        /// </summary>
        internal const string NEW_TYPE_CONST = "NEW";
        internal const string TYPES_CONST = "Types";
        internal const string MATERIALS_CONST = "Materials";
        internal const string BIMQL_WORKSETS = "Worksets";
        internal const string SCHEDULE_SHEET_CONST = "Schedule";
        /// <summary>
        /// Together with SCHEDULE_SHEET_END_CONST this wraps a schedule name, giving a sheet name
        /// of the form Schedule(name).
        /// </summary>
        internal const string SCHEDULE_SHEET_START_CONST = "Schedule(";
        internal const string SCHEDULE_SHEET_END_CONST = ")";
        internal const string ID_CONST = "ID";
        internal const string NAME_CONST = "Name";
        internal const string PHASE_CONST = "Phase";
        internal const string INSTANCE_CONST = "Instance";
        internal const string TYPE_CONST = "Type";
        internal const string FAMILY_CONST = "Family";
        internal const string LOCATION_X_CONST = "Location.X";
        internal const string LOCATION_Y_CONST = "Location.Y";
        internal const string LOCATION_Z_CONST = "Location.Z";
        internal const string ROOM_CONST = "Room";
        internal const string ROOM_FROM_CONST = "From Room";
        internal const string ROOM_TO_CONST = "To Room";
        internal const string SPACE_CONST = "Space";
        internal const string SPACE_FROM_CONST = "From Space";
        internal const string SPACE_TO_CONST = "To Space";
        internal const string LOCATION_CONST = "Location";
        internal const string IS_EDITABLE_WORKSET_CONST = "Is Editable";
        internal const string IS_DEFAULT_WORKSET_CONST = "Is Default";
        internal const string IS_OPEN_WORKSET_CONST = "Is Open";
        internal const string IS_VISIBLE_WORKSET_CONST = "Is Visible By Default";
        internal const string INSTANCE_PARAMETER_CONST = "Instance Parameter";
        internal const string TYPE_PARAMETER_CONST = "Type Parameter";
        /// <summary>
        /// Row and column positions of the spreadsheet layout; PARAM_NAME_ROW and PARAM_DATA_ROW
        /// are both 2, so names and the first data row share an index.
        /// </summary>
        internal const int PARAM_ID_ROW = 0;
        internal const int PARAM_GROUP_ROW = 1;
        internal const int PARAM_NAME_ROW = 2;
        internal const int PARAM_DATA_ROW = 2;
        internal const int ELEM_ID_COLUMN = 0;
        internal const int ELEM_DATA_COLUMN = 3;
        internal const int MATERIAL_ID_COLUMN = 0;
        internal const int MATERIAL_DATA_COLUMN = 2;
        internal const int FAMILY_COLUMN = 1;
        internal const int TYPE_COLUMN = 2;
        /// <summary>
        /// Built-in parameter ids, compared against a parameter's id through GetHashCode in
        /// IsParameterExportable and SetElementIdParameter.
        /// </summary>
        private const int WORKPLANE_PARAM_ID = -1012202;
        private const int HOST_VIEW_PARAM_ID = -1005176;
        #endregion
        #region Doors+Winows Constants
        internal const string BIMQL_SELECT_STMT = "SELECT * FROM";
        internal const string BIMQL_PROPERTY_DELIMETER = ".";
        /// <summary>
        /// The regex-escaped form of the property delimiter; a bare "." is a wildcard in a regular
        /// expression, so a split by pattern needs the backslash.
        /// </summary>
        internal const string BIMQL_PROPERTY_SPLIT_DELIMETER = "\\.";
        internal const string BIMQL_PROPERTY_ALL = "*";
        internal const string BIMQL_SELECTION = "Selection";
        internal const string BIMQL_SELECT = "select";
        internal const string BIMQL_FROM = "from";
        internal const string BIMQL_MATERIALS = "Materials";
        #endregion
        #region Properties
        public List<CategoryData2> SelectedInstanceCategories;
        /// <summary>
        /// CompareParameters loops over this list, so it must be assigned before
        /// GetInstanceParameters or GetTypeParameters runs.
        /// </summary>
        public List<DataLinkParameterModel> SelectedParameters;
        // model properties
        public string InstanceString { get; set; }
        public string TypeString { get; set; } 
        public UiBIMQLModel UiModel { get; set; }
        public Dictionary<string, View> Schedules { get; set; }
        public Dictionary<int, Viewport> Viewports { get; set; }
        public List<Element> AllViewports { get; set; }
        public List<View> Sheets { get; set; }
        public List<View> Views { get; set; }
        public List<Element> Materials { get; set; }
        public List<Element> NewInstances { get; set; }
        public List<FamilySymbol> FamilySymbols { get; set; }
        public bool NumbersAsText { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Caches the model lists first because later lookups (GetSheet, SetElementIdParameter,
        /// GetMaterialParameters) search these lists instead of querying the document again.
        /// Schedules is rebuilt as a dictionary sorted by key, and Materials is sorted by name.
        /// LoadSettings runs last, so UiModel and NumbersAsText are ready once construction ends.
        /// </summary>
        internal BIMQLController(UIApplication uiapp)
            : base(uiapp)
        {
            InstanceString = Locale._T(BIMQLController.INSTANCE_CONST);
            TypeString = Locale._T(BIMQLController.TYPE_CONST);
            // default properies
            this.Schedules = this.Doc.GetSchedules();
            this.Schedules = this.Schedules.OrderBy(k => k.Key).
                ToDictionary(k => k.Key, (k => k.Value));
            this.Viewports = this.Doc.GetViewports();
            this.Sheets = this.Doc.GetAllSheets();
            this.AllViewports = Doc.GetFromModel(BuiltInCategory.OST_Viewports);
            this.Views = this.Doc.GetAllViewsAndTemplates();
            this.Materials = Doc.GetFromModel(BuiltInCategory.OST_Materials);
            this.Materials = Materials.OrderBy(m => m.Name).ToList();
            this.FamilySymbols = this.Doc.GetSymbols();
            this.NewInstances = new List<Element>();
            this.FilterSchedules();
            (this as RvtController).LoadSettings();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Reads the numbers-as-text flag and rebuilds UiModel from the JSON string kept by
        /// ResourceMgr.
        /// </summary>
        public override void LoadSettings()
        {
            this.NumbersAsText = ResourceMgr.BQExportNumbersAsText;
            string s = ResourceMgr.UiBIMQLModel;
            this.UiModel = UiBIMQLModel.LoadJson(s);
        }
        /// <summary>
        /// Sorts the presets by name before serializing, so the saved order and the in-memory order
        /// stay alphabetical after each save.
        /// </summary>
        public override void SaveSettings()
        {
            this.UiModel.Presets = this.UiModel.Presets.OrderBy(p => p.Name).ToList();
            ResourceMgr.UiBIMQLModel = this.UiModel.GetJson();
            ResourceMgr.SaveProperties();
        }
        /// <summary>
        /// Builds one row per Material element. Each row holds the ID entry (sort 0), the Name
        /// entry (sort 1) and every visible parameter whose DataLinkData reports AddToList. Rows
        /// are keyed by the name with "-" and the id chained on, so a name that repeats still gets
        /// a distinct key. Any Materials entry that is not a Material is skipped.
        /// </summary>
        internal void GetMaterialParameters(ref List<string> parameters, ref Dictionary<string, List<DataLinkData>> mydata)
        {
            foreach (Element m in Materials)
            {
                if (m is Material material)
                {
                    string name = material.Name;
                    string keyFamily = name.ConcatWith("-");
                    string keyType = keyFamily.ConcatWith(m.Id.ToString());

                    List<DataLinkData> eachrow = new List<DataLinkData>();
                    eachrow.Add(new DataLinkData(this.Doc,
                        keyFamily, BIMQLController.ID_CONST,
                        string.Empty, string.Empty, material.Id.ToString(), 0, false, false, false));
                    // AddParameter reads the last entry of the row, so it has to follow each Add
                    // at once to record that entry's column.
                    AddParameter(eachrow, parameters);
                    eachrow.Add(new DataLinkData(this.Doc,
                        keyFamily, Locale._T(BIMQLController.NAME_CONST),
                        string.Empty, string.Empty, name, 1, false, false, false));
                    AddParameter(eachrow, parameters);
                    foreach (Parameter p in material.GetVisibleParameters())
                    {
                        DataLinkData data = new DataLinkData(this.Doc, p, keyFamily, 4, 
                            true, true, true);
                        if (data.AddToList)
                        {
                            eachrow.Add(data);
                            AddParameter(eachrow, parameters);
                        }
                    }
                    // Dictionary.Add throws on a key that already exists; a key includes the
                    // material id, so each distinct material gets its own key.
                    mydata.Add(keyType, eachrow.OrderBy(d => d.SortParameter).ToList());
                }
            }
            
        }
        /// <summary>
        /// Builds one row per workset with fixed entries: ID, Name, then the visible-by-default,
        /// editable, default and open flags as bool strings. Only the Name entry is created with
        /// the first flag set to true. The last three entries share sort value 3. No
        /// SelectedParameters filter applies here.
        /// </summary>
        internal void GetWorksetParameters(List<Workset> worksets, ref List<string> parameters, ref Dictionary<string, List<DataLinkData>> mydata)
        {
            foreach (Workset w in worksets)
            {
                string name = w.Name;
                string keyFamily = name.ConcatWith("-");
                string keyType = keyFamily.ConcatWith(w.Id.ToString());

                List<DataLinkData> eachrow = new List<DataLinkData>();
                eachrow.Add(new DataLinkData(this.Doc,
                    keyFamily, BIMQLController.ID_CONST,
                    string.Empty, string.Empty, w.Id.ToString(), 0, false, false, false));
                AddParameter(eachrow, parameters);

                eachrow.Add(new DataLinkData(this.Doc,
                    keyFamily, Locale._T(BIMQLController.NAME_CONST),
                    string.Empty, string.Empty, name, 1, true, false, false));
                AddParameter(eachrow, parameters);

                eachrow.Add(new DataLinkData(this.Doc,
                    keyFamily, Locale._T(BIMQLController.IS_VISIBLE_WORKSET_CONST),
                    string.Empty, string.Empty, w.IsVisibleByDefault.ToString(), 2, false, false, false));
                AddParameter(eachrow, parameters);

                eachrow.Add(new DataLinkData(this.Doc,
                    keyFamily, Locale._T(BIMQLController.IS_EDITABLE_WORKSET_CONST),
                    string.Empty, string.Empty, w.IsEditable.ToString(), 3, false, false, false));
                AddParameter(eachrow, parameters);

                eachrow.Add(new DataLinkData(this.Doc,
                    keyFamily, Locale._T(BIMQLController.IS_DEFAULT_WORKSET_CONST),
                    string.Empty, string.Empty, w.IsDefaultWorkset.ToString(), 3, false, false, false));
                AddParameter(eachrow, parameters);

                eachrow.Add(new DataLinkData(this.Doc,
                    keyFamily, Locale._T(BIMQLController.IS_OPEN_WORKSET_CONST),
                    string.Empty, string.Empty, w.IsOpen.ToString(), 3, false, false, false));
                AddParameter(eachrow, parameters);

                mydata.Add(keyType, eachrow.OrderBy(d => d.SortParameter).ToList());
            }
        }
        /// <summary>
        /// Refreshes the workset list from the document.
        /// </summary>
        internal void ReadWorksets()
        {
            Worksets = Doc.GetWorksets();
        }
        /// <summary>
        /// Chooses a branch by comparing paramName with the localized workset flag labels; a name
        /// that matches none of them does nothing.
        /// </summary>
        internal void SetWorksetParameter(Workset w, string paramName, string paramValue)
        {
            if (paramName.IsEqualTo(Locale._T(BIMQLController.IS_EDITABLE_WORKSET_CONST)))
            {
                bool isEditable = w.IsEditable; // do not modify
                bool set = paramName.ToBoolean();
            }
            else if (paramName.IsEqualTo(Locale._T(BIMQLController.IS_DEFAULT_WORKSET_CONST)))
            {
            }
            else if (paramName.IsEqualTo(Locale._T(BIMQLController.IS_OPEN_WORKSET_CONST)))
            {
            }
            else if (paramName.IsEqualTo(Locale._T(BIMQLController.IS_VISIBLE_WORKSET_CONST)))
            {
                
            }

        }
        /// <summary>
        /// Builds one row per element, skipping the elements that DataLinkData.SkipElement rejects
        /// (view templates when skipViewTemplates is set). The fixed entries are ID, Family and
        /// Type. After them come point or viewport coordinates, then room and space descriptions
        /// when the matching settings are on. Visible parameters come last and are kept only if
        /// AddToList holds and CompareParameters accepts them as instance parameters. Entries go in
        /// sort bands: 0 to 2 identity, 3 location, 4 to 7 room and space, 8 high-priority
        /// parameters, 9 the rest.
        /// </summary>
        internal void GetInstanceParameters(string categoryName, List<Element> elems,
            ref List<string> parameters, ref Dictionary<string, List<DataLinkData>> mydata, 
            bool skipViewTemplates)
        {
            foreach (Element e in elems)
            {
                FamilyInstance fi = e as FamilyInstance;
                // get level
                Autodesk.Revit.DB.Level lvl = e as Autodesk.Revit.DB.Level;
                // The Level cast above runs before the skip check, so lvl is ready for the Type
                // entry's flag below.
                if (DataLinkData.SkipElement(e, skipViewTemplates))
                {
                    continue;
                }

                string fs = e.GetTypeName();
                string familyName = e.GetFamilyName();

                string keyFamily = familyName.ConcatWith("-").ConcatWith(fs);
                string keyType = keyFamily.ConcatWith(e.Id.ToString());

                List<DataLinkData> eachrow = new List<DataLinkData>();
                eachrow.Add(new DataLinkData(this.Doc,
                    keyFamily, BIMQLController.ID_CONST,
                    string.Empty, string.Empty, e.Id.ToString(), 0, false, false, false));
                AddParameter(eachrow, parameters);
                // The Family entry's flag is set only for FamilyInstance elements. The Type entry
                // just below also sets it for Level elements.
                bool isInstance = fi != null;
                eachrow.Add(new DataLinkData(this.Doc,
                    keyFamily, BIMQLController.FAMILY_CONST,
                    string.Empty, string.Empty, familyName, 1, isInstance, false, false));
                AddParameter(eachrow, parameters);
                isInstance = fi != null || lvl != null;
                eachrow.Add(new DataLinkData(this.Doc,
                    keyFamily, BIMQLController.TYPE_CONST,
                    string.Empty, string.Empty, fs, 2, isInstance, false, false));
                AddParameter(eachrow, parameters);

                // location X, Y, Z
                if (e.Location is LocationPoint lp)
                {
                    // prevent export errors
                    using (MySubTransaction smt1 = new MySubTransaction(this.Pud.GetDocument()))
                    {
                        smt1.Start("Set Tmp Length");
                        string strX = this.Pud.GetProjectLength(lp.Point.X);
                        if (strX.IsNotEmpty())
                        {
                            eachrow.Add(new DataLinkData(this.Doc,
                                keyFamily, BIMQLController.LOCATION_X_CONST,
                                string.Empty, string.Empty, strX, 3, true, false, false));
                            AddParameter(eachrow, parameters);
                        }
                        string strY = this.Pud.GetProjectLength(lp.Point.Y);
                        if (strY.IsNotEmpty())
                        {
                            eachrow.Add(new DataLinkData(this.Doc,
                                keyFamily, BIMQLController.LOCATION_Y_CONST,
                                string.Empty, string.Empty, strY, 3, true, false, false));
                            AddParameter(eachrow, parameters);
                        }
                        string strZ = this.Pud.GetProjectLength(lp.Point.Z);
                        if (strZ.IsNotEmpty())
                        {
                            eachrow.Add(new DataLinkData(this.Doc,
                                keyFamily, BIMQLController.LOCATION_Z_CONST,
                                string.Empty, string.Empty, strZ, 3, true, false, false));
                            AddParameter(eachrow, parameters);
                        }
                        smt1.RollBack();
                    }

                }
                // A viewport has no point location; its X and Y come from the top-left corner of
                // its bounding box on the sheet that carries it, and no Z is added.
                Viewport vp = e as Viewport;
                if (vp != null)
                {
                    // GetSheet returns null when no cached sheet has the viewport's sheet number,
                    // and then no coordinates are added.
                    View view = this.GetSheet(vp);
                    if (view != null)
                    {
                        BoundingBoxXYZ bb = vp.get_BoundingBox(view);
                        if (bb != null)
                        {
                            // prevent export errors
                            using (MySubTransaction smt1 = new MySubTransaction(this.Pud.GetDocument()))
                            {
                                smt1.Start("Set Tmp Length");
                                XYZ pt = bb.GetTopLeftPt();
                                string strX = this.Pud.GetProjectLength(pt.X);
                                if (strX.IsNotEmpty())
                                {
                                    eachrow.Add(new DataLinkData(this.Doc,
                                        keyFamily, BIMQLController.LOCATION_X_CONST,
                                        string.Empty, string.Empty, strX, 3, true, false, false));
                                    AddParameter(eachrow, parameters);
                                }
                                string strY = this.Pud.GetProjectLength(pt.Y);
                                if (strY.IsNotEmpty())
                                {
                                    eachrow.Add(new DataLinkData(this.Doc,
                                        keyFamily, BIMQLController.LOCATION_Y_CONST,
                                        string.Empty, string.Empty, strY, 3, true, false, false));
                                    AddParameter(eachrow, parameters);
                                }
                                smt1.RollBack();
                            }
                        }
                    }
                }

                // Room entries use sort values 4, 5 and 6 for the element's room, from-room and
                // to-room; each one is added only when that room exists.
                if (ResourceMgr.BQReportRoom)
                {
                    Room fRoom = e.GetRoom();
                    if (fRoom != null)
                    {
                        eachrow.Add(new DataLinkData(this.Doc,
                            keyFamily, BIMQLController.ROOM_CONST,
                            string.Empty, string.Empty, fRoom.GetRoomDescription(), 4, false, false, false));
                        AddParameter(eachrow, parameters);
                    }
                    Room fRoom1 = e.GetFromRoom();
                    if (fRoom1 != null)
                    {
                        eachrow.Add(new DataLinkData(this.Doc,
                            keyFamily, BIMQLController.ROOM_FROM_CONST,
                            string.Empty, string.Empty, fRoom1.GetRoomDescription(), 5, false, false, false));
                        AddParameter(eachrow, parameters);
                    }
                    Room fRoom2 = e.GetToRoom();
                    if (fRoom2 != null)
                    {
                        eachrow.Add(new DataLinkData(this.Doc,
                            keyFamily, BIMQLController.ROOM_TO_CONST,
                            string.Empty, string.Empty, fRoom2.GetRoomDescription(), 6, false, false, false));
                        AddParameter(eachrow, parameters);
                    }
                }
                if (ResourceMgr.BQReportSpace)
                {
                    Space fSpace = e.GetSpace();
                    if (fSpace != null)
                    {
                        eachrow.Add(new DataLinkData(this.Doc,
                            keyFamily, BIMQLController.SPACE_CONST,
                            string.Empty, string.Empty, fSpace.GetSpaceDescription(), 7, false, false, false));
                        AddParameter(eachrow, parameters);
                    }
                }
                foreach (Parameter p in e.GetVisibleParameters())
                {
                    // Sort value 9 is the default, and parameters that report higher priority move
                    // to 8 so they sort before the rest. The flag passed after the sort value is
                    // true only for parameters that are not read-only.
                    DataLinkData data = new DataLinkData(this.Doc, p, keyFamily, 
                        9, !p.IsReadOnly, true);
                    if (data.HasHigherPriority)
                    {
                        data.SetSortParameter(8);
                    }
                    // Only parameters accepted by at least one selected parameter model become
                    // columns. With an empty SelectedParameters, a row keeps only its fixed
                    // entries.
                    if (data.AddToList && CompareParameters(categoryName, data, true))
                    {
                        eachrow.Add(data);
                        AddParameter(eachrow, parameters);
                    }
                }
                // The key ends with the element id, so an element passed twice in elems would make
                // Dictionary.Add throw.
                mydata.Add(keyType, eachrow.OrderBy(d => d.SortParameter).ToList());
            }
        }

        /// <summary>
        /// Finds the sheet by comparing sheet numbers through IsEqualTo; the first match wins, and
        /// the result is null when none matches.
        /// </summary>
        internal View GetSheet(Viewport vp)
        {
            string number = vp.SheetNumber();
            return Sheets.Where(s => s.SheetNumber().IsEqualTo(number)).FirstOrDefault();
        }

        /// <summary>
        /// A Family gives one row per family symbol, an ElementType gives a single row, and any
        /// other element is ignored. SymbolToRow skips keys already present, so a symbol reached
        /// both through its family and directly is stored once.
        /// </summary>
        internal void GetTypeParameters(string categoryName, List<Element> fams, 
            ref List<string> parameters, ref Dictionary<string, List<DataLinkData>> mydata)
        {
            foreach (Element fe in fams)
            {
                // families with types
                if (fe is Autodesk.Revit.DB.Family fam)
                {
                    foreach (Element fs in fam.GetFamilySymbols())
                    {
                        this.SymbolToRow(categoryName, parameters, mydata, fs, fam.GetFamilyName());
                    }
                }
                else if (fe is ElementType elemType)
                {
                    this.SymbolToRow(categoryName, parameters, mydata, fe, elemType.GetFamilyName());
                }
            }
        }

        /// <summary>
        /// Decides whether a type parameter can be exported. A parameter without a definition is
        /// always rejected. Element-id parameters pass only for material parameters, or when they
        /// point to a view template, a level, a phase (when phase reporting is on), or when they
        /// are the work-plane parameter; any other element id is rejected. Yes/No parameters follow
        /// the BQReportYesNo setting, and every other storage type passes.
        /// </summary>
        internal static bool IsParameterExportable(Parameter p, Document doc)
        {
            if (p.Definition == null)
            {
                return false;
            }
            // skip elementID parameter
            if (p.StorageType == StorageType.ElementId)
            {
                if (p.Definition.ParameterType == ParameterType.Material)
                {
                    return true;
                }
                // The referenced element is looked up to learn its kind; a null result fails every
                // type test below and reaches the final check on the parameter id.
                Element e = doc.GetElementFromDocument(p.AsElementId());
                View v = e as View;
                if (v != null && v.IsTemplate)
                {
                    return true;
                }
                if ((e is Phase) && ResourceMgr.BQReportPhase)
                {
                    return true;
                }
                if (e is Level)
                {
                    return true;
                }
                if (p.Id.GetHashCode() == WORKPLANE_PARAM_ID)
                {
                    return true;
                }
                return false;

            }
            else if (p.Definition.ParameterType == ParameterType.YesNo)
            {
                return ResourceMgr.BQReportYesNo;
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as any selected parameter model accepts the entry for this category
        /// and instance-or-type mode, and false when none does or the list is empty.
        /// </summary>
        internal bool CompareParameters(string categoryName, DataLinkData d, bool isInstance)
        {
            foreach (DataLinkParameterModel m in this.SelectedParameters)
            {
                if (m.ShouldExport(categoryName, d, isInstance, this.InstanceString, this.TypeString))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes all presets as indented JSON, replacing the contents of the file.
        /// </summary>
        internal void ExportDefinitions(string fileName)
        {
            string json = JsonConvert.SerializeObject(this.UiModel.Presets, Formatting.Indented);
            // save to json
            using (StreamWriter sw = new StreamWriter(fileName))
            {
                sw.Write(json);
            }
        }

        /// <summary>
        /// Merges presets from a JSON file. Names already present are skipped, including names
        /// repeated later in the same file, because each added preset joins the list being
        /// searched. Only Name and Command are copied. Settings are saved once after the loop. A
        /// JSON error is logged, and then nothing is added or saved.
        /// </summary>
        internal void ImportDefinitions(string fileName)
        {
            // read json definition file
            using (StreamReader sr = new StreamReader(fileName))
            {
                string json = sr.ReadToEnd();
                if (json.IsNotEmpty())
                {
                    try
                    {
                        List<PresetModel> newPresets = JsonConvert.DeserializeObject<List<PresetModel>>(json);
                        foreach (PresetModel p in newPresets)
                        {
                            if (UiModel.Presets.Where(x => x.Name.IsEqualTo(p.Name)).FirstOrDefault() == null)
                            {
                                UiModel.Presets.Add(new PresetModel() { Name = p.Name, Command = p.Command });
                            }
                        }
                        this.SaveSettings();
                    }
                    catch (Exception ex)
                    {
                        this.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                    }
                }
            }
        }

        internal void DeletePresets(List<string> presetsToDelete)
        {
            // Walks backwards so RemoveAt does not shift the entries still to be checked; every
            // preset with a listed name is removed, duplicates included.
            for (int i = UiModel.Presets.Count - 1; i >= 0; i--)
            {
                if (presetsToDelete.Contains(UiModel.Presets[i].Name))
                {
                    UiModel.Presets.RemoveAt(i);
                }
            }
            this.SaveSettings();
        }

        /// <summary>
        /// Writes a spreadsheet value into an element-id parameter and colors the cell green on
        /// success or red on failure. The branch is chosen by the parameter's type, by the kind of
        /// element it references now (phase or level), and by its id (host view or work plane).
        /// Names are resolved against the cached lists or the document. A name that matches nothing
        /// in the phase or level branch leaves the parameter and the cell untouched.
        /// </summary>
        internal void SetElementIdParameter(Element e, Parameter p, string paramValue, IRange range)
        {
            #region Material
            if (p.Definition.ParameterType == ParameterType.Material)
            {
                try
                {
                    ElementId id = ElementId.InvalidElementId;
                    // An empty value keeps InvalidElementId, which clears the material. A name
                    // with no matching material makes FirstOrDefault return null, so reading Id
                    // throws, and the catch logs the error and marks the cell red.
                    if (paramValue.Length > 0)
                    {
                        id = this.Materials.Where(m => m.Name.IsEqualTo(paramValue)).FirstOrDefault().Id;
                    }
                    if (id != null)
                    {
                        p.Set(id);
                        this.MarkCell(range, SpreadsheetGear.Colors.Green, true);
                    }
                }
                catch (Exception ex)
                {
                    this.Logs.Add(new LogModel(ex.Message, LogLevel.Error));
                    this.MarkCell(range, SpreadsheetGear.Colors.Red, true);
                }
            }
            #endregion
            #region Phase/Level/Workplane
            // This lookup runs after the material branch, so it sees the element the parameter
            // references at this point. Once a material has been set it is neither Phase nor
            // Level, and both tests below fail.
            Element p1 = this.Doc.GetElementFromDocument(p.AsElementId());
            if (p1 != null)
            {
                // get phase element
                if (p1 is Phase)
                {
                    Phase phase = Doc.GetPhaseByName(paramValue);
                    if (phase != null)
                    {
                        try
                        {
                            p.Set(phase.Id);
                            this.MarkCell(range, SpreadsheetGear.Colors.Green, true);
                        }
                        catch
                        {
                            this.MarkCell(range, SpreadsheetGear.Colors.Red, true);
                        }
                    }
                }
                // get level element
                if (p1 is Level)
                {
                    Level plevel = Doc.GetLevelByName(paramValue);
                    if (plevel != null)
                    {
                        try
                        {
                            p.Set(plevel.Id);
                            this.MarkCell(range, SpreadsheetGear.Colors.Green, true);
                        }
                        catch
                        {
                            this.MarkCell(range, SpreadsheetGear.Colors.Red, true);
                        }
                    }
                }
            }
            // handle view reference
            if (p.Id.GetHashCode() == HOST_VIEW_PARAM_ID)
            {
                if (paramValue.IsEmpty())
                {
                    this.SetIdParam(p, range, ElementId.InvalidElementId, SpreadsheetGear.Colors.Green, true);
                }
                else
                {
                    View view = (from v in this.Views
                                 where v.Name.IsEqualTo(paramValue)
                                 select v).FirstOrDefault();
                    if (view != null)
                    {
                        this.SetIdParam(p, range, view.Id, SpreadsheetGear.Colors.Green, true);
                    }
                    else
                    {
                        this.MarkCell(range, SpreadsheetGear.Colors.Red, true);
                    }
                }
            }
            else if (p.Id.GetHashCode() == WORKPLANE_PARAM_ID)
            {
                // An empty value clears the work plane and returns. Otherwise every OST_CLines
                // element whose name matches is assigned in turn, so with several matches the last
                // one stays set; with no match nothing changes and the cell is not marked.
                if (paramValue.IsEmpty())
                {
                    this.SetIdParam(p, range, ElementId.InvalidElementId, SpreadsheetGear.Colors.Green, true);
                    return;
                }
                List<Element> workPlanes = this.Doc.GetFromModel(BuiltInCategory.OST_CLines);
                foreach (Element wp in workPlanes)
                {
                    if (wp.Name.IsEqualTo(paramValue))
                    {
                        BoundingBoxXYZ bb = wp.get_BoundingBox(null);
                        this.SetIdParam(p, range, wp.Id, SpreadsheetGear.Colors.Green, true);
                    }
                }
            }
            #endregion
            return;
        }

        #region Cell Marking
        /// <summary>
        /// Success and failure are shown by font color only, and bold is set either way.
        /// </summary>
        public void MarkCell(IRange range, SpreadsheetGear.Color color, bool bold)
        {
            range.Font.Color = color;
            range.Font.Bold = bold;
        }

        /// <summary>
        /// Sets the parameter before marking the cell, so if Set throws the cell keeps its previous
        /// look and the exception reaches the caller.
        /// </summary>
        private void SetIdParam(Parameter p, IRange range, ElementId value, SpreadsheetGear.Color color, bool bold)
        {
            p.Set(value);
            this.MarkCell(range, color, bold);
        }
        #endregion

        /// <summary>
        /// Records the last entry's SortParameter as a column only the first time it appears, so
        /// the list keeps the first-seen order without repeats.
        /// </summary>
        private void AddParameter(List<DataLinkData> data, List<string> parameters)
        {
            string param = data.Last().SortParameter;
            if (! parameters.Contains(param))
            {
                parameters.Add(param);
            }
        }

        /// <summary>
        /// Builds one type row with ID, Family and Type entries. It then adds every visible
        /// parameter that passes IsParameterExportable and that CompareParameters accepts as a type
        /// parameter. Unlike the instance path, the entry is built from the parameter's parsed
        /// value, its group label and its id, and the last flag marks material parameters. The
        /// method returns early when the key already exists, because Dictionary.Add would otherwise
        /// throw.
        /// </summary>
        private void SymbolToRow(string categoryName, List<string> parameters, 
            Dictionary<string, List<DataLinkData>> mydata, Element fs, string famName)
        {
            string typeName = fs.Name;
            string keyFamily = famName.ConcatWith("-").ConcatWith(typeName);
            string keyType = keyFamily.ConcatWith(fs.Id.ToString());
            if (mydata.ContainsKey(keyType) == true)
            {
                return;
            }
            List<DataLinkData> eachrow = new List<DataLinkData>();
            eachrow.Add(new DataLinkData(this.Doc,
                keyFamily, BIMQLController.ID_CONST,
                string.Empty, string.Empty, fs.Id.ToString(), 0, false, false, false));
            AddParameter(eachrow, parameters);
            eachrow.Add(new DataLinkData(this.Doc,
                keyFamily, Locale._T(BIMQLController.FAMILY_CONST),
                string.Empty, string.Empty, famName, 1, false, false, false));
            AddParameter(eachrow, parameters);
            eachrow.Add(new DataLinkData(this.Doc,
                keyFamily, Locale._T(BIMQLController.TYPE_CONST),
                string.Empty, string.Empty, typeName, 2, true, false, false));
            AddParameter(eachrow, parameters);
            foreach (Parameter p in fs.GetVisibleParameters())
            {
                // skip ElementIds
                if (! IsParameterExportable(p, this.Doc))
                {
                    continue;
                }
                string paramName = p.Definition.Name;
                string paramValue = p.ParseParameter(this.Doc, true);
                string paramId = p.GetParameterId();
                string group = Autodesk.Revit.DB.LabelUtils.GetLabelFor(p.Definition.ParameterGroup);
                DataLinkData data = new DataLinkData(this.Doc, keyFamily, paramName, group, paramId, paramValue,
                    4, !p.IsReadOnly, true, p.Definition.ParameterType == ParameterType.Material);
                if (CompareParameters(categoryName, data, false))
                {
                    eachrow.Add(data);
                    AddParameter(eachrow, parameters);
                }
            }
            mydata.Add(keyType, eachrow.OrderBy(d => d.SortParameter).ToList());
        }
        #endregion
        #region Schedules
        private void FilterSchedules()
        {
        }

        /// <summary>
        /// A schedule counts as read-only when it is a title-block revision schedule, is not
        /// itemized, is a material takeoff, or has no category. The key must exist in Schedules, or
        /// the indexer throws.
        /// </summary>
        public bool IsScheduleReadOnly(string key)
        {
            ViewSchedule vs = this.Schedules[key] as ViewSchedule;
            if (vs.IsTitleblockRevisionSchedule || ! vs.Definition.IsItemized || vs.Definition.IsMaterialTakeoff ||
                vs.Definition.CategoryId == ElementId.InvalidElementId)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
