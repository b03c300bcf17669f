using System.IO;
using AlneLor.Data.Basic;
using AlneLor.Data.Vorsys;

namespace AlneLor.Data.Vorsys.IO
{
	/// <summary>
	/// Writes a mast field as plain text: a header line, the name, a LINES marker, then one line
	/// per alignment line.
	/// </summary>
	public class MastfieldWriter
	{
		public static void Write(string filename, MastField mf)
		{
			try
			{
				// FileMode.Create truncates an existing file, so a failed write can leave a
				// partial or empty file.
				StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
				sw.WriteLine("MASTFIELD MASTFIELD");
				sw.WriteLine(mf.Name);
				sw.WriteLine("LINES");

				// The count is read once before the loop, so lines added during writing are not
				// included.
				int count = mf.AlignmentLinesList.Count;
				for (int i = 0; i < count; i++)
				{
					AlignmentLine l = mf.AlignmentLinesList.GetLine(i);

					// Null entries are skipped, so the file can hold fewer lines than the count.
					if (l == null)
						continue;

					sw.WriteLine(l.ToString());
				}

				// If any step throws, Close is skipped and the error is passed on to
				// the caller.
				sw.Close();
			}
			catch
			{
				throw;
			}
		}
	}
}
