namespace AlneLor.TalvoDor.Constants
{
    /// <summary>
    /// Separators of the key=value lines of text settings files.
    /// </summary>
    public static class ScString
    {
        public const string sepEquLine1 = "=";
    }
}
