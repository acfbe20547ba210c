using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ExportXMLInfo;
using NordeRo.Acad;
using Xunit;
using Revit = Autodesk.Revit.DB;

// The tests share NordeRo.ini beside the add-in, TEMP and the active drawing.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AcadTests
{
    static readonly string IniPath = NordeRo.Constants.GetFileName("NordeRo.ini");
    static readonly string Shipped = File.ReadAllText(Path.Combine(Path.GetDirectoryName(IniPath), "shipped", "NordeRo.ini"));
    readonly string m_temp = Path.Combine(Path.GetTempPath(), "norderoacad-" + Guid.NewGuid().ToString("N"));

    /// <summary>NordeRo.ini as shipped with these lines before its own (the first of a key wins); a fresh TEMP; an empty drawing.</summary>
    public AcadTests()
    {
        File.WriteAllText(IniPath, "ExportedFamilies=Walls,Floors\nExportObjectsNearby=0\n" + Shipped);
        Directory.CreateDirectory(m_temp);
        Environment.SetEnvironmentVariable("TEMP", m_temp);
        File.WriteAllText(Path.Combine(m_temp, "drawing.json"), "{}");
        Application.DocumentManager.Open(Path.Combine(m_temp, "drawing.json"));
    }

    static Database Working { get { return HostApplicationServices.WorkingDatabase; } }

    static List<Entity> Entities(Database db)
    {
        var ms = (BlockTableRecord)db.TransactionManager.StartTransaction().GetObject(((BlockTable)db.TransactionManager.StartTransaction().GetObject(db.BlockTableId, OpenMode.ForRead))[BlockTableRecord.ModelSpace], OpenMode.ForRead);
        return ms.Cast<ObjectId>().Select(id => (Entity)db.TransactionManager.StartTransaction().GetObject(id, OpenMode.ForRead)).ToList();
    }

    /// <summary>003's export of the model (with the wall's mark given) into TEMP, as AcadExport does behind its licence check.</summary>
    void Export(string wallMark)
    {
        var ui = new Autodesk.Revit.UI.UIApplication(new Autodesk.Revit.ApplicationServices.Application());
        Revit.Document doc = ui.OpenAndActivateDocument(Path.Combine(Path.GetDirectoryName(typeof(AcadTests).Assembly.Location), "model.json")).Document;
        using (var t = new Revit.Transaction(doc, "Mark"))
        {
            t.Start();
            doc.GetElement(new Revit.ElementId(20)).LookupParameter("Mark").Set(wallMark);
            t.Commit();
        }
        NordeRo.Revit.Utilities.saveExportXmlInfo(new List<Revit.Element> { doc.GetElement(new Revit.ElementId(20)), doc.GetElement(new Revit.ElementId(21)) },
            new List<Revit.FamilyInstance>(), NordeRo.Revit.Utilities.GetFamilies());
        doc.Export(m_temp, "tmpPritevo", new List<Revit.ElementId> { doc.ActiveView.Id },
            new Revit.DWGExportOptions { ExportOfSolids = Revit.SolidGeometry.ACIS, TargetUnit = Revit.ExportUnit.Millimeter });
    }

    /// <summary>The exported elements copied into a drawing of their own, turned, with the views and sections of the records.</summary>
    List<ViewedObjects> Copied(RevitElements xml, params string[] records)
    {
        var source = new Database(false, true);
        source.ReadDwgFile(Path.Combine(m_temp, "tmpPritevo.dwg"), FileShare.Read, false, "");
        var ids = xml.Solids.Select(s => new List<int> { s.RevitId }).ToList();
        List<ViewedObjects> viewed = Utilities.CopySolids(ids, source, new Database());
        Utilities.RotateSolids(xml, viewed[0].ObjectIds[0].Database);
        foreach (var v in viewed) foreach (string r in records) v.CreateSectionViews(r, 100);
        return viewed;
    }

    [Fact]
    public void InitializeLoadsTheLibrariesBesideTheAddIn()
    {
        var sent = Autodesk.AutoCAD.Interop.AcadDocument.SentCommands;
        sent.Clear();
        new AcadApplication().Initialize();
        string dir = Path.GetDirectoryName(typeof(AcadApplication).Assembly.Location);
        Assert.Contains("_.NETLOAD \"" + Path.Combine(dir, "melrorio_acad.dll") + "\"", sent);
        Assert.Contains("_.NETLOAD \"" + Path.Combine(dir, "melrorio_acad_hlr.dll") + "\"", sent);
    }

    [Fact]
    public void UpdateStopsAtTheLicenceCheck()
    {
        Export("W7");
        var seen = new List<string>();
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += delegate { foreach (var f in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList()) { seen.Add(f.Text); f.Close(); } };
        timer.Start();
        new Commands().Update();
        timer.Dispose();
        Assert.Equal(new[] { "NordeRo" }, seen);
        Assert.Empty(Entities(Working));
    }

    /// <summary>
    /// A first generation of the exported elements into the drawing, a new export with another mark,
    /// then PriteVoUpdate's steps behind its licence check: the views are made again where they were,
    /// with and without the objects nearby and the frame, and the mark text follows the new export.
    /// </summary>
    [Theory]
    [InlineData(0, 0)]
    [InlineData(1, 0)]
    [InlineData(0, 1)]
    public void UpdateRegeneratesTheViewsInPlaceAndTheMarkTexts(int nearby, int frame)
    {
        File.WriteAllText(IniPath, string.Format("ExportedFamilies=Walls,Floors\nExportObjectsNearby={0}\nDrawRectangle={1}\n", nearby, frame) + Shipped);
        Export("W7");
        RevitElements xml = test.Load(Path.Combine(m_temp, "tmpPritevo.xml"));
        List<ViewedObjects> first = Copied(xml, "Front,1,0;1;0", "Cut,0,1;0;0,50,1000");
        Utilities.GenerateViewSection(new Point3d(0, 0, 0), first, first[0].ObjectIds[0].Database, true);
        Working.SaveAs(Path.Combine(m_temp, "drawing.json"), false, DwgVersion.Current, new SecurityParameters());
        List<Extents3d> sideBySide = Generated(20).Values.Select(v => Utilities.GetEntityExtents(v).Value).OrderBy(e => e.MinPoint.X).ToList();
        // Side by side, each in its frame: the wall's views span the frames' widths at most.
        Assert.InRange(sideBySide[1].MaxPoint.X - sideBySide[0].MinPoint.X, 0, first[0].ViewsAndSections.Sum(v => v.GetCalculatedPoints()[0].DistanceTo(v.GetCalculatedPoints()[1])));
        var before = Entities(Working).Where(e => !(e is DBText)).Select(e => e.GeometricExtents.MinPoint).OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
        Assert.Equal(new[] { "", "", "F2", "W7" }, Entities(Working).OfType<DBText>().Select(t => t.TextString).OrderBy(t => t));
        Export("W8");
        Application.DocumentManager.Open(Path.Combine(m_temp, "drawing.json"));

        xml = test.Load(Path.Combine(m_temp, "tmpPritevo.xml"));
        var inDrawing = Entities(Working).Select(Utilities.GetEntityIdString).Distinct().ToList();
        Assert.Equal(new[] { "20", "21" }, inDrawing.OrderBy(s => s));
        foreach (ViewedObjects s in Copied(xml))
        {
            double clip = 0;
            bool rectangle = false;
            string id = Utilities.GetEntityIdString((Entity)s.ObjectIds[0].Database.TransactionManager.StartTransaction().GetObject(s.ObjectIds[0], OpenMode.ForRead));
            var old = Utilities.GetViewStringObjectIdsFromRevitId(Convert.ToInt32(id), Working, ref clip, ref rectangle);
            Assert.Equal(100, clip);
            foreach (string view in old.Keys) s.CreateSectionViews(view, clip);
            foreach (NordeRo.Acad.SectionView sv in s.ViewsAndSections)
            {
                ObjectIdCollection ids = old[sv.ViewString];
                foreach (ObjectId o in ids.Cast<ObjectId>().ToList().Where(o => o.Database.TransactionManager.StartTransaction().GetObject(o, OpenMode.ForRead) is BlockReference))
                {
                    melrorio.Acad.xx_Database.EraseDBObject(o);
                    ids.Remove(o);
                }
                Extents3d ext = Utilities.GetEntityExtents(ids).Value;
                Point3d corner = new Point3d(ext.MinPoint.X - clip, ext.MinPoint.Y - clip, 0);
                foreach (ObjectId o in ids) melrorio.Acad.xx_Database.EraseDBObject(o);
                Utilities.GenerateViewSection(ref corner, 1.0, s.ObjectIds, s.ObjectsNearbyIds, sv, s.ViewsAndSections, s.ObjectIds[0].Database, s.ShowSmoothSide);
            }
        }
        Utilities.UpdateFooterText(xml, 1.0);

        var after = Entities(Working).Where(e => !(e is DBText)).Select(e => e.GeometricExtents.MinPoint).OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
        Assert.Equal(before, after);
        Assert.Equal(new[] { "", "", "F2", "W8" }, Entities(Working).OfType<DBText>().Select(t => t.TextString).OrderBy(t => t));
    }

    static Solid3d Box(double x, double y, double z, Vector3d at)
    {
        var box = new Solid3d();
        box.CreateBox(x, y, z);
        box.TransformBy(Matrix3d.Displacement(at));
        return box;
    }

    [Fact]
    public void ASectionOfABoxIsWhereThePlaneCutsItAndSeesUpToTheViewDepth()
    {
        var ents = new DBObjectCollection();
        ents.Add(Box(100, 4000, 200, new Vector3d(0, 2000, 0)));
        var plane = new Plane(new Point3d(0, 500, 0), Vector3d.YAxis);
        Region cut = Utilities.GetSection(ents, plane);
        Assert.Equal(new[] { -50.0, 500, -100, 50, 500, 100 }, new[] { cut.GeometricExtents.MinPoint, cut.GeometricExtents.MaxPoint }.SelectMany(p => p.ToArray()));

        DBObjectCollection seen = new DBObjectCollection(), hidden = new DBObjectCollection();
        Utilities.GetSectionLines(ents, plane, 1000, ref seen, ref hidden);
        Assert.Equal(new[] { 4, 4 }, new[] { seen.Count, hidden.Count });
        seen = new DBObjectCollection(); hidden = new DBObjectCollection();
        Utilities.GetSectionLines(ents, new Plane(new Point3d(0, -2000, 0), Vector3d.YAxis), 1000, ref seen, ref hidden);
        Assert.Equal(new[] { 0, 0 }, new[] { seen.Count, hidden.Count });
    }

    [Fact]
    public void AViewIsDrawnAtTheScaleOfExportUnitsInTheFrameWithTheRevitIdOfItsElement()
    {
        const double scale = 0.001; // ExportUnits 1: millimetres
        File.WriteAllText(IniPath, "ExportUnits=1\nExportMark=0\nExportTypeName=0\nDrawRectangle=1\n" + Shipped);
        var db = new Database();
        Utilities.InitXData();
        Solid3d box = Box(1000, 200, 3000, new Vector3d(500, 100, 1500));
        box.XData = new ResultBuffer(new TypedValue(1001, "Revit"), new TypedValue(1070, 1), new TypedValue(1000, "42"));
        var ids = new ObjectIdCollection(new[] { melrorio.Acad.xx_Database.AddEntityToModelSpace(db, box) });
        var viewed = new ViewedObjects(ids, new ObjectIdCollection());
        viewed.CreateSectionViews("Front,1,0;1;0", 100);

        Point3d end = Utilities.GenerateViewSection(new Point3d(10, 20, 0), new List<ViewedObjects> { viewed }, db, true);

        Assert.Equal(20 + 3200 * scale, end.Y, 6);
        double margin = 0;
        bool rectangle = false;
        ObjectIdCollection made = Assert.Single(Utilities.GetViewStringObjectIdsFromRevitId(42, Working, ref margin, ref rectangle), kv => kv.Key == "Front,1,0;1;0").Value;
        Extents3d frame = Utilities.GetEntityExtents(made).Value;
        Assert.Equal(new[] { 10 + 100 * scale, 20 + 100 * scale, 10 + 1300 * scale, 20 + 3300 * scale }, new[] { frame.MinPoint.X, frame.MinPoint.Y, frame.MaxPoint.X, frame.MaxPoint.Y }.Select(v => Math.Round(v, 6)));
        Assert.Equal(new[] { 100.0, 1 }, new[] { margin, rectangle ? 1 : 0 });
        Assert.Equal(new[] { "PV_Blocks", "PV_Hidden", "PV_Visible" }, made.Cast<ObjectId>().Select(i => ((Entity)Working.TransactionManager.StartTransaction().GetObject(i, OpenMode.ForRead)).Layer).Distinct().OrderBy(l => l));
    }

    static IEnumerable<System.Windows.Forms.Control> All(System.Windows.Forms.Control c)
    {
        return c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => new[] { k }.Concat(All(k)));
    }

    static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }

    /// <summary>PriteVoImport's window on 003's export, shown: one TabPageUserControl per family.</summary>
    ImportDialog Import()
    {
        var dialog = new ImportDialog { DwgFileName = Path.Combine(m_temp, "tmpPritevo.dwg") };
        dialog.Show();
        System.Windows.Forms.Application.DoEvents();
        return dialog;
    }

    static string Names(TabPageUserControl page) { return string.Join(",", All(page).OfType<System.Windows.Forms.ListView>().Single().Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Text)); }

    static Dictionary<string, ObjectIdCollection> Generated(int revitId)
    {
        double margin = 0;
        bool rectangle = false;
        return Utilities.GetViewStringObjectIdsFromRevitId(revitId, Working, ref margin, ref rectangle);
    }

    [Fact]
    public void ImportGeneratesTheDefaultViewsOfEachFamilyFromThePointToPlace()
    {
        Export("W7");
        using (ImportDialog dialog = Import())
        {
            Assert.Equal(new[] { "Walls", "Floors" }, All(dialog).OfType<System.Windows.Forms.TabPage>().Select(p => p.Text));
            All(dialog).OfType<System.Windows.Forms.TextBox>().First(t => t.Text == "0,0,0").Text = "5000,7000";
            All(dialog).OfType<System.Windows.Forms.Button>().Single(b => b.Text == NordeRo.Resource.Translate.GenerateAll).PerformClick();
        }
        Assert.Equal(new[] { "Front,1,0;1;0", "Section A,0,1;0;0,50,1000", "Top,1,0;0;-1" }, Generated(20).Keys.OrderBy(k => k));
        Assert.Equal(new[] { "Section A,0,0;1;0,50,1000", "Top,1,0;0;-1" }, Generated(21).Keys.OrderBy(k => k));
        // The first view's frame (the element grown by the margin, 100) has its lower left corner at the point.
        Assert.Equal(5100, Utilities.GetEntityExtents(Generated(20)["Front,1,0;1;0"]).Value.MinPoint.X, 6);
    }

    [Fact]
    public void ADeletedViewIsGoneAndTheSavedDefaultsOfItsFamilyAreReadBackAlone()
    {
        Export("W7");
        using (ImportDialog dialog = Import())
        {
            TabPageUserControl walls = All(dialog).OfType<TabPageUserControl>().First();
            var list = All(walls).OfType<System.Windows.Forms.ListView>().Single();
            var top = (NordeRo.Acad.SectionView)list.Items[1].Tag;
            list.Items[1].Selected = true;
            typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Delete) });
            Assert.Equal("Front,Section A", Names(walls));
            Assert.True(top.PolylineId.IsNull);
            list.Items[0].Checked = false;
            Field<System.Windows.Forms.ToolStripButton>(walls, "m_saveDefaultSettingsButton").PerformClick();
        }
        string ini = File.ReadAllText(IniPath);
        Assert.Contains("[Walls]\nViewsSections=Front,1,0;1;0,0,1000,0|Section A,0,1;0;0,50,1000,0\nChecked=Section A\n", ini.Replace("\r", ""));
        Assert.Contains("[Floors]\nViewsSections=Top,1,0;0;-1,0,1000,0|Section A,0,0;1;0,50,1000,0\n", ini.Replace("\r", ""));
        using (ImportDialog dialog = Import())
        {
            var pages = All(dialog).OfType<TabPageUserControl>().ToList();
            Assert.Equal(new[] { "Front,Section A", "Top,Section A" }, pages.Select(Names));
            Assert.Equal(new[] { false, true }, All(pages[0]).OfType<System.Windows.Forms.ListView>().Single().Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => i.Checked));
        }
    }

    [Fact]
    public void ANewSectionLooksAlongTheEyeDirectionOfThePreview()
    {
        Export("W7");
        using (ImportDialog dialog = Import())
        {
            TabPageUserControl walls = All(dialog).OfType<TabPageUserControl>().First();
            All(walls).OfType<melrorio.Acad.xx_ViewToolStrip>().Single().View = melrorio.Acad.xx_View.Front;
            Field<System.Windows.Forms.Button>(walls, "buttonNewSection").PerformClick();
            var added = (NordeRo.Acad.SectionView)All(walls).OfType<System.Windows.Forms.PropertyGrid>().Single().SelectedObject;
            Assert.Equal("Front,Top,Section A," + added.Name, Names(walls));
            Assert.True(added.IsSection);
            Assert.True(added.Direction.IsCodirectionalTo(Vector3d.YAxis));

            // Under a culture with a decimal comma, an isometric eye direction keeps its fractions in the records.
            All(walls).OfType<melrorio.Acad.xx_ViewToolStrip>().Single().View = melrorio.Acad.xx_View.SE;
            Field<System.Windows.Forms.Button>(walls, "buttonNewSection").PerformClick();
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("nl-BE");
            try
            {
                Field<System.Windows.Forms.Button>(walls, "buttonNewSection").PerformClick();
                var sections = All(walls).OfType<System.Windows.Forms.ListView>().Single().Items.Cast<System.Windows.Forms.ListViewItem>().Select(i => (NordeRo.Acad.SectionView)i.Tag).ToList();
                Assert.Equal(sections[sections.Count - 2].Direction, sections[sections.Count - 1].Direction);
                Assert.Equal(5, sections[sections.Count - 1].ViewString.Split(',').Length);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
        }
    }
}
