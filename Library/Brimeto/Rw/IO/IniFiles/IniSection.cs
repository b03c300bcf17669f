namespace Brimeto.Rw.IO.IniFiles
{
    // ReSharper disable once CheckNamespace

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// This class represents an immutable section of an ini file.
    /// </summary>
    public sealed class IniSection : IEnumerable<IniEntry>
    {
        private readonly Dictionary<string, IniEntry> mEntries;
        private readonly string mName;

        /// <summary>
        /// Initializes a new instance of the <see cref="IniSection"/> class.
        /// </summary>
        /// <param name="name">
        /// The name of the section.
        /// </param>
        /// <param name="entries">
        /// The entries of the section.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="entries"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// The collection of <paramref name="entries"/> contains two or more entries with the same key.
        /// <para/>
        /// -or-
        /// <para/>
        /// <paramref name="name"/> is empty or contains invalid symbols: "[", "]", <see cref="Environment.NewLine"/>
        /// </exception>
        public IniSection(string name, IEnumerable<IniEntry> entries)
        {
            if (entries == null)
                throw new ArgumentNullException("entries");

            name = NormalizeName(name);

            mName = name;

            // The dictionary uses the default comparer, so keys are case-sensitive and a key
            // differing only in case counts as distinct.
            var dict = new Dictionary<string, IniEntry>(13);

            // A duplicate key throws, and no section is created.
            foreach (var entry in entries)
            {
                var key = entry.Key;

                if (dict.ContainsKey(key))
                    throw new ArgumentException("The entry collection contains an already defined key: " + key + ".");

                // An entry labelled with another section is copied with this section's normalized
                // name, so every stored entry reports this section.
                if (entry.Section != name)
                {
                    dict.Add(key, new IniEntry(key, entry.Value, name));
                    continue;
                }

                dict.Add(key, entry);
            }

            mEntries = dict;
        }

        /// <summary>
        /// Gets the name of this section.
        /// </summary>
        public string Name
        {
            get { return mName; }
        }

        /// <summary>
        /// Gets the value of the entry with the given key.
        /// </summary>
        /// <value>
        /// The <see cref="IniEntry.Value" /> of the entry.
        /// </value>
        /// <param name="key">The key.</param>
        public string this[string key]
        {
            // An unknown key throws KeyNotFoundException. Use TryGetValue to avoid this.
            get { return mEntries[key].Value; }
        }

        /// <summary>
        /// Gets the number of contained entries.
        /// </summary>
        public int Count
        {
            get { return mEntries.Count; }
        }

        /// <summary>
        /// Determines whether this section contains an entry with the specified key.
        /// </summary>
        /// <param name="key">The key to be tested.</param>
        /// <returns><c>true</c> if an entry with the key exists; otherwise, <c>false</c>.</returns>
        public bool ContainsKey(string key)
        {
            return mEntries.ContainsKey(key);
        }

        /// <summary>
        /// Trys to get the value of the entry with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the key was found; otherwise, <c>false</c>.</returns>
        public bool TryGetValue(string key, out string value)
        {
            if (mEntries.TryGetValue(key, out IniEntry entry))
            {
                value = entry.Value;
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Gets the <see cref="System.Int32"/> value of the entry with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value.</returns>
        public int GetInt(string key)
        {
            return int.Parse(this[key]);
        }

        /// <summary>
        /// Trys to get the <see cref="System.Int32"/> value of the entry with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if key was found; otherwise false.</returns>
        public bool TryGetInt(string key, out int value)
        {
            if (TryGetValue(key, out string strValue))
            {
                // A found key with a non-integer value still throws FormatException rather than
                // returning false.
                value = int.Parse(strValue);
                return true;
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Gets the <see cref="System.Double"/> value of the entry with the specified key using the given format provider for conversion.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="provider">An <see cref="IFormatProvider"/> object that supplies culture-specific format information.</param>
        /// <returns>The value.</returns>
        public double GetDouble(string key, IFormatProvider provider)
        {
            return double.Parse(this[key], provider);
        }

        /// <summary>
        /// Trys to get the <see cref="System.Double"/> value of the entry with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="provider">An <see cref="IFormatProvider"/> object that supplies culture-specific format information.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if key was found; otherwise false.</returns>
        public bool TryGetDouble(string key, IFormatProvider provider, out double value)
        {
            if (TryGetValue(key, out string strValue))
            {
                // Finding the key returns true, but a value that is not a number throws
                // FormatException instead.
                value = double.Parse(strValue, provider);
                return true;
            }

            // NaN rather than 0 marks a missing key, so a missing value cannot be mistaken for a
            // stored 0.
            value = double.NaN;
            return false;
        }

        /// <summary>
        /// Gets the entry for the key converted to the given Enum.
        /// </summary>
        /// <typeparam name="T">The enum type the value should be converted to.</typeparam>
        /// <param name="key">The key.</param>
        /// <returns>The value corresponding to the string contained by the key.</returns>
        /// <exception cref="ArgumentException"><typeparamref name="T"/> is not an enumeration type. </exception>
        public T GetEnum<T>(string key)
        {
            var type = typeof(T);

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (!type.IsEnum)
                throw new ArgumentException(type.Name + " is not Enum");

            // Parsing ignores case. A value that names no member throws ArgumentException.
            return (T)Enum.Parse(type, this[key], true);
        }

        #region IEnumerable<IniEntry> Members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<IniEntry> GetEnumerator()
        {
            return mEntries.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return mEntries.Values.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Strips any number of leading '[' and trailing ']' characters along with surrounding
        /// spaces and tabs. For example, "[ Main ]" becomes "Main" and "[[a]]" becomes "a". A null
        /// name passes through unchanged.
        /// </summary>
        internal static string NormalizeName(string name)
        {
            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (name == null)
                return null;

            var trimmedName = name
                .TrimStart('[', ' ', '\t')
                .TrimEnd(']', ' ', '\t');

            name = trimmedName;

            switch (name.Length)
            {
                case 0:
                    // A name made only of brackets and whitespace, such as "[ ]", is empty after
                    // trimming.
                    throw new ArgumentException("The name of a section cannot be empty.");
                default:
                    // A bracket left inside the name after trimming, as in "a]b", is rejected
                    // because it would break the "[name]" form written by ToString.
                    if (name.Contains("["))
                        throw new ArgumentException("The name of a section contains an invalid character: " + name + ".");

                    if (name.Contains("]"))
                        throw new ArgumentException("The name of a section contains an invalid character: " + name + ".");

                    // Only the Environment.NewLine sequence is checked, so on Windows a lone '\n'
                    // is not caught.
                    if (name.Contains(Environment.NewLine))
                        throw new ArgumentException("The name of a section contains an invalid character: " + name + ".");
                    break;
            }
            return name;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var builder = "[" + Name + "]";

            return builder;
        }
    }
}
