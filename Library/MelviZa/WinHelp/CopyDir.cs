/*
 * Copies directory trees recursively, in three variants: every file with an overwrite flag, only
 * files of one extension with an overwrite flag, or only files of one extension while skipping and
 * reporting files that already exist. Each public Copy wraps its two paths in DirectoryInfo
 * objects and hands them to the matching CopyAll. Each CopyAll creates the target if needed,
 * copies the files of the current directory, then recurses into each subdirectory with the
 * matching target subdirectory. A FileAlreadyExistsException stops the walk midway, and files
 * copied before it stay in the target.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MelviZa.WinHelp
{
	public static class CopyDir
	{
		/// <summary>
		/// anstatt Microsoft.VisualBasic.FileIO.FileSystem 
		/// </summary>
		public static void Copy(string sourceDirectory, string targetDirectory, bool allowOverwrite)
		{
			// Only this overload checks for a missing source, and it returns without creating the
			// target. The other overloads go straight to GetFiles on the source.
			if (!Directory.Exists(sourceDirectory)) return;

			if (!Directory.Exists(targetDirectory))
				Directory.CreateDirectory(targetDirectory);

			var diSource = new DirectoryInfo(sourceDirectory);
			var diTarget = new DirectoryInfo(targetDirectory);

			CopyAll(diSource, diTarget, allowOverwrite);
		}

		public static void Copy(string sourceDirectory, string targetDirectory, string extension, bool allowOverwrite)
		{
			var diSource = new DirectoryInfo(sourceDirectory);
			var diTarget = new DirectoryInfo(targetDirectory);
			CopyAll(diSource, diTarget, extension, allowOverwrite);
		}

		public static List<string> Copy(string sourceDirectory, string targetDirectory, string extension)
		{
			var diSource = new DirectoryInfo(sourceDirectory);
			var diTarget = new DirectoryInfo(targetDirectory);
			return CopyAll(diSource, diTarget, extension);
		}

		public static void CopyAll(DirectoryInfo source, DirectoryInfo target, bool allowOverwrite)
		{
			if (!Directory.Exists(target.FullName))
			{
				Directory.CreateDirectory(target.FullName);
			}

			int i;
			FileInfo[] files = source.GetFiles();
			for (i = 0; i < files.Length; i++)
			{
				var fileInfo = files[i];
				string text = Path.Combine(target.ToString(), fileInfo.Name);
                if (allowOverwrite)
                {
					fileInfo.CopyTo(text, allowOverwrite);
				}
				else
                {
					// With overwrite off, an existing target raises the library's own exception,
					// which carries the source path, before CopyTo can fail with an IOException.
					if(File.Exists(text))
                    {
						throw new FileAlreadyExistsException(fileInfo.FullName);
					}
					fileInfo.CopyTo(text, allowOverwrite);
				}
			}

			int j;
			DirectoryInfo[] directories = source.GetDirectories();
			for (j = 0; j < directories.Length; j++)
			{
				var directoryInfo = directories[j];
				// CreateSubdirectory returns the existing folder if it is already there, so
				// copying into a partly filled target keeps working.
				DirectoryInfo subdirectory = target.CreateSubdirectory(directoryInfo.Name);
				CopyAll(directoryInfo, subdirectory, allowOverwrite);
			}
		}

		public static void CopyAll(DirectoryInfo source, DirectoryInfo target, string extension, bool allowOverwrite)
		{
			if (!Directory.Exists(target.FullName))
			{
				Directory.CreateDirectory(target.FullName);
			}

			int i;
			// FileInfo.Extension includes the dot, so the argument must include it too: ".pdf"
			// matches "Report.PDF", but "pdf" matches nothing.
			string toLower = extension.ToLower();
			FileInfo[] files = source.GetFiles();
			for (i = 0; i < files.Length; i++)
			{
				var fileInfo = files[i];
				if (fileInfo.Extension.ToLower() != toLower)
					continue;
				string text = Path.Combine(target.ToString(), fileInfo.Name);

                if (allowOverwrite)
                {
					fileInfo.CopyTo(text, allowOverwrite);
				}
				else
                {
					if (File.Exists(text))
					{
						throw new FileAlreadyExistsException(fileInfo.FullName);
					}
					fileInfo.CopyTo(text, allowOverwrite);
				}
			}

			int j;
			DirectoryInfo[] directories = source.GetDirectories();
			for (j = 0; j < directories.Length; j++)
			{
				var directoryInfo = directories[j];
				DirectoryInfo subdirectory = target.CreateSubdirectory(directoryInfo.Name);
				CopyAll(directoryInfo, subdirectory, extension, allowOverwrite);
			}
		}

		public static List<string> CopyAll(DirectoryInfo source, DirectoryInfo target, string extension)
		{
			var liste = new List<string>();
			if (!Directory.Exists(target.FullName))
			{
				Directory.CreateDirectory(target.FullName);
			}

			int i;
			string toLower = extension.ToLower();
			FileInfo[] files = source.GetFiles();
			for (i = 0; i < files.Length; i++)
			{
				var fileInfo = files[i];
				if (fileInfo.Extension.ToLower() != toLower)
					continue;
				string text = Path.Combine(target.ToString(), fileInfo.Name);

				// An existing target is never overwritten here. The file is skipped and reported
				// instead.
				if (File.Exists(text))
				{
					string directoryName = "";
					try
                    {
						directoryName = fileInfo.Directory.Name;
                    }
					catch(Exception) { }

					// Each entry is the parent folder name plus the file name, for example
					// "sub\a.txt" for "C:\src\sub\a.txt". If reading the folder name throws, the
					// entry becomes "\a.txt".
					liste.Add(directoryName + "\\" + fileInfo.Name);
				}
				else
				{
					fileInfo.CopyTo(text, false);
				}
			}

			int j;
			DirectoryInfo[] directories = source.GetDirectories();
			for (j = 0; j < directories.Length; j++)
			{
				var directoryInfo = directories[j];
				DirectoryInfo subdirectory = target.CreateSubdirectory(directoryInfo.Name);
				// Entries from every depth are merged into one flat list for the caller.
				liste.AddRange(CopyAll(directoryInfo, subdirectory, extension));
			}

			return liste;
		}
	}
}
