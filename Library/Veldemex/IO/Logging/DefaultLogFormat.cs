using System;

namespace Veldemex.IO.Logging
{
	/// <summary>
	/// The log format LogReader uses when none is given: "[timestamp] entry |||| hash".
	/// </summary>
	public class DefaultLogFormat : ILogFormat
	{
		public string DateFormat { get; set; } = "yyyy-MM-dd HH:mm:ss.fff";
		public string DateBegin { get; set; } = "[";
		public string DateEnd { get; set; } = "]";
		public string HashBegin { get; set; } = "|||| ";
		public string HashEnd { get; set; } = "";
		public string NewLine { get; set; } = Environment.NewLine;
	}
}
