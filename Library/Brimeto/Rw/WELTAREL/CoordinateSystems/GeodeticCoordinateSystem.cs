/*
 * Wraps a coordinate system record from the CsdManagement library as an immutable value that
 * carries its names, EPSG codes, datum, ellipsoid, geoid and CSIB blob. Every factory, whether it
 * starts from a file, a CSIB, a WKT string or a native record, ends in the private Create, which
 * reads the record's fields and calls the constructor. When the record has no CSIB, one is built
 * from it. Deserialize and Serialize move instances to and from files, and equality and hashing
 * compare the stored fields.
 */
using System;
using System.IO;
using System.Text;
using Brimeto.CsdManagementWrapper;
using Brimeto.Rw.WELTAREL.Database;
using Brimeto.Rw.WELTAREL.Exceptions;

namespace Brimeto.Rw.WELTAREL.CoordinateSystems
{
    public sealed class GeodeticCoordinateSystem : IEquatable<GeodeticCoordinateSystem>
    {
        public const string FileExtensionCsib = ".csib";
        public const string FileExtensionJxl = ".jxl";

        /// <summary>
        /// The static constructor runs before the type is first used, so the database singleton is
        /// loaded before any factory queries it.
        /// </summary>
        static GeodeticCoordinateSystem()
        {
            _ = CoordinateSystemDatabase.GetSingleton(false).DatabaseVersion; // Make sure database is pre-loaded
        }

        public static GeodeticCoordinateSystem Deserialize(string file)
        {
            if (!File.Exists(file))
            {
                throw new FileNotFoundException(file, file);
            }
            var ext = Path.GetExtension(file);
            // The extension is lower-cased before matching, so ".JXL" and ".Csib" are accepted;
            // any other extension, including none, throws NotSupportedException.
            switch (ext.ToLowerInvariant())
            {
                case FileExtensionJxl:
                    return DeserializeJxl(file);
                case FileExtensionCsib:
                    // A CSIB file is taken as raw bytes and goes through Create(Csib), which keeps
                    // that Csib instance rather than rebuilding it from the record.
                    return Create(Csib.Create(File.ReadAllBytes(file)));
                default:
                    throw new NotSupportedException(ext);
            }
        }

        private static GeodeticCoordinateSystem DeserializeJxl(string file)
        {
            var jxl = File.ReadAllText(file);
            using var container = new CSMCoordinateSystemContainer();
            CoordinateSystemManagerException.ThrowIfNotSuccess(CsdManagement.csmGetCoordinateSystemFromJxlFile(jxl, false, null, null, container));
            // This call has no null fallback: if no record is selected, Create(ICoordinateSystem)
            // throws ArgumentNullException instead of CSM_E_NOTFOUND.
            using var crs = container.GetSelectedRecord();
            return Create(crs);
        }

        public void Serialize(string file)
        {
            // Unlike Deserialize, this check is case-sensitive, so a path ending in ".CSIB" is
            // rejected.
            if (Path.GetExtension(file) != FileExtensionCsib)
            {
                throw new NotSupportedException(Path.GetExtension(file));
            }

            var bytes = Csib?.Data;
            if (bytes == null || bytes.Length == 0)
            {
                // not possible via public api, this class is immutable.
                throw new InvalidOperationException(ToString());
            }

            using FileStream fs = File.Create(file);
            fs.Write(bytes, 0, bytes.Length);
            fs.Flush(true);
        }

        public static GeodeticCoordinateSystem Create(Csib csib)
        {
            _ = csib ?? throw new ArgumentNullException(nameof(csib));
            // The signed bytes of the given CSIB are imported so the record's fields can be read,
            // and the caller's csib object is then stored unchanged.
            using var blob = new CSMCsibBlobContainer(csib.GetSignedBytes());
            using var container = new CSMCoordinateSystemContainer();
            CoordinateSystemManagerException.ThrowIfNotSuccess(CsdManagement.csmImportCoordSysFromCsib(blob, container));
            // A successful import with no selected record is still treated as a failure and
            // reported as CSM_E_NOTFOUND.
            using var crs = container.GetSelectedRecord() ?? throw new CoordinateSystemManagerException(csmErrorCode.CSM_E_NOTFOUND);
            return Create(crs, csib);
        }

        public static GeodeticCoordinateSystem Create(string wktString)
        {
            using var container = new CSMCoordinateSystemContainer();
            CoordinateSystemManagerException.ThrowIfNotSuccess(CsdManagement.csmGetCoordinateSystemFromWKT(wktString, false, null, null, container));
            using var crs = container.GetSelectedRecord() ?? throw new CoordinateSystemManagerException(csmErrorCode.CSM_E_NOTFOUND);
            // Unlike Create(Csib), a WKT source has no blob, so one is generated from the parsed
            // record.
            var csib = Csib.Create(crs);
            return Create(crs, csib);
        }

        internal static GeodeticCoordinateSystem Create(ICoordinateSystem crs)
        {
            _ = crs ?? throw new ArgumentNullException(nameof(crs));
            var csib = Csib.Create(crs);
            return Create(crs, csib);
        }

        private static GeodeticCoordinateSystem Create(ICoordinateSystem cs, Csib csib)
        {
            // These calls read everything from the native record while it is still alive, because
            // the callers dispose it as soon as this method returns.
            var systemName = cs.SystemName();
            var zoneName = cs.ZoneName();
            var recordName = cs.RecordName();
            var recordIsHidden = cs.RecordIsHidden();
            var datumName = cs.DatumName();
            var datumType = cs.DatumType();
            var datumEPSG = cs.LocalDatumEPSG();
            var globalDatumEPSG = cs.GlobalDatumEPSG();
            var globalDatumName = cs.GlobalDatumName();
            // A missing global datum name is looked up in the database only when the global EPSG
            // is positive. The return value of TryLoadGlobalDatumName is ignored, so
            // globalDatumName takes whatever the out parameter is set to.
            if (string.IsNullOrEmpty(globalDatumName) && globalDatumEPSG > 0)
            {
                CoordinateSystemDatabase.GetSingleton(false).TryLoadGlobalDatumName(globalDatumEPSG, out globalDatumName);
            }
            var datum = new GeodeticDatum(datumName, datumType, datumEPSG, globalDatumEPSG, globalDatumName);
            var ellipsoid = new Ellipsoid(cs.EllipseName(), cs.EllipsoidEPSG());
            var geoid = new Geoid(cs.GeoidName());
            return new GeodeticCoordinateSystem(systemName, zoneName, recordName, recordIsHidden, cs.ProjCSEPSG(), cs.CompdCSEPSG(), datum, ellipsoid, geoid, csib);
        }

        private GeodeticCoordinateSystem(string systemName, string zoneName, string recordName, bool recordIsHidden, uint epsg, uint compoundEPSG, GeodeticDatum datum, Ellipsoid ellipsoid, Geoid geoid, Csib csib)
        {
            SystemName = systemName;
            ZoneName = zoneName;
            RecordName = recordName;
            RecordIsHidden = recordIsHidden;
            // Datum, ellipsoid and geoid must be non-null, while names and csib are stored as
            // given, which is why Serialize reads Csib with a null-conditional.
            Datum = datum ?? throw new ArgumentNullException(nameof(datum));
            Ellipsoid = ellipsoid ?? throw new ArgumentNullException(nameof(ellipsoid));
            Geoid = geoid ?? throw new ArgumentNullException(nameof(geoid));
            Csib = csib;
            // The raw uint codes are converted to EPSG by explicit cast; a zero code is passed
            // through unchanged.
            EPSG = (EPSG)epsg;
            CompoundEPSG = (EPSG)compoundEPSG;
        }

        public string SystemName { get; }

        public string ZoneName { get; }

        public string RecordName { get; }

        public bool RecordIsHidden { get; }

        public EPSG EPSG { get; }

        public EPSG CompoundEPSG { get; }

        public GeodeticDatum Datum { get; }

        public Ellipsoid Ellipsoid { get; }

        public Geoid Geoid { get; }

        public Csib Csib { get; }

        /// <summary>
        /// RecordIsHidden is not compared, so two instances that differ only in that flag are
        /// equal. The parts are compared with object.Equals, which uses their own Equals overrides.
        /// </summary>
        public bool Equals(GeodeticCoordinateSystem? other)
        {
            if (other == null) { return false; }
            // With no == overload shown for this class, this is a reference check that
            // short-circuits comparing an instance with itself.
            if (this == other) { return true; }
            return
                SystemName == other.SystemName &&
                ZoneName == other.ZoneName &&
                RecordName == other.RecordName &&
                EPSG == other.EPSG &&
                CompoundEPSG == other.CompoundEPSG &&
                Equals(Datum, other.Datum) &&
                Equals(Ellipsoid, other.Ellipsoid) &&
                Equals(Geoid, other.Geoid) &&
                Equals(Csib, other.Csib);
        }

        public override bool Equals(object? obj) => Equals(obj as GeodeticCoordinateSystem);

        public override int GetHashCode()
        {
            // The hashed fields match those compared in Equals, so equal instances produce equal
            // hashes.
            HashCode hash = new();
            hash.Add(SystemName);
            hash.Add(ZoneName);
            hash.Add(RecordName);
            hash.Add(EPSG);
            hash.Add(CompoundEPSG);
            hash.Add(Datum);
            hash.Add(Ellipsoid);
            hash.Add(Geoid);
            hash.Add(Csib);
            return hash.ToHashCode();
        }

        public override string ToString()
        {
            StringBuilder sb = new();

            if (!string.IsNullOrEmpty(SystemName))
            {
                sb.Append(SystemName);
            }

            // RecordName is preferred over ZoneName, so only one of them follows the slash. For
            // example, system "A", record "R", zone "Z" gives "A/R".
            if (!string.IsNullOrEmpty(RecordName))
            {
                sb.Append('/');
                sb.Append(RecordName);
            }
            else if (!string.IsNullOrEmpty(ZoneName))
            {
                sb.Append('/');
                sb.Append(ZoneName);
            }

            if (Datum != null && !Datum.IsEmpty)
            {
                sb.Append(" | ");
                sb.Append(nameof(Datum));
                sb.Append(' ');
                sb.Append(Datum);
            }
            if (Ellipsoid != null && !Ellipsoid.IsEmpty)
            {
                sb.Append(" | ");
                sb.Append(nameof(Ellipsoid));
                sb.Append(' ');
                // The Ellipsoid part uses its Name, while Datum and Geoid rely on their ToString
                // overrides. An example result is "A/R | Datum 'D' 7P | Ellipsoid E | Geoid G"
                // followed by the EPSG text when it is valid.
                sb.Append(Ellipsoid.Name);
            }
            if (Geoid != null && !Geoid.IsEmpty)
            {
                sb.Append(" | ");
                sb.Append(nameof(Geoid));
                sb.Append(' ');
                sb.Append(Geoid);
            }
            if (EPSG.IsValid)
            {
                sb.Append(" | ");
                sb.Append(EPSG.ToString());
            }

            return sb.ToString();
        }
    }
}
