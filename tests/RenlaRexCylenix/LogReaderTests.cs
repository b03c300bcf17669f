using System;
using System.IO;
using Veldemex.IO.Logging;
using Xunit;

namespace Tests.RenlaRexCylenix
{
    public class LogReaderTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        // CRC-32 of "hello" is 3610A686, of "world" 3A771143
        [Theory]
        [InlineData("3A771143", true)]
        [InlineData("3A771144", false)]
        public void ChecksTheCrcOfEachEntry(string secondHash, bool valid)
        {
            File.WriteAllText(_file, string.Join(Environment.NewLine,
                "# Log",
                "# Session Log Version: 2, Name: trolley, Hashes: 3",
                "[2024-03-01 10:00:00.000] hello |||| 3610A686",
                "[2024-03-01 10:00:01.500] world |||| " + secondHash,
                ""));
            using (var reader = new LogReader(_file))
            {
                Assert.True(reader.IsLog);
                Assert.Equal("trolley", reader.Name);
                Assert.Equal(2, reader.Count);
                Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 1, 500), reader.Entries[1].Timestamp);
                Assert.Equal(valid, reader.CheckHashes());
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("# Log")]
        public void AFileTooShortForAHeaderIsNoLog(string text)
        {
            File.WriteAllText(_file, text);
            using (var reader = new LogReader(_file))
            {
                Assert.False(reader.IsLog);
                Assert.Equal(0, reader.Count);
            }
        }

        [Fact]
        public void ReadsTheEntriesOfALogWithoutTimestampsOrHashes()
        {
            File.WriteAllText(_file, string.Join(Environment.NewLine,
                "# Log",
                "# Session Log Version: 2, Name: trolley, Hashes: 0",
                "hello",
                "world",
                ""));
            using (var reader = new LogReader(_file))
            {
                Assert.True(reader.IsLog);
                Assert.Equal(2, reader.Count);
                Assert.Equal(new[] { "world" }, reader.Entries[1].Lines);
                Assert.Equal(DateTime.MaxValue, reader.Entries[1].Timestamp);
            }
        }
    }
}
