/// <summary>
/// Column names of the quality-report job table (Mks) that MksSettingsStore writes and reads; Mks.Columns
/// adds the rest. The schema is not in the code base: each name is the constant's own name without
/// its Col prefix, in lower case.
/// </summary>
internal abstract class IDbColumnNames
{
    internal const string ColId = "id";
    internal const string ColName = "name";
    internal const string ColDataSource = "datasource";
    internal const string ColBlankReasonText = "blankreasontext";
    internal const string ColTrackText = "tracktext";
    internal const string ColStartChainageText = "startchainagetext";
    internal const string ColEndChainageText = "endchainagetext";
    internal const string ColSwitchNoText = "switchnotext";
    internal const string ColStationNameText = "stationnametext";
    internal const string ColContractorText = "contractortext";
    internal const string ColClientText = "clienttext";
    internal const string ColMeasureDateText = "measuredatetext";
    internal const string ColSignatureText = "signaturetext";
    internal const string ColSignatureFileName = "signaturefilename";
}
