/*
 * Converts a parsed v4 licence into a ModuleInfo, taking its status from today's UTC date and the
 * application's build time, and its features from the licence's module codes.
 */
using System;
using Brimeto.Rw.Permission.Lic4;
using Brimeto.Rw.Permission;

internal static class LicenseV4Extensions
{
    /// <summary>
    /// Fails with a null moduleInfo when the licence is null or its ProgramID is not an unsigned
    /// integer; otherwise it always succeeds.
    /// </summary>
    internal static bool TryToModuleInfo(this LicenseV4Container license, DateTimeOffset buildTime, out ModuleInfo moduleInfo)
    {
        uint programId;
        if (license == null || !uint.TryParse(license.ProgramID, out programId))
        {
            moduleInfo = null;
            return false;
        }
        ModuleInfoStatus status = GetStatus(license, buildTime);
        long expirationTicks = new DateTimeOffset(license.DateExpiration).Ticks;
        long updateEndTicks = new DateTimeOffset(license.DateUpdateEnd).Ticks;
        Features features = ParseFeatureCodes(license.Modules);
        moduleInfo = new ModuleInfo(programId, status, expirationTicks, updateEndTicks, features);
        return true;
    }

    /// <summary>
    /// Checks run in order and the first match wins. Outside the begin-to-expiration window the
    /// licence is expired. Otherwise a build time after expiration gives
    /// LicenseExpiredBeforeAppWasBuilt, and a build time after the update end gives
    /// LicenseInvalidForUpdate. For example, a licence current today whose update period ended
    /// before the build returns LicenseInvalidForUpdate.
    /// </summary>
    private static ModuleInfoStatus GetStatus(LicenseV4Container license, DateTimeOffset buildTime)
    {
        DateTime now = DateTime.UtcNow;
        // Only the date part of the UTC time is compared, so if DateExpiration has no time part
        // the licence still counts as current on its expiration day.
        DateTime today = new DateTime(now.Year, now.Month, now.Day);
        if (today < license.DateBegin)
        {
            return ModuleInfoStatus.LicenseExpired;
        }
        if (today > license.DateExpiration)
        {
            return ModuleInfoStatus.LicenseExpired;
        }
        // DateExpiration is converted implicitly to a DateTimeOffset for this comparison with
        // buildTime.
        if (buildTime > license.DateExpiration)
        {
            return ModuleInfoStatus.LicenseExpiredBeforeAppWasBuilt;
        }
        if (buildTime > license.DateUpdateEnd)
        {
            return ModuleInfoStatus.LicenseInvalidForUpdate;
        }
        return ModuleInfoStatus.Valid;
    }

    /// <summary>
    /// Each character '1' to '8' adds its flag and any other character is ignored; for example "28"
    /// gives Feature2 | Feature8, and null gives None.
    /// </summary>
    internal static Features ParseFeatureCodes(string codes)
    {
        Features features = Features.None;
        if (codes == null)
        {
            return features;
        }
        foreach (char code in codes)
        {
            features |= ParseFeatureCode(code);
        }
        return features;
    }

    private static Features ParseFeatureCode(char p)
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
