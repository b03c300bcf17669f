/*
 * Tribrach device that is both mounted at a pick-up point and offers connectors, with lower and
 * upper Dh values, three polynomial coefficients and an extension pick-up point.
 */
namespace Brimeto.Rw.Core.Devices.Tribrachs
{
   public interface ITribrach : IPickUpee, IDevice, IPickUper
   {
      double DhLower { get; }
      double DhUpper { get; }
      double PolyA { get; }
      double PolyB { get; }
      double PolyC { get; }
      PickUpPoint PupExtension { get; }
   }
}
