namespace System.IO
{
    /// <summary>
    /// The growing in-memory stream BlobReader collects a blob in.
    /// </summary>
    internal class MemoryTributary : MemoryStream
    {
    }
}
