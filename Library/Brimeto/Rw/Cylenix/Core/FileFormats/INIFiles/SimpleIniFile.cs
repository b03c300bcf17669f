/*
 * Wraps one INIFile tied to a filename and offers typed get and set methods keyed by section and
 * entry name. Every getter goes through GetValueString, which creates a missing section and entry
 * and stores the default's text there, so a read can change the in-memory file. Typed getters
 * format the default with invariant number formatting, parse the stored text back, and return the
 * default on any exception. Setters format the value and overwrite the entry through
 * SetValueString. Dispose calls Save, so a using block writes both reads and writes back to the
 * file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Brimeto.Rw.Cylenix.Core.FileFormats.INIFiles
{
	/// <summary>
	/// Utilitiy class for simple INI file reading and writing.
	/// </summary>
	public class SimpleIniFile : IDisposable
	{
		private readonly INIFile _IniFile = new INIFile();
		string _Filename = "";
		/// <summary>
		/// Day-first pattern with 24-hour time, shared by GetValueDate and SetValueDate.
		/// </summary>
		private readonly string _DateFormat = "dd.MM.yyyy HH:mm:ss";

		private readonly System.Globalization.NumberFormatInfo _Nfi = System.Globalization.NumberFormatInfo.InvariantInfo;

		public SimpleIniFile(string filename)
			: this(filename, "")
		{
		}

		public SimpleIniFile(string filename, string commentDelimiter)
		{
			Load(filename, commentDelimiter);
		}

		public void Load(string filename)
		{
			Load(filename, "");
		}

		public void Load(string filename, string commentDelimiter)
		{
			_Filename = filename;

			// For an empty name or a missing file, nothing is loaded, but _Filename is still kept,
			// so Save can create the file later.
			if (!string.IsNullOrEmpty(_Filename) && File.Exists(_Filename))
			{
                if (!string.IsNullOrEmpty(commentDelimiter))
                {
                    // The delimiter is only replaced when one is given; otherwise INIFile's
                    // default ";" stays.
                    _IniFile.CommentDelimiter = commentDelimiter;
                }
				// Lines are split on INIFile.NewLine ("\r\n"), and lines that do not parse are
				// skipped instead of throwing FormatException.
				_IniFile.Load(_Filename, true /* ignore invalid lines */);
			}
		}

		public void Save()
		{
			if (!string.IsNullOrEmpty(_Filename))
			{
				_IniFile.Save(_Filename);
			}
		}

		public double GetValueDouble(string section, string entry, double defaultValue)
		{
			double val = defaultValue;

			try
			{
				string def = defaultValue.ToString(_Nfi);
				// The default is passed as text so that a missing entry is created holding it;
				// stored text such as "abc" fails to parse and gives defaultValue.
				val = double.Parse(GetValueString(section, entry, def), _Nfi);
			}
			catch
			{
				val = defaultValue;
			}

			return val;
		}

		public void SetValueDouble(string section, string entry, double value)
		{
			string sValue = value.ToString(_Nfi);
			SetValueString(section, entry, sValue);
		}

		public int GetValueInt(string section, string entry, int defaultValue)
		{
			int val = defaultValue;

			try
			{
				string def = defaultValue.ToString(_Nfi);
                val = int.Parse(GetValueString(section, entry, def), _Nfi);
			}
			catch
			{
				val = defaultValue;
			}

			return val;
		}

		public void SetValueInt(string section, string entry, int value)
		{
			string sValue = value.ToString(_Nfi); 
			SetValueString(section, entry, sValue);
		}

		/// <summary>
		/// Returns an list of values in a section
		/// </summary>
		/// <param name="section"></param>
		/// <param name="entry"></param>
		/// <param name="li"></param>
		/// <returns></returns>
		public List<int> GetValueIntList(string section, string entry, List<int> li)
		{
			// Only the first li.Count items are read, and li is filled in place and returned. For
			// example, li = [0,0] with stored "5,x,7" gives [5,0], because "x" becomes 0 and "7"
			// is past the end.
			var ser = GetValueString(section, entry, List2String(li));
			if (ser.Length == 0)
			{
				return li;
			}
			var cb = ser.Split(',');
			for (var i = 0; i < cb.Length; i++)
			{
				if (i >= li.Count)
				{
					break;
				}
				int val;
				try
				{
					// Items are parsed as int with the current culture, so unparsable items
					// become 0.
					val = int.Parse(cb[i]);
				}
				catch
				{
					val = 0;
				}
				li[i] = val;
			}

			return li;
		}

		/// <summary>
		/// Sets a list of values in a section, overwrites existing
		/// </summary>
		/// <param name="section"></param>
		/// <param name="entry"></param>
		/// <param name="li"></param>
        public void SetValueIntList(string section, string entry, List<int> li)
		{
			var sValue = List2String(li);
			SetValueString(section, entry, sValue);
		}

		/// <summary>
		/// internal function
		/// convert list of int to comma separated string
		/// </summary>
		private string List2String(List<int> li)
		{
			var sa = new string[li.Count];
			for (var i = 0; i < li.Count; i++)
			{
				sa[i] = li[i].ToString(_Nfi);
			}
			var ser = string.Join(",", sa);

			return ser;
		}

		public DateTime GetValueDate(string section, string entry, DateTime defaultValue)
		{
			DateTime val = defaultValue;

			try
			{
				var def = defaultValue.ToString(_DateFormat);
				val = DateTime.ParseExact(GetValueString(section, entry, def), _DateFormat, CultureInfo.InvariantCulture);
			}
			catch
			{
				val = defaultValue;
			}

			return val;
		}

		public void SetValueDate(string section, string entry, DateTime value)
		{
			string sValue = value.ToString(_DateFormat);
			SetValueString(section, entry, sValue);
		}

		public bool GetValueBool(string section, string entry, bool defaultValue)
		{
			bool val = defaultValue;

			try
			{
				// The bool is stored as an int: true is written as 1, and any nonzero stored
				// integer reads as true.
				val = Convert.ToBoolean(GetValueInt(section, entry, Convert.ToInt32(defaultValue)));
			}
			catch
			{
				val = defaultValue;
			}

			return val;
		}

		public void SetValueBool(string section, string entry, bool value)
		{
			string sValue = Convert.ToInt32(value).ToString();
			SetValueString(section, entry, sValue);
		}

		public string GetValueString(string section, string entry, string defaultValue)
		{
			// The section is created even on a read.
			INISection sect = GetSection(section, true);
			return GetEntryValue(sect, entry, defaultValue);
		}

		public void SetValueString(string section, string entry, string value)
		{
            INISection sect = GetSection(section, true);
			SetEntryValue(sect, entry, value);
		}

		private INISection GetSection(string sectionName, bool create)
		{
			INISection section = _IniFile.FindSectionByName(sectionName);

			if (section == null & create)
			{
				section = _IniFile.CreateSection(sectionName);
			}
			return section;
		}

        private string GetEntryValue(INISection section, string entryName, string defaultValue)
		{
			INIEntry entry = section.FindEntryByName(entryName);

			if (entry == null)
			{
				// existiert nicht, wird angelegt mit defaultValue
				entry = section.CreateEntry(entryName);
				// INIEntry.Set splits on NewLine; an empty default stores no values, and Value
				// then returns "".
				entry.Value = defaultValue;
			}
			// Multiple values are joined with the file's NewLine.
			return entry.Value;
		}

		private void SetEntryValue(INISection section, string entryName, string value)
		{
			INIEntry entry = section.FindEntryByName(entryName);

			// wenn nicht vorhanden, erstellen
			if (entry == null)
			{
				entry = section.CreateEntry(entryName);
			}

			// Assigning Value replaces every earlier value of the entry.
			entry.Value = value;
		}

		public void Dispose()
		{
			// Nothing is written when the filename is empty.
			Save();
		}
	}
}
