namespace Brimeto.Rw.Core
{
   /// <summary>
   /// Left or right side; Unknown is the default value 0, so an uninitialised field reads as
   /// Unknown.
   /// </summary>
   public enum Side
   {
      Unknown = 0,
      Left = 1,
      Right = 2,
      LEFT = Left,
      RIGHT = Right,
      NONE = Unknown,
      Undefined = Unknown,
   }
}
