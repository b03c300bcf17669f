using System.IO;

namespace Brimeto.Rw.WELTAREL.Exceptions
{
    /// <summary>
    /// <see cref="CoordinateSystemDatabaseNotInstalledException"/> is thrown if the coordinate system database file does not exist.
    /// </summary>
    public sealed class CoordinateSystemDatabaseNotInstalledException(string xmlFilePath) : FileNotFoundException(
        "Brimeto coordinate system database is not installed", xmlFilePath)
    {
    }
}
