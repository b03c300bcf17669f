/*
 * Base writer for CSV files whose columns are a fixed array of export columns. The header row
 * takes each column's Header and each item row takes each column's Value, both in array order, so
 * headers and values line up.
 */
using System.IO;
using System.Text;
namespace Brimeto.Rw.IO.CsvFiles.Generic
{
	public class GenericCsvStreamWriter<T> : CsvStreamWriter<T>
	{
		private readonly ICsvExportColumn<T>[] columnDefinitions;
		protected ICsvExportColumn<T>[] ColumnDefinitions
		{
			get
			{
				return this.columnDefinitions;
			}
		}
		protected GenericCsvStreamWriter(Stream stream, ICsvExportColumn<T>[] columnDefinitions) : base(stream)
		{
			this.columnDefinitions = columnDefinitions;
		}
		protected GenericCsvStreamWriter(Stream stream, Encoding encoding, ICsvExportColumn<T>[] columnDefinitions) : base(stream, encoding)
		{
			this.columnDefinitions = columnDefinitions;
		}
		protected GenericCsvStreamWriter(string filename, ICsvExportColumn<T>[] columnDefinitions) : base(filename)
		{
			this.columnDefinitions = columnDefinitions;
		}
		protected GenericCsvStreamWriter(string filename, Encoding encoding, ICsvExportColumn<T>[] columnDefinitions) : base(filename, encoding)
		{
			this.columnDefinitions = columnDefinitions;
		}
		protected void WriteHeader(bool asComment)
		{
			// GetHeader builds a new array, so prefixing its first field changes only the written
			// row, not the columns. With a qualifier of "#", a header Id is written as "#Id".
			string[] fields = this.GetHeader();
			if (asComment && !string.IsNullOrEmpty(CommentQualifier))
			{
				fields[0] = CommentQualifier + fields[0];
			}
			this.WriteFields(fields);
		}
		/// <summary>
		/// Without an argument, the header is written as a comment.
		/// </summary>
		protected void WriteHeader()
		{
			this.WriteHeader(true);
		}
		protected string[] GetHeader()
		{
			var columns = new string[this.columnDefinitions.Length];
			for(int i = 0; i < this.columnDefinitions.Length; i++)
			{
				columns[i] = this.columnDefinitions[i].Header;
			}
			return columns;
		}
		protected override string[] ToColumns(T item)
		{
			var columns = new string[this.columnDefinitions.Length];
			for(int i = 0; i < this.columnDefinitions.Length; i++)
			{
				columns[i] = this.columnDefinitions[i].Value(item);
			}
			return columns;
		}
	}
}
