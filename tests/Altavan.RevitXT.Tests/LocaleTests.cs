using System.IO;
using Altavan.Library;
using Xunit;

public class LocaleTests
{
    [Fact]
    public void Locale_TranslatesFromLanguageFile_AndFallsBackToTheKey()
    {
        Locale.Init(Path.Combine(Model.Bin, "Altavan.RevitXT.Language.xml"));
        Assert.Equal("Filter Tool", Locale._T("Filter"));
        Assert.Equal("No ribbon file found.", Locale._T("No ribbon file found."));
        try
        {
            Locale.Init(Path.Combine(Model.TempDir(), "missing.xml"));
            Assert.Equal("Filter", Locale._T("Filter"));
        }
        finally { Locale.Init(Path.Combine(Model.Bin, "Altavan.RevitXT.Language.xml")); }
    }
}
