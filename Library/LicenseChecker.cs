/*
 * Checks a job document's license and returns its expiry date. Two LicenseInfo values are built
 * from the document: one decrypted from the text of the listen_license_id node, and one assembled
 * from the stand node text, the license_string attribute of listen_license_id and the track
 * elements. VerifyAgainst requires the decrypted one to be Dated and the assembled one Full, with
 * matching GUIDs, equal non-empty track sets and a record expiry no later than the job expiry. The
 * first rule that fails throws a LicenseException.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.TrackSurvey.Import;
using AlneLor.Data.TrackSurvey.Import.Parser;
using AlneLor.IO.Parser;
using AlneLor.Properties;

#endregion

internal class LicenseChecker
{
    private class LicenseInfo
    {
        private readonly string guid;
        private readonly string expires;
        private readonly HashSet<string> trackFilter = new HashSet<string>();
        private LicenseKind type;

        public enum LicenseKind
        {
            Undefined,
            Dated,
            Full,
        }

        public string Guid => guid;
        public string ExpiryText => expires;
        public HashSet<string> Tracks => trackFilter;
        public LicenseKind Kind => type;

        /// <summary>
        /// The decrypted text is split on commas: token 0 is the GUID, token 1 the expiry text, and
        /// each later non-empty token a track. For example, "A,X,,T1,T1" gives GUID A, expiry X and
        /// the single track T1, because the empty token is skipped and the set drops the repeat. A
        /// null string leaves everything empty but Kind stays Dated.
        /// </summary>
        public LicenseInfo(string str)
        {
            type = LicenseKind.Dated;
            if (str == null) return;
            var tokens = AesStringDecryptor.DecryptString(str).Split(',');
            for (int i = 0; i < tokens.Length; i++)
            {
                if (i == 0)
                    this.guid = tokens[i];
                else if (i == 1)
                    this.expires = tokens[i];
                else
                {
                    if (tokens[i] == string.Empty) continue;
                    Tracks.Add(tokens[i]);
                }
            }
        }

        /// <summary>
        /// Kind is Full here, and the caller's set replaces the field's own empty set.
        /// </summary>
        public LicenseInfo(string guid, string expires, HashSet<string> trackFilter)
        {
            type = LicenseKind.Full;
            this.guid = guid;
            this.expires = expires;
            this.trackFilter = trackFilter;
        }

        public bool HasTracks => Tracks.Count > 0;

        public void VerifyAgainst(LicenseInfo recordLicense)
        {
            var parent = this.Kind;
            var record = recordLicense.Kind;

            if (parent != LicenseKind.Dated)
                throw new LicenseException(LicenseException.EProblem.Job_Generic);

            if (record != LicenseKind.Full)
                throw new LicenseException(LicenseException.EProblem.Job_Generic);

            // Both sides need at least one track, so an empty filter on either side fails before
            // the GUIDs and track sets are compared.
            if (HasTracks == false || recordLicense.HasTracks == false)
                throw new LicenseException(LicenseException.EProblem.Job_MissingEntries);

            if (Guid != recordLicense.Guid)
                throw new LicenseException(LicenseException.EProblem.Job_GuidMismatch);

            if (Tracks.SetEquals(recordLicense.Tracks) == false)
                throw new LicenseException(LicenseException.EProblem.Job_TrackSetMismatch);

            var result = CheckVersusTimestamp(recordLicense);
            if (result == false)
                throw new LicenseException(LicenseException.EProblem.Job_WarrantyExpired);
        }

        private bool CheckVersusTimestamp(LicenseInfo recordLicense)
        {
            // The record expiry is parsed with the lenient DateTime.Parse, while the job expiry
            // uses the exact VELMETIA.DateFormat pattern. Both are cut to dates, so a record that
            // expires on the job's expiry day or earlier passes, and one a day later fails.
            var recordExpiry = DateTime.Parse(recordLicense.ExpiryText, CultureInfo.InvariantCulture);
            var dateRecordExpiry = recordExpiry.Date;

            var dateExpiry = GetExpiryDate();

            var compareUTC = DateTime.Compare(dateRecordExpiry, dateExpiry);
            if (compareUTC == 0 || compareUTC == -1)
                return true;
            return false;
        }

        public DateTime GetExpiryDate()
        {
            // Only a Dated license has a parsed expiry; any other kind yields DateTime.MinValue. A
            // null or misformatted ExpiryText makes ParseExact throw.
            switch (this.Kind)
            {
                case LicenseKind.Dated:
                    var jobExpiry = DateTime.ParseExact(this.ExpiryText, VELMETIA.DateFormat, CultureInfo.InvariantCulture);
                    return jobExpiry.Date;
            }

            return DateTime.MinValue;
        }
    }

    public static DateTime GetWarrantyDate(XmlDocument xmlSgbahn, bool bIsExportNTF)
    {
        if (bIsExportNTF)
            return DateTime.MinValue;

        DateTime remainingDate = DateTime.MinValue;

        try
        {
            var fileLicenseString = GetXMLFileLicenseTimestamp(xmlSgbahn);
            var guid = ReadLicenseOwner(xmlSgbahn);
            var expires = GetXMLFileLicenseId(xmlSgbahn);
            var trackFilter = GetXMLFileTrackFilter(xmlSgbahn);

            LicenseInfo recordLicense = new LicenseInfo(guid, expires, trackFilter);
            LicenseInfo fileLicense = new LicenseInfo(fileLicenseString);

            // The expiry is read before verification, so a parse failure surfaces as the wrapped
            // exception below. The date is returned only if VerifyAgainst then passes.
            remainingDate = fileLicense.GetExpiryDate();
            fileLicense.VerifyAgainst(recordLicense);
        }
        catch (LicenseException)
        {
            // License problems pass through unchanged. Anything else, such as a date parse error,
            // is wrapped, so callers see a single exception type.
            throw;
        }
        catch (Exception ex)
        {
            throw new LicenseException(LicenseException.EProblem.Job_ExceptionDuringWarrantyCheck, ex);
        }

        return remainingDate;
    }

    private static HashSet<string> GetXMLFileTrackFilter(XmlDocument document)
    {
        HashSet<string> result = new HashSet<string>();
        // The path is absolute, so only track elements under satzmenge/dvr_liste at the root
        // count.
        foreach (XmlElement elementPointRecordEntry in document.DocumentElement?.SelectNodes("/satzmenge/dvr_liste/track"))
        {
            var trackId = elementPointRecordEntry.InnerText;
            result.Add(trackId);
        }
        return result;
    }

    private static string GetXMLFileLicenseId(XmlDocument document)
    {
        var elem = document.DocumentElement?.SelectSingleNode("/satzmenge_record/listen_license_id") as
            XmlElement;
        // Returns null when either the node or the attribute is missing.
        return elem?.GetAttributeNode("license_string")?.Value;
    }

    private static string GetXMLFileLicenseTimestamp(XmlDocument document)
    {
        var node = document.DocumentElement?.SelectSingleNode("/satzmenge_record/listen_license_id");
        return node?.InnerText;
    }

    public static string ReadLicenseOwner(XmlDocument document)
    {
        var node = document.DocumentElement?.SelectSingleNode("/satzmenge_record/stand");
        return node?.InnerText;
    }
}
