/*
 * Export column that turns a selected double into text using a given unit style and number format,
 * with a header that names the unit.
 */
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
		/// <summary>
		/// Default formatting passes NaN and infinity on to the unit style like any other value.
		/// </summary>
		public DoubleExportColumn(string name, UnitDisplayStyle style, IFormatProvider formatProvider, Func<T, double> selector) : this(name, style, formatProvider, selector, DoubleExportColumnSpecialNumberFormatting.Default)
		{
		}
		public DoubleExportColumn(string name, UnitDisplayStyle style, IFormatProvider formatProvider, Func<T, double> selector, DoubleExportColumnSpecialNumberFormatting specialNumberFormatting)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name is null or empty");
			}
			// The header puts the unit symbol in brackets after the name; for example, name Height
			// with a unit whose symbol is m gives "Height [m]".
			this.header = name + " [" + style.Unit.Symbol() + "]";
			this.formatStyle = style;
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
		/// <summary>
		/// The value in the column's unit and decimals; NaN and infinity give an empty cell when
		/// they are to be omitted.
		/// </summary>
		public string Value(T item)
		{
			double value = this.valueSelector(item);
			// Only OmitNanAndInfinity blanks these values: a selector returning NaN gives an empty
			// cell here, but under Default it gives whatever text the style produces.
			if (this.specialNumberFormatting == DoubleExportColumnSpecialNumberFormatting.OmitNanAndInfinity && (double.IsNaN(value) || double.IsInfinity(value)))
			{
				return string.Empty;
			}
			return this.formatStyle.Format(value, this.numberFormatter);
		}
	}
}
