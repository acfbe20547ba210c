using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using melrorio.Acad;
using melrorio.Acad.CleanupComponents;
using melrorio.DataTransformation;
using Newtonsoft.Json.Linq;
using Xunit;

namespace melrorio_acad.Tests
{
    // One class: the tests share the host's active drawing, so they run one after another.
    public class AcadTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "acadtests_" + Guid.NewGuid().ToString("N"));

        private const string Door = @"{ ""layers"": [ {""name"":""DOORLAYER"",""color"":3} ],
            ""entities"": [ {""class"":""Line"",""start"":[0,0,0],""end"":[1,0,0],""layer"":""DOORLAYER""},
                            {""class"":""AttributeDefinition"",""tag"":""NR"",""text"":""?"",""position"":[1,0,0]},
                            {""class"":""AttributeDefinition"",""tag"":""TYPE"",""text"":""T"",""position"":[0,1,0]} ] }";

        public AcadTests() { Directory.CreateDirectory(m_dir); }
        public void Dispose() { Directory.Delete(m_dir, true); }

        private Database Open(string json)
        {
            string file = Path.Combine(m_dir, "drawing.json");
            File.WriteAllText(file, json);
            return Application.DocumentManager.Open(file).Database;
        }

        private T Get<T>(ObjectId id) where T : DBObject
        {
            using (Transaction t = id.Database.TransactionManager.StartTransaction())
                return (T)t.GetObject(id, OpenMode.ForRead);
        }

        [Fact]
        public void Database_helpers_place_a_block_from_its_file_and_save_the_drawing()
        {
            File.WriteAllText(Path.Combine(m_dir, "DOOR.dwg"), Door);
            Database db = Open(@"{ ""entities"": [ {""id"":101,""class"":""Line"",""start"":[0,0,0],""end"":[5,0,0]} ] }");

            ObjectId btr = xx_Database.GetBlockRecordId("DOOR");
            ObjectId br = xx_Database.CreateBlockReference(btr, new Point3d(10, 5, 0), 0);
            Assert.True(xx_Database.SetEntityOnLayer(br, "DOORS"));
            xx_BlockReference.FillAttributes("DOOR", "NR", "D1");
            ObjectId group = xx_Database.CreateGroup(new ObjectIdCollection(new[] { br }), "G1");
            xx_Database.MoveToBottom(new ObjectIdCollection(new[] { br }));
            string saved = Path.Combine(m_dir, "saved.json");
            xx_Database.Save(saved);

            JObject j = JObject.Parse(File.ReadAllText(saved));
            JToken placed = j["entities"][0];
            Assert.Equal("BlockReference", (string)placed["class"]);
            Assert.Equal("DOORS", (string)placed["layer"]);
            JToken nr = placed["attributes"].First(a => (string)a["tag"] == "NR");
            Assert.Equal("D1", (string)nr["text"]);
            Assert.Equal(new[] { 11.0, 5.0, 0.0 }, nr["position"].Select(v => (double)v));
            Assert.Equal("T", (string)placed["attributes"].First(a => (string)a["tag"] == "TYPE")["text"]);
            Assert.Contains(j["layers"], l => (string)l["name"] == "DOORLAYER");
            Assert.Equal((long)placed["id"], (long)j["groups"].Single(g => (string)g["name"] == "G1")["entities"][0]);
            Assert.Equal(group, xx_Database.GetGroup("G1"));

            // Turned a quarter, the attribute turns with the block: 1 along x from the insertion point becomes 1 along y.
            BlockReference turned = Get<BlockReference>(xx_Database.CreateBlockReference(btr, new Point3d(10, 5, 0), Math.PI / 2));
            Point3d p = turned.AttributeCollection.Cast<ObjectId>().Select(Get<AttributeReference>).First(a => a.Tag == "NR").Position;
            Assert.True(p.IsEqualTo(new Point3d(10, 6, 0)), p.ToString());
        }

        [Fact]
        public void Block_file_is_read_once_unless_the_name_starts_with_dollar()
        {
            string file = Path.Combine(m_dir, "DOOR.dwg");
            File.WriteAllText(file, Door);
            Open("{}");
            Assert.True(xx_Database.GetBlockRecordId("NOSUCHBLOCK").IsNull);

            ObjectId first = xx_Database.GetBlockRecordId("DOOR");
            Assert.Equal(3, Get<BlockTableRecord>(first).Cast<ObjectId>().Count());
            File.WriteAllText(file, @"{ ""entities"": [ {""class"":""Line"",""start"":[0,0,0],""end"":[2,0,0]} ] }");
            Assert.Equal(first, xx_Database.GetBlockRecordId("DOOR"));
            Assert.Equal(3, Get<BlockTableRecord>(first).Cast<ObjectId>().Count());

            Assert.Equal(first, xx_Database.GetBlockRecordId("$DOOR"));
            Assert.Single(Get<BlockTableRecord>(first).Cast<ObjectId>());
        }

        [Fact]
        public void Dynamic_properties_read_from_the_definition_and_set_on_a_reference()
        {
            Open(@"{ ""blocks"": [ {""name"":""DYN"",""dynamic"":[ {""name"":""Width"",""value"":900.0,""allowed"":[800.0,900.0]} ],
                     ""entities"":[ {""class"":""Line"",""start"":[0,0,0],""end"":[1,0,0]} ] } ] }");
            ObjectId btr = xx_Database.GetBlockRecordId("DYN");
            Assert.Equal(900.0, xx_BlockReference.GetDynamicProperties(btr).GetVariable("Width").Value);
            Assert.Equal(new object[] { 800.0, 900.0 }, xx_BlockReference.GetOptionsFromParameter(btr, "Width"));

            ObjectId br = xx_Database.CreateBlockReference(btr, Point3d.Origin);
            var values = new xx_VariableCollection();
            values.Add("Width", 800, true);
            xx_BlockReference.EditDynamicProperties(br, values);

            Assert.Equal(800.0, Get<BlockReference>(br).DynamicBlockReferencePropertyCollection.Cast<DynamicBlockReferenceProperty>().Single().Value);
        }

        [Fact]
        public void Undo_back_to_the_marker_removes_what_was_added_after_it()
        {
            Open("{}");
            xx_Layer.Add("KEEP");
            xx_Undo.SetMarker();
            xx_Undo.StartGroup();
            xx_Layer.Add("TEMP");
            xx_Database.AddEntityToModelSpace(new Line(Point3d.Origin, new Point3d(1, 1, 0)));
            xx_Undo.EndGroup();

            xx_Undo.RollBack();

            Assert.Equal(new[] { "0", "KEEP" }, xx_Layer.Layers());
            Assert.Empty(xx_EntityBase.AllEntities<IAcadEntity>().Cast<ObjectId>());
        }

        [Fact]
        public void Layer_lock_and_unlock_report_whether_the_layer_ends_as_asked()
        {
            Open(@"{ ""layers"": [ {""name"":""WALLS"",""locked"":true} ] }");
            Assert.True(xx_Layer.IsLocked("WALLS"));
            Assert.True(xx_Layer.Unlock("WALLS"));
            Assert.False(xx_Layer.IsLocked("WALLS"));
            Assert.False(xx_Layer.Lock("NOSUCHLAYER"));
            Assert.True(xx_Layer.Unlock("NOSUCHLAYER"));
        }

        [Fact]
        public void Windows_hatch_style_percent75_swaps_the_colours_at_half_scale()
        {
            Hatch hatch = new Hatch();
            hatch.ColorIndex = 1;
            hatch.BackgroundColor = Color.FromColorIndex(ColorMethod.ByAci, 5);
            xx_Hatch.SetWindowsHatchPattern(ref hatch, System.Drawing.Drawing2D.HatchStyle.Percent75, 4);
            Assert.Equal(5, hatch.ColorIndex);
            Assert.Equal(1, hatch.BackgroundColor.ColorIndex);
            Assert.Equal(2, hatch.PatternScale);
            Assert.Equal("DOTS", hatch.PatternName);
        }

        [Fact]
        public void Editor_converts_points_through_the_current_ucs_and_keeps_the_pickfirst_set()
        {
            Open(@"{ ""entities"": [ {""id"":101,""class"":""Line"",""start"":[0,0,0],""end"":[5,0,0]} ] }");
            Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem = Matrix3d.Displacement(new Vector3d(10, 0, 0));
            Assert.Equal(new Point3d(11, 2, 0), xx_Editor.Ucs2Wcs(new Point3d(1, 2, 0)));
            Assert.Equal(new Point3d(1, 2, 0), xx_Editor.Wcs2Ucs(new Point3d(11, 2, 0)));

            ObjectId line = xx_EntityBase.AllEntities<IAcadEntity>()[0];
            xx_Editor.SelectImplied = new ObjectIdCollection(new[] { line });
            Assert.Equal(line, xx_Editor.SelectImplied[0]);
        }

        [Fact]
        public void AllEntities_finds_only_the_kind_asked_for()
        {
            Open(@"{ ""entities"": [ {""id"":101,""class"":""Line"",""start"":[0,0,0],""end"":[5,0,0]},
                                    {""id"":102,""class"":""Text"",""text"":""A""} ] }");
            ObjectIdCollection texts = xx_EntityBase.AllEntities<IAcadText>();
            Assert.Equal(102, texts.Cast<ObjectId>().Single().Handle);
        }

        [Fact]
        public void VisParam_FromEntity_keeps_the_entity_layer_colour_linetype_and_line_weight()
        {
            Open(@"{ ""entities"": [ {""id"":101,""class"":""Line"",""start"":[0,0,0],""end"":[5,0,0],""layer"":""WALLS"",""color"":3,""linetype"":""DASHED"",""lineweight"":25} ] }");
            using (VisParam vis = VisParam.FromEntity(xx_EntityBase.AllEntities<IAcadEntity>()[0]))
            {
                Assert.Equal("WALLS", vis.Layer);
                Assert.Equal(3, vis.Color);
                Assert.Equal("DASHED", vis.Linetype);
                Assert.Equal(25, vis.LineWeight);
            }
        }

        [Fact]
        public void PolylineJig_Select_adds_the_picked_polyline_after_the_points_picked_before()
        {
            Open(@"{ ""entities"": [ {""id"":101,""class"":""Polyline"",""points"":[[10,0],[10,10]]} ] }");
            var jig = new xx_PolylineJig(Matrix3d.Identity) { UseSelectKeyword = true };
            Editor.Input = new StringReader("0,0\n5,0\nSelect\n101\n");
            jig.Run();
            Editor.Input = Console.In;
            var pline = (Polyline)jig.GetEntity();
            Assert.Equal(new[] { "0,0", "5,0", "10,0", "10,10" },
                Enumerable.Range(0, 4).Select(i => pline.GetPoint2dAt(i).X + "," + pline.GetPoint2dAt(i).Y));
        }

        [Fact]
        public void Start_then_debug_commands_show_trace_output_on_the_command_line_until_disabled()
        {
            Open("{}");
            var app = new xx_AcadApplication();
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                app.Initialize();
                app.iTcEnableDebugLog();
                melrorio.xx_Debug.Message("shown {0}", 1);
                app.iTcDisableDebugLog();
                melrorio.xx_Debug.Message("hidden");
                app.iTcDisableDebugLog();
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal("xx_AcadDebugListener registered successful\nshown 1\nxx_AcadDebugListener unregistered successful\n", output.ToString());
        }

        // The wizard keeps its settings file under the user's local application data.
        private xx_CleanupWizard NewWizard()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", m_dir);
            return new xx_CleanupWizard("user", 0);
        }

        [Fact]
        public void Cleanup_wizard_opens_modeless_with_its_default_settings_file()
        {
            Open(@"{ ""entities"": [ {""class"":""Line"",""start"":[0,0,0],""end"":[5,0,0]} ] }");
            // ITC_SHOWCLEANUPTOOL opens it only after the licence check, which refuses here.
            xx_CleanupWizard wizard = NewWizard();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(wizard);
            try
            {
                Assert.True(wizard.Visible);
                Assert.Same(wizard, xx_CleanupWizard.ActiveInstance);
                Assert.StartsWith(m_dir, wizard.IniFilename);
                Assert.Contains("[Cleanup/Presets]", File.ReadAllText(wizard.IniFilename));
            }
            finally
            {
                wizard.Close();
            }
        }

        [Fact]
        public void Previewed_corrections_show_the_fix_then_roll_back_to_the_drawing_as_it_was()
        {
            Database db = Open(@"{ ""entities"": [ {""id"":101,""class"":""Polyline"",""points"":[[0,0],[0,0],[5,0]]} ] }");
            ObjectId pline = xx_EntityBase.AllEntities<IAcadEntity>()[0];
            xx_CleanupWizard wizard = NewWizard();

            var vertices = new xx_RemoveDoubleVerticesFunction(xx_RemoveDoubleVerticesFunction.KEY, "*", "*", "*", "*");
            vertices.Run(wizard, true);
            xx_CleanupCorrection fix = vertices.Corrections.Single();
            ObjectId copy = fix.TemporaryObjectIds[0];
            fix.ShowFixed();
            Assert.False(Get<Entity>(pline).Visible);
            Assert.Equal(2, Get<Polyline>(copy).NumberOfVertices);
            fix.ShowOriginal();
            vertices.RollBack();
            Assert.True(copy.IsErased);
            Assert.True(Get<Entity>(pline).Visible);

            // Explode lists the entity both as original and as changed: roll-back keeps it.
            var explode = new xx_ExplodeFunction(xx_ExplodeFunction.KEY, "*", "*", "*", "*");
            explode.Run(wizard, true);
            explode.Corrections.Single().ShowFixed();
            explode.Corrections.Single().ShowOriginal();
            explode.RollBack();
            Assert.False(pline.IsErased);
            Assert.True(Get<Entity>(pline).Visible);
            Assert.Equal(3, Get<Polyline>(pline).NumberOfVertices);
        }

        private static T Ctl<T>(Control form, string name) where T : Control { return (T)form.Controls.Find(name, true)[0]; }

        private Point2d[] Vertices(ObjectId id)
        {
            Polyline p = Get<Polyline>(id);
            return Enumerable.Range(0, p.NumberOfVertices).Select(p.GetPoint2dAt).ToArray();
        }

        [Fact]
        public void Join_pseudo_nodes_previews_the_joined_polyline_then_joins_them()
        {
            Open(@"{ ""entities"": [ {""id"":101,""class"":""Polyline"",""points"":[[0,0],[5,0]]},
                                    {""id"":102,""class"":""Polyline"",""points"":[[5,0],[10,0]]} ] }");
            xx_CleanupWizard wizard = NewWizard();
            var join = new xx_JoinPseudoNodesFunction(xx_JoinPseudoNodesFunction.KEY, "*", "*", "*", "*");
            join.Run(wizard, true);
            ObjectId joined = join.Corrections.Single().TemporaryObjectIds[0];
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(5, 0), new Point2d(10, 0) }, Vertices(joined));
            join.Corrections.Single().ShowOriginal();
            join.RollBack();
            Assert.Equal(2, xx_EntityBase.AllEntities<IAcadEntity>().Count);

            join.FixAll = true;
            join.Run(wizard, false);
            ObjectId left = xx_EntityBase.AllEntities<IAcadEntity>().Cast<ObjectId>().Single();
            Assert.Equal(new[] { new Point2d(0, 0), new Point2d(5, 0), new Point2d(10, 0) }, Vertices(left));
        }

        [Fact]
        public void Trim_extend_on_the_default_settings_moves_each_end_to_the_nearest_boundary()
        {
            Open(@"{ ""entities"": [ {""id"":101,""class"":""Polyline"",""points"":[[20,-5],[20,5]]},
                                    {""id"":102,""class"":""Polyline"",""points"":[[22,-5],[22,5]]},
                                    {""id"":103,""class"":""Polyline"",""points"":[[12,1],[19.5,1]]},
                                    {""id"":104,""class"":""Polyline"",""points"":[[12,-1],[20.4,-1]]} ] }");
            ObjectIdCollection ids = xx_EntityBase.AllEntities<IAcadEntity>();
            var trim = new xx_TrimAndExtendFunction(xx_TrimAndExtendFunction.KEY, "*", "*", "*", "*");
            trim.FixAll = true;
            trim.Run(NewWizard(), false);
            Assert.Equal(new Point2d(20, 1), Vertices(ids[2])[1]);
            Assert.Equal(new Point2d(20, -1), Vertices(ids[3])[1]);
        }

        [Fact]
        public void Unhide_preview_and_ignore_leave_the_entity_hidden()
        {
            Open(@"{ ""entities"": [ {""id"":101,""class"":""Line"",""start"":[0,0,0],""end"":[5,0,0],""visible"":false} ] }");
            ObjectId line = xx_EntityBase.AllEntities<IAcadEntity>()[0];
            xx_CleanupWizard wizard = NewWizard();
            var unhide = new xx_UnhideFunction(xx_UnhideFunction.KEY, "*", "*", "*", "*");
            unhide.Run(wizard, true);
            unhide.Corrections.Single().ShowFixed();
            unhide.Corrections.Single().ShowOriginal();
            Assert.False(Get<Entity>(line).Visible);

            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) => { foreach (Form f in System.Windows.Forms.Application.OpenForms.OfType<xx_CorrectionDialog>().ToList()) Ctl<Button>(f, "buttonIgnore").PerformClick(); };
            timer.Start();
            unhide.Run(wizard, false);
            timer.Dispose();
            Assert.False(Get<Entity>(line).Visible);
        }

        [Fact]
        public void Wizard_rows_filter_by_colour_and_picked_lists_and_come_back_from_a_saved_preset()
        {
            Open(@"{ ""entities"": [ {""id"":101,""class"":""Line"",""layer"":""WALLS"",""color"":1},
                                    {""id"":102,""class"":""Text"",""layer"":""TEXT"",""color"":3},
                                    {""id"":103,""class"":""Line"",""layer"":""WALLS""},
                                    {""id"":104,""class"":""Line"",""layer"":""OTHER"",""color"":1} ] }");
            xx_CleanupWizard wizard = NewWizard();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(wizard);
            Ctl<CheckBox>(wizard, "checkBoxType").Checked = Ctl<CheckBox>(wizard, "checkBoxLayer").Checked = false;
            Ctl<ComboBox>(wizard, "comboBox_Color").SelectedIndex = 2;
            Ctl<Button>(wizard, "buttonAdd").PerformClick();
            Ctl<CheckBox>(wizard, "checkBoxType").Checked = Ctl<CheckBox>(wizard, "checkBoxLayer").Checked = true;
            Ctl<CheckBox>(wizard, "checkBoxColor").Checked = false;
            Editor.Input = new StringReader("101 102");
            Ctl<Button>(wizard, "buttonSelect").PerformClick();
            Editor.Input = Console.In;
            Ctl<Button>(wizard, "buttonAdd").PerformClick();
            Func<Form, string[]> rows = f => Ctl<ListView>(f, "listViewActions").Items.Cast<ListViewItem>()
                .Select(i => string.Join(";", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text))).ToArray();
            string[] saved = { "*;*;1;*;Erase;2", "Line,DBText;WALLS,TEXT;*;*;Erase;3" };
            Assert.Equal(saved, rows(wizard));
            Ctl<ComboBox>(wizard, "comboBoxPreset").Text = "P";
            Ctl<Button>(wizard, "buttonSave").PerformClick();
            wizard.Close();

            xx_Editor.SelectImplied = new ObjectIdCollection(new[] { xx_EntityBase.AllEntities<IAcadEntity>()[0] });
            wizard = NewWizard();
            Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(wizard);
            Assert.Equal(2, Ctl<ComboBox>(wizard, "comboBox_Color").SelectedIndex);
            Ctl<ComboBox>(wizard, "comboBox_ApplyTo").SelectedIndex = 0;
            Ctl<ComboBox>(wizard, "comboBoxPreset").SelectedItem = "P";
            Assert.Equal(saved, rows(wizard));
            wizard.Close();
        }

        [Fact]
        public void Setting_keys_with_symbol_characters_are_stored_hex_encoded_and_read_back()
        {
            Database db = Open("{}");
            string ini = Path.Combine(m_dir, "app.ini");
            File.WriteAllText(ini, "[Main]\r\n");
            var source = new melrorio.Acad.Settings.xx_AcadDataSource(new melrorio.Settings.xx_IniDataSource(ini));
            source.Put("Paths", "C:\\dir", "value1");
            source.Put("Paths", "plain", "value2");
            source.Save();

            using (Transaction t = db.TransactionManager.StartTransaction())
            {
                var root = (DBDictionary)t.GetObject(((DBDictionary)t.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead)).GetAt("TSB_INI_ROOT"), OpenMode.ForRead);
                var section = (DBDictionary)t.GetObject(((DBDictionary)t.GetObject(root.GetAt("app.ini"), OpenMode.ForRead)).GetAt("Paths"), OpenMode.ForRead);
                Assert.True(section.Contains("XX_HEX_0x43003a005c00640069007200"));
                Assert.True(section.Contains("plain"));
            }

            var again = new melrorio.Acad.Settings.xx_AcadDataSource(new melrorio.Settings.xx_IniDataSource(ini));
            again.ReadData();
            Assert.Equal("value1", again.QueryValue("Paths", "C:\\dir").As<string>(null));
            Assert.Equal("value2", again.QueryValue("Paths", "plain").As<string>(null));
        }

        [Fact]
        public void Settings_ask_the_drawing_then_the_project_file_then_the_ini()
        {
            Open(@"{ ""dictionaries"": { ""TSB_INI_ROOT"": { ""app.ini"": { ""Main"": { ""A"": [[1,""dwg""]] } } } } }");
            string ini = Path.Combine(m_dir, "app.ini");
            File.WriteAllText(ini, "[Main]\r\nA=ini\r\nB=ini\r\nC=ini\r\n");
            File.WriteAllText(Path.Combine(m_dir, "app.ipr"), "[Main]\r\nA=ipr\r\nB=ipr\r\n");

            var settings = new melrorio.Acad.Settings.xx_Settings(ini);

            Assert.Equal("dwg", settings.QueryValue<string>("[Main]A", null));
            Assert.Equal("ipr", settings.QueryValue<string>("[Main]B", null));
            Assert.Equal("ini", settings.QueryValue<string>("[Main]C", null));
        }

        [Fact]
        public void IniEdit_writes_to_the_drawing_and_parses_visual_parameters()
        {
            Open("{}");
            string ini = Path.Combine(m_dir, "app.ini");
            File.WriteAllText(ini, "[Main]\r\n");
            var edit = new melrorio.Acad.Settings.Legacy.xx_IniEdit(ini);
            edit.WriteString("[Layers]Wall", "WALLS,1,DASHED,0.25");

            var again = new melrorio.Acad.Settings.Legacy.xx_IniEdit(ini);
            melrorio.Acad.Settings.Legacy.xx_VisParam vis = again.GetVisParam("[Layers]Wall");
            Assert.Equal("WALLS", vis.Layer);
            Assert.Equal(1, vis.Color);
            Assert.Equal("DASHED", vis.Linetype);
            Assert.Equal((LineWeight)25, vis.LineWeight);
            Assert.DoesNotContain("WALLS", File.ReadAllText(ini));
        }
    }
}
