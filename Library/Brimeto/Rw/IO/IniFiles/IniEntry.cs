/*
 * Holds an immutable key/value pair with an optional section name, checked once in the
 * constructor. Equality and hashing use key, value and section together, so entries can be
 * compared or kept in hash-based collections.
 */
using System;
using System.Linq;

namespace Brimeto.Rw.IO.IniFiles
{
    public sealed class IniEntry : IEquatable<IniEntry>
    {
        private readonly string _key;
        private readonly string _value;
        private readonly string _section;

        public IniEntry(string key, string value)
            : this(key,value,null)
        {

        }

        public IniEntry(string key, string value, string section)
        {
            // Both checks reject null, empty or any text containing "[", so an entry can never
            // have an empty value.
            if (string.IsNullOrEmpty(key) || key.Contains("[")) throw new ArgumentException("Invalid key" + key+ ". Null or contains invalid chars.");
            if (string.IsNullOrEmpty(value) || value.Contains("[")) throw new ArgumentException("Invalid value" + value + ". Null or contains invalid chars.");
            _key = key;
            _value = value;
            // The section is stored exactly as IniSection.NormalizeName returns it, and Equals
            // compares that stored form.
            _section = IniSection.NormalizeName(section);
        }

        public string Key
        {
            get { return _key; }
        }

        public string Value
        {
            get { return _value; }
        }

        public string Section
        {
            get { return _section; }
        }

        public bool Equals(IniEntry other)
        {
            // The string == comparisons are ordinal and case-sensitive, so keys "Key" and "key"
            // make different entries.
            return other != null && (other.Key == Key && other.Value == Value && other.Section == Section);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IniEntry);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The constructor ensures Key and Value are non-null, but Section may be null, so
                // it hashes as 0.
                var hashCode = Key.GetHashCode();
                hashCode = (hashCode * 397) ^ Value.GetHashCode();
                hashCode = (hashCode * 397) ^ (Section != null ? Section.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            // The section is left out, so entries from different sections can print the same text.
            return Key + "=" + Value;
        }
    }
}
