using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Altavan.Library;
using Altavan.RevitXT;
using Altavan.RevitXT.Library.Data;
using Altavan.RevitXT.Library.Extensions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
public class ScratchTests
{
    [Fact]
    public void MakeShared()
    {
        var json = (string)typeof(FamilyParameterTests).GetField("Family", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var ui = Model.Open(json);
        var file = Path.Combine(Model.TempDir(), "shared.txt");
        File.WriteAllLines(file, new[] { "*GROUP\tID\tNAME", "GROUP\t1\tChairs", "*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE",
            "PARAM\t" + Guid.NewGuid() + "\tWidth\tLENGTH\t\t1\t1" });
        ui.Application.SharedParametersFilename = file;
        var doc = ui.ActiveUIDocument.Document;
        var pd = new ParameterData(doc.FamilyManager.get_Parameter("Width"));
        var args = new object[] { doc, pd, "Width", new List<LogModel>(), new Altavan.RevitXT.Library.SharedParameters(ui), "" };
        using (var t = new Transaction(doc)) { t.Start("x"); typeof(Altavan.RevitXT.Library.ParameterUtils).GetMethod("MakeShared", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args); t.Commit(); }
        var fm = doc.FamilyManager;
        var p = fm.get_Parameter("Width");
        Assert.Equal("", string.Join("|", ((List<LogModel>)args[3]).Select(l => l.Message)));
        Assert.True(p.IsShared);
        Assert.Equal("1 2", string.Join(" ", fm.Types.Cast<FamilyType>().Select(ty => ty.ParseParameter(p))));
    }
}
