/// <summary>
/// File name settings of the writers: the suffix and extension of written reference point lists.
/// </summary>
static class Configuration
{
    public static readonly SettingsValues Settings = new SettingsValues();

    public class SettingsValues
    {
        public readonly OutputSettings Output = new OutputSettings();
        public readonly InputFileSettings InputFiles = new InputFileSettings();
    }

    public class OutputSettings
    {
        public string Reference_Points = "_RefPoints";
    }

    public class InputFileSettings
    {
        public string Ref_PointExt = ".txt";
    }
}
