using System;

namespace MelviZa.WinHelp
{
	/// <summary>
	/// Carries the path of the file that blocked a copy or move without overwrite.
	/// </summary>
	public class FileAlreadyExistsException : System.Exception
	{
		private readonly string ep;
		public FileAlreadyExistsException(string fileName)
        : this("File already exists.", fileName)
		{
		}

		public FileAlreadyExistsException(string errorMessage, string fileName) :base(errorMessage)
        {
			ep = fileName;
        }

		public FileAlreadyExistsException(string errorMessage, string fileName, System.Exception innerEx) :base(errorMessage, innerEx)
        {
			ep = fileName;
        }

        public string Filename => ep;
    }
}
