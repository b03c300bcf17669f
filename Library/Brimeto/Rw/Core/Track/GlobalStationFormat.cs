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
      // name of the older core that the IO files use: the station as it is, without a country format
      Auto = Default,
   }
}
