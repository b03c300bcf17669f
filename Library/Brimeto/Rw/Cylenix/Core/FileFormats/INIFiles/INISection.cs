using System;
using System.Collections.ObjectModel;
using System.Text;
using log4net;

namespace Brimeto.Rw.Cylenix.Core.FileFormats.INIFiles
{
	/// <summary>
	/// Contaner for entries.
	/// </summary>
	/// <remarks>
	/// Sections are typically created indirectly by instantiating 
	/// INISection as collection of INISection inside INIFile instances.
	/// </remarks>	
	public class INISection : System.Collections.Generic.IEnumerable<INIEntry>
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof (INISection));

        /// <summary>
        /// Collection of all entries.
        /// </summary>
		readonly Collection<INIEntry> _Entries;
		/// <summary>
		/// Each section keeps its owning file so entries can read the file's NewLine and delimiter
		/// when formatting.
		/// </summary>
		readonly INIFile _INIFile;
		readonly string _Name = string.Empty;

		internal INISection(INIFile INIFile, string Name)
		{
			_Entries = new Collection<INIEntry>();
			_INIFile = INIFile;
			_Name = Name;
		}

		/// <summary>
		/// Gets the name of a INISection instance.
		/// </summary>
		public string Name
		{
			get { return _Name; }
		}

		/// <summary>
		/// Gets an INIEntry element in the section matching the name.
		/// </summary>
		public INIEntry this[string Name]
		{
			get
			{
				lock (_Entries)
				{
					INIEntry toReturn = FindEntryByName(Name);

					if (toReturn == null)
					{
						// The indexer throws for a missing entry; FindEntryByName returns null
						// instead.
						throw new ArgumentOutOfRangeException();
					}

					return toReturn;
				}
			}
		}

		public INIFile INIFile
		{
			get { return _INIFile; }
		}

		/// <summary>
		/// Creates a new INIEntry.
		/// </summary>
		/// <param name="Name">Name of the entry to be created.</param>
		/// <returns>INIEntry object that can be used to manipulate the entry's values.</returns>
		public INIEntry CreateEntry(string Name)
		{
			lock (_Entries)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Creating entry. ('Name' = '{0}')", Name);
				}

				// Entry names are unique within a section and compared case-sensitively.
				if (FindEntryByName(Name) != null)
				{
					var error = new ArgumentException("Entry exists already.");

				    if (Log.IsErrorEnabled)
					{
						Log.Error(error.Message, error);
					}

					throw error;
				}

				INIEntry newEntry = new INIEntry(this, Name);

				_Entries.Add(newEntry);

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Entry created. ('Name' = '{0}')", Name);
				}

				return newEntry;
			}
		}

		/// <summary>
		/// Creates a new INIEntry.
		/// </summary>
		/// <param name="Name">Name of the entry to be created.</param>
		/// <param name="Values">Values of the entry to be created.</param>
		/// <returns>INIEntry object that can be used to manipulate the entry's values.</returns>
		public INIEntry CreateEntry(string Name, params string[] Values)
		{
			lock (_Entries)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Creating entry. ('Name' = '{0}')", Name);
				}

				if (FindEntryByName(Name) != null)
				{
					var error = new ArgumentException("Entry exists already.");

				    if (Log.IsErrorEnabled)
					{
						Log.Error(error.Message, error);
					}

					throw error;
				}

				// Unlike the single-argument overload, this seeds the entry with the given values
				// in order.
				INIEntry newEntry = new INIEntry(this, Name, Values);

				_Entries.Add(newEntry);

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Entry created. ('Name' = '{0}')", Name);
				}

				return newEntry;
			}
		}

		/// <summary>
		/// Removes an entry from the section.
		/// </summary>
		/// <param name="Name">Name of the entry to be removed.</param>
		public void RemoveEntry(string Name)
		{
			lock (_Entries)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Removing entry. ('Name' = '{0}')", Name);
				}

				INIEntry entry = FindEntryByName(Name);

				if (entry == null)
				{
					var error = new ArgumentException("Entry does not exist.");

				    if (Log.IsErrorEnabled)
					{
						Log.Error(error.Message, error);
					}

					throw error;
				}

				// Removing an entry drops all of its values at once.
				_Entries.Remove(entry);

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Entry removed. ('Name' = '{0}')", Name);
				}
			}
		}

		/// <summary>
		/// Finds an entry by name.
		/// </summary>
		/// <param name="Name">Name of the entry to look for.</param>
		/// <returns>Found entry. Is null when no match is found.</returns>
		public INIEntry FindEntryByName(string Name)
		{
			INIEntry toReturn = null;

			lock (_Entries)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Finding entry by name. ('Name' = '{0}')", Name);
				}

				foreach (INIEntry entry in _Entries)
				{
					if (entry.Name == Name)
					{
						toReturn = entry;
						break;
					}
				}

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Entry found by name. ('Name' = '{0}', 'Found' = '{1}')", Name, (toReturn != null));
				}
			}

			return toReturn;
		}


		/// <summary>
		/// Checks if an entry exists or not.
		/// </summary>
		/// <param name="Name">Name of the entry to be checked.</param>
		/// <returns>True if an entry with the name exists and false otherwise.</returns>
		public bool EntryExists(string Name)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("Checking if entry exists. ('Name' = '{0}')", Name);
			}

			var toReturn = (FindEntryByName(Name) != null);

			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("Done checking if entry exists. ('Name' = '{0}', 'Result' = '{1}')", Name, toReturn);
			}

			return toReturn;
		}

		#region IEnumerable Members

		public System.Collections.Generic.IEnumerator<INIEntry> GetEnumerator()
		{
			return _Entries.GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _Entries.GetEnumerator();
		}

		#endregion

		public INIEntry GetOrAddEntry(string Name)
		{
			INIEntry toReturn = null;

			lock (_Entries)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Get or add entry. ('Name' = '{0}')", Name);
				}

				toReturn = FindEntryByName(Name);

				if (toReturn == null)
				{
					// Lookup and creation share one lock so concurrent callers on this section
					// cannot create the same entry twice.
					toReturn = CreateEntry(Name);
				}

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Got or added entry. ('Name' = '{0}', 'Found' = '{1}')", Name, (toReturn != null));
				}
			}

			return toReturn;
		}

		public override string ToString()
		{
			StringBuilder toReturn = new StringBuilder();

			// The header is written without trimming, so a name with outer spaces will not match
			// the same name once reloaded, because Load trims lines.
			toReturn.Append("[" + Name + "]" + INIFile.NewLine);

			lock (_Entries)
			{
				// Entries are written in insertion order, and a multi-valued entry expands to
				// several lines.
				foreach (INIEntry entry in this)
				{
					toReturn.Append(entry + INIFile.NewLine);
				}
			}

			return toReturn.ToString();
		}
	}
}
