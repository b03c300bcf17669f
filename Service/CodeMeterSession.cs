/*
 * Opens a CodeMeter session and caches its licenses by product code. TryOpen creates the API,
 * opens a firm-level system entry and reads the box contents and box info. It returns a session
 * only when the contents call returns a list. TryGetLicense then opens one product-level handle
 * per product code on first request and caches it in LicensesByProduct. ReleaseLicenses and
 * Dispose return those handles, and Dispose then returns the system entry. Every CodeMeter call is
 * followed by LogLastError, which reads the API's last error code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CodeMeter;
using NLog;
using Brimeto.Rw.Permission;

internal sealed class CodeMeterSession : IDisposable
{
    private static readonly Logger logger = LogManager.GetLogger(@"Brimeto.Rw.Permission.Service.ModuleInfoManager");
    private const uint FirmCode = 0x18CB0;

    /// <summary>
    /// A session counts as stale once it is older than 30,000 ms.
    /// </summary>
    public const long SessionTimeoutMs = 30 * 1000;

    /// <summary>
    /// On any failure, mgr is null and the result is false. An API constructor exception is only
    /// logged as a warning; later exceptions are logged as errors.
    /// </summary>
    internal static bool TryOpen(out CodeMeterSession mgr)
    {
        Stopwatch sw = Stopwatch.StartNew();

        // Create API
        Api api;
        try
        {
            api = new Api();
        }
        catch (Exception ex)
        {
            logger.Warn("Failed to create CodeMeter API: {0}: {1}", ex.GetType().Name, ex.Message);
            mgr = null;
            return false;
        }

        try
        {
            // Get system entry
            HCMSysEntry current = OpenSystemEntry(api);
            if (current != null)
            {
                // Get details
                long beforeDetailCall = sw.ElapsedMilliseconds;
                CmBoxEntry2[] boxEntries = api.CmGetBoxContents2(current, CmGetBoxContentsOption.FirmItem, FirmCode, new CmBoxInfo());

                LogLastError(api, $@"CmGetBoxContents2");

                long afterDetailCall = sw.ElapsedMilliseconds;
                // The as cast yields null if the result is not a CmBoxTime; LogModuleInfoDetails
                // then prints ??? for the start time.
                CmBoxTime time = api.CmGetInfo(current, CmGetInfoOption.BoxTime) as CmBoxTime;

                CmBoxInfo[] boxes = api.CmGetBoxes(current, CmGetBoxesOption.AllPorts);

                LogLastError(api, $@"CmGetBoxes");

                long afterVersionCall = sw.ElapsedMilliseconds;

                // The first value is the time elapsed before the contents call, which covers
                // creating the API and opening the system entry. The second covers
                // CmGetBoxContents2, and the third covers CmGetInfo and CmGetBoxes.
                LogModuleInfoDetails(beforeDetailCall, afterDetailCall - beforeDetailCall, afterVersionCall - afterDetailCall, time, boxes);

                if (boxEntries is not null)
                {
                    mgr = new CodeMeterSession(api, current, boxEntries);
                    return true;
                }

                // Runs only when CmGetBoxContents2 returned null. If the older contents call still
                // returns data, the fatal message is logged, but the method still fails.
                if (api.CmGetBoxContents(current, CmGetBoxContentsOption.FirmItem, FirmCode, new CmBoxInfo()) is not null)
                {
                    logger.Fatal("CodeMeter returned a potentially bogus entry reference. This happens when you have more than one License Server running in your network. Terminate all but one and try again.");
                }
            }
        }
        catch (Exception ex)
        {
            logger.Error(ex, "Failed to obtain CodeMeter Entry or Entry Details");
        }

        mgr = null;
        return false;
    }

    private static void LogModuleInfoDetails(long msTotalCmGetBoxContents2, long msCmGetBoxContents2, long msCmGetInfo, CmBoxTime time, CmBoxInfo[] boxes)
    {
        // With no boxes, only the timings are logged, as a warning.
        if (boxes is null || boxes.Length == 0)
        {
            logger.Warn($@"TIMING (msTotal: {msTotalCmGetBoxContents2}, msCmGetBoxContents2: {msCmGetBoxContents2}, msCmGetInfo: {msCmGetInfo})");
            return;
        }

        string s = time?.UtcStart.ToString(@"yyyy-MM-ddTHH\:mm\:ss.fffzzz") ?? @"???";
        foreach (CmBoxInfo b in boxes)
        {
            logger.Info($@"TIMING DATA (box: {b?.BoxMask}, serial: {b?.SerialNumber}, major: {b?.MajorVersion}, minor: {b?.MinorVersion}, start: {s}, msTotal: {msTotalCmGetBoxContents2}, msCmGetBoxContents2: {msCmGetBoxContents2}, msCmGetInfo: {msCmGetInfo})");
        }
    }

    private readonly CodeMeter.Api _api;
    private readonly Stopwatch _sw = Stopwatch.StartNew();

    private CodeMeterSession(Api api, HCMSysEntry hEntry, IReadOnlyCollection<CmBoxEntry2> boxEntries)
    {
        _api = api;
        SystemEntry = hEntry;

        // If several entries share a product code, only the first is kept.
        Dictionary<uint, CmBoxEntry2> boxes = new Dictionary<uint, CmBoxEntry2>(boxEntries.Count);
        foreach (CmBoxEntry2 boxEntry in boxEntries)
        {
            uint id = boxEntry.ProductCode;
            if (!boxes.ContainsKey(id))
            {
                boxes.Add(id, boxEntry);
            }
        }

        EntriesByProduct = boxes;
        // Starts empty; TryGetLicense fills it lazily with one entry per product code.
        LicensesByProduct = new Dictionary<uint, LicenseEntry>(boxes.Count);
    }

    public long SessionAge => _sw.ElapsedMilliseconds;

    public HCMSysEntry SystemEntry { get; }
    public Dictionary<uint, CmBoxEntry2> EntriesByProduct { get; }
    public Dictionary<uint, LicenseEntry> LicensesByProduct { get; }

    /// <summary>
    /// Strictly greater, so a session exactly 30,000 ms old is still fresh.
    /// </summary>
    public bool IsSessionStale()
    {
        return SessionAge > SessionTimeoutMs;
    }

    /// <summary>
    /// Cached entries are returned as they are. A product code that is absent from the box contents
    /// returns false without any CodeMeter call. Otherwise, a product handle is opened and wrapped
    /// in a LicenseEntry.
    /// </summary>
    public bool TryGetLicense(uint id, out LicenseEntry details, bool logCreate = true)
    {
        try
        {
            if (LicensesByProduct.TryGetValue(id, out details))
            {
                return true;
            }

            if (!EntriesByProduct.TryGetValue(id, out CmBoxEntry2 baseModule))
            {
                return false;
            }

            long startCreate = _sw.ElapsedMilliseconds;
            HCMSysEntry hEntry = Create(_api, id);
            long startPopulate = _sw.ElapsedMilliseconds;
            // The entry is built and cached even when Create returned null. It then has no
            // SystemEntry, so FilterLicenses never selects it, and it stays cached for the rest of
            // the session.
            details = new LicenseEntry(baseModule, hEntry);
            long end = _sw.ElapsedMilliseconds;
            if (logCreate)
            {
                logger.Info(hEntry is not null ? @"Created module ({id}) reference in {msCreate} ms and populated details in {msPopulate} ms" : @"Attempted to create module ({id}) reference in {msCreate} ms", id, startPopulate - startCreate, end - startPopulate);
            }

            LicensesByProduct.Add(id, details);
            return true;
        }
        catch (Exception ex)
        {
            // Exceptions are logged and turned into false with details set to null.
            logger.Error(ex, @"Failed to obtain first module (entry) with product code {0}", id);
            details = null;
            return false;
        }
    }

    /// <summary>
    /// Maps CodeMeter license entries to module info.
    /// </summary>
    /// <returns>The module info for each requested module id that has a license entry.</returns>
    public ModuleInfo[] GetModuleInfos(ModuleRequest connectionInfo, uint[] moduleIds)
    {
        // Ids without a box entry are skipped, so the result can be shorter than moduleIds and
        // loses the request order.
        List<ModuleInfo> list = new List<ModuleInfo>(moduleIds.Length);
        foreach (uint id in moduleIds)
        {
            if (TryGetLicense(id, out LicenseEntry details, true))
            {
                list.Add(details.ToModuleInfo(connectionInfo));
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Only entries that hold a handle are candidates. A null id set means every such entry.
    /// </summary>
    internal static IEnumerable<LicenseEntry> FilterLicenses(IEnumerable<LicenseEntry> source, HashSet<uint> whereInModuleIds)
    {
        if (whereInModuleIds is not null)
        {
            return source.Where(x => x.SystemEntry != null && whereInModuleIds.Contains(x.ProductCode));
        }

        return source.Where(x => x.SystemEntry != null);
    }

    /// <summary>
    /// Entries are sorted by product code, removed from the cache, and their handles are released.
    /// The return value lists those codes, for example [3, 7].
    /// </summary>
    public uint[] ReleaseLicenses(HashSet<uint> whereInModuleIds = null)
    {
        List<LicenseEntry> remove = FilterLicenses(LicensesByProduct.Values, whereInModuleIds).OrderBy(x => x.ProductCode).ToList();

        // If not all cached licences were returned to the caller, log a warning message to help with debugging
        if (whereInModuleIds is not null && whereInModuleIds.Count != remove.Count)
        {
            // Lists the requested ids that had no handle in the cache.
            foreach (uint id in whereInModuleIds.Except(remove.Select(x => x.ProductCode)))
            {
                logger.Warn(string.Format("Module was not instance created [id: {0}]", id));
            }
        }

        // None to remove, return an empty array
        if (remove.Count == 0)
        {
            return Array.Empty<uint>();
        }

        logger.Info("Clean: " + string.Join(", ", remove.Select(x => x.ProductCode)));

        foreach (LicenseEntry d in remove)
        {
            // Removing the entry first means a later TryGetLicense opens a new handle rather than
            // reusing the released one.
            LicensesByProduct.Remove(d.ProductCode);
            _api.CmRelease(d.SystemEntry);
            LogLastError(_api, $@"CmRelease");
        }

        return remove.Select(x => x.ProductCode).ToArray();
    }

    /// <summary>
    /// Each id goes through TryGetLicense. On a fresh session the cache is empty, so every known id
    /// gets a new handle.
    /// </summary>
    public void ReacquireLicenses(uint[] ids)
    {
        if (ids is null)
        {
            return;
        }

        // Nothing to acquire, exit quickly
        if (ids.Length == 0)
        {
            return;
        }

        logger.Info(@"Release: " + string.Join(@",", ids));

        foreach (uint id in ids)
        {
            if (!TryGetLicense(id, out LicenseEntry d, false) || d.SystemEntry is null)
            {
                logger.Warn(string.Format(@"Module was not previously requried, no action required [id: {0}]", id));
            }
        }
    }

    public void Dispose()
    {
        // Releases every held product handle before the system entry.
        ReleaseLicenses();
        if (SystemEntry is not null)
        {
            _api.CmRelease(SystemEntry);
            LogLastError(_api, $@"CmRelease");
        }
    }

    /// <summary>
    /// The access carries only the firm code, with no product code; it is used for box queries.
    /// </summary>
    internal static HCMSysEntry OpenSystemEntry(Api api)
    {
        CmAccess2 cmAccess2 = new CmAccess2
        {
            FirmCode = FirmCode,
            Ctrl = CmAccess.Option.Version1
        };
        HCMSysEntry hSys = api.CmAccess2(CmAccessOption.LocalLan, cmAccess2);

        LogLastError(api, $@"CmAccess2 GetSystemEntry");
        return hSys;
    }

    /// <summary>
    /// Same access as OpenSystemEntry plus the product code, giving a handle for one product.
    /// </summary>
    private static HCMSysEntry Create(Api api, uint productCode)
    {
        CmAccess2 cmAccess2 = new CmAccess2
        {
            FirmCode = FirmCode,
            Ctrl = CmAccess.Option.Version1,
            ProductCode = productCode
        };
        HCMSysEntry hSys = api.CmAccess2(CmAccessOption.LocalLan, cmAccess2);

        LogLastError(api, $@"CmAccess2 Create {productCode}");
        return hSys;
    }

    internal static void LogLastError(Api api, string message)
    {
        ErrorCodes2 high = api.CmGetLastErrorCode2();
        // Zero means no error. EntryNotFound is also not logged.
        if ((uint)high == 0u || high == ErrorCodes2.EntryNotFound)
        {
            return;
        }

        uint low = (uint)high;
        string msg = api.CmGetLastErrorText();
        logger.Error($@"{message}: [{low}] {high}: {msg}");
    }
}
