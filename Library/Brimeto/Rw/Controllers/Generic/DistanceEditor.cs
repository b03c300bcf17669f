namespace Brimeto.Rw.Controllers.Generic
{
    /// <summary>
    /// The number format of distance values shared by editors and exports: round-trip, so a
    /// written value reads back unchanged.
    /// </summary>
    public static class DistanceEditor
    {
        public const string DoubleRepresentationFormat = "R";
    }
}
