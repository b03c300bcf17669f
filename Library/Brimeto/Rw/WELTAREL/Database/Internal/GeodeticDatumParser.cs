using System;
using System.IO;
using System.Runtime.CompilerServices;
using Brimeto.CsdManagementWrapper;
using Brimeto.Rw.WELTAREL.CoordinateSystems;
using Brimeto.Rw.WELTAREL.Exceptions;

namespace Brimeto.Rw.WELTAREL.Database.Internal;

/// <summary>
/// The returning format from the 'database.csdx' is quite simple, and goes in the following format:
///    {get_len_db_items}.{id=x}.{datumName}.{datumType}.{localDatumEpsg}.{globalDatumEpsg}.{globalDatumName}.{[next_item]}
///    
/// There could be 270 items, so the parser must be able to do that efficiently in regard to (managed-)performance.
/// </summary>
internal ref struct GeodeticDatumParser
{
    private char _itemSeparator;
    private char _propertySeparator;

    private readonly ReadOnlySpan<char> _source;
    private int _startIndex;
    private GeodeticDatum? _current;

    public GeodeticDatumParser(char itemSeparator, char propertySeparator, ReadOnlySpan<char> source)
    {
        _itemSeparator = itemSeparator;
        _propertySeparator = propertySeparator;
        _current = null!;
        _source = source;
        _startIndex = 0;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public readonly GeodeticDatumParser GetEnumerator()
    {
        return this;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool MoveNext()
    {
        // Once the last item and its trailing separator are consumed, _startIndex equals the
        // length and the slice below is empty, which ends the loop.
        if (_startIndex > _source.Length) return false;

        var spanRemain = _source[_startIndex..];
        var sectionLength = spanRemain.IndexOf(_itemSeparator);
        // An item with no trailing separator is never returned, so the final item must end with a
        // separator. An empty item also stops parsing.
        if (sectionLength <= 0) return false;
        var section = spanRemain[..sectionLength];

        // We asume the 'id' to come first - there could be a case with a malformed string. To avoid an IndexOutofBounds
        // exception, we do a string-length compare firstly.
        var idEndIndex = section.IndexOf(_propertySeparator);
        // The id must be a non-empty unsigned number followed by at least one more character;
        // anything else throws with the offending section. Only the id is used; the other fields
        // are read from the native record.
        if (idEndIndex <= 0 ||
            !uint.TryParse(section[..idEndIndex].ToString(), out uint id) || ++idEndIndex >= section.Length)
            throw new InvalidDataException(section.ToString());

        // We grab the coordinate-system from the string / csm-collection.
        using var container = new CSMCoordinateSystemContainer();
        CoordinateSystemManagerException.ThrowIfNotSuccess(CsdManagement.csmGetDatumFromCSDSelectionById(id, false, null, null, container));
        using var record = container.GetSelectedRecord();

        var datumName = record.DatumName();
        var type = record.DatumType();
        var localDatumEpsg = record.LocalDatumEPSG();
        var globalDatumEpsg = record.GlobalDatumEPSG();
        var globalDatumName = record.GlobalDatumName();

        _current = new GeodeticDatum(datumName, type, localDatumEpsg, globalDatumEpsg, globalDatumName);

        // Skips the section and its separator. For example, with the separator '|' and the text
        // "12.x|", 5 characters are consumed.
        _startIndex += sectionLength + 1;
        return true;
    }

    public readonly GeodeticDatum Current
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get
        {
            return _current!;
        }
    }
}
