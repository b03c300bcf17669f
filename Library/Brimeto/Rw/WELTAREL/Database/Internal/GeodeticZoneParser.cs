/*
 * Splits one system's native zone list into GeodeticSystemZone objects, each tagged with the
 * system name given at construction. Parsing only slices strings; each zone looks up later, on
 * first request, whether it is hidden.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Brimeto.Rw.WELTAREL.Exceptions;

namespace Brimeto.Rw.WELTAREL.Database.Internal;

/// <summary>
/// The returning format from the database is quite simple, and goes in the following format:
///    {len}.{zoneName}.{[len].{zoneName}}.{next_set}
///    
/// There could be 120 items, so the parser must be able to do that efficiently in regard to (managed-)performance.
/// </summary>
internal ref struct GeodeticZoneParser
{
    private string _systemName;
    private char _itemSeparator;
    private char _propertySeparator;

    private readonly ReadOnlySpan<char> _source;
    private int _startIndex;
    private GeodeticSystemZone _current;

    public GeodeticZoneParser(string systemName, char itemSeparator, char propertySeparator, ReadOnlySpan<char> source)
    {
        _systemName = systemName;
        _itemSeparator = itemSeparator;
        _propertySeparator = propertySeparator;
        _current = null!;
        _source = source;
        _startIndex = 0;
    }

    /// <summary>
    /// Returns a copy of the struct, so foreach advances the copy and this instance stays at its
    /// start position.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly GeodeticZoneParser GetEnumerator()
    {
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool MoveNext()
    {
        if (_startIndex > _source.Length) return false;

        var spanRemain = _source[_startIndex..];
        var sectionLength = spanRemain.IndexOf(_itemSeparator);
        // Enumeration stops at the first section that is empty or has no item separator after it.
        if (sectionLength <= 0) return false;
        var section = spanRemain[..sectionLength];

        var lengthEndIndex = section.IndexOf(_propertySeparator);
        // Throws for a section with no length prefix or with nothing after its separator, such as
        // "|Lotta" or "7|". The prefix is skipped, not checked.
        if (lengthEndIndex <= 0 || ++lengthEndIndex >= section.Length)
            throw new InvalidDataException(section.ToString());
        var zoneGroupName = section[lengthEndIndex..].ToString();
        _current = new GeodeticSystemZone(_systemName, zoneGroupName);

        _startIndex += sectionLength + 1;
        return true;
    }

    public readonly GeodeticSystemZone Current
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            return _current!;
        }
    }
}
