namespace Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles
{
    /// <summary>
    /// A CSV file of plain rows.
    /// </summary>
    public class CSVFile : CSVFile<CSVRow>
    {
        public CSVFile()
        {
            ConvertLoading = row => row;
        }

        public CSVRow NewRow()
        {
            return new CSVRow();
        }
    }
}
