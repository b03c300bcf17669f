/*
 * Converts track metadata items to and from bytes and back. Each item starts with a serializer
 * tag, made of the UTF-8 name bytes and a subtag, then a one-byte item tag, then the item's fields
 * in a fixed order. Every Serialize method sizes a fresh array exactly, writes the header through
 * WriteHeader and then appends its fields. ReadChainageItem and ReadIntervalItem read the
 * serializer tag, dispatch on the item tag to a private reader, and return the position after the
 * item. The subtag selects the field layout a reader expects. No field carries its own tag, so
 * each writer's field order must match its reader's exactly.
 */
using Brimeto.Rw.Core.Track.Metadata.ChainageData;
using System;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;

/// <summary>
/// Holds no mutable state; the only shared data is the name-byte array that every writer and reader
/// uses.
/// </summary>
internal static class TrackMetadataSerializer
{
  private const string SerializerName = "TMeta";
  /// <summary>
  /// Item tags occupy the byte after the serializer tag; the readers and WriteHeader calls use the
  /// literal numbers, which must stay equal to these values, and no item uses 5.
  /// </summary>
  private const byte TrackMainPointTag = 1;
  private const byte VerticalIntersectionPointTag = 2;
  private const byte HorizontalTrackElementTag = 3;
  private const byte HorizontalDirectionChangeElementTag = 4;
  private const byte CantTrackElementTag = 6;
  private const byte GaugeExtensionElementTag = 7;
  private const byte VerticalTrackElementTag = 8;
  private const byte PrecamberElementTag = 9;
  private const byte PantographHeightElementTag = 10;

  /// <summary>
  /// Holds the same text as SerializerName, five bytes in UTF-8; it is passed to both the tag
  /// writer and the tag reader, and its length is part of every buffer size below.
  /// </summary>
  static readonly byte[] SerializerNameBytes = System.Text.Encoding.UTF8.GetBytes("TMeta");

  /*
   * SERIALIZER TAGS
   * TYPE 1 ChainageData.Item
   *  1 TrackMainPoint
   *  2 VerticalIntersectionPoint
   * TYPE 2 IntervalData.Item
   *  3 HorizontalTrackElement
   *  4 HorizontalDirectionChangeElement
   *  6 CantTrackElement
   *  7 GaugeExtensionElement
   *  8 VerticalTrackElement
   *  9 PrecamberElement
   * 10 PantographHeightElement
   *
   * TRACK MAIN POINT
   * 1:byte Serializer tag
   * 1:byte Item tag (1)
   * 1:byte Track main point class
   * 4:int Track main point type
   * 8:double Local chainage
   * --
   * 15:byte
   *
   * VERTICAL INTERSECTION POINT
   * 1:byte Serializer tag
   * 1:byte Item tag (2)
   * 8:double Local chainage
   * 8:double Radius
   * 8:double Virtual elevation
   * --
   * 26:byte
   *
   * HORIZONTAL TRACK ELEMENT
   * 1:byte Serializer tag
   * 1:byte Item tag (3)
   * 4:int Type
   * 8:double Local start chainage
   * 8:double Local end chainage
   * 8:double Radius start
   * 8:double Radius end
   * --
   * 38:byte
   *
   * HORIZONTAL DIRECTION CHANGE ELEMENT
   * 1:byte Serializer tag
   * 1:byte Item tag (4)
   * 8:double Start chainage
   * 8:double Direction change
   * --
   * 18:byte
   *
   * CANT TRACK ELEMENT
   * 1:byte Serializer tag
   * 1:byte Item tag (6)
   * 4:int Ramp type
   * 8:double Local start chainage
   * 8:double Local end chainage
   * 8:double Start cant left
   * 8:double Start cant right
   * 8:double End cant left
   * 8:double End cant right
   * --
   * 54:byte
   *
   * GAUGE EXTENSION ELEMENT
   * 1:byte Serializer tag
   * 1:byte Item tag (7)
   * 8:double Local start chainage
   * 8:double Local end chainage
   * 8:double Start extension left
   * 8:double Start extension right
   * 8:double End extension left
   * 8:double End extension right
   * --
   * 50:byte
   *
   * VERTICAL TRACK ELEMENT
   * 1:byte Serializer tag
   * 1:byte Item tag (8)
   * 8:double Local start chainage
   * 8:double Local end chainage
   * 8:double Start virtual elevation
   * 8:double End virtual elevation
   * 8:double Start radius
   * 8:double End radius
   * 1:byte Type
   * --
   * 51:byte
   * 
   * PRECAMBER ELEMENT
   * 1:byte Serializer tag
   * 1:byte Item tag (9)
   * 8:double Local start chainage
   * 8:double Local end chainage
   * 8:double Mid span
   * --
   * 26:byte
   *
   * PANTOGRAPH HEIGHT ELEMENT
   * 1:byte Serializer tag
   * 1:byte Item tag (10)
   * 8:double Local start chainage
   * 8:double Local end chainage
   * 8:double Pantograph start height
   * 8:double Pantograph end height
   * --
   * 34:byte
   * 
   */

  /// <summary>
  /// Reads an instance of ChainageMetadataItemBase serialized into a byte array.
  /// </summary>
  /// <param name="buffer">Source bytes.</param>
  /// <param name="offset">Position of the serialized item.</param>
  /// <param name="item">The item read.</param>
  /// <returns>Position after the item.</returns>
  public static int ReadChainageItem(byte[] buffer, int offset, out ChainageMetadataItemBase item)
  {
    byte subtag;
    // The subtag comes back alongside the new offset, and each private reader branches on it to
    // choose a field layout.
    offset = ByteConverter.ReadSerializerTag(buffer, offset, SerializerNameBytes, out subtag);

    // Every case returns or throws, so exactly one item tag is read per call. For a buffer from
    // SerializeVerticalIntersection (5+2+8+8+8 = 31 bytes), reading from offset 0 ends at 31,
    // provided the tag reader consumes what WriteSerializerTag wrote.
    while (true)
    {
      byte itemTag = buffer[offset++];
      switch (itemTag)
      {
        case 1:
          item = ReadTrackMainPoint(buffer, ref offset, subtag);
          return offset;
        case 2:
          item = ReadVerticalIntersectionPoint(buffer, ref offset, subtag);
          return offset;
        // Interval tags 3 to 10 also land here, so interval items must be read through
        // ReadIntervalItem.
        default:
          throw new System.NotSupportedException("Item not supported: " + itemTag);
      }
    }
  }

  /// <summary>
  /// Reads an instance of IntervalMetadataItemBase serialized into a byte array.
  /// </summary>
  /// <param name="buffer">Source bytes.</param>
  /// <param name="offset">Position of the serialized item.</param>
  /// <param name="item">The item read.</param>
  /// <returns>Position after the item.</returns>
  public static int ReadIntervalItem(byte[] buffer, int offset, out IntervalMetadataItemBase item)
  {
    byte subtag;
    offset = ByteConverter.ReadSerializerTag(buffer, offset, SerializerNameBytes, out subtag);

    while (true)
    {
      // Same dispatch as for chainage items, but over the interval tags; the returned offset lets
      // a caller read the next item from the same buffer.
      byte itemTag = buffer[offset++];
      switch (itemTag)
      {
        case 3:
          item = ReadHorizontalTrackElement(buffer, ref offset, subtag);
          return offset;
        case 4:
          item = ReadDirectionChange(buffer, ref offset, subtag);
          return offset;
        case 6:
          item = ReadCantTrackElement(buffer, ref offset, subtag);
          return offset;
        case 7:
          item = ReadGaugeExtension(buffer, ref offset, subtag);
          return offset;
        case 8:
          item = ReadVerticalTrackElement(buffer, ref offset, subtag);
          return offset;
        case 9:
          item = ReadPrecamber(buffer, ref offset, subtag);
          return offset;
        case 10:
          item = ReadPantographHeight(buffer, ref offset, subtag);
          return offset;
        // Tag 5 and the chainage tags 1 and 2 end up here.
        default:
          throw new System.NotSupportedException("Item not supported: " + itemTag);
      }
    }
  }

  // ---------------- Chainage data items reader/writer methods ------------------

  internal static byte[] SerializeTrackMainPoint(TrackMainPoint point)
  {
    // The 2 covers the subtag byte and the item tag byte after the name bytes; with "TMeta" this
    // is 5+2+1+4+8 = 20 bytes.
    byte[] buffer = new byte[SerializerNameBytes.Length + 2 + 1 + 4 + 8];
    // Written with subtag 1, the only layout ReadTrackMainPoint accepts.
    int offset = WriteHeader(buffer, 1, 1);
    // Class takes a single byte, so only enum values from 0 to 255 survive the cast unchanged.
    buffer[offset++] = (byte)point.Class;
    offset = ByteConverter.Write(buffer, offset, (int)point.Type);
    offset = ByteConverter.Write(buffer, offset, point.LocalChainage);
    return buffer;
  }

  private static TrackMainPoint ReadTrackMainPoint(byte[] buffer, ref int offset, byte subtag)
  {
    switch (subtag)
    {
      // Layout 1 reads class byte, int type and chainage in the order SerializeTrackMainPoint
      // wrote them.
      case 1:
        TrackMainPointClass pointClass;
        int type;
        double chainage;
        {
          pointClass = (TrackMainPointClass)buffer[offset++];
          offset = ByteConverter.Read(buffer, offset, out type);
          offset = ByteConverter.Read(buffer, offset, out chainage);
        }
        // C# converts any int to the enum without checking that it names a defined member.
        TrackMainPointType pointType = (TrackMainPointType)type;
        return new TrackMainPoint(chainage, pointClass, pointType);
      default:
        throw new System.NotSupportedException("Unknown serializer subtag: " + subtag);
    }
  }

  internal static byte[] SerializeVerticalIntersection(VerticalIntersectionPoint point)
  {
    // 5+2+8+8+8 = 31 bytes: chainage, radius and virtual elevation.
    byte[] buffer = new byte[SerializerNameBytes.Length + 2 + 8 + 8 + 8];
    // Subtag 2 tells the reader that the third double, virtual elevation, is present.
    int offset = WriteHeader(buffer, 2, 2);
    offset = ByteConverter.Write(buffer, offset, point.LocalChainage);
    offset = ByteConverter.Write(buffer, offset, point.Radius);
    offset = ByteConverter.Write(buffer, offset, point.VirtualElevation);
    return buffer;
  }

  private static VerticalIntersectionPoint ReadVerticalIntersectionPoint(byte[] buffer, ref int offset, byte subtag)
  {
    double virtualElevation;
    double chainage;
    {
      // Chainage and radius come first in both layouts, so they are read before the subtag is
      // examined.
      offset = ByteConverter.Read(buffer, offset, out chainage);
    }
    double radius;
    {
      offset = ByteConverter.Read(buffer, offset, out radius);
    }

    switch (subtag)
    {
      case 1:
        // Old data (bad to store serializer subtags to binary data):
        virtualElevation = double.NaN;
        break;
      case 2:
        // Virtual elevation:
        offset = ByteConverter.Read(buffer, offset, out virtualElevation);
        break;
      default:
        // Chainage and radius have already been consumed at this point, but the exception discards
        // the advanced offset.
        throw new System.NotSupportedException("Unknown serializer subtag: " + subtag);
    }

    return new VerticalIntersectionPoint(chainage, radius, virtualElevation);
  }

  // ---------------- Intervak data items reader/writer methods ------------------

  public static byte[] SerializeVerticalTrackElement(VerticalTrackElement element)
  {
    // 5+2+(6×8)+1 = 56 bytes; the trailing byte holds the curve type.
    byte[] buffer = new byte[SerializerNameBytes.Length + 2 + 8 + 8 + 8 + 8 + 8 + 8 + 1];
    // Subtag 2 marks the layout with a trailing type byte; subtag-1 data ends after the six
    // doubles.
    int offset = WriteHeader(buffer, 2, 8);
    offset = ByteConverter.Write(buffer, offset, element.LocalStartChainage);
    offset = ByteConverter.Write(buffer, offset, element.LocalEndChainage);
    offset = ByteConverter.Write(buffer, offset, element.StartVirtualElevation);
    offset = ByteConverter.Write(buffer, offset, element.EndVirtualElevation);
    offset = ByteConverter.Write(buffer, offset, element.StartRadius);
    offset = ByteConverter.Write(buffer, offset, element.EndRadius);
    // The curve type is stored in one byte, so only enum values from 0 to 255 survive the cast.
    buffer[offset++] = (byte)element.VerticalCurveType;
    return buffer;
  }

  private static VerticalTrackElement ReadVerticalTrackElement(byte[] buffer, ref int offset, byte subtag)
  {
    VerticalCurveType curveType;
    double startChainage;
    double endChainage;
    double startElevation;
    double endElevation;
    double startRadius;
    double endRadius;
    // Checking the subtag before any read means an unsupported value throws without consuming
    // payload bytes.
    if (subtag < 1 || subtag > 2)
      throw new System.NotSupportedException("Unknown serializer subtag: " + subtag);

    offset = ByteConverter.Read(buffer, offset, out startChainage);
    offset = ByteConverter.Read(buffer, offset, out endChainage);
    offset = ByteConverter.Read(buffer, offset, out startElevation);
    offset = ByteConverter.Read(buffer, offset, out endElevation);
    offset = ByteConverter.Read(buffer, offset, out startRadius);
    offset = ByteConverter.Read(buffer, offset, out endRadius);

    // After the range check, the default branch can only be subtag 2.
    switch (subtag)
    {
      case 1:
        // Up to P4604 type parabola was used
        curveType = VerticalCurveType.Parabola;
        break;
      default:
        // Reads the trailing type byte that SerializeVerticalTrackElement wrote last.
        curveType = (VerticalCurveType)buffer[offset++];
        break;
    }

    // The constructor groups the values by start and end, while the stream groups them by
    // chainage, elevation and radius; keep this mapping aligned when fields move.
    return new VerticalTrackElement(startChainage, startElevation, startRadius, endChainage, endElevation, endRadius, curveType);
  }

  internal static byte[] SerializeHorizontalTrackElement(HorizontalTrackElement element)
  {
    // 5+2+4+(4×8) = 43 bytes; the type is a 4-byte int placed before the doubles.
    byte[] buffer = new byte[SerializerNameBytes.Length + 2 + 4 + 8 + 8 + 8 + 8];
    int offset = WriteHeader(buffer, 1, 3);
    // The type goes first, and ReadHorizontalTrackElement reads it first.
    offset = ByteConverter.Write(buffer, offset, (int)element.Type);
    offset = ByteConverter.Write(buffer, offset, element.LocalStartChainage);
    offset = ByteConverter.Write(buffer, offset, element.LocalEndChainage);
    offset = ByteConverter.Write(buffer, offset, element.RadiusStart);
    offset = ByteConverter.Write(buffer, offset, element.RadiusEnd);
    return buffer;
  }

  private static HorizontalTrackElement ReadHorizontalTrackElement(byte[] buffer, ref int offset, byte subtag)
  {
    switch (subtag)
    {
      case 1:
        int type;
        double startChainage;
        {
          offset = ByteConverter.Read(buffer, offset, out type);
        }
        {
          offset = ByteConverter.Read(buffer, offset, out startChainage);
        }
        double endChainage;
        double radiusStart;
        double radiusEnd;
        // The cast only uses the already-read type, so doing it before the remaining reads does
        // not affect the byte order.
        HorizontalTrackElementType elementType = (HorizontalTrackElementType)type;
        offset = ByteConverter.Read(buffer, offset, out endChainage);
        offset = ByteConverter.Read(buffer, offset, out radiusStart);
        offset = ByteConverter.Read(buffer, offset, out radiusEnd);
        // The constructor takes the type third, although the stream stores it first.
        return new HorizontalTrackElement(startChainage, endChainage, elementType, radiusStart, radiusEnd);
      default:
        throw new System.NotSupportedException("Unknown serializer subtag: " + subtag);
    }


  }

  internal static byte[] SerializeDirectionChange(HorizontalDirectionChangeElement element)
  {
    // 5+2+8+8 = 23 bytes: start chainage and direction change, with no end chainage.
    byte[] buffer = new byte[SerializerNameBytes.Length + 2 + 8 + 8];
    int offset = WriteHeader(buffer, 1, 4);
    offset = ByteConverter.Write(buffer, offset, element.LocalStartChainage);
    offset = ByteConverter.Write(buffer, offset, element.DirectionChange);
    return buffer;
  }

  private static HorizontalDirectionChangeElement ReadDirectionChange(byte[] buffer, ref int offset, byte subtag)
  {
    switch (subtag)
    {
      case 1:
        offset = ByteConverter.Read(buffer, offset, out double startChainage);
        offset = ByteConverter.Read(buffer, offset, out double directionChange);
        return new HorizontalDirectionChangeElement(startChainage, directionChange);
      default:
        throw new System.NotSupportedException("Unknown serializer subtag: " + subtag);
    }

  }

  internal static byte[] SerializeCantTrackElement(CantTrackElement element)
  {
    // 5+2+4+(6×8) = 59 bytes; the ramp type is an int stored before the six doubles.
    byte[] buffer = new byte[SerializerNameBytes.Length + 2 + 4 + 8 + 8 + 8 + 8 + 8 + 8];
    int offset = WriteHeader(buffer, 1, 6);
    offset = ByteConverter.Write(buffer, offset, (int)element.RampType);
    offset = ByteConverter.Write(buffer, offset, element.LocalStartChainage);
    offset = ByteConverter.Write(buffer, offset, element.LocalEndChainage);
    offset = ByteConverter.Write(buffer, offset, element.StartCantLeft);
    offset = ByteConverter.Write(buffer, offset, element.StartCantRight);
    offset = ByteConverter.Write(buffer, offset, element.EndCantLeft);
    offset = ByteConverter.Write(buffer, offset, element.EndCantRight);
    return buffer;
  }

  /// <summary>
  /// Reads the ramp type, then the chainages, then the cants in left/right pairs, start before end,
  /// matching SerializeCantTrackElement.
  /// </summary>
  private static CantTrackElement ReadCantTrackElement(byte[] buffer, ref int offset, byte subtag)
  {
    switch (subtag)
    {
      case 1:
        int rampType;
        double startChainage;
        {
          offset = ByteConverter.Read(buffer, offset, out rampType);
        }
        {
          offset = ByteConverter.Read(buffer, offset, out startChainage);
        }
        double endChainage;
        double startCantLeft;
        double startCantRight;
        double endCantLeft;
        double endCantRight;
        offset = ByteConverter.Read(buffer, offset, out endChainage);
        offset = ByteConverter.Read(buffer, offset, out startCantLeft);
        offset = ByteConverter.Read(buffer, offset, out startCantRight);
        offset = ByteConverter.Read(buffer, offset, out endCantLeft);
        offset = ByteConverter.Read(buffer, offset, out endCantRight);
        // The int is cast to the ramp enum with no check that it is a defined member.
        CantTrackElementRampType ramp = (CantTrackElementRampType)rampType;
        // The constructor takes the ramp type between the start and end cant values, unlike the
        // stream order.
        return new CantTrackElement(startChainage, endChainage, startCantLeft, startCantRight, ramp, endCantLeft, endCantRight);
      default:
        throw new System.NotSupportedException("Unknown serializer subtag: " + subtag);
    }


  }

  internal static byte[] SerializeGaugeExtension(GaugeExtensionElement element)
  {
    // 5+2+(6×8) = 55 bytes; this is the cant layout without the leading int.
    byte[] buffer = new byte[SerializerNameBytes.Length + 2 + 8 + 8 + 8 + 8 + 8 + 8];
    int offset = WriteHeader(buffer, 1, 7);
    offset = ByteConverter.Write(buffer, offset, element.LocalStartChainage);
    offset = ByteConverter.Write(buffer, offset, element.LocalEndChainage);
    offset = ByteConverter.Write(buffer, offset, element.StartExtensionLeft);
    offset = ByteConverter.Write(buffer, offset, element.StartExtensionRight);
    offset = ByteConverter.Write(buffer, offset, element.EndExtensionLeft);
    offset = ByteConverter.Write(buffer, offset, element.EndExtensionRight);
    return buffer;
  }

  /// <summary>
  /// Field order: start and end chainage, then start left/right, then end left/right, as
  /// SerializeGaugeExtension writes them.
  /// </summary>
  private static GaugeExtensionElement ReadGaugeExtension(byte[] buffer, ref int offset, byte subtag)
  {
    switch (subtag)
    {
      case 1:
        double startChainage;
        double endChainage;
        {
          offset = ByteConverter.Read(buffer, offset, out startChainage);
        }
        {
          offset = ByteConverter.Read(buffer, offset, out endChainage);
        }
        double startExtensionLeft;
        double startExtensionRight;
        double endExtensionLeft;
        double endExtensionRight;
        {
          offset = ByteConverter.Read(buffer, offset, out startExtensionLeft);
          offset = ByteConverter.Read(buffer, offset, out startExtensionRight);
        }
        offset = ByteConverter.Read(buffer, offset, out endExtensionLeft);
        offset = ByteConverter.Read(buffer, offset, out endExtensionRight);
        return new GaugeExtensionElement(startChainage, endChainage, startExtensionLeft, startExtensionRight, endExtensionLeft, endExtensionRight);
      default:
        throw new System.NotSupportedException("Unknown serializer subtag: " + subtag);
    }


  }

  public static byte[] SerializePrecamber(PrecamberElement element)
  {
    // 5+2+(3×8) = 31 bytes, the same length as a vertical intersection point; only the item tag
    // tells them apart.
    byte[] buffer = new byte[SerializerNameBytes.Length + 2 + 8 + 8 + 8];
    int offset = WriteHeader(buffer, 1, 9);
    offset = ByteConverter.Write(buffer, offset, element.LocalStartChainage);
    offset = ByteConverter.Write(buffer, offset, element.LocalEndChainage);
    offset = ByteConverter.Write(buffer, offset, element.MidSpan);
    return buffer;
  }

  /// <summary>
  /// The three doubles are read in write order: start chainage, end chainage, mid span.
  /// </summary>
  private static PrecamberElement ReadPrecamber(byte[] buffer, ref int offset, byte subtag)
  {
    switch (subtag)
    {
      case 1:
        double startChainage;
        {
          offset = ByteConverter.Read(buffer, offset, out startChainage);
        }
        double endChainage;
        {
          offset = ByteConverter.Read(buffer, offset, out endChainage);
        }
        offset = ByteConverter.Read(buffer, offset, out double midSpan);
        return new PrecamberElement(startChainage, endChainage, midSpan);
      default:
        throw new System.NotSupportedException("Unknown serializer subtag: " + subtag);
    }


  }

  public static byte[] SerializePantographHeight(PantographHeightElement element)
  {
    // 5+2+(4×8) = 39 bytes: two chainages and then two heights.
    byte[] buffer = new byte[SerializerNameBytes.Length + 2 + 8 + 8 + 8 + 8];
    int offset = WriteHeader(buffer, 1, 10);
    offset = ByteConverter.Write(buffer, offset, element.LocalStartChainage);
    offset = ByteConverter.Write(buffer, offset, element.LocalEndChainage);
    offset = ByteConverter.Write(buffer, offset, element.PantographStartHeight);
    offset = ByteConverter.Write(buffer, offset, element.PantographEndHeight);
    return buffer;
  }

  /// <summary>
  /// Reads start and end chainage, then start and end height, matching SerializePantographHeight.
  /// </summary>
  private static PantographHeightElement ReadPantographHeight(byte[] buffer, ref int offset, byte subtag)
  {
    switch (subtag)
    {
      case 1:
        double startChainage;
        {
          offset = ByteConverter.Read(buffer, offset, out startChainage);
        }
        double endChainage;
        double startHeight;
        {
          offset = ByteConverter.Read(buffer, offset, out endChainage);
          offset = ByteConverter.Read(buffer, offset, out startHeight);
        }
        offset = ByteConverter.Read(buffer, offset, out double endHeight);
        return new PantographHeightElement(startChainage, endChainage, startHeight, endHeight);
      default:
        throw new System.NotSupportedException("Unknown serializer subtag: " + subtag);
    }


  }

  /// <summary>
  /// Always writes at offset 0, so it is only used on a freshly allocated buffer whose header comes
  /// first. The buffer sizes above assume it returns SerializerNameBytes.Length + 2, which is 7 for
  /// "TMeta".
  /// </summary>
  private static int WriteHeader(byte[] buffer, byte subtag, byte itemTag)
  {
    int offset = 0;
    offset = ByteConverter.WriteSerializerTag(buffer, offset, SerializerNameBytes, subtag);

    // The item tag sits right after the serializer tag, where the two public readers fetch it with
    // a single byte read.
    buffer[offset++] = itemTag;

    return offset;
  }
}
