using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ExportXMLInfo;
using NordeRo.Revit;
using Xunit;

/// <summary>
/// The export's steps behind its licence check, as AcadExport.DoExport and AcadUpdate take them.
/// </summary>
public class ExportTests
{
    static PriteVoSelectionFilter Filter()
    {
        Fixture.Ini("ExportedFamilies=Walls,Floors,StructuralFraming", "LANE_SmoothSideFamily=SmoothSide");
        return new PriteVoSelectionFilter { AllowedFamilies = Utilities.GetFamilies(), SmoothSideFamilyNames = Utilities.getSmoothSideFamilyNames() };
    }

    static RevitElements SaveXml(List<Element> elems, Document doc, List<string> families)
    {
        string temp = Fixture.Temp();
        var smoothSide = new FilteredElementCollector(doc).WherePasses(new ElementClassFilter(typeof(FamilyInstance)))
            .Where(e => e.Name == "SmoothSide").Cast<FamilyInstance>().ToList();
        Utilities.saveExportXmlInfo(elems, smoothSide, families);
        return test.Load(Path.Combine(temp, "tmpPritevo.xml"));
    }

    [Fact]
    public void ExportWritesTheXmlOfTheSelectedElements_RotationTurnsTheYAxisToTheFacingOrTheSmoothSideOrBySpanAngle()
    {
        PriteVoSelectionFilter filter = Filter();
        UIDocument uidoc = Fixture.Open(10, 11, 12, 13, 14).Application.ActiveUIDocument;
        Document doc = uidoc.Document;
        ((FamilyInstance)doc.GetElement(new ElementId(12))).FacingOrientation = XYZ.BasisX;
        ((Floor)doc.GetElement(new ElementId(11))).SpanDirectionAngle = System.Math.PI / 2;
        List<Element> elems = uidoc.Selection.GetElementIds().Select(doc.GetElement).Where(filter.AllowElement).ToList();

        RevitElements xml = SaveXml(elems, doc, filter.AllowedFamilies);

        Assert.Equal(new[] { 10, 11, 12 }, xml.Solids.Select(s => s.RevitId));
        Assert.Equal(new[] { "Walls/W1/Concrete 200", "Floors/F1/", "StructuralFraming/B1/" }, xml.Solids.Select(s => s.Name + "/" + s.Mark + "/" + s.TypeName));
        Assert.Equal(new[] { true, false, false }, xml.Solids.Select(s => s.ShowSmoothSide));
        Assert.Equal(15, Assert.Single(xml.Solids[2].SubComponents).RevitId);
        double[] smoothSide = { 1, 0, 0, 0, 0, 0, 1, 0, 0, -1, 0, 0, 0, 0, 0, 1 };
        double[] spanY = { 0, -1, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        double[] facingX = { 0, 1, 0, 0, -1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        Assert.Equal(new[] { smoothSide, spanY, facingX }, xml.Solids.Select(s => s.RotationMatrix.Select(v => System.Math.Round(v, 9) + 0.0).ToArray()));
    }

    [Fact]
    public void SelectionFilterRefusesTheSmoothSideFamilyEvenInAListedCategory()
    {
        PriteVoSelectionFilter filter = Filter();
        Document doc = Fixture.Open().Application.ActiveUIDocument.Document;

        doc.GetElement(new ElementId(13)).Category = doc.GetElement(new ElementId(10)).Category;
        Assert.False(filter.AllowElement(doc.GetElement(new ElementId(13))));
    }

    [Fact]
    public void WithoutComAutoCadCannotBeStartedAndTheExportEndsWithItsMessage()
    {
        Fixture.Ini();
        NordeRo.Resource.AttributeTranslate.SetLanguage();
        object acad = new object();

        var windows = Fixture.Windows(() => acad = Utilities.getAcadApplication());

        Assert.Null(acad);
        Assert.Equal(new[] { "PriteVo Extensions: Cannot create the object \"AutoCAD.Application.19\"\nPlease verify setting \"AcadProgID\" in your configuration settings." }, windows);
    }
}
