using System.IO;
using ExportXMLInfo;
using Xunit;

public class ExportXMLInfoTests
{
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
