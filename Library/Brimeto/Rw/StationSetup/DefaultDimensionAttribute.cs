/*
 * Attribute that stores one DimensionsForPoint value, fixed at construction, for code that reads
 * it by reflection as a default dimension.
 */
using System;

namespace Brimeto.Rw.StationSetup
{
	public class DefaultDimensionAttribute : Attribute
	{
		private DimensionsForPoint _defaultdimension;
		public DimensionsForPoint DefaultDimension
		{
			get => _defaultdimension;
			private set { _defaultdimension = value; }
		}

		public DefaultDimensionAttribute(DimensionsForPoint DefaultDimension)
		{
			this.DefaultDimension = DefaultDimension;
		}
	}
}
