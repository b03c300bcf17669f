/*
 * Searches a directory, either for the first file with an exact name or for all files whose names
 * end with given suffixes. Every public entry first passes its argument through
 * GetCorrectDirectoryName, so an existing file path stands for its folder. A missing directory
 * yields an empty string, array or list instead of an exception. The walk is depth-first: the
 * files of a folder come before its subfolders.
 */
using System.Collections.Generic;

namespace MelviZa.WinHelp
{
	/// <summary>
	/// Mit dieser Klasse kann ich den Wurzelordner durchscannen
	/// </summary> 
	public static class DirectoryScan
	{
		/// <summary>
		/// Finde eine Hauptdatei
		/// </summary>
		public static string FindFileByName(string pathname, string searchname, bool withSubDirectories)
		{
			string fullname = GetCorrectDirectoryName(pathname);
			if (System.IO.Directory.Exists(fullname))
			{
				return SearchFile(fullname, searchname, withSubDirectories);
			}

			return string.Empty;
		}
		/// <summary>
		/// Finde Dateien mit einer bestimmten Dateierweiterung
		/// </summary>
		/// <param name="filename">Filename, wenn directory angegeben wird, dann ignorieren</param>
		/// <param name="ext">Dateierweiterung</param>
		public static string[] FindFilesByExt(string filename, string ext)
		{
			return FindFilesByExt(filename, ext, true);
		}

		public static string[] FindFilesByExt(string filename, string ext, bool withSubDirectories)
		{
			string fullname = GetCorrectDirectoryName(filename);
			if (System.IO.Directory.Exists(fullname))
			{
				// The flag limits only the top level. The recursive calls go through the
				// two-argument CollectFiles, which always passes true.
				return CollectFiles(fullname, ext, withSubDirectories).ToArray();
			}

			return new string[0];
		}

		/// <summary>
		/// An existing file path becomes its folder, for example "C:\data\a.txt" becomes "C:\data".
		/// Directories, missing paths and any path whose check throws come back unchanged.
		/// </summary>
		public static string GetCorrectDirectoryName(string filename)
		{
			string fullname = filename;
			try
			{
				if
				(
					System.IO.Directory.Exists(filename) ||
					System.IO.File.Exists(filename)
				)
				{
					if ((System.IO.File.GetAttributes(filename) & System.IO.FileAttributes.Directory) !=
					    System.IO.FileAttributes.Directory)
					{
						fullname = System.IO.Path.GetDirectoryName(filename);
					}
				}
			}
			catch
			{
			}

			return fullname;
		}

		/// <summary>
		/// Finde Dateien mit verschiedenen Dateierweiterungen
		/// </summary>
		/// <param name="filename">Filename, wenn directory angegeben wird, dann ignorieren</param>
		/// <param name="ext">Dateierweiterung</param>
		public static List<string> FindFilesByExt(string filename, string[] ext)
		{
			string fullname = GetCorrectDirectoryName(filename);
			if (System.IO.Directory.Exists(fullname))
			{
				return CollectFiles(fullname, ext);
			}

			return new List<string>();
		}

		private static List<string> CollectFiles(string pathname, string[] ext)
		{
			return CollectFiles(pathname, ext, true);
		}

		private static List<string> CollectFiles(string pathname, string[] ext, bool withSubDirectories)
		{
			var list = new List<string>();
			if (!System.IO.Directory.Exists(pathname)) return list;
			string[] files = System.IO.Directory.GetFiles(pathname);
			int i;
			for (i = 0; i < files.Length; i++)
			{
				string text = files[i];
				if (IsExtFile(text, ext))
				{
					list.Add(text);
				}
			}

			if (!withSubDirectories)
				return list;
			files = System.IO.Directory.GetDirectories(pathname);
			int j;
			for (j = 0; j < files.Length; j++)
			{
				string pathname2 = files[j];
				// The recursion uses the overload that defaults to true, so every nested level is
				// searched fully.
				list.AddRange(CollectFiles(pathname2, ext));
			}

			return list;
		}

		private static string SearchFile(string pathname, string filename, bool withSubDirectories)
		{
			if (!System.IO.Directory.Exists(pathname)) return string.Empty;
			string[] files = System.IO.Directory.GetFiles(pathname);
			int i;
			for (i = 0; i < files.Length; i++)
			{
				string text = files[i];
				if (MatchesFilename(text, filename))
				{
					// The first match wins, so with duplicate names the one found in the
					// shallowest searched branch is returned.
					return text;
				}
			}

			if (!withSubDirectories)
				return string.Empty;
			files = System.IO.Directory.GetDirectories(pathname);
			int j;
			for (j = 0; j < files.Length; j++)
			{
				// Subfolders are searched in the order GetDirectories lists them, and the search
				// stops at the first non-empty result.
				string text2 = SearchFile(files[j], filename, true);
				if (!string.IsNullOrEmpty(text2))
				{
					return text2;
				}
			}

			return string.Empty;
		}

		private static List<string> CollectFiles(string pathname, string ext)
		{
			return CollectFiles(pathname, ext, true);
		}

		private static List<string> CollectFiles(string pathname, string ext, bool withSubDirectories)
		{
			var list = new List<string>();
			if (!System.IO.Directory.Exists(pathname)) return list;
			string[] files = System.IO.Directory.GetFiles(pathname);
			int i;
			for (i = 0; i < files.Length; i++)
			{
				string text = files[i];
				if (IsExtFile(text, ext))
				{
					list.Add(text);
				}
			}

			if (!withSubDirectories)
				return list;
			files = System.IO.Directory.GetDirectories(pathname);
			int j;
			for (j = 0; j < files.Length; j++)
			{
				string pathname2 = files[j];
				list.AddRange(CollectFiles(pathname2, ext));
			}

			return list;
		}

		/// <summary>
		/// This is a plain suffix test ignoring case, not an extension check: "txt" matches both
		/// "a.TXT" and "atxt". A null path gives false.
		/// </summary>
		public static bool IsExtFile(string f, string ext)
		{
			return f != null &&
			       f.EndsWith(ext, System.StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Returns true on the first matching suffix. An empty array matches nothing.
		/// </summary>
		public static bool IsExtFile(string f, string[] ext)
		{
			if (string.IsNullOrEmpty(f)) return false;
			string[] array = ext;
			int i;
			for (i = 0; i < array.Length; i++)
			{
				string text = array[i];
				if (f.EndsWith(text, System.StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Only the name part of the found path is compared, ignoring case, so "readme.md" matches
		/// "C:\x\README.MD".
		/// </summary>
		public static bool MatchesFilename(string foundFile, string filename)
		{
			if (!string.IsNullOrEmpty(foundFile))
			{
				string fileName = System.IO.Path.GetFileName(foundFile);
				return filename.Equals(fileName, System.StringComparison.OrdinalIgnoreCase);
			}

			return false;
		}
	}
}
