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
      None = 3,
      Middle = 4,
      Undefined = 5,
      LEFT = Left,
      RIGHT = Right,
      NONE = Undefined,
      // names of the older core that the IO files use
      Center = Middle,
      LeftRail = Left,
      RightRail = Right,
   }

   public static class SideExtensions
   {
      /// <summary>
      /// Left and Right swap; every other value stays as it is.
      /// </summary>
      public static Side Opposite(this Side side)
      {
         switch (side)
         {
            case Side.Left: return Side.Right;
            case Side.Right: return Side.Left;
            default: return side;
         }
      }
   }
}
