using System;

namespace Veldemex.IO.Logging
{
	/// <summary>
	/// One entry of a log: its timestamp (DateTime.MaxValue when none), its lines and the stored hash.
	/// </summary>
	public class LogEntry
	{
		public DateTime Timestamp { get; private set; }
		public string[] Lines { get; private set; }
		public string Hash { get; private set; }

		public LogEntry(DateTime timestamp, string[] lines, string hash)
		{
			Timestamp = timestamp;
			Lines = lines;
			Hash = hash;
		}
	}
}
