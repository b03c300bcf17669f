namespace MDBImport.Data
{
    /// <summary>Import modes of the command line.</summary>
    internal enum ImportMode
    {
        All,
        Refpoints
    }

    /// <summary>Options of one import: mode, Access file and temp path (a folder for All, a file for Refpoints).</summary>
    internal class Options
    {
        public ImportMode Mode { get; set; }

        public string Filename { get; set; }

        public string TmpPath { get; set; }
    }
}
