/*
 * Drives the importer in Refpoints and All modes against a text file named .mdb and a real Access
 * file. The tests check the error boxes it shows, which files it leaves in the temp folder, and
 * whether its Users.csv matches what mdb-export prints. Each test gets its own folder with a tmp
 * subfolder holding two old CSV files, one of them nested in sub, so that clearing can be
 * observed. Dispose deletes the whole folder afterwards.
 */
using MDBImport.Data;
using MDBImport.IO.Import;
using MDBImport.IO.Reader;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests.MdbImport
{
    // No .mdb can be written on this machine (mdbtools only reads), so the jobs are followed to the reader's errors;
    // one real Access file is in tests/data/mdb-import.
    public class MdbImportTests : IDisposable
    {
        private static readonly string RealFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "mdb-import", "node-adodb.mdb");
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own GUID-named
        /// folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "mdbimport_" + Guid.NewGuid().ToString("N"));
        private readonly string _tmp;
        private readonly string _textFile;

        public MdbImportTests()
        {
            _tmp = Path.Combine(_dir, "tmp");
            Directory.CreateDirectory(Path.Combine(_tmp, "sub"));
            File.WriteAllText(Path.Combine(_tmp, "old.csv"), "old");
            File.WriteAllText(Path.Combine(_tmp, "sub", "old.csv"), "old");
            _textFile = Path.Combine(_dir, "text.mdb");
            File.WriteAllText(_textFile, "no Access file");
        }

        public void Dispose() => Directory.Delete(_dir, true);

        // Runs the import, closing each message box it shows; the boxes' captions are collected.
        private static bool Import(ImportMode mode, string file, string tmpPath, List<string> captions)
        {
            // The importer shows message boxes that would stop the test. This WinForms timer still
            // ticks while such a box pumps messages, and each tick records the caption of every
            // open form and closes it.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToList copies OpenForms first, because closing a form removes it from that
                    // collection during the loop.
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        captions.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                return new Importer().Import(new Options { Mode = mode, Filename = file, TmpPath = tmpPath });
            }
        }

        [Fact]
        public void RefpointImportClearsTheTempFilesFolderAndReportsAnUnreadableFile()
        {
            List<string> captions = new List<string>();
            // In Refpoints mode TmpPath names a file inside the temp folder. The importer still
            // empties that folder of files, including those in sub, but keeps the sub folder
            // itself.
            Assert.False(Import(ImportMode.Refpoints, _textFile, Path.Combine(_tmp, "points.csv"), captions));
            Assert.Equal(new[] { "Fehler" }, captions);
            Assert.Empty(Directory.GetFiles(_tmp, "*", SearchOption.AllDirectories));
            Assert.True(Directory.Exists(Path.Combine(_tmp, "sub")));
        }

        [Fact]
        public void AllImportClearsTheTempFolderAndReportsAnUnreadableFile()
        {
            List<string> captions = new List<string>();
            Assert.False(Import(ImportMode.All, _textFile, _tmp, captions));
            Assert.Equal(new[] { "Fehler" }, captions);
            Assert.Empty(Directory.GetFiles(_tmp, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void AllImportWritesUsersAsMdbExportPrintsIt()
        {
            List<string> captions = new List<string>();
            Assert.True(Import(ImportMode.All, RealFile, _tmp, captions));
            Assert.Empty(captions);
            // mdb-export prints the Users table to standard output, and the importer's Users.csv
            // must match it character for character.
            ProcessStartInfo info = new ProcessStartInfo("mdb-export", "\"" + RealFile + "\" Users")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process export = Process.Start(info))
            {
                Assert.Equal(export.StandardOutput.ReadToEnd(), File.ReadAllText(Path.Combine(_tmp, "Users.csv")));
            }
        }

        [Fact]
        public void AllImportReportsATableItCannotWrite()
        {
            // A directory named Users.csv makes writing that table fail, and the importer reports
            // this with a single error box.
            Directory.CreateDirectory(Path.Combine(_tmp, "Users.csv"));
            List<string> captions = new List<string>();
            Assert.False(Import(ImportMode.All, RealFile, _tmp, captions));
            Assert.Equal(new[] { "Fehler" }, captions);
        }

        [Fact]
        public void UnknownModeLeavesTheTempFolderAlone()
        {
            List<string> captions = new List<string>();
            // ImportMode 2 is a mode neither import test uses; the importer returns false, shows
            // no box and deletes nothing, so both old files remain.
            Assert.False(Import((ImportMode)2, _textFile, _tmp, captions));
            Assert.Empty(captions);
            Assert.Equal(2, Directory.GetFiles(_tmp, "*", SearchOption.AllDirectories).Length);
        }

        [Theory]
        [InlineData("missing.mdb", -1)]
        [InlineData("text.mdb", -2)]
        public void ReaderErrorCodes(string name, int code)
        {
            // −1 is expected for a missing file and −2 for an existing file that is not an Access
            // database; both also set a non-empty message.
            MdbReader reader = new MdbReader(Path.Combine(_dir, name));
            Assert.False(reader.ReadFromDB());
            Assert.Equal(code, reader.ErrorCode);
            Assert.NotEqual("", reader.ErrorMsg);
        }
    }
}
