using System;
using Brimeto.Rw.Core.Units;
namespace Brimeto.Rw.IO.CsvFiles.Generic
{
	public class DoubleExportColumn<T> : ICsvExportColumn<T>
	{
		private readonly UnitDisplayStyle formatStyle;
		private readonly Func<T, double> valueSelector;
		private readonly IFormatProvider numberFormatter;
		private readonly DoubleExportColumnSpecialNumberFormatting specialNumberFormatting;
		private readonly string header;
		public DoubleExportColumn(string name, UnitDisplayStyle style, IFormatProvider formatProvider, Func<T, double> selector) : this(name, style, formatProvider, selector, DoubleExportColumnSpecialNumberFormatting.Default)
		{
		}
		/// <summary>
		/// The header carries the unit symbol in brackets, so "Height" with a metre style becomes
		/// something like "Height [m]".
		/// </summary>
		public DoubleExportColumn(string name, UnitDisplayStyle style, IFormatProvider formatProvider, Func<T, double> selector, DoubleExportColumnSpecialNumberFormatting specialNumberFormatting)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name is null or empty");
			}
			this.header = name + " [" + style.Unit.Symbol() + "]";
			this.formatStyle = style;
			// The name is checked before the selector, so an empty name reports an
			// ArgumentException even when the selector is null too.
			if (selector == null)
			{
				throw new ArgumentNullException("selector");
			}
			this.valueSelector = selector;
			this.numberFormatter = formatProvider;
			this.specialNumberFormatting = specialNumberFormatting;
		}
		public string Header
		{
			get
			{
				return this.header;
			}
		}
	}
}
