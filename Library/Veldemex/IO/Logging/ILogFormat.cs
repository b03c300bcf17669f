/*
 * Declares six settable strings: date format, date and hash markers, newline.
 */
namespace Veldemex.IO.Logging
{
	public interface ILogFormat
	{
		string DateFormat { get; set; }
		string DateBegin { get; set; }
		string DateEnd { get; set; }
		string HashBegin { get; set; }
		string HashEnd { get; set; }
		
		string NewLine { get; set; }

	}
}
