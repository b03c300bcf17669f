/*
 * Track projection result with global station, flagging whether it was computed indirectly.
 */
namespace Brimeto.Rw.Core.Track
{
   public interface ITrackProjectionResult : ILocalTrackProjectionResult, ILocalTrackInfo, ITrackInfo
   {
      bool IndirectCalculation { get; }
   }
}
