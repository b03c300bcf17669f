/*
 * Export column that ignores the item and numbers rows in sequence, starting at 1 unless another
 * first value is given.
 */
namespace Brimeto.Rw.IO.CsvFiles.Generic
{
	public class AutoincrementExportColumn<T> : ICsvExportColumn<T>
	{
		private int nextValue;
		private readonly string header;
		public AutoincrementExportColumn(string header) : this(header, 1)
		{
		}
		public AutoincrementExportColumn(string header, int firstValue)
		{
			this.header = header;
			this.nextValue = firstValue;
		}
		public string Header
		{
			get
			{
				return this.header;
			}
		}
		/// <summary>
		/// Each call returns the current value and then increments it, so the numbers follow call
		/// order.
		/// </summary>
		public string Value(T item)
		{
			string result = this.nextValue.ToString();
			this.nextValue++;
			return result;
		}
	}
}
