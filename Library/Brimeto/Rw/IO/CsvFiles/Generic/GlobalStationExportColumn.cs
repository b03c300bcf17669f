/*
 * Export column that selects a Station from each item and writes it using a given global station
 * format, unit style and number format.
 */
using System;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Units;
namespace Brimeto.Rw.IO.CsvFiles.Generic
{
	public sealed class GlobalStationExportColumn<T> : ICsvExportColumn<T>
	{
		private readonly UnitDisplayStyle formatStyle;
		private readonly Func<T, Station> stationSelector;
		private readonly IFormatProvider numberFormatter;
		private readonly GlobalStationFormat globalStationFormat;
		private readonly string header;
		public GlobalStationExportColumn(string name, UnitDisplayStyle style, IFormatProvider formatProvider, GlobalStationFormat globalStationFormat, Func<T, Station> selector)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name is null or empty");
			}
			// The header gets the unit symbol in brackets after the name, the same as in the
			// double column.
			var localheader = name + " [" + style.Unit.Symbol() + "]";
			this.header = localheader;
			this.formatStyle = style;
			this.stationSelector = selector;
			this.globalStationFormat = globalStationFormat;
			this.numberFormatter = formatProvider;
		}
		public string Header
		{
			get
			{
				return this.header;
			}
		}
		public string Value(T item)
		{
			// Formatting is left to Station.Format; the selector is called once per row.
			return this.stationSelector(item).Format(this.globalStationFormat, this.formatStyle, this.numberFormatter, false);
		}
	}
}
