using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Brimeto.CsdManagementWrapper;
using Brimeto.GeodeticXWrapper;
using Brimeto.Rw.WELTAREL.CoordinateSystems;
using Brimeto.Rw.WELTAREL.Database.Internal;
using Brimeto.Rw.WELTAREL.Exceptions;

namespace Brimeto.Rw.WELTAREL.Database;

/// <summary>
/// This is the main entrypoint for the coordinate-system database. It is a singleton. Use the GetSingleton method to
/// get an instance of it.
/// <p>
/// Keep in mind that the singleton will hold resources for both 'csm' and 'geo' libraries, so do not keep the
/// instance alive for longer than you need.
/// </p><p>
/// It's not safe to use the database while also changing coordinate-systems
/// </p>
/// </summary>
public sealed class CoordinateSystemDatabase
{
    /// <summary>
    /// This indicates that the coordinate-system-database are still installed in the host system.
    /// Please note that the value could change over time if the the database has been re-installed.
    /// </summary>
    public static bool IsInstalled
    {
        // Each read checks the file system again, so the value follows installs and removals while
        // the process runs.
        get
        {
            return TryGetDataFile(out _, out _);
        }
    }

    /// <summary>
    /// Volatile so the lock-free read in GetSingleton sees a fully constructed instance published
    /// by another thread.
    /// </summary>
    private static volatile CoordinateSystemDatabase? _singleton;
    private static readonly object SingletonLock = new object();

    /// <summary>
    /// Filled on first use and kept for the lifetime of this instance; a forced reload creates a
    /// new instance with empty caches.
    /// </summary>
    private GeodeticSystem[]? _zoneSystems;
    private GeodeticDatum[]? _localDatums, _globalDatums;

    /// <summary>
    /// Gains access to the singleton.
    /// </summary>
    /// <param name="forceReload">
    /// The singleton will normally cache the resource in memory, however, if the coordinate-system-database
    /// has been re-installed and you need the latest data, you should tell the singleton to force a reload.
    /// </param>
    /// <returns></returns>
    public static CoordinateSystemDatabase GetSingleton(bool forceReload = false)
    {
        // Cheap lock-free check for the already created singleton.
        if (_singleton != null && !forceReload)
        {
            return _singleton;
        }

        // There is no singleton so we need to lock.
        lock (SingletonLock)
        {
            // Check again to avoid double initialization if 2 or more threads
            // entered this lock-region, before the singleton was created, but is being create.
            if (_singleton != null && !forceReload)
            {
                return _singleton;
            }

            // On failure xmlFilePath holds the last path probed, the fallback XML file, so the
            // exception names that path.
            if (!TryGetDataFile(out var geoDataPath, out var xmlFilePath))
                throw new CoordinateSystemDatabaseNotInstalledException(xmlFilePath);

            // The whole database text is read into memory and handed to the native library in one
            // call; loading must succeed before the data paths are set and the singleton is
            // replaced.
            var result = CsdManagement.csmLoadCoordinateSystemDatabase(File.ReadAllText(xmlFilePath));

            // We cannot load the coordinate-system-database =/
            if (result != csmErrorCode.csmErrorCode_OK)
                throw new CoordinateSystemManagerException(result);

            // Tell 'csm' and 'geo' libraries where they can find auxiliary data.
            CsdManagement.csmSetGeodataPath(geoDataPath);
            // Both native libraries need the same auxiliary data path; setting only one would
            // leave the other without its geodata.
            GeodeticX.geoSetGeodataPath(geoDataPath);

            // And lastly, we must 'forge' the singleton.
            _singleton = new CoordinateSystemDatabase();
        }
        // Reading the field after the lock returns the instance just created, or the one another
        // thread created while this thread waited.
        return _singleton;
    }

    /// <summary>
    /// The .csdx file takes precedence; the .xml file is only probed when it is absent. Both out
    /// values are always assigned, even when false is returned.
    /// </summary>
    private static bool TryGetDataFile(out string geoDataPath, out string xmlFilePath)
    {
        // The 'C:\ProgramData\Brimeto\GeoData' can be assumed to be harded-coded.
        geoDataPath = @"C:\ProgramData\Brimeto\GeoData";
        xmlFilePath = Path.Combine(geoDataPath, "current.csdx");
        // If we can find the .CSDX file there's zero need to look for the .XML file. If it exists then it is an XML
        // file and we are set.
        if (File.Exists(xmlFilePath))
            return true;

        xmlFilePath = Path.Combine(geoDataPath, "CoordSystemDatabase.xml");

        return File.Exists(xmlFilePath);
    }

    /// <summary>
    /// The constructor is private, so the only way to get an instance is via 'GetSingleton' method.
    /// </summary>
    private CoordinateSystemDatabase()
    {
    }

    /// <summary>
    /// The version of the library that fetches the coordinate-systems from the database.
    /// </summary>
    public string LibraryVersion
    {
        get
        {
            return CsdManagement.csmGetVersion();
        }
    }

    /// <summary>
    /// The version of the coordinate-system-database.
    /// </summary>
    public string DatabaseVersion
    {
        get
        {
            return CsdManagement.csmGetCoordinateSystemDatabaseVersion();
        }
    }

    /// <summary>
    /// Get a coordinate-system based on a EPSG-number.
    /// </summary>
    /// <param name="epsg">
    /// The EPSG number of the coordinate-system.
    /// </param>
    /// <param name="includeHiddenRecords">
    /// Whether to include hidden records or not.
    /// <para>
    /// By default the database has a number of systems and zones that are not visible to custumers.
    /// Set this to 'true' to include the hidden records.
    /// </para>
    /// </param>
    public GeodeticCoordinateSystem? SearchByEpsg(EPSG epsg, bool includeHiddenRecords = false)
    {

        using var container = new CSMCoordinateSystemContainer();
        // Any error from the lookup, including an unknown code, is reported as null rather than as
        // an exception.
        var errorCode = CsdManagement.csmGetCoordinateSystemFromCSDByEPSGID(epsg, false, null, null, container);
        if (errorCode != csmErrorCode.csmErrorCode_OK)
        {
            return null;
        }

        var record = container.GetSelectedRecord();
        try
        {
            // Hidden records are filtered after the lookup, so a hidden system returns null
            // exactly like an unknown code unless includeHiddenRecords is set.
            if (record.RecordIsHidden() && !includeHiddenRecords) return null;
            return GeodeticCoordinateSystem.Create(record);
        }
        finally
        {
            record?.Dispose();
        }
    }

    /// <summary>
    /// Finds coordinate-systems that contains the search-string.
    /// </summary>
    /// <param name="search">
    /// The search-string the system have to include to be selected.
    /// </param>
    /// <param name="includeHiddenRecords">
    /// Whether to include hidden records or not.
    /// <para>
    /// By default the database has a number of systems and zones that are not visible to custumers.
    /// Set this to 'true' to include the hidden records.
    /// </para>
    /// </param>
    /// <returns>
    /// Returns a list of coordinate-systems.
    /// </returns>
    public IEnumerable<GeodeticCoordinateSystem> SearchByText(string search, bool includeHiddenRecords = false)
    {
        // A null or empty search returns nothing instead of matching every zone.
        if (string.IsNullOrEmpty(search)) return [];

        // The query is lazy: each enumeration repeats the filter and fetches a default
        // coordinate-system per match from the native library. A match on either the system or the
        // zone name is case-insensitive.
        return GetZoneSystems(includeHiddenRecords)
            .SelectMany(s => s.GetZones(includeHiddenRecords))
            .Where(w => w.SystemName.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0 ||
                        w.ZoneName.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
            .Select(s => s.GetDefaultCoordinateSystem());
    }

    /// <summary>
    /// Returns the list of geodetic-systems. It returns both Local and Global systems.
    /// <p>
    /// Local coordinate-systems are mainly used for people with a traditional education, but almost all developer-
    /// libraries works with Global Coordinate.
    /// </p>
    /// </summary>
    /// <param name="includeHiddenRecords">
    /// Whether to include hidden records or not.
    /// <para>
    /// By default the database has a number of systems and zones that are not visible to custumers.
    /// Set this to 'true' to include the hidden records.
    /// </para>
    /// </param>
    public IEnumerable<GeodeticSystem> GetZoneSystems(bool includeHiddenRecords = false)
    {
        // The cache holds hidden systems too, so one load serves both values of
        // includeHiddenRecords.
        var systems = _zoneSystems ??= LazyLoadAllSystemsAndZones();
        if (!includeHiddenRecords) return systems.Where(w => !w.IsHidden());
        return systems;
    }

    public IEnumerable<GeodeticDatum> LocalDatums
    {
        get
        {
            // Both datum lists are filled by the same load, so either property triggers it for
            // both.
            if (_localDatums == null) LazyLoadAllDatums();
            return _localDatums!;
        }
    }

    public IEnumerable<GeodeticDatum> GlobalDatums
    {
        get
        {
            if (_globalDatums == null) LazyLoadAllDatums();
            return _globalDatums!;
        }
    }

    /// <summary>
    /// Trys loading the name of the database defined global-datum based on its EPSG number.
    /// </summary>
    /// <param name="globalEpsg">
    /// The EPSG number of the global-datum.
    /// </param>
    /// <param name="globalDatumName">
    /// Contains the global-datum name on success, otherwise; it is 'string.empty'.
    /// </param>
    /// <returns>
    /// Success indicator.
    /// </returns>
    internal bool TryLoadGlobalDatumName(uint globalEpsg, out string globalDatumName)
    {
        // If its zero then there is no datum.
        if (globalEpsg == 0)
        {
            // Zero is treated as "no datum" and short-circuits before the datum list is loaded.
            globalDatumName = string.Empty;
            return false;
        }

        var globalDatum = GlobalDatums.FirstOrDefault(f => f.GlobalDatumEPSG == globalEpsg);
        // A missing datum yields null here, which the empty-check below reports as failure.
        globalDatumName = globalDatum?.GlobalName!;

        return !string.IsNullOrEmpty(globalDatumName);
    }

    /// <summary>
    /// Lazy-loads all zones from the database and returns them as 'groups'.
    /// Each group contains the zones that belongs to that particular group.
    /// That is: {ZoneGroups[].Name} contains zones {ZoneGroups[].Zones[].Name}
    /// 
    /// About the name: This is deliverately not called 'GetZoneGroups' because this is an expensive method call
    /// and many developers tend to hide such expensive method calls behind properties - this is not normal behave
    /// when it comes to getters. Getters are supposed to be super-lightweight.
    /// </summary>
    private static GeodeticSystem[] LazyLoadAllSystemsAndZones()
    {
        // Disposing the container frees the native string list after the text has been copied out.
        using var stringList = new CSMStringListContainer();

        // First we load (in a special format) all zones and systems and encapsulate it in a hard-wrapper.
        CoordinateSystemManagerException.ThrowIfNotSuccess(CsdManagement.csmGetListOfZoneGroups(stringList));
        var dataString = stringList.stringList;
        if (string.IsNullOrEmpty(dataString))
            throw new CoordinateSystemManagerException(csmErrorCode.csmErrorCode_Failed);

        char
            stringSeparator = CsdManagement.STRING_SEPARATOR,
            itemSeparator = CsdManagement.ITEM_SEPERATOR;

        // The parser calls the native library once per system to fetch its zones, so this loop is
        // the expensive part.
        var parser = new GeodeticSystemsParser(stringSeparator, itemSeparator, dataString.AsSpan());

        // We use a simple object container to hold our intermediate zone-groupings, as we will have to remove
        // groupings without any zones in them.
        var systemGroups = new List<GeodeticSystem>();
        // The parser is a ref struct enumerator; foreach works through its GetEnumerator and
        // MoveNext pattern rather than IEnumerable.
        foreach (var system in parser)
        {
            // We cannot add system-zones without any zones in them.
            if (system.GetZones(true).Any()) systemGroups.Add(system);
        }

        // The result holds every non-empty system, hidden ones included; callers filter by
        // visibility.
        return systemGroups.ToArray();
    }

    private void LazyLoadAllDatums()
    {
        using var stringList = new CSMStringListContainer();
        CoordinateSystemManagerException.ThrowIfNotSuccess(CsdManagement.csmGetListOfDatums(stringList));
        var dataString = stringList.stringList;

        char
            stringSeparator = CsdManagement.STRING_SEPARATOR,
            itemSeparator = CsdManagement.ITEM_SEPERATOR;

        // Each item costs a native lookup by its id, so the whole datum list is fetched on first
        // access.
        var parser = new GeodeticDatumParser(stringSeparator, itemSeparator, dataString.AsSpan());

        // Empty datums are skipped, the rest is split into local and global datums.
        var localDatums = new List<GeodeticDatum>(60);
        var globalDatums = new List<GeodeticDatum>(800);
        foreach (var datum in parser)
        {
            if (!datum.IsEmpty)
            {
                if (datum.IsGlobalReferenceDatum) globalDatums.Add(datum);
                else localDatums.Add(datum);
            }
        }

        _localDatums = localDatums.ToArray();
        _globalDatums = globalDatums.ToArray();
    }
}

/// <summary>
/// A (static) system with a number of zones in it.
/// </summary>
public sealed class GeodeticSystem
{
    private readonly GeodeticSystemZone[] _zones;

    internal GeodeticSystem(string name, IList<GeodeticSystemZone> zones)
    {
        Name = name;
        // The zones are copied, so later changes to the caller's list do not affect this system.
        _zones = [.. zones];
    }

    /// <summary>
    /// Name of the system. This is usually the static-band names,
    /// like "Assyrian 1930", "Finish KKJ", "Italy Lak" etc.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Returns zone-systems from the database.
    /// <p>
    /// The 'hidden' coordinate-systems are internal coordinate-systems of almost no use for customers.
    /// </p>
    /// </summary>
    /// <param name="includeHiddenRecords">
    /// Whether to include hidden records or not.
    /// <para>
    /// By default the database has a number of systems and zones that are not visible to custumers.
    /// Set this to 'true' to include the hidden records.
    /// </para>
    /// </param>
    public IEnumerable<GeodeticSystemZone> GetZones(bool includeHiddenRecords = false)
    {
        var zones = _zones.AsEnumerable();
        if (!includeHiddenRecords) zones = zones.Where(w => !w.IsHidden());
        return zones;
    }

    /// <summary>
    /// Returns whether the zone is hidden or not.
    /// <p>
    /// The 'hidden' coordinate-systems are internal coordinate-systems of almost no use for customers.
    /// </p>
    /// </summary>
    public bool IsHidden()
    {
        // A system counts as hidden only when every zone is hidden; a system with no zones also
        // counts as hidden, because All is true on an empty sequence.
        return _zones.All(a => a.IsHidden());
    }

    /// <summary>
    /// Returns useful information about this particular system.
    /// </summary>
    public override string ToString()
    {
        return Name;
    }
}

/// <summary>
/// A (dynamic-sub) system with a number of coordinate-systems each with a number of datums in them.
/// </summary>
public sealed class GeodeticSystemZone
{
    internal GeodeticSystemZone(string systemName, string zoneName)
    {
        SystemName = systemName;
        ZoneName = zoneName;
    }

    /// <summary>
    /// Name of the (parent-)system. This is usually the static-band names,
    /// like "Assyrian 1930", "Finish KKJ", "Italy Lak" etc.
    /// </summary>
    public string SystemName { get; }

    /// <summary>
    /// Name of the zone. This is usually the base coordinate-system name,
    /// or the zone-name, like "Lotta", "Gauss-Boaga Est" or "WGS 84".
    /// </summary>
    public string ZoneName { get; }

    /// <summary>
    /// Returns the default coordinate-system associated with this particular zone.
    /// </summary>
    public GeodeticCoordinateSystem GetDefaultCoordinateSystem()
    {
        using var container = new CSMCoordinateSystemContainer();
        // A failed lookup throws here, unlike SearchByEpsg, which returns null.
        CoordinateSystemManagerException.ThrowIfNotSuccess(CsdManagement.csmGetCoordinateSystemFromCSDSelectionDefaults(SystemName, ZoneName, false, null, null, container));
        using var coordinateSystem = container.GetSelectedRecord();
        if (coordinateSystem == null) throw new CoordinateSystemManagerException(csmErrorCode.csmErrorCode_Failed);
        return GeodeticCoordinateSystem.Create(coordinateSystem);
    }

    /// <summary>
    /// Lazy-load whether the record is hidden or not.
    /// </summary>
    private bool? _isHidden;

    /// <summary>
    /// Returns true if the system is hidden from normal customers.
    /// </summary>
    public bool IsHidden()
    {
        // The first call performs a native lookup; the result is cached for this zone object from
        // then on.
        return _isHidden ??= IsHiddenRecord(SystemName, ZoneName);
    }

    /// <summary>
    /// Returns useful information about this particular zone. Mainly intented for debugging.
    /// </summary>
    public override string ToString()
    {
        return ZoneName;
    }

    private static bool IsHiddenRecord(string systemName, string zoneName)
    {
        using var container = new CSMCoordinateSystemContainer();
        var result = CsdManagement.csmGetCoordinateSystemFromCSDSelectionDefaults(systemName, zoneName, false, null, null, container);
        // A zone that cannot be resolved is treated as hidden, so it drops out of the default
        // listings.
        if (result != csmErrorCode.csmErrorCode_OK) return true;
        var coordinateSystem = container.GetSelectedRecord();
        return coordinateSystem.RecordIsHidden();
    }
}
