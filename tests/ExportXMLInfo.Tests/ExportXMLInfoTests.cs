using System.IO;
using ExportXMLInfo;
using Xunit;

public class ExportXMLInfoTests
{
    [Fact]
    public void SavedElementsLoadBackWithTheirSubComponents()
    {
        string path = Path.GetTempFileName();
        RevitElements elements = new RevitElements
        {
            Solids = new[]
            {
                new RevitElementsSolid
                {
                    RevitId = 7, Name = "Walls", Mark = "W1", TypeName = "Basic", ShowSmoothSide = true,
                    RotationMatrix = new double[] { 0, -1, 0, 0, 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 },
                    SubComponents = new[] { new RevitElementsSolidSubComponent { RevitId = 9 } },
                },
            },
        };

        test.Save(elements, path);
        RevitElements loaded = test.Load(path);

        RevitElementsSolid solid = Assert.Single(loaded.Solids);
        Assert.Equal(new object[] { 7, "Walls", "W1", "Basic", true }, new object[] { solid.RevitId, solid.Name, solid.Mark, solid.TypeName, solid.ShowSmoothSide });
        Assert.Equal(elements.Solids[0].RotationMatrix, solid.RotationMatrix);
        Assert.Equal(9, Assert.Single(solid.SubComponents).RevitId);
        File.Delete(path);
    }

    [Fact]
    public void AFileThatIsNoElementListLoadsAsNull()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "not xml");

        Assert.Null(test.Load(path));
        Assert.Null(test.Load(path + ".missing"));
        File.Delete(path);
    }
}
