/*
 * An exception that carries a file path in Filename alongside its message. CopyDir and MoveDir
 * throw it with the source file's full path when the target already exists and overwriting is off.
 * The one-argument constructor uses the default message "File already exists."
 */
using System;

namespace MelviZa.WinHelp
{
	public class FileAlreadyExistsException : System.Exception
	{
		private readonly string _filename;
		public FileAlreadyExistsException(string fileName)
        : this("File already exists.", fileName)
		{
		}

		public FileAlreadyExistsException(string errorMessage, string fileName) :base(errorMessage)
        {
			_filename = fileName;
        }

		public FileAlreadyExistsException(string errorMessage, string fileName, System.Exception innerEx) :base(errorMessage, innerEx)
        {
			_filename = fileName;
        }

        public string Filename => _filename;
    }
}
