/*
 * Saves and loads track survey data in a sectioned text format: a [Header] section of 'Tag: Value'
 * metadata lines, then a [TrackData] section of semicolon-separated rows with ten fields each.
 * WriteTrackData is static and writes the sections in that order with invariant-culture numbers.
 * ReadTrackData feeds each line to ParseLine, which uses the section field set by TryParseTags to
 * send the line to the metadata or row parser. After reading, it checks the format version, gauge,
 * cant base and row count before sorting the rows.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Brimeto.Rw.Core;
using Brimeto.Rw.IO.CylenixRecTrackData;

internal class TrackDataFile
{
    internal const string CommentPrefix = "#";
    internal const char FieldDelimiter = ';';
    private const string TrackDataHeaderTag = "[Header]";
    private const string TrackDataFormatTag = "FormatVersion";
    private const string TrackDataReferenceGaugeTag = "ReferenceGauge";
    private const string TrackDataCantBaseTag = "CantBase";
    private const string TrackDataNameTag = "Name";
    private const string TrackDataTag = "[TrackData]";
    /// <summary>
    /// Both the writer and the checks after reading demand at least this many rows.
    /// </summary>
    private const int MinimumRowCount = 2;
    private const string TagGroup = "Tag";
    private const string ValueGroup = "Value";
    private const string ReadTrackMetadataFormatString = "Track metadata {0} is invalid: {1}";

    private static readonly CultureInfo InvariantCultureInfo = CultureInfo.InvariantCulture;
    private static readonly Encoding FileEncoding = Encoding.UTF8;
    private static readonly string FieldDelimiterText = FieldDelimiter.ToString();
    /// <summary>
    /// Tag is everything before the first colon and Value is the rest after optional whitespace, so
    /// "CantBase: 1.435" gives tag "CantBase" and value "1.435".
    /// </summary>
    private static readonly Regex MetadataDataRegEx =
        new Regex("^(?<" + TagGroup + ">[^:]+):\\s*(?<" + ValueGroup + ">.*)$");

    private enum SectionKind
    {
        None = 0,
        Header = 1,
        TrackData = 2
    }

    /// <summary>
    /// Section and format version are instance state that ReadTrackData never resets, so a second
    /// read on the same instance starts with the previous file's values.
    /// </summary>
    private SectionKind section;
    private Version fileFormatVersion;

    internal static void WriteTrackData(Stream stream, RecTrackData trackData)
    {
        if (trackData.Data.Count < MinimumRowCount)
        {
            throw new InvalidOperationException("Not enough data to write a Track Data stream");
        }

        // UTF8 here matches the reader's FileEncoding, so written files read back with the same
        // encoding.
        var writer = new StreamWriter(stream, FileEncoding);
        writer.WriteLine(TrackDataHeaderTag);

        // ToString(2) writes only major and minor, for example 1.1; the reader parses this with
        // new Version and rejects anything newer than CurrentFormatVersion.
        WriteMetadataLine(writer, TrackDataFormatTag, RecTrackData.CurrentFormatVersion.ToString(2));

        if (!string.IsNullOrEmpty(trackData.Name))
        {
            WriteMetadataLine(writer, TrackDataNameTag, trackData.Name);
        }

        WriteMetadataLine(writer, TrackDataReferenceGaugeTag, trackData.ReferenceGauge);
        WriteMetadataLine(writer, TrackDataCantBaseTag, trackData.CantBase);

        writer.WriteLine(TrackDataTag);

        // Rows go out in ascending chainage whatever their order in the list.
        foreach (RecTrackDataRow row in trackData.Data.OrderBy(r => r.Chainage))
        {
            WriteTrackLine(writer, row);
        }

        // The writer is flushed but never disposed, so the caller still owns the stream and closes
        // it.
        writer.Flush();
    }

    private static void WriteMetadataLine(TextWriter writer, string tag, string value)
    {
        string line = string.Format(InvariantCultureInfo, "{0}: {1}", tag, value);
        writer.WriteLine(line);
    }

    private static void WriteMetadataLine(TextWriter writer, string tag, double value)
    {
        WriteMetadataLine(writer, tag, value.ToString(InvariantCultureInfo));
    }

    private static void WriteTrackLine(TextWriter writer, RecTrackDataRow item)
    {
        // Field order here must match the indices ParseTrackDataLine reads; doubles use the
        // invariant culture, and the rail sides are written as enum names that Enum.Parse reads
        // back.
        string[] fields =
        {
            item.PointNumber,
            item.Code,
            item.TrackCenterEasting.ToString(InvariantCultureInfo),
            item.TrackCenterNorthing.ToString(InvariantCultureInfo),
            item.TrackCenterElevation.ToString(InvariantCultureInfo),
            item.Gauge.ToString(InvariantCultureInfo),
            item.InclinationCcw.ToString(InvariantCultureInfo),
            item.Chainage.ToString(InvariantCultureInfo),
            item.HeightReferenceRail.ToString(),
            item.PositionReferenceRail.ToString()
        };

        writer.WriteLine(string.Join(FieldDelimiterText, fields));
    }

    /// <summary>
    /// Reads a track data file from a stream
    /// </summary>
    /// <param name="stream">A <see cref="Stream"/> object from which to read the data</param>
    /// <returns>New <see cref="RecTrackData"/> instance containing the track data on the stream</returns>
    internal RecTrackData ReadTrackData(Stream stream)
    {
        RecTrackData data = new RecTrackData();
        StreamReader reader = new StreamReader(stream, FileEncoding);
        string line;

        // Each line is parsed as it arrives, so a bad line throws at once, before the version or
        // metadata checks run.
        while ((line = reader.ReadLine()) != null)
        {
            ParseLine(line, data);
        }

        // Lines outside any section already throw in ParseLine, so this is reached only when the
        // file holds nothing but blank and comment lines.
        if (section == SectionKind.None)
        {
            throw new InvalidDataException("No header or track data section found");
        }

        if (fileFormatVersion == null)
        {
            throw new InvalidDataException("Track data file has no format version");
        }

        // Older or equal versions are read with the same parser; for instance, 1.2 is refused if
        // the current version is 1.1.
        if (fileFormatVersion > RecTrackData.CurrentFormatVersion)
        {
            throw new NotSupportedException("Track data format version " + fileFormatVersion + " is not supported");
        }

        CheckTrackData(data);

        // Sorting happens only after all checks pass and uses the row type's own ordering.
        data.Data.Sort();

        return data;
    }

    private void ParseLine(string line, RecTrackData data)
    {
        // Blank and '#' lines are skipped before section tags are checked, and tags must match
        // exactly, so " [Header]" with a leading space is not treated as a tag.
        if (string.IsNullOrEmpty(line) || line.StartsWith(CommentPrefix)) {return;}
        if (TryParseTags(line)) { return; }
        switch (section)
        {
            case SectionKind.Header:
                ParseMetadataLine(line, data);
                break;
            case SectionKind.TrackData:
                ParseTrackDataLine(line, data);
                break;
            case SectionKind.None:
                throw new InvalidDataException("Line before track data section: " + line +
                                               ". V1.1 headers required metadata after the metadata section");
            default:
                throw new InvalidDataException("Unexpected file version");
        }
    }

    private bool TryParseTags(string line)
    {
        if (line.Equals(TrackDataHeaderTag))
        {
            section = SectionKind.Header;
            return true;
        }

        if (line.Equals(TrackDataTag))
        {
            section = SectionKind.TrackData;
            return true;
        }

        return false;
    }

    private void ParseMetadataLine(string line, RecTrackData data)
    {
        // Tags are matched case-sensitively against the four known names, and any other tag is
        // rejected; number values use the invariant culture, so their decimal separator is a
        // point.
        var match = MetadataDataRegEx.Match(line);
        if (!match.Success)
        {
            throw new InvalidDataException("Invalid metadata line: " + line + "\nShould be of the form: '#Tag: Value'");
        }

        var tagMatch = match.Groups[TagGroup];
        var valMatch = match.Groups[ValueGroup];
        if (tagMatch == null || !tagMatch.Success)
        {
            throw new InvalidDataException("Invalid metadata tag line: " + line + "\nShould be of the form: '#Tag: Value'");
        }

        if (valMatch == null || !valMatch.Success)
        {
            throw new InvalidDataException("Invalid metadata tag line: " + line + "\nShould be of the form: '#Tag: Value'");
        }

        string tag = tagMatch.Value;
        string val = valMatch.Value;

        if (tag == TrackDataFormatTag)
        {
            // new Version needs at least major.minor, so a bare "1" throws.
            fileFormatVersion = new Version(val);
        }
        else if (tag == TrackDataReferenceGaugeTag)
        {
            data.ReferenceGauge = double.Parse(val, InvariantCultureInfo);
        }
        else if (tag == TrackDataCantBaseTag)
        {
            data.CantBase = double.Parse(val, InvariantCultureInfo);
        }
        else if (tag == TrackDataNameTag)
        {
            data.Name = val;
        }
        else
        {
            throw new InvalidDataException("Invalid header tag: " + tag + "\nShould be of the form: '#Tag: Value'");
        }
    }

    private static void ParseTrackDataLine(string line, RecTrackData data)
    {
        // This is a plain split with no quote handling: a row must yield exactly ten pieces, so an
        // extra ';' inside a point number or code changes the count and the line is refused.
        string[] fields = line.Split(FieldDelimiter);

        if (fields.Length != 10)
        {
            throw new InvalidDataException(string.Format(InvariantCultureInfo,
                "Track data line has {0} fields instead of 10: {1}", fields.Length, line));
        }

        string tn = fields[0];
        string name = fields[1];
        double easting = double.Parse(fields[2], InvariantCultureInfo);
        double northing = double.Parse(fields[3], InvariantCultureInfo);
        double height = double.Parse(fields[4], InvariantCultureInfo);
        double gauge = double.Parse(fields[5], InvariantCultureInfo);
        double cant = double.Parse(fields[6], InvariantCultureInfo);
        double chainage = double.Parse(fields[7], InvariantCultureInfo);

        // Rail sides are parsed ignoring case, so names written in any casing are accepted.
        Side referenceRail = (Side)Enum.Parse(typeof(Side), fields[8], true);
        Side measuredRail = (Side)Enum.Parse(typeof(Side), fields[9], true);

        var row = new RecTrackDataRow(tn, name, easting, northing, height, gauge, cant,chainage, referenceRail, measuredRail);
        data.Data.Add(row);
    }

    private static void CheckTrackData(RecTrackData data)
    {
        double REF = data.ReferenceGauge;
        // NaN and values within 1e-10 of zero count as missing, so a gauge of 0 fails here.
        if (double.IsNaN(REF) || Math.Abs(REF) < 0.0000000001 )
        {
            throw new InvalidDataException(string.Format(InvariantCultureInfo, ReadTrackMetadataFormatString,
                "Reference Gauge", REF));
        }

        double CB = data.CantBase;
        if (double.IsNaN(CB) || (Math.Abs(CB) < 0.0000000001 ))
        {
            throw new InvalidDataException(string.Format(InvariantCultureInfo, ReadTrackMetadataFormatString,
                "Cant Base", CB));
        }

        // Fewer than two rows fails too, matching the minimum the writer enforces.
        if (data.Data.Count < MinimumRowCount)
        {
            throw new InvalidDataException("Track data starts with empty chainage");
        }
    }
}
