/// <summary>
/// Gathers the section names General, Scanner, Tower, ScannerCalibration, Trolley, ScanSession and
/// Configuration as internal string constants, so code in this assembly can name them instead of
/// repeating literals.
/// </summary>
internal static class SectionNames
{
    internal const string GeneralSection = "General";

    internal const string ScannerSection = "Scanner";

    internal const string TowerSection = "Tower";

    internal const string ScannerCalibrationSection = "ScannerCalibration";

    internal const string TrolleySection = "Trolley";

    internal const string ScanSessionSection = "ScanSession";

    internal const string ConfigurationSection = "Configuration";
}
