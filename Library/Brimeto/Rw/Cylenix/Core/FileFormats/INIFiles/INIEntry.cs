using System;
using System.Collections.ObjectModel;
using System.Text;
using log4net;

namespace Brimeto.Rw.Cylenix.Core.FileFormats.INIFiles
{
	/// <summary>
	/// Container for entry names and corresponding values.
	/// Corresponds to lines in INI sections that end with an "=" sign.
	/// </summary>
	/// <remarks>
	/// Entries are typically created indirectly by instantiating 
	/// INIEntry as collection of INIEntry objects inside INISection instances.
	/// </remarks>
	public class INIEntry
	{
		/// <summary>
		/// One static logger is shared by all entries; every value operation below is logged at
		/// debug level only when that level is enabled.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(typeof(INIEntry));
        readonly Collection<string> _Values;
		readonly INISection _INISection;
		readonly string _Name = string.Empty;

		internal INIEntry(INISection Section, string Name)
		{
			_Name = Name;
			_INISection = Section;
			_Values = new Collection<string>();
		}

		/// <summary>
		/// The values array is copied into a new collection, replacing the empty one the chained
		/// constructor created.
		/// </summary>
		internal INIEntry(INISection Section, string Name, params string[] Values)
			: this(Section, Name)
		{
            _Values = new Collection<string>(new System.Collections.Generic.List<string>(Values));
		}

		/// <summary>
		/// Retrieves the name of a specific INIEntry instance.
		/// </summary>
		public string Name
		{
			get { return _Name; }
		}

        public Collection<string> Values
        {
            get { return _Values; }
        }

		/// <summary>
		/// Gets or sets the entry's values. In case of multiple values they are concat by a delemiter.
		/// </summary>
		/// <remarks>
		/// Contains entry's value including any sub level separater.
		/// </remarks>
		public string Value
		{
			// Multiple values are joined with the owning file's NewLine, for example "a" and "b"
			// give "a\r\nb" with the default setting.
			get
			{
                var sbValue = new StringBuilder();
            
                if (Values.Count > 0)
                    sbValue.Append(Values[0]);

                for (var i = 1; i < Values.Count; i++)
                {
                    sbValue.Append(INISection.INIFile.NewLine);
                    sbValue.Append(Values[i]);
                }

                return sbValue.ToString();
			}
			set
			{
				// Setting Value splits on NewLine again, so a value that contains the file's
				// NewLine string becomes several values.
				Set(value);
			}
		}

		public INISection INISection
		{
			get { return _INISection; }
		}

		/// <summary>
		/// Adds a new value to the pool of values of the entry.
		/// </summary>
		/// <param name="Value">Value the thats added.</param>
		public void Add(string Value)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("Adding value. ('Name' = '{0}', 'Value' = '{1}')", Name, Value);
			}

			// Duplicates are allowed; adding the same value twice stores it twice.
			Values.Add(Value);

			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("Value added. ('Name' = '{0}', 'Value' = '{1}')", Name, Value);
			}
		}

        /// <summary>
        /// Removes a value from the pool of values of the entry.
        /// </summary>
        /// <param name="Value">Value to be removed.</param>
        public void Remove(string Value)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("Removing value. ('Name' = '{0}', 'Value' = '{1}')", Name, Value);
            }

            // Only the first matching value is removed; nothing happens if the value is absent.
            Values.Remove(Value);

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("Value removed. ('Name' = '{0}', 'Value' = '{1}')", Name, Value);
            }
        }

		/// <summary>
		/// Checks if a specific value is contained by the pool of the entrie's values.
		/// </summary>
		/// <param name="Value">Value to be checked.</param>
		/// <returns>True if exists and false otherwise.</returns>
        public bool Exists(string Value)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("Checking if value exists. ('Name' = '{0}', 'Value' = '{1}')", Name, Value);
			}

			var toReturn = Values.Contains(Value);

			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("Done checking value exists. ('Name' = '{0}', 'Value' = '{1}', 'Result' = '{2}')", Name, Value, toReturn);
			}

			return toReturn;
		}

		/// <summary>
		/// Sets an entry value he overrides.
		/// </summary>
		/// <param name="Values">Entry value to be set; multiple values are separated by the file's new line string.</param>
		public void Set(string Values)
		{
			// The lock covers the clear and refill together so other code locking on the same
			// collection never sees it half rebuilt.
			lock (_Values)
			{
				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Setting values. ('Name' = '{0}', 'Values' = '{1}')", Name, Values);
				}

				_Values.Clear();

                // An empty string leaves the entry with no values instead of a single empty value.
                if (Values != string.Empty)
                {
                    // NewLine is used as a regular expression pattern, so a NewLine containing
                    // regex metacharacters splits differently from a plain text match.
                    foreach (var v in System.Text.RegularExpressions.Regex.Split(Values, INISection.INIFile.NewLine))
                    {
                        _Values.Add(v);
                    }
                }

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("Value set. ('Name' = '{0}', 'Values' = '{1}')", Name, Values);
				}
			}
		}

		/// <summary>
		/// Each value becomes its own "name=value" line, so an entry with several values is written
		/// as repeated keys, which Load collects back into one entry.
		/// </summary>
		public override string ToString()
		{
			var sbEntry = new StringBuilder();

            // erster Eintrag
            sbEntry.Append(Name);
            sbEntry.Append(INISection.INIFile.NameValueDelimiter);

            if (Values.Count > 0)
                sbEntry.Append(Values[0]);

            // weitere Mehrfacheinträge extra einfügen:
            for (var i = 1; i < Values.Count; i++)
            {
                sbEntry.Append(INISection.INIFile.NewLine);
                sbEntry.Append(Name);
                sbEntry.Append(INISection.INIFile.NameValueDelimiter);

                sbEntry.Append(Values[i]);
            }

			return sbEntry.ToString();
		}
	}
}
