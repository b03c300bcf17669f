namespace AlneLor.Conversions
{
	public class SideConversions
	{
		public static Side ToSide(string strSide)
		{
			// Matching ignores case, e.g. "Left" gives LEFT; null, empty or other text gives NONE.
			if (!string.IsNullOrEmpty(strSide))
			{
				switch (strSide.ToLower())
				{
					case "left":
						return Side.LEFT;
					case "right":
						return Side.RIGHT;
					case "center":
						return Side.CENTER;
				}
			}

			return Side.NONE;
		}
	}
}

namespace AlneLor
{
	public static class SideExtensions
	{
		/// <summary>
		/// LEFT and RIGHT swap; NONE and CENTER stay.
		/// </summary>
		public static Side Opposite(this Side side)
		{
			switch (side)
			{
				case Side.LEFT:
					return Side.RIGHT;
				case Side.RIGHT:
					return Side.LEFT;
			}
			return side;
		}
	}
}
