/*
 * Maps "ascending" or "descending" in any letter case to the matching ChainageOrder; null, empty
 * or any other text gives UNDEFINED.
 */
namespace AlneLor.Conversions
{
	public class ChainageOrderConversions
	{
		public static ChainageOrder ToChainageOrder(string strChainageOrder)
		{
			if (!string.IsNullOrEmpty(strChainageOrder))
			{
				switch (strChainageOrder.ToLower())
				{
					case "ascending":
						return ChainageOrder.ASCENDING;
					case "descending":
						return ChainageOrder.DESCENDING;
				}
			}

			return ChainageOrder.UNDEFINED;
		}
	}
}
