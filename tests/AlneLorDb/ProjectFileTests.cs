/*
 * Drives SqLiteProvider through opening, saving, copying, checking and closing project files in a
 * temp directory that is unique to each test, and checks which errors Open reports as a result
 * rather than throwing.
 */
using System;
using System.Data.SQLite;
using System.IO;
using AlneLor;
using AlneLor.Data.Configuration;
using AlneLor.Data.Errors;
using AlneLor.Data.Provider;
using Xunit;

namespace Tests.AlneLorDb
{
    public class ProjectFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own directory.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "alndb-" + Guid.NewGuid().ToString("N"));

        public ProjectFileTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Pooled SQLite connections can keep the files open, so the pools are cleared before
            // the directory is deleted.
            SQLiteConnection.ClearAllPools();
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void OpenRunsUpToTheFirstHiddenStatementAndTheFileOperationsWork()
        {
            string target = Path.Combine(_dir, "line.sqlite");
            var provider = new SqLiteProvider();

            // A new project: the connection creates the working copy, and the core schema's first
            // statement is hidden, so SQLite refuses it.
            var e = Assert.Throws<SQLiteException>(() => provider.Open(target, new OpenConfiguration { ProjectType = ProjectType.GEDOREC, WorkingCopy = true }));
            Assert.Contains("#91485", e.Message);
            // With WorkingCopy set, FileName points at a separate copy rather than at the target.
            string workingCopy = provider.FileName;
            Assert.NotEqual(target, workingCopy);
            Assert.True(File.Exists(workingCopy));
            Assert.False(provider.IsOpen);

            // Save creates the target from the working copy, even though Open threw.
            Assert.True(provider.Save());
            Assert.True(File.Exists(target));
            string copy = Path.Combine(_dir, "copy.sqlite");
            provider.SaveAs(copy);
            Assert.True(File.Exists(copy));
            // Closing removes the working copy and resets FileName to an empty string.
            provider.Close(false);
            Assert.False(File.Exists(workingCopy));
            Assert.Equal("", provider.FileName);

            // The saved file holds no project yet: opening it stops at the plain query of its type,
            // which leaves the connection closed for the integrity check and VACUUM.
            e = Assert.Throws<SQLiteException>(() => provider.Open(target, new OpenConfiguration()));
            Assert.Contains("no such table: SETTINGS", e.Message);
            Assert.True(provider.CheckIntegrity());
            provider.Reduce();
            provider.Close(false);
        }

        [Theory]
        [InlineData(false, "", OpenErrors.FILENOTFOUND)]
        [InlineData(true, "line.sqlite", OpenErrors.TMPFILE)]
        public void OpenReportsErrorsBeforeTouchingTheDatabase(bool leftover, string name, OpenErrors expected)
        {
            // An empty path leads to FILENOTFOUND.
            string target = name.Length > 0 ? Path.Combine(_dir, name) : "";
            if (leftover)
            {
                // The target exists, and next to it a file whose name ends in the target's name;
                // this combination leads to TMPFILE.
                File.WriteAllBytes(target, new byte[0]);
                File.WriteAllBytes(Path.Combine(_dir, "x-0-line.sqlite"), new byte[0]);
            }

            // These failures come back in the returned result with IsOpenOk false, instead of as
            // exceptions.
            OpenErrorsDataFactory result = new SqLiteProvider().Open(target, new OpenConfiguration { WorkingCopy = true });

            Assert.Equal(expected, result.Error);
            Assert.False(result.IsOpenOk);
        }
    }
}
