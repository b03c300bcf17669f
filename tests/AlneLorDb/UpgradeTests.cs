using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using AlneLor;
using AlneLor.Data.Configuration;
using Xunit;

namespace Tests.AlneLorDb
{
    public class UpgradeTests
    {
        [Theory]
        // From version 0 the first step is Version6Upgrade; its first statement is hidden and fails,
        // so no later step runs.
        [InlineData(0, ProjectType.GEDOREC, false, "#90703")]
        // From 32 only step 33 applies, and it changes GEDOIMS projects only.
        [InlineData(32, ProjectType.GEDOREC, true, "")]
        [InlineData(32, ProjectType.GEDOIMS, false, "#92958")]
        [InlineData(34, ProjectType.GEDOIMS, true, "")]
        public void UpgradesRunInVersionOrderAndStopAtTheFirstFailingStep(int fromVersion, ProjectType type, bool ok, string failedStatement)
        {
            using (var connection = new SQLiteConnection("Data Source=:memory:"))
            {
                var upgrader = new DatabaseUpgrader(connection, NumberFormatInfo.InvariantInfo);
                var configuration = new OpenConfiguration { ProjectType = type };

                Assert.Equal(ok, upgrader.ApplyUpgrades(fromVersion, configuration));

                if (ok)
                    Assert.Equal("", upgrader.ErrorMessage);
                else
                {
                    Assert.Contains(failedStatement, upgrader.ErrorMessage);
                    // Only the failing step reports: one SQLite error in the message.
                    Assert.Equal(1, upgrader.ErrorMessage.Split(new[] { "SQLiteException" }, StringSplitOptions.None).Length - 1);
                }
            }
        }

        [Fact]
        public void WorkingCopyFilesDetectLeftoverCopies()
        {
            string dir = Path.Combine(Path.GetTempPath(), "alndb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string target = Path.Combine(dir, "line.sqlite");
                File.WriteAllText(target, "");

                var clean = new WorkingCopyFiles(target, true);
                Assert.False(clean.HasRecovery);
                Assert.Equal(clean.TempPath, clean.ActivePath);

                // A copy left behind by a crash matches the working-copy pattern of the target.
                File.WriteAllText(Path.Combine(dir, "x-0-line.sqlite"), "");
                var recovered = new WorkingCopyFiles(target, true);
                Assert.True(recovered.HasRecovery);
                Assert.Contains("-1-line", recovered.TempPath);

                // Saving under another name is allowed again.
                recovered.TargetPath = Path.Combine(dir, "other.sqlite");
                Assert.False(recovered.HasRecovery);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
