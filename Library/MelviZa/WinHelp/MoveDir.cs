/*
 * Moves files of one extension from a directory tree into a target tree, recreating subfolders and
 * recursing depth-first. Source folders stay behind even when they are empty. An existing target
 * file is deleted first when overwriting is allowed. Otherwise a FileAlreadyExistsException is
 * thrown, and files moved before it stay moved.
 */
using System.IO;

namespace MelviZa.WinHelp
{
	public static class MoveDir
	{
		public static void Move(string sourceDirectory, string targetDirectory, string extension, bool allowOverwrite)
		{
			var diSource = new DirectoryInfo(sourceDirectory);
			var diTarget = new DirectoryInfo(targetDirectory);
			MoveAll(diSource, diTarget, extension, allowOverwrite);
		}

		public static void MoveAll(DirectoryInfo source, DirectoryInfo target, string extension, bool allowOverwrite)
		{
			if (!Directory.Exists(target.FullName))
			{
				Directory.CreateDirectory(target.FullName);
			}

			int i;
			// The comparison includes the dot, as with FileInfo.Extension: pass ".xml", not "xml".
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
					if (File.Exists(text))
					{
						// MoveTo(string) throws an IOException if the destination exists, so the
						// old file is removed first.
						File.Delete(text);
					}

					if (!File.Exists(text))
					{
						fileInfo.MoveTo(text);
					}				
				}
                else
                {
					if (File.Exists(text))
                    {
						throw new FileAlreadyExistsException(fileInfo.FullName);
					}

					fileInfo.MoveTo(text);		
				}

			}

			int j;
			DirectoryInfo[] directories = source.GetDirectories();
			for (j = 0; j < directories.Length; j++)
			{
				var directoryInfo = directories[j];
				// Each source subfolder gets a matching target subfolder, even if it holds no
				// matching files.
				DirectoryInfo subdirectory = target.CreateSubdirectory(directoryInfo.Name);
				MoveAll(directoryInfo, subdirectory, extension, allowOverwrite);
			}
		}
	}
}
