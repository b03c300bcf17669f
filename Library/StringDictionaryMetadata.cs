/*
 * Wraps a read-only map from GenericMetadataDictionaryContent keys to strings as generic metadata
 * and exposes it through IReadOnlyDictionary by forwarding each member to the wrapped map. The
 * byte size is computed from the values before construction and handed to the base class with
 * CurrentVersion. WriteCustomData writes the entry count and then each key as an int with its
 * string, sorted by key, and Deserialize reads the same layout back. No member alters the wrapped
 * map; WithEntry returns a new instance instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track.Metadata.Generic;
using Brimeto.Rw.Core.Track.Metadata.Generic.Dictionary;

/// <summary>
///     Represents generic dictionary metadata.
/// </summary>
internal sealed class StringDictionaryMetadata : GenericMetadata, IReadOnlyDictionary<GenericMetadataDictionaryContent, string>
{
    private const int CurrentVersion = 1;

    /// <summary>
    /// Kept as given, not copied; Copy hands this same map to the new instance.
    /// </summary>
    private readonly IReadOnlyDictionary<GenericMetadataDictionaryContent, string> dictionary;

    public static StringDictionaryMetadata FromEntry(GenericMetadataDictionaryContent key, string value)
    {
        return new StringDictionaryMetadata(new Dictionary<GenericMetadataDictionaryContent, string> { { key, value } });
    }

    /// <summary>
    /// The base call runs ComputeSizeInBytes first, which returns 16 for null, so the null check
    /// here is what throws ArgumentNullException.
    /// </summary>
    public StringDictionaryMetadata(IReadOnlyDictionary<GenericMetadataDictionaryContent, string> dictionary)
        : base(ComputeSizeInBytes(dictionary), GenericMetadataType.StringDictionary, CurrentVersion)
    {
        this.dictionary = dictionary ?? throw new ArgumentNullException(nameof(dictionary));
    }

    /// <summary>
    /// Copies the entries into a new Dictionary and then adds or overwrites the key, so this
    /// instance keeps its own map. The new instance's constructor computes the size again.
    /// </summary>
    internal StringDictionaryMetadata WithEntry(GenericMetadataDictionaryContent key, string value)
    {
        var dictionary = this.dictionary.ToDictionary(i => i.Key, i => i.Value);
        dictionary[key] = value;
        return new StringDictionaryMetadata(dictionary);
    }

    /// <summary>
    /// Starts at 16 and adds, per entry, 4 bytes for the int key plus ByteConverter.SizeOf of its
    /// value; an empty map gives 16.
    /// </summary>
    private static int ComputeSizeInBytes(IReadOnlyDictionary<GenericMetadataDictionaryContent, string> dictionary)
    {
        var size = 16;
        if (dictionary == null)
        {
            return size;
        }

        foreach (var item in dictionary.Values)
        {
            size += 4 + ByteConverter.SizeOf(item);
        }

        return size;
    }

    protected override int WriteCustomData(byte[] buffer, int offset)
    {
        var wrappedDictionary = this.dictionary;

        offset = ByteConverter.Write(buffer, offset, wrappedDictionary.Count);
        // Sorting by key makes equal maps produce the same bytes whatever their enumeration order.
        foreach (var kv in wrappedDictionary.OrderBy(i => i.Key)) // OrderBy: Get a stable order!
        {
            offset = ByteConverter.Write(buffer, offset, (int)kv.Key);
            offset = ByteConverter.Write(buffer, offset, kv.Value);
        }

        return offset;
    }

    /// <summary>
    /// A key repeated in the buffer makes Dictionary.Add throw ArgumentException; each key int is
    /// cast straight to the enum.
    /// </summary>
    internal static int Deserialize(int version, byte[] buffer, int offset, out GenericMetadata metadata)
    {
        if (version > CurrentVersion) { throw new NotSupportedException(version.ToString()); }

        offset = ByteConverter.Read(buffer, offset, out int count);
        var result = new Dictionary<GenericMetadataDictionaryContent, string>(count);

        for (var i = 0; i < count; i++)
        {
            offset = ByteConverter.Read(buffer, offset, out int key);
            offset = ByteConverter.Read(buffer, offset, out string value);

            result.Add((GenericMetadataDictionaryContent)key, value);
        }

        metadata = new StringDictionaryMetadata(result);
        return offset;
    }

    internal override bool SupportsTransform => true;

    internal override void Transform(Func<double, double> transform) { }

    /// <summary>
    /// Equal when the other is a StringDictionaryMetadata with the same count and, for each key
    /// here, a value equal by ordinal string comparison. With equal counts this also means the key
    /// sets match. Two null values count as equal.
    /// </summary>
    public override bool Equals(GenericMetadata other)
    {
        if (!(other is StringDictionaryMetadata casted))
        {
            return false;
        }

        if (casted.Count != Count)
        {
            return false;
        }

        foreach (var kv in this.dictionary)
        {
            if (!casted.TryGetValue(kv.Key, out var val) || !string.Equals(kv.Value, val))
            {
                return false;
            }
        }

        return true;
    }


    internal override GenericMetadata Copy()
    {
        return new StringDictionaryMetadata(this.dictionary);
    }


    public int Count => this.dictionary.Count;
    public IEnumerable<GenericMetadataDictionaryContent> Keys => this.dictionary.Keys;
    public IEnumerable<string> Values => this.dictionary.Values;

    public string this[GenericMetadataDictionaryContent key] => this.dictionary[key];

    public bool ContainsKey(GenericMetadataDictionaryContent key)
    {
        return this.dictionary.ContainsKey(key);
    }

    public bool TryGetValue(GenericMetadataDictionaryContent key, out string value)
    {
        return this.dictionary.TryGetValue(key, out value);
    }

    public IEnumerator<KeyValuePair<GenericMetadataDictionaryContent, string>> GetEnumerator()
    {
        return this.dictionary.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return ((System.Collections.IEnumerable)this.dictionary).GetEnumerator();
    }
}
