/*
 * Reads a version 4 licence file for a module request, accepts it only when its serial number
 * equals the one HardwareIdentity collected for this machine, and converts it with
 * TryToModuleInfo, logging each outcome.
 */
using NLog;
using System;
using Brimeto.Rw.Permission.Lic4;
using Brimeto.Rw.Permission;

internal static class LicenseV4Reader
{
    private static readonly Logger Logger = LogManager.GetLogger(ResourceStrings.GetString(1392));

    /// <summary>
    /// Returns false and skips the file when the serial does not match this machine, when the
    /// licence cannot be converted, or when reading throws. request.BuildTime is used as the build time.
    /// </summary>
    internal static bool TryReadV4Module(ModuleRequest request, string path, out ModuleInfo moduleInfo)
    {
        // Set first so every early return and the catch leave it null.
        moduleInfo = null;
        Logger.Info<int, string>(ResourceStrings.GetString(1175), request.ProcessId, path);
        try
        {
            LicenseV4Container container = LicenseV4Container.ReadLicenseFromFile(path);
            if (!MatchesSerialNumber(container.SerialNumber))
            {
                return false;
            }
            if (!container.TryToModuleInfo(request.BuildTime, out moduleInfo))
            {
                Logger.Error(ResourceStrings.GetString(1250) + container);
                return false;
            }
            Logger.Info<int, string, ModuleInfo>(ResourceStrings.GetString(1221), request.ProcessId, path, moduleInfo);
            return true;
        }
        catch (Exception exception)
        {
            Logger.Error(exception, ResourceStrings.GetString(1234), new object[] { request.ProcessId, path });
            return false;
        }
    }

    /// <summary>
    /// Depends on HardwareIdentity having stored a serial; if that serial is null or blank, every
    /// file is rejected. The comparison is exact and case-sensitive.
    /// </summary>
    private static bool MatchesSerialNumber(string serialNumber)
    {
        string expected = HardwareIdentity.SerialNumber;
        if (string.IsNullOrWhiteSpace(expected))
        {
            Logger.Error(ResourceStrings.GetString(1333));
            return false;
        }
        if (serialNumber != expected)
        {
            Logger.Warn(ResourceStrings.GetString(1391) + expected + ResourceStrings.GetString(1398));
            return false;
        }
        return true;
    }
}
