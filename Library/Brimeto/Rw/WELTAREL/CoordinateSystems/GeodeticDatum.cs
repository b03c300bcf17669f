/*
 * Describes a geodetic datum through its name, type, local and global EPSG codes and optional
 * global datum name, all fixed at construction. Equality and hashing cover all five values.
 * ToString renders the quoted name followed by a short label for the type.
 */
using Brimeto.CsdManagementWrapper;
using System;
using System.Text;

namespace Brimeto.Rw.WELTAREL.CoordinateSystems
{
    public sealed class GeodeticDatum : IEquatable<GeodeticDatum>
    {
        internal GeodeticDatum(string name, csmDatumTypes type, uint datumEPSG, uint globalDatumEPSG, string? globalName)
        {
            Name = name;
            // The library enum is cast to GeodeticDatumType by numeric value, so the two enums
            // must keep matching underlying values.
            Type = (GeodeticDatumType)type;
            DatumEPSG = (EPSG)datumEPSG;
            GlobalDatumEPSG = (EPSG)globalDatumEPSG;
            GlobalName = globalName;
        }

        public string Name { get; }

        /// <summary>
        /// Gets the datum type
        /// </summary>
        public GeodeticDatumType Type { get; }

        /// <summary>
        /// Gets the datum EPSG Code
        /// </summary>
        public EPSG DatumEPSG { get; }

        /// <summary>
        /// If this datum is based on a high accuracy global reference datum this is the EPSG code for that datum. Otherwise the value will be the Unknown Value.
        /// </summary>
        public EPSG GlobalDatumEPSG { get; }

        /// <summary>
        /// The global name may be null; it comes from the record or from the database lookup done
        /// in GeodeticCoordinateSystem.Create.
        /// </summary>
        public string? GlobalName { get; }

        public bool IsEmpty => string.IsNullOrEmpty(Name);

        /// <summary>
        /// Both codes must be equal and nonzero; for example, local 100 and global 100 gives true,
        /// while two zero codes give false.
        /// </summary>
        public bool IsGlobalReferenceDatum => DatumEPSG == GlobalDatumEPSG && (uint)DatumEPSG > 0;

        public bool Equals(GeodeticDatum? other)
        {
            if (other == null) { return false; }
            if (this == other) { return true; }
            return
                Name == other.Name &&
                Type == other.Type &&
                DatumEPSG == other.DatumEPSG &&
                GlobalDatumEPSG == other.GlobalDatumEPSG &&
                GlobalName == other.GlobalName;
        }

        public override bool Equals(object? obj) => Equals(obj as GeodeticDatum);

        public override int GetHashCode()
        {
            return HashCode.Combine(
                Name,
                Type,
                DatumEPSG,
                GlobalDatumEPSG,
                GlobalName
                );
        }

        public override string ToString()
        {
            // Any type not listed, including an unknown one, maps to an empty label, so only the
            // quoted name is printed.
            var typeName = Type switch
            {
                GeodeticDatumType.Wgs84 => "WGS 1984",
                GeodeticDatumType.Molodensky => nameof(GeodeticDatumType.Molodensky),
                GeodeticDatumType.MultipleRegression => "Multi-Regression",
                GeodeticDatumType.SevenParameter => "7P",
                GeodeticDatumType.GridDatum => "Grid",
                GeodeticDatumType.RtcmDatum => "RTCM",
                _ => string.Empty,
            };

            StringBuilder sb = new();

            if (!string.IsNullOrEmpty(Name))
            {
                sb.Append('\'');
                sb.Append(Name);
                sb.Append('\'');
            }

            // The label is dropped when it equals the unquoted name, ignoring case. For example,
            // Name "grid" with type GridDatum prints "'grid'" instead of "'grid' Grid".
            if (typeName.Length > 0 && !string.Equals(Name, typeName, StringComparison.OrdinalIgnoreCase))
            {
                sb.Append(' ');
                sb.Append(typeName);
            }

            // Trim removes the leading space that is left when Name is empty. For example, a
            // nameless SevenParameter datum prints "7P".
            return sb.ToString().Trim();
        }
    }
}
