/*
 * Turns a licence file in the older format into a ModuleInfo by handing it to LicenseValidator,
 * which reads the file and reports a product code, a result, dates and a serial string whose
 * characters are mapped to feature flags. ModuleRegistry calls it for every file whose header does
 * not give version 4.
 */
using NLog;
using System;
using Brimeto.Rw.Permission.Lic4;
using Brimeto.Rw.Permission;

internal static class LegacyLicenseReader
{
    private static readonly Logger Logger = LogManager.GetLogger(ResourceStrings.GetString(1510));

    internal static bool TryReadLegacyModule(ModuleRequest request, string path, out ModuleInfo moduleInfo)
    {
        Logger.Info<int, string>(ResourceStrings.GetString(1356), request.ProcessId, path);
        try
        {
            LicenseValidator validator = new LicenseValidator(request.ClientInfo, path, request.BuildTime);
            uint productCode;
            // A product code that is not an unsigned integer rejects the file without logging.
            if (!uint.TryParse(validator.ProductCode, out productCode))
            {
                moduleInfo = null;
                return false;
            }
            // Any positive result counts as valid; zero and every negative result map to
            // LicenseExpired, and -8 only changes how the outcome is logged below.
            int result = validator.ValidationResult;
            ModuleInfoStatus status = result > 0 ? ModuleInfoStatus.Valid : ModuleInfoStatus.LicenseExpired;
            // Both dates are stored as UTC ticks.
            long expiryTicks = validator.ExpiryDate.UtcTicks;
            long supportEndTicks = validator.SupportEndDate.UtcTicks;
            // The feature flags come from the validator's serial number string, read one character
            // at a time.
            Features features = ParseLegacyFeatures(validator.SerialNumber);
            moduleInfo = new ModuleInfo(productCode, status, expiryTicks, supportEndTicks, features);
            if (result == -8)
            {
                Logger.Warn<int, ModuleInfo>(ResourceStrings.GetString(1371), request.ProcessId, moduleInfo);
            }
            else
            {
                Logger.Info(ResourceStrings.GetString(1466), new object[] { request.ProcessId, path, result, moduleInfo });
            }
            return true;
        }
        catch (Exception exception)
        {
            // Any exception from reading or validating the file becomes a false return with the
            // error logged, so one bad file does not stop the others from loading.
            Logger.Error(exception, ResourceStrings.GetString(1439), new object[] { request.ProcessId, path });
            moduleInfo = null;
            return false;
        }
    }

    /// <summary>
    /// ORs together one flag per character; for example "13x" gives Feature1 | Feature3, repeated
    /// codes add nothing, and null or empty input gives None.
    /// </summary>
    internal static Features ParseLegacyFeatures(string codes)
    {
        Features features = Features.None;
        if (codes == null)
        {
            return features;
        }
        foreach (char code in codes)
        {
            features |= ParseLegacyFeature(code);
        }
        return features;
    }

    /// <summary>
    /// Maps the digits '1' to '8' to Feature1 to Feature8; any other character gives None.
    /// </summary>
    private static Features ParseLegacyFeature(char p)
    {
        char ch = p;
        switch (ch)
        {
            case '1':
            {
                return Features.Feature1;
            }
            case '2':
            {
                return Features.Feature2;
            }
            case '3':
            {
                return Features.Feature3;
            }
            case '4':
            {
                return Features.Feature4;
            }
            case '5':
            {
                return Features.Feature5;
            }
            case '6':
            {
                return Features.Feature6;
            }
            case '7':
            {
                return Features.Feature7;
            }
            case '8':
            {
                return Features.Feature8;
            }
        }
        return Features.None;
    }
}
