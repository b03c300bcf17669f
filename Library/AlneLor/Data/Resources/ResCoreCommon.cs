namespace AlneLor.Data.Resources
{
    /// <summary>
    /// Common texts of the core data files.
    /// </summary>
    public static class ResCoreCommon
    {
        /// <summary>
        /// Start of a comment line in the Cylenix alignment text files.
        /// </summary>
        public const string CommentShort = "#";
    }
}
