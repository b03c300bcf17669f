/*
 * Export column that writes the string a selector returns for each item under a fixed header; the
 * name and selector are checked up front.
 */
using System;
namespace Brimeto.Rw.IO.CsvFiles.Generic
{
	public class StringExportColumn<T> : ICsvExportColumn<T>
	{
		private readonly Func<T, string> valueSelector;
		private readonly string header;
		public StringExportColumn(string name, Func<T, string> selector)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name is null or empty");
			}
			this.header = name;
			if (selector == null)
			{
				throw new ArgumentNullException("selector");
			}
			this.valueSelector = selector;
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
			// The selected string is written unchanged.
			return this.valueSelector(item);
		}
	}
}
