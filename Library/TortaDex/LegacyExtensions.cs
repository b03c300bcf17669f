/*
 * Adds a Clone extension for AIPoint that returns null for null and otherwise copies name, East,
 * North, Elevation and TH into a new point.
 */
namespace TortaDex
{
    public static class LegacyExtensions
    {
        public static AIPoint Clone( this AIPoint point )
        {
            if ( ReferenceEquals( point, null ) ) { return null; }
            return new AIPoint( point.Name, point.East, point.North, point.Elevation, point.TH );
        }
    }
}
