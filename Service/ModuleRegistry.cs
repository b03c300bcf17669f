/*
 * Answers module access checks and module list requests for a client process. Each request first
 * waits for HardwareIdentity, then takes that process's modules from the cache or builds them by
 * reading the licence files in the folder named by ClientName. The v4 or legacy reader is chosen
 * from each file's header. Files are merged so that one ModuleInfo remains per module Id, sorted
 * by Id.
 */
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Rw.Permission.Lic4;
using Brimeto.Rw.Permission;

/// <summary>
/// Resolves module licences from a folder of licence files for each request and caches them by the
/// request's ProcessId. An entry leaves the cache only through RemoveModules.
/// </summary>
internal class ModuleRegistry : LicenseProviderBase
{
    private static readonly Logger Logger = LogManager.GetLogger(ResourceStrings.GetString(1846));

    /// <summary>
    /// Keyed by ProcessId; a null value records a load that found no folder or no licence files,
    /// and that load is retried on the next request.
    /// </summary>
    private readonly Dictionary<int, ModuleInfo[]> cache = new Dictionary<int, ModuleInfo[]>();

    public override bool TryCheckAccess(ModuleRequest request, uint moduleId, Features feature, out AccessMode accessMode)
    {
        // If identity collection is not Ready within one second, access is denied without touching
        // the cache.
        if (!HardwareIdentity.WaitForLicenseReady())
        {
            Logger.Warn(ResourceStrings.GetString(2463));
            accessMode = AccessMode.Denied;
            return false;
        }
        ModuleInfo[] modules;
        if (!TryGetCachedModules(request, out modules))
        {
            accessMode = AccessMode.Denied;
            return false;
        }
        // LoadModules keeps one entry per Id, so the first match is the only one.
        ModuleInfo info = modules.FirstOrDefault(module => module.Id == moduleId);
        // Granted only when the module exists, is valid and supports the requested feature;
        // anything else is Denied with false.
        if (info != null && info.IsValid && info.Supports(feature))
        {
            accessMode = AccessMode.Granted;
            return true;
        }
        accessMode = AccessMode.Denied;
        return false;
    }

    public override bool TryGetModules(ModuleRequest request, uint[] moduleIds, out ModuleInfo[] modules)
    {
        if (!HardwareIdentity.WaitForLicenseReady())
        {
            Logger.Warn(ResourceStrings.GetString(2541));
            modules = null;
            return false;
        }
        // A null or empty id list fails without loading anything.
        if (moduleIds == null || moduleIds.Length == 0)
        {
            modules = null;
            return false;
        }
        if (!TryGetCachedModules(request, out modules))
        {
            return false;
        }
        // Ids with no matching module are simply absent, so the result can be empty while the
        // method still returns true.
        modules = modules.Where(module => moduleIds.Contains(module.Id)).ToArray();
        return true;
    }

    public override void RemoveModules(ModuleRequest[] requests)
    {
        // Removing a ProcessId that is not cached does nothing.
        foreach (ModuleRequest request in requests)
        {
            int id = request.ProcessId;
            cache.Remove(id);
            Logger.Info<int, int>(ResourceStrings.GetString(2531), id, cache.Count);
        }
    }

    private bool TryGetCachedModules(ModuleRequest request, out ModuleInfo[] modules)
    {
        if (cache.TryGetValue(request.ProcessId, out modules))
        {
            // A cached null means an earlier load failed; loading is tried again and the cache is
            // updated only on success.
            if (modules != null)
            {
                return true;
            }
            modules = LoadModules(request);
            if (modules == null)
            {
                return false;
            }
            cache[request.ProcessId] = modules;
            Logger.Info<int, int, int>(ResourceStrings.GetString(1544), request.ProcessId, cache.Count, modules.Length);
            return true;
        }

        modules = LoadModules(request);
        // The first result is stored even when null, so the validation logging below runs only on
        // the first failed load for a ProcessId.
        cache.Add(request.ProcessId, modules);
        string count = modules != null ? modules.Length.ToString() : ResourceStrings.GetString(1551);
        Logger.Info<int, int, string>(ResourceStrings.GetString(2524), request.ProcessId, cache.Count, count);
        if (modules == null)
        {
            LogLicenseValidation(request);
        }
        return modules != null;
    }

    private static ModuleInfo[] LoadModules(ModuleRequest request)
    {
        // ClientName is used as the directory path; a missing folder or no matching files gives
        // null, while files that all fail to read give an empty array, which counts as success.
        DirectoryInfo directory = new DirectoryInfo(request.ClientName);
        if (!directory.Exists)
        {
            return null;
        }
        // Sorted oldest first by creation time, so a later file for the same Id replaces an
        // earlier one.
        FileInfo[] files = directory.EnumerateFiles(ResourceStrings.GetString(1656))
            .OrderBy(file => file.CreationTime)
            .ToArray();
        if (files.Length == 0)
        {
            return null;
        }

        Dictionary<uint, ModuleInfo> modules = new Dictionary<uint, ModuleInfo>(files.Length);
        foreach (FileInfo file in files)
        {
            int version = GetLicenseFileVersion(file.FullName);
            ModuleInfo info;
            if (!TryReadModule(request, version, file.FullName, out info))
            {
                continue;
            }
            ModuleInfo existing;
            if (modules.TryGetValue(info.Id, out existing))
            {
                Logger.Warn(string.Format(ResourceStrings.GetString(1654), info.Id));
                // A valid entry is never replaced by an invalid one: an older valid and a newer
                // expired file keep the older, an older expired and a newer valid file take the
                // newer, and two valid files keep the newer.
                if (existing.IsValid && !info.IsValid)
                {
                    Logger.Warn(ResourceStrings.GetString(1713) + file.FullName + ResourceStrings.GetString(1674));
                    continue;
                }
            }
            modules[info.Id] = info;
        }
        return modules.Values.OrderBy(module => module.Id).ToArray();
    }

    private static int GetLicenseFileVersion(string path)
    {
        try
        {
            // Reads the first 21 characters: fewer gives -1, and a header without the expected
            // prefix is treated as version 3. Otherwise the text from index 18 up to the last
            // double quote is parsed, so a quote at index 19 makes Substring(18, 1) the single
            // digit before it. Any read error gives -1.
            char[] header = new char[21];
            using (StreamReader reader = new StreamReader(path))
            {
                if (reader.Read(header, 0, header.Length) < header.Length)
                {
                    return -1;
                }
                string text = new string(header);
                if (!text.StartsWith(ResourceStrings.GetString(1668)))
                {
                    return 3;
                }
                int end = text.LastIndexOf('"');
                int version;
                if (end < 18 || !int.TryParse(text.Substring(18, end - 18), out version))
                {
                    Logger.Warn(ResourceStrings.GetString(1686) + path + ResourceStrings.GetString(1763) + text + ResourceStrings.GetString(1779));
                    return -1;
                }
                return version;
            }
        }
        catch (Exception exception)
        {
            Logger.Error(exception, ResourceStrings.GetString(1741) + path + ResourceStrings.GetString(1779));
            return -1;
        }
    }

    private static bool TryReadModule(ModuleRequest request, int version, string path, out ModuleInfo moduleInfo)
    {
        // Only version 4 uses the v4 reader; 3, -1 and every other value go to the legacy reader.
        if (version == 4)
        {
            return LicenseV4Reader.TryReadV4Module(request, path, out moduleInfo);
        }
        return LegacyLicenseReader.TryReadLegacyModule(request, path, out moduleInfo);
    }

    /// <summary>
    /// Runs the legacy validator against the client folder path itself and writes its result at
    /// trace level after a failed load.
    /// </summary>
    private static void LogLicenseValidation(ModuleRequest request)
    {
        Logger.Info<int, string>(ResourceStrings.GetString(1756), request.ProcessId, request.ClientInfo);
        LicenseValidator validator = new LicenseValidator(request.ClientInfo, request.ClientName, request.BuildTime);
        Logger.Trace<int>(validator.ValidationResult);
    }
}
