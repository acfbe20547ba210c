using System;
using System.IO;
using System.Linq;
using melrorio.Settings;
using melrorio.Settings.Legacy;
using Xunit;

namespace melrorio.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "melrorio-settings-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        private string Ini(string name, params string[] lines)
        {
            string file = Path.Combine(m_dir, name);
            File.WriteAllLines(file, lines);
            return file;
        }

        private string NordeRoIni()
        {
            return Ini("NordeRo.ini", "; NordeRo settings", "Language=N", "HardwareLock=i-Theses", "ExportUnits=3",
                "", "[Export]", "Title=%LAN%", "LANE_Title=Export", "LANN_Title=Uitvoer");
        }

        [Fact]
        public void ReadsSectionsMissingKeysAndLanguageKeyAsConstantsDoes()
        {
            xx_IniEdit ini = new xx_IniEdit(NordeRoIni());
            Assert.True(ini.Open());

            // GetIniLANString: "%LAN%" sends the lookup to "[chapter]LAN<language>_key".
            Assert.Equal("%LAN%", ini.GetString("[Export]Title", false));
            string lan = ini.GetString("Language", false);
            Assert.Equal("Uitvoer", ini.GetString("[Export]LAN" + lan + "_Title", false));
            Assert.Equal("", ini.GetString("Title"));

            // preCommand reads HardwareLock as a bool (false, not null) and as the licence type.
            Assert.False(ini.GetBool("HardwareLock"));
            Assert.Equal("i-Theses", ini.GetString("HardwareLock", false));

            Assert.Equal(3, ini.GetInt("ExportUnits"));
            Assert.Null(ini.GetBool("Missing"));
            Assert.Null(ini.GetInt("Language"));
            string language = "E";
            Assert.False(ini.GetString("[Export]Language", ref language));
            Assert.Equal("E", language);
            ini.Close();

            Assert.False(new xx_IniEdit(Path.Combine(m_dir, "none.ini")).Open());
        }

        [Fact]
        public void WritesThenReadsBackKeepingCommentsAndSections()
        {
            string file = NordeRoIni();
            xx_IniEdit ini = new xx_IniEdit(file);
            Assert.True(ini.Open());
            Assert.True(ini.WriteDouble("DialogUnits", 0.001));
            Assert.True(ini.WriteInt("ExportUnits", 1));
            Assert.True(ini.WriteString("[Export]LANN_Title", "Uitvoeren"));
            Assert.False(ini.WriteString("[Family]Checked", "A,B"));
            Assert.True(ini.WriteString("[Cleanup/Presets]P1", "A;B|C", xx_IniEditMode.CreateNewSection));
            ini.Close();

            xx_IniEdit again = new xx_IniEdit(file);
            Assert.True(again.Open());
            Assert.Equal("0.001", again.GetString("DialogUnits"));
            Assert.Equal(1, again.GetInt("ExportUnits"));
            Assert.Equal("Uitvoeren", again.GetString("[Export]LANN_Title"));
            Assert.Equal("", again.GetString("[Family]Checked"));
            Assert.Equal("A;B|C", again.GetString("[Cleanup/Presets]P1"));

            string[] lines = File.ReadAllLines(file);
            Assert.Equal("; NordeRo settings", lines[0]);
            Assert.True(Array.IndexOf(lines, "DialogUnits=0.001") < Array.IndexOf(lines, "[Export]"));
            Assert.Equal(1, lines.Count(l => l.StartsWith("ExportUnits")));
        }

        [Fact]
        public void QueriesValuesThroughSettings()
        {
            string file = Ini("cleanup.ini", "Flag=yes", "[Cleanup/LinesArcs]", "Precision=0.01",
                "[Cleanup/Presets]", "FileInfo=1", "A=Erase|Hide");
            xx_Settings settings = new xx_Settings(file);

            Assert.Equal(0.01, settings.QueryValue<double?>("Cleanup/LinesArcs", "Precision", 0.0));
            Assert.Equal(0.0, settings.QueryValue<double?>("Cleanup/Arcs", "Precision", 0.0));
            Assert.Equal("Erase|Hide", settings.QueryValue<string>("[Cleanup/Presets]A", ""));
            Assert.True(settings.QueryValue<bool>("Flag", false));
            Assert.Equal(7, settings.QueryValue<int>("[Cleanup/Presets]A", 7));

            // The cleanup wizard lists presets by a wildcard key and drops the first entry.
            xx_IniEdit ini = new xx_IniEdit(file);
            Assert.Equal(new[] { "[Cleanup/Presets]FileInfo", "[Cleanup/Presets]A" },
                ini.GetWcString("[Cleanup/Presets]*", false).Keys.ToArray());
        }

        [Fact]
        public void IncludedFileAnswersWhatTheIniLacks()
        {
            Ini("base.ini", "Include=main.ini", "A=2", "B=3");
            xx_Settings settings = new xx_Settings(Ini("main.ini", "Include=base.ini", "A=1"));

            Assert.Equal("1", settings.QueryValue<string>("A", ""));
            Assert.Equal("3", settings.QueryValue<string>("B", ""));
        }
    }
}
