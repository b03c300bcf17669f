using System.Xml;

namespace AlneLor.Data.Cylenix.Import.JobXml;

/// <summary>
/// Parser for the format version of a Job.xml file.
/// </summary>
public class JobXmlVersionParser
{
    /// <summary>Version element of a job written by the track recorder.</summary>
    public const string SoftwareIdCylenixTrack = "/TrackProject/Info/Version";

    /// <summary>
    /// The default path reads the version from the first point record's type version element; the
    /// cast throws if no node matches.
    /// </summary>
    public static JobXmlVersion ParseJobInfo(XmlDocument xmlJob, string xPath = "/JOBFile/FieldBook/PointRecord/CustomXmlSubRecord/TypeVersion")
    {
        string value = ((XmlElement)xmlJob.SelectSingleNode(xPath)!).GetTextOrEmpty()!;
        // A missing or empty value is normalised to an empty string before constructing the
        // version.
        if (string.IsNullOrEmpty(value))
        {
            // leere Wertangabe
            value = "";
        }

        return new JobXmlVersion(value);
    }
}
