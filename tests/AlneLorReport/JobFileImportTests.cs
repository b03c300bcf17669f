/*
 * Writes small job files to a temporary path and checks that JobFileImport refuses them early: on
 * a missing, inconsistent or newer major version, or when a current-version file has no licence
 * entry. Each test instance uses its own random file name, and Dispose deletes that file
 * afterwards.
 */
using System;
using System.IO;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Import;
using AlneLor.Data.TrackSurvey.Import.Parser;
using Tests.AlneLorCylenix;
using Xunit;

namespace Tests.AlneLorReport
{
    public class JobFileImportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes to its own randomly
        /// named file.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), "alnrep_" + Path.GetRandomFileName() + ".xml");

        public void Dispose()
        {
            File.Delete(_file);
        }

        private string JobFile(string versions)
        {
            // The file carries a stand element but no licence element; each string passed in
            // becomes the records of its single table.
            File.WriteAllText(_file, "<satzmenge_record><stand>3F2504E0-4F89-11D3-9A0C-0305E82C3301</stand>" +
                "<table><data>" + versions + "</data></table></satzmenge_record>");
            return _file;
        }

        private static string Version(string oid, string version)
        {
            // For example, Version("1", "030000") gives a record with oid 1, id t1 and version
            // 030000.
            return "<record oid=\"" + oid + "\"><id>t" + oid + "</id><VertexXml>" + version + "</VertexXml></record>";
        }

        // A job file of the current version without a licence entry: the warranty check
        // refuses it before any job is made.
        [Fact]
        public void ImportRefusesAJobFileWithoutAValidLicence()
        {
            string file = JobFile(Version("1", "030000") + Version("2", "030000"));
            var import = new JobFileImport();
            var e = Assert.Throws<LicenseException>(() => import.Import(file, new MemFactory(), false));
            Assert.Equal(LicenseException.EProblem.Job_ExceptionDuringWarrantyCheck, e.Problem);
            // No station was imported before the refusal.
            Assert.Empty(import.ImportedStations);
        }

        // the version of the job file is checked first: missing, disagreeing or of a newer major
        // version, the import stops there
        [Theory]
        [InlineData(typeof(FileVersion.NoVersionDataException))]
        [InlineData(typeof(FileVersion.InconsistentVersionDataException), "030000", "030100")]
        [InlineData(typeof(FileVersion.IncompatibleVersionException), "040000")]
        public void ImportStopsAtAMissingOrWrongVersion(Type expected, params string[] versions)
        {
            // No versions give no records and NoVersionDataException; two versions that differ
            // give the inconsistent case; a single 040000 gives the incompatible case.
            string records = "";
            for (int i = 0; i < versions.Length; i++)
                records += Version(i.ToString(), versions[i]);
            string file = JobFile(records);
            Assert.Throws(expected, () => new JobFileImport().Import(file, new MemFactory(), false));
        }
    }
}
