/*
 * Local track information extended with an internal station and a global station.
 */
namespace Brimeto.Rw.Core.Track
{
   public interface ITrackInfo : ILocalTrackInfo
   {
      double InternalStation { get; }
      Station GlobalStation { get; }
   }
}
