using Xunit;

public class LicenceTests
{
    [Fact]
    public void HardwareLockRefusesSilentlyWithoutKey()
    {
        Fixture.Ini("HardwareLock=1");
        bool ok = true;

        var windows = Fixture.Windows(() => ok = NordeRo.Constants.preCommand());

        Assert.False(ok);
        Assert.Empty(windows);
    }

    [Fact]
    public void KeyCheckRefusesAndThenTheLicenceServerRefuses()
    {
        Fixture.Ini("HardwareLock=i-Theses");
        bool ok = true;

        var windows = Fixture.Windows(() => ok = NordeRo.Constants.preCommand());

        Assert.False(ok);
        Assert.Equal(new[] { "NordeRo: NordeRo software license not valid.", "NordeRo: NordeRo software license not valid." }, windows);
    }
}
