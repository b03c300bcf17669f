/*
 * Turns the native zone-group list into GeodeticSystem objects for use in a foreach, one object
 * per section that ends with the item separator. Each MoveNext cuts out the next section and skips
 * its length prefix. It then asks the native library for that group's zones right away, parses
 * them with GeodeticZoneParser, and copies them into a list before the next section is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Brimeto.CsdManagementWrapper;
using Brimeto.Rw.WELTAREL.Exceptions;

namespace Brimeto.Rw.WELTAREL.Database.Internal;

/// <summary>
/// The returning format from the CsdManagement-dll is quite simple, and goes in the following format:
///    {len}.{systemName}.{[len].{systemName}}.{next_set}
///    
/// There could be 120 items, so the parser must be able to do that efficiently in regard to (managed-)performance.
/// </summary>
internal ref struct GeodeticSystemsParser
{
    private char _itemSeparator;
    private char _propertySeparator;

    private readonly ReadOnlySpan<char> _source;
    private int _startIndex;
    private GeodeticSystem _current;

    public GeodeticSystemsParser(char itemSeparator, char propertySeparator, ReadOnlySpan<char> source)
    {
        _itemSeparator = itemSeparator;
        _propertySeparator = propertySeparator;
        _current = null!;
        _source = source;
        _startIndex = 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly GeodeticSystemsParser GetEnumerator()
    {
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool MoveNext()
    {
        // When _startIndex equals the length, the remainder is empty and the separator search
        // below returns false.
        if (_startIndex > _source.Length) return false;

        var spanRemain = _source[_startIndex..];
        // An item counts only if an item separator ends it, so a last item without one is never
        // yielded. Two adjacent separators give a zero-length section, which also ends
        // enumeration.
        var sectionLength = spanRemain.IndexOf(_itemSeparator);
        if (sectionLength <= 0) return false;
        var section = spanRemain[..sectionLength];

        // With ';' as item separator and '|' as property separator, "12|Italy Lak;" gives a
        // 12-char section and lengthEndIndex 2, bumped to 3, so the name is "Italy Lak" and
        // _startIndex grows by 13. The number itself is never parsed.
        var lengthEndIndex = section.IndexOf(_propertySeparator);
        if (lengthEndIndex <= 0 || ++lengthEndIndex >= section.Length)
            throw new InvalidDataException(section.ToString());
        var zoneGroupName = section[lengthEndIndex..].ToString();

        var zones = new List<GeodeticSystemZone>();
        foreach (var zone in LoadZones(zoneGroupName))
        {
            zones.Add(zone);
        }

        _current = new GeodeticSystem(zoneGroupName, zones);

        _startIndex += sectionLength + 1;
        return true;
    }

    public readonly GeodeticSystem Current
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            return _current!;
        }
    }

    /// <summary>
    /// The container is disposed on return, but the span wraps the string already read from it, so
    /// the returned parser stays usable.
    /// </summary>
    private readonly GeodeticZoneParser LoadZones(string systemName)
    {
        using var stringList = new CSMStringListContainer();
        CoordinateSystemManagerException.ThrowIfNotSuccess(CsdManagement.csmGetListOfZones(systemName, stringList));
        var dataString = stringList.stringList;

        return new GeodeticZoneParser(systemName, _itemSeparator, _propertySeparator, dataString.AsSpan());
    }
}
