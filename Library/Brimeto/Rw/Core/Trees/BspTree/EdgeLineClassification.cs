/*
 * Classifies an edge against a line as crossing, on either side, or coincident.
 */
namespace Brimeto.Rw.Core.Trees.BspTree
{
    public enum EdgeLineClassification
    {
        Crosses,
        Negative,
        Positive,
        Coincident
    }
}
