using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Text;
using log4net;

namespace Brimeto.Rw.Cylenix.Core.FileFormats.INIFiles
{
	/// <summary>
	/// Utilitiy class for INI file reading and writing.
	/// Instances of this class are collection of INISection objects.
	/// </summary>
	public class INIFile : System.Collections.Generic.IEnumerable<INISection>
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(INIFile));

        /// <summary>
        /// Collection of all sections of the INI file.
        /// </summary>
        readonly Collection<INISection> _Sections;
        /// <summary>
        /// The default "\r\n" governs both how Load splits lines when AutoNewLine is off and how
        /// every section and entry is joined on output.
        /// </summary>
        private string _NewLine = "\r\n";
		private string _CommentDelimiter = ";";
        private string _NameValueDelimiter = "=";

        /// <summary>
        /// This lock is static, so saves from all INIFile instances are serialised, not only saves
        /// of the same object.
        /// </summary>
        private static readonly Object _lockObject = new Object();

		/// <summary>
		/// Instantiates a new instance of the INIFile class.
		/// </summary>
		public INIFile()
		{
            _Sections = new Collection<INISection>();
		}

		/// <summary>
		/// Gets a INISection instance with a specific name.
		/// </summary>
		/// <param name="Name">Name of the section that is to be retrieved.</param>
		/// <returns>INISection instance that can be used to manipulate this section.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException">Is thrown when no section with the specified name exists.</exception>
		public INISection this[string Name]
		{
			get
			{
				lock (_Sections)
				{
					INISection toReturn = FindSectionByName(Name);

					if (toReturn == null)
					{
						// The indexer throws for a missing section; use FindSectionByName or
						// GetOrAddSection when absence is expected.
						throw new ArgumentOutOfRangeException();
					}

					return toReturn;
				}
			}
		}

        public string NewLine
        {
            get { return _NewLine; }
            set { _NewLine = value; }
        }

        public string CommentDelimiter
        {
            get { return _CommentDelimiter; }
            set { _CommentDelimiter = value; }
        }

        public string NameValueDelimiter
        {
            get { return _NameValueDelimiter; }
            set { _NameValueDelimiter = value; }
        }

		/// <summary>
		/// Creates a new section inside the INI file.
		/// </summary>
		/// <param name="Name">Name of the section to be created.</param>
		/// <returns>Reference to the created section.</returns>
		/// <exception cref="ArgumentException">Is thrown when the section does exist already.</exception>
		public INISection CreateSection(string Name)
		{
			lock (_Sections)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Creating section. ('Name' = '{0}')", Name);
				}

				// Section names must be unique and are compared case-sensitively by
				// FindSectionByName.
				if (FindSectionByName(Name) != null)
				{
					var error = new ArgumentException("Section exists already.");

				    if (Log.IsErrorEnabled)
					{
						Log.Error(error.Message, error);
					}

					throw error;
				}

				INISection newSection = new INISection(this, Name);

				_Sections.Add(newSection);

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Section created. ('Name' = '{0}')", Name);
				}

				return newSection;
			}
		}

		/// <summary>
		/// Removes a section from the INI file. All it's entries are removed as well.
		/// </summary>
		/// <param name="Name">Name of the section to be removed.</param>
		/// <exception cref="ArgumentException">Is thrown when the section does not exist.</exception>
		public void RemoveSection(string Name)
		{
			lock (_Sections)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Removing section. ('Name' = '{0}')", Name);
				}

				INISection section = FindSectionByName(Name);

				if (section == null)
				{
					var error = new ArgumentException("Section does not exist.");

				    if (Log.IsErrorEnabled)
					{
						Log.Error(error.Message, error);
					}

					throw error;
				}
            
				_Sections.Remove(section);

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Section removed. ('Name' = '{0}')", Name);
				}
			}
		}

		/// <summary>
		/// Finds a section by name.
		/// </summary>
		/// <param name="Name">Name of the section to look for.</param>
		/// <returns>Found section or null if there is no match.</returns>
		public INISection FindSectionByName(string Name)
		{
			INISection toReturn = null;

			lock (_Sections)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Finding section by name. ('Name' = '{0}')", Name);
				}

				foreach (INISection section in _Sections)
				{
					if (section.Name == Name)
					{
						toReturn = section;
						break;
					}
				}

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Section found by name. ('Name' = '{0}', 'Found' = '{1}')", Name, (toReturn != null));
				}
			}

			return toReturn;
		}


		/// <summary>
		/// Checks if a section exists.
		/// </summary>
		/// <param name="Name">Name of the section that is to be looked for.</param>
		/// <returns>True if a section with the name exists and false otherwise.</returns>
		public bool SectionExists(string Name)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("Checking if section exists. ('Name' = '{0}')", Name);
			}

			var toReturn = (FindSectionByName(Name) != null);

			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("Done checking if section exists. ('Name' = '{0}', 'Result' = '{1}')", Name, toReturn);
			}

			return toReturn;
		}

		#region IEnumerable Members

		public System.Collections.Generic.IEnumerator<INISection> GetEnumerator()
		{
			return _Sections.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _Sections.GetEnumerator();
		}

		#endregion

		/// <summary>
		/// Looks for a section with the specific name. If nothing can be found Adds a new secton.
		/// </summary>
		/// <param name="Name">Name of the Secation to be looked for.</param>
		/// <returns>INISection object matching the specified name.</returns>
		public INISection GetOrAddSection(string Name)
		{
			INISection toReturn = null;

			lock (_Sections)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Get or add section. ('Name' = '{0}')", Name);
				}

				// Lookup and creation happen under one lock so two callers on this instance cannot
				// both create the same section.
				toReturn = FindSectionByName(Name);

				if (toReturn == null)
				{
					toReturn = CreateSection(Name);
				}

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Got or added section. ('Name' = '{0}', 'Found' = '{1}')", Name, (toReturn != null));
				}
			}

			return toReturn;
		}

		public override string ToString()
		{
			StringBuilder toReturn = new StringBuilder();

			lock (_Sections)
			{
				foreach (INISection s in _Sections)
				{
					// Every section is followed by an extra NewLine, which leaves a blank line
					// between sections in the saved text.
					toReturn.Append(s + NewLine);
				}
			}

			return toReturn.ToString();
		}

		/// <summary>
		/// Loads an INI file into this instance.
		/// </summary>
		/// <param name="Filename">Filename of the file to load.</param>
		public void Load(string Filename)
		{
			Load(Filename, false, false);
		}

		/// <summary>
		/// Loads an INI file into this instance.
		/// </summary>
		/// <param name="Filename">Filename of the file to load.</param>
		/// <param name="IgnoreInvalidLines">Wheter of not invalid lines should be ignored.</param>
		public void Load(string Filename, bool IgnoreInvalidLines)
		{
			Load(Filename, false, IgnoreInvalidLines);
		}

		/// <summary>
		/// Loads an INI file into this instance.
		/// </summary>
		/// <param name="Filename">Filename of the stream to load from.</param>
		/// <param name="AutoNewLine">Wheter the new line character shall be determined automatically.</param>
		/// <param name="IgnoreInvalidLines">Wheter of not invalid lines should be ignored.</param>
		public void Load(string Filename, bool AutoNewLine, bool IgnoreInvalidLines)
		{
			// Only the file-name overloads open and dispose a stream; the stream overloads leave
			// closing to the caller.
			using (FileStream inputFileStream = File.OpenRead(Filename))
			{
				Load(inputFileStream, AutoNewLine, IgnoreInvalidLines);
				inputFileStream.Close();
			}
		}

		/// <summary>
		/// Loads an INI file from a stream into this instance.
		/// </summary>
		/// <param name="Stream">Stream to load from.</param>
		public void Load(Stream Stream)
		{
			Load(Stream, false, false);
		}

		/// <summary>
		/// Loads an INI file from a stream into this instance.
		/// </summary>
		/// <param name="Stream">Stream to load from.</param>
		/// <param name="IgnoreInvalidLines">Wheter of not invalid lines should be ignored.</param>
		public void Load(Stream Stream, bool IgnoreInvalidLines)
		{
			Load(Stream, false, IgnoreInvalidLines);
		}

		/// <summary>
		/// Loads an INI file from a stream into this instance.
		/// </summary>
		/// <param name="Stream">Stream to load from.</param>
		/// <param name="AutoNewLine">Wheter the new line character shall be determined automatically.</param>
		/// <param name="IgnoreInvalidLines">Wheter of not invalid lines should be ignored.</param>
		public void Load(Stream Stream, bool AutoNewLine, bool IgnoreInvalidLines)
		{
			try
			{
				if (Log.IsInfoEnabled)
				{
					Log.InfoFormat("Loading INIFile.");
				}

				INISection currentSection = null;
				// The reader is not disposed here, so the caller's stream stays open after
				// loading.
				StreamReader sr = new StreamReader(Stream);
				string currentLine = string.Empty;

				while (sr.Peek() >= 0)
				{
					// Reading one character at a time lets a multi-character NewLine be matched
					// across reads; the cost is a new string per character.
					currentLine += ((char)sr.Read()).ToString();

					// With AutoNewLine either "\r" or "\n" ends a line, so "\r\n" yields an extra
					// empty line, which _parseLine skips.
					if ((!AutoNewLine && currentLine.EndsWith(NewLine))
					    || (AutoNewLine && ((currentLine.EndsWith("\r")) || (currentLine.EndsWith("\n")))))
					{
						if (AutoNewLine)
						{
							currentLine = currentLine.Substring(0, currentLine.Length - 1).Trim();
						}
						else
						{
							// Removes the NewLine wherever it occurs in the buffer, though in this
							// loop it only occurs once, at the end.
							currentLine = currentLine.Replace(NewLine, "").Trim();
						}

						_parseLine(ref currentSection, currentLine, IgnoreInvalidLines);
						currentLine = string.Empty;
					}
				}

				// Text after the last line break is still parsed, so a file without a trailing
				// newline does not lose its final line.
				currentLine = currentLine.Trim();

				if (currentLine.Length > 0)
				{
					_parseLine(ref currentSection, currentLine, IgnoreInvalidLines);
				}

				if (Log.IsInfoEnabled)
				{
					Log.InfoFormat("Done loading INIFile.");
				}
			}
			catch (Exception ex)
			{
				if (Log.IsErrorEnabled)
				{
					Log.Error("INIFile loading", ex);
				}

				// Rethrowing with "throw ex" resets the exception's stack trace to this method.
				throw ex;
			}
		}

		private void _parseLine(ref INISection CurrentSection, string Line, bool IgnoreInvalidLines)
		{
			// Lines were trimmed before reaching here, so indented comments and section headers
			// are still recognised.
			if (Line.Length == 0 || Line.StartsWith(CommentDelimiter))
			{
				//Ignore empty line or comment
			}
			else if (Line.StartsWith("[") && Line.EndsWith("]"))
			{
				// A section header repeated in the file throws ArgumentException from
				// CreateSection, and IgnoreInvalidLines does not suppress it.
				CurrentSection = CreateSection(Line.Substring(1, Line.Length - 2));
			}
			else if (Line.IndexOf(NameValueDelimiter) != -1)
			{
				if (CurrentSection != null)
				{
					// Only the first delimiter splits the line, so "a=b=c" gives name "a" and
					// value "b=c"; name and value keep any spaces around the delimiter.
					int idx = Line.IndexOf(NameValueDelimiter);
					string EntryName = Line.Substring(0, idx);
					// Start and length are fixed at one past the delimiter, so a delimiter longer
					// than one character leaves its remaining characters in the value.
					string EntryValue = Line.Substring(idx + 1, Line.Length - (idx + 1));

					if (!CurrentSection.EntryExists(EntryName))
					{
						CurrentSection.CreateEntry(EntryName);
					}

					// A repeated key adds another value to the existing entry instead of replacing
					// it.
					CurrentSection[EntryName].Add(EntryValue);
				}
				else if (!IgnoreInvalidLines)
				{
					// A key-value line before any section header is invalid and is dropped only
					// when IgnoreInvalidLines is set.
					throw new FormatException();
				}
			}
			else if (!IgnoreInvalidLines)
			{
				throw new FormatException();
			}
		}

		/// <summary>
		/// Saves the whole INI file content to the hard disk.
		/// </summary>
		/// <param name="Filename">Path and name of the file where the INI file content is to be stored on the hard disk.</param>
		public void Save(string Filename)
		{
			lock (_lockObject)
			{
				try
				{
					if (Log.IsInfoEnabled)
					{
						Log.InfoFormat("Saving INIFile. ('Filename' = '{0}')", Filename);
					}

					// FileMode.Create truncates an existing file before writing, so a failure
					// during the write leaves it partly written.
					StreamWriter fileStreamWriter = new StreamWriter(File.Open(Filename, FileMode.Create));

					fileStreamWriter.Write(this.ToString());
					fileStreamWriter.Flush();
					fileStreamWriter.Close();

					if (Log.IsInfoEnabled)
					{
						Log.InfoFormat("Done saving INIFile.");
					}

					return;
				}
				catch (Exception ex)
				{
					if (Log.IsErrorEnabled)
					{
						Log.Error("INIFile saving", ex);
					}

					throw ex;
				}
			}
		}
	}
}
