/*
 * Checks the licence side of job-file reading: LicenseChecker reads the owner from the stand
 * element and wraps a failure of the warranty check in a LicenseException that keeps its cause.
 * RecordWarrantyValidator refuses a record, naming its id, when it is built without a licence
 * owner.
 */
using System;
using System.Security.Cryptography;
using System.Xml;
using AlneLor.Data.TrackSurvey.Import.Parser;
using Xunit;

namespace Tests.AlneLorReport
{
    public class JobFileLicenceTests
    {
        private static XmlDocument JobFile(string licence)
        {
            var xml = new XmlDocument();
            xml.LoadXml("<satzmenge_record>" +
                "<stand>3F2504E0-4F89-11D3-9A0C-0305E82C3301</stand>" +
                (licence == null ? "" : "<listen_license_id license_string=\"2099-12-31\">" + licence + "</listen_license_id>") +
                "<table><data><record oid=\"1\"><id>job</id><VertexXml>030000</VertexXml></record></data></table>" +
                "</satzmenge_record>");
            return xml;
        }

        // The warranty check of a track-survey job file refuses a file whose licence entry is
        // missing or cannot be decrypted (the key is hidden); the import stops there.
        [Theory]
        [InlineData(null, typeof(ArgumentNullException))]
        [InlineData("AAECAwQFBgcICQoLDA0ODw==", typeof(CryptographicException))]
        public void TheWarrantyCheckRefusesAJobFileWithoutAValidLicence(string licence, Type cause)
        {
            XmlDocument xml = JobFile(licence);
            // The owner is read even though the warranty check below fails.
            Assert.Equal("3F2504E0-4F89-11D3-9A0C-0305E82C3301", LicenseChecker.ReadLicenseOwner(xml));
            var e = Assert.Throws<LicenseException>(() => LicenseChecker.GetWarrantyDate(xml, false));
            Assert.Equal(LicenseException.EProblem.Job_ExceptionDuringWarrantyCheck, e.Problem);
            // The inner exception keeps the cause: ArgumentNullException when the licence element
            // is absent, CryptographicException when its content does not decrypt.
            Assert.IsAssignableFrom(cause, e.InnerException);
        }

        [Fact]
        public void ARecordIsRefusedWhenTheJobHasNoLicenceOwner()
        {
            // The validator is built with a null owner.
            var validator = new RecordWarrantyValidator(null, false, new DateTime(2030, 1, 1));
            var record = new PointRecordReader.PointRecordData { Id = "7", Category = "2024-05-06T07:08" };
            var setup = new SetupParser.SetupData { Code = null, Note = "1200.5" };
            var e = Assert.Throws<LicenseException>(() => validator.ValidateRecord(record, setup));
            Assert.Equal(LicenseException.EProblem.Record_GuidMismatch, e.Problem);
            // RecordId carries the Id of the refused record, here "7".
            Assert.Equal("7", e.RecordId);
        }
    }
}
