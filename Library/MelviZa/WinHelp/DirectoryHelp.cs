/*
 * Creates missing directories and empties existing ones. CheckCreateDirectory strips the file name
 * from a file path and passes its folder to CheckCreateDirectoryPath, which returns true whenever
 * CreateDirectory does not throw. ClearDirectory deletes the contents of a folder but keeps the
 * folder itself.
 */
using System.IO;

namespace MelviZa.WinHelp
{
	public static class DirectoryHelp
	{
		/// <summary>
		/// Überprüft das nächst höhere Directory
		/// </summary>
		public static bool CheckCreateDirectory(string filename)
		{
			return CheckCreateDirectoryPath(Path.GetDirectoryName(filename));
		}

		/// <summary>
		/// Überprüft das nächst höhere Directory
		/// </summary>
		public static bool CheckCreateDirectoryPath(string path)
		{
			bool exists = Directory.Exists(path);
			if (!exists)
			{
				Directory.CreateDirectory(path);
			}

			return true;
		}

		/// <summary>
		/// With create false and a missing path, nothing happens. Files are deleted first, then
		/// each subdirectory recursively with everything in it.
		/// </summary>
		public static void ClearDirectory(string pathname, bool create)
		{
			if (create)
			{
				CheckCreateDirectoryPath(pathname);
			}

			if (Directory.Exists(pathname))
			{
				var directoryInfo = new DirectoryInfo(pathname);
				FileInfo[] files = directoryInfo.GetFiles();
				int i;
				for (i = 0; i < files.Length; i++)
				{
					files[i].Delete();
				}

				DirectoryInfo[] directories = directoryInfo.GetDirectories();
				int j;
				for (j = 0; j < directories.Length; j++)
				{
					directories[j].Delete(true);
				}
			}
		}
	}
}
