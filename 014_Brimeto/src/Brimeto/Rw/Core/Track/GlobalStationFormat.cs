namespace Brimeto.Rw.Core.Track
{
   /// <summary>
   /// Style for global station values.
   /// </summary>
   public enum GlobalStationFormat
   {
      Default = 0,
      Germany = 1,
      Scandinavia = 2,
   }
}
