/*
 * Checks each point record against the job's license. The setup code is decrypted into a GUID, a
 * chainage and a timestamp. These must match the job GUID and the setup note, the timestamp must
 * lie within an hour of the point record's category timestamp, and it must not be dated after the
 * job expiry. Each failing rule throws a LicenseException carrying the point record's id, and a
 * validator built with isExportNTF true accepts every record.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Security.Cryptography;
using AlneLor.Data.Basic;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.TrackSurvey.Import.Parser;
using AlneLor.IO.Parser;
using AlneLor.Data;
using AlneLor.Properties;

#endregion

internal class RecordWarrantyValidator
{
    private readonly string recordGuid;
    private readonly DateTime recordExpiry;
    private readonly bool isExportNTF;

    public string LicenseGuid => recordGuid;
    public DateTime ExpiryDate => recordExpiry;
    public bool IsDisabled => isExportNTF;

    public RecordWarrantyValidator(string recordGuid, bool isExportNTF, DateTime recordExpiry)
    {
        this.recordGuid = recordGuid;
        this.recordExpiry = recordExpiry;
        this.isExportNTF = isExportNTF;
    }

    public void ValidateRecord(PointRecordReader.PointRecordData pointRecord, SetupParser.SetupData setupData)
    {
        if (IsDisabled) return;

        var timestampFile = pointRecord.Category;
        var chainage = setupData.Note;
        var pointRecordDigest = new LicenseDigest(setupData.Code);

        // The null check also rejects records when the job GUID was never set. A digest whose
        // decryption failed has a null GUID and is rejected here as well.
        if (pointRecordDigest.Guid != LicenseGuid || LicenseGuid == null)
            throw new LicenseException(LicenseException.EProblem.Record_GuidMismatch, pointRecord.Id);
        if (pointRecordDigest.Chainage != chainage)
            throw new LicenseException(LicenseException.EProblem.Record_ChainageMismatch, pointRecord.Id);
        if (CheckVersusTimestamp(pointRecordDigest.Timestamp, timestampFile) == false)
            throw new LicenseException(LicenseException.EProblem.Record_TimestampMismatch, pointRecord.Id);
        if (CheckVersusExpiry(pointRecordDigest.Timestamp) == false)
            throw new LicenseException(LicenseException.EProblem.Record_WarrantyExpired, pointRecord.Id);
    }

    private bool CheckVersusTimestamp(string timestampRecord, string timestampFile)
    {
        var record = DateTime.Parse(timestampRecord, CultureInfo.InvariantCulture);
        var file = DateTime.Parse(timestampFile, CultureInfo.InvariantCulture);

        var diffTimespan = (record - file);
        // Example: a record at 10:00 and a file at 10:45 differ by 0.75 hours and pass, while
        // 10:00 and 11:00 differ by exactly 1.0 and fail, in either direction.
        if (Math.Abs(diffTimespan.TotalHours) < 1.0)
            return true;
        return false;
    }

    private bool CheckVersusExpiry(string strExpiry)
    {
        var expiry = DateTime.Parse(strExpiry, CultureInfo.InvariantCulture);
        // Only the digest timestamp is cut to a date; ExpiryDate is compared as it was passed in.
        var dateExpiry = expiry.Date;
        var dateLhs = ExpiryDate;

        var compareUTC = DateTime.Compare(dateExpiry, dateLhs);
        if (compareUTC == 0 || compareUTC == -1)
            return true;
        return false;
    }

    private class LicenseDigest
    {
        private readonly string guid;
        private readonly string timestamp;
        private readonly string chainage;

        public string Guid => guid;
        public string Timestamp => timestamp;
        public string Chainage => chainage;

        public LicenseDigest(string str)
        {
            if (str == null) return;
            try
            {
                var tokens = AesStringDecryptor.DecryptString(str).Split(',');
                // Exactly three tokens are required. This exception is rethrown below, while any
                // other exception, for instance from DecryptString, is swallowed and leaves all
                // three fields null.
                if (tokens.Length != 3)
                    throw new LicenseException(LicenseException.EProblem.Job_LicenseDigestIncomplete);
                this.guid = tokens[0];
                this.chainage = tokens[1];
                this.timestamp = tokens[2];
            }
            catch (LicenseException)
            {
                throw;
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// True only when decryption succeeded and all three tokens were set.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                var lhs = Guid;
                if (lhs == null)
                    return false;
                if (Timestamp == null)
                    return false;
                return Chainage != null;
            }
        }
    }
}
