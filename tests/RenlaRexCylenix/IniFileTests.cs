using System;
using System.Collections.Generic;
using System.IO;
using Brimeto.Rw.Cylenix.Core.FileFormats.INIFiles;
using Xunit;

namespace Tests.RenlaRexCylenix
{
    public class IniFileTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void SavedIniFileLoadsBackWithSectionsAndMultipleValues()
        {
            var ini = new INIFile();
            ini.CreateSection("Trolley").CreateEntry("Gauge", "1435.0");
            INISection sounds = ini.CreateSection("Sounds");
            // One key with two values.
            sounds.CreateEntry("Alias", "Beep", "Stop");
            ini.Save(_file);

            var loaded = new INIFile();
            loaded.Load(_file);
            Assert.Equal("1435.0", loaded["Trolley"]["Gauge"].Value);
            Assert.Equal(new[] { "Beep", "Stop" }, loaded["Sounds"]["Alias"].Values);
        }

        [Fact]
        public void InvalidLineIsRefusedUnlessIgnored()
        {
            // CRLF line endings; the third line has no delimiter.
            File.WriteAllText(_file, "[A]\r\nkey=1\r\nno delimiter\r\n");
            Assert.Throws<FormatException>(() => new INIFile().Load(_file));
            var ini = new INIFile();
            // true skips the invalid line, and the entry before it still loads.
            ini.Load(_file, true);
            Assert.Equal("1", ini["A"]["key"].Value);
        }

        [Fact]
        public void EntryCreatedWithValuesTakesMoreValues()
        {
            INIEntry entry = new INIFile().CreateSection("Sounds").CreateEntry("Alias", "Beep");
            // An entry created with a value still accepts more through Add.
            entry.Add("Stop");
            Assert.Equal(new[] { "Beep", "Stop" }, entry.Values);
        }

        [Fact]
        public void IntListKeepsValuesBeyondTheShortRange()
        {
            var ini = new SimpleIniFile(_file);
            // 40000 and −40000 lie outside the 16-bit range −32768..32767, so a value stored as
            // short would not come back unchanged.
            ini.SetValueIntList("Scanner", "Limits", new List<int> { 40000, -40000, 7 });
            Assert.Equal(new[] { 40000, -40000, 7 }, ini.GetValueIntList("Scanner", "Limits", new List<int> { 0, 0, 0 }));
        }
    }
}
