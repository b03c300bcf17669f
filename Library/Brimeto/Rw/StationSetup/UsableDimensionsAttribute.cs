using System;

namespace Brimeto.Rw.StationSetup
{
	/// <summary>
	/// Attaches the usable DimensionsForPoint (combined flags) to whatever it decorates. The value
	/// is fixed when the attribute is constructed.
	/// </summary>
	public class UsableDimensionsAttribute : Attribute
	{
		private DimensionsForPoint _usabledimensions;
		public DimensionsForPoint UsableDimensions
		{
			get => _usabledimensions;
			private set { _usabledimensions = value; }
		}

		public UsableDimensionsAttribute(DimensionsForPoint UsableDimensions)
		{
			this.UsableDimensions = UsableDimensions;
		}
	}
}
