using System;
using CodeMeter;
using NLog;
using Brimeto.Rw.Permission;

/// <summary>
/// Snapshot of one product's box entry. Dates and features are fixed for the object's lifetime, and
/// the handle may be null.
/// </summary>
internal class LicenseEntry
{
    private static readonly Logger logger = LogManager.GetLogger(@"Brimeto.Rw.Permission.Service.ModuleInfoDetails");

    private readonly uint _id;
    private readonly DateTimeOffset _expirationTime;
    private readonly DateTimeOffset _maintenanceTime;
    private readonly Features _features;
    private readonly HCMSysEntry _hSys;

    public LicenseEntry(CmBoxEntry2 cmBoxEntry, HCMSysEntry hSys)
    {
        if (cmBoxEntry is null)
        {
            throw new ArgumentNullException(nameof(cmBoxEntry));
        }

        _id = cmBoxEntry.ProductCode;
        _expirationTime = TimeConvert(cmBoxEntry.ExpirationTime);

        // Only use the maintenance period end when it holds a plausible date
        CmTime dateTime = cmBoxEntry.MaintenancePeriodEnd;
        if (dateTime is not null && dateTime.Year >= 2000)
        {
            _maintenanceTime = TimeConvert(dateTime);
        }
        else
        {
            // Estimate maintenance time from properties provided by CodeMeter
            DateTimeOffset activation = TimeConvert(cmBoxEntry.ActivationTime);
            // Activation time plus the period length from the feature map, then rounded up to
            // month end. For example, activation on 2019-03-10 with bits 8 and 9 set gives
            // 2023-03-10, which becomes 2023-03-31.
            DateTimeOffset estimated = NextActivationTimePeriod(activation, cmBoxEntry.FeatureMap);
            _maintenanceTime = RoundToEndOfMonth(estimated);
        }

        _features = FeaturesConvert(cmBoxEntry.FeatureMap);
        _hSys = hSys;
    }

    internal uint ProductCode => _id;
    internal DateTimeOffset ExpirationTime => _expirationTime;
    internal DateTimeOffset MaintenanceEnd => _maintenanceTime;
    internal Features Features => _features;
    internal HCMSysEntry SystemEntry => _hSys;

    #region Internal helper methods

    /// <summary>
    /// The first failing check decides the status, in this order: missing handle, expiry as of now,
    /// build after expiry, then build after maintenance end. A release built after maintenance
    /// ended but before expiry gets LicenseInvalidForUpdate.
    /// </summary>
    public ModuleInfoStatus GetStatus(ModuleRequest connectionInfo)
    {
        // No sysentry, and if there are no active instances, then go into what looks like
        // the same mode as a revoked seat.
        if (SystemEntry is null)
        {
            logger.Warn(@"License was revoked externally for unknown ID {Id}", ProductCode);
            return ModuleInfoStatus.LicenseExpired;
        }

        if (DateTimeOffset.UtcNow > ExpirationTime)
        {
            logger.Warn(@"License has expired for ID {Id}", ProductCode);
            return ModuleInfoStatus.LicenseExpired;
        }

        DateTimeOffset buildTime = connectionInfo.BuildTime;
        if (buildTime > ExpirationTime)
        {
            logger.Warn(@"License not permitting this release for {Id}, the installed release was built on {PackagingBuildDate}", ProductCode, connectionInfo.ProcessId);
            return ModuleInfoStatus.LicenseExpiredBeforeAppWasBuilt;
        }

        if (buildTime > MaintenanceEnd)
        {
            logger.Warn(@"License not permitting this update for {Id}, the installed release was built on {PackagingBuildDate}", ProductCode, connectionInfo.ProcessId);
            return ModuleInfoStatus.LicenseInvalidForUpdate;
        }

        return ModuleInfoStatus.Valid;
    }

    public bool IsValid(ModuleRequest connectionInfo)
    {
        var result = GetStatus(connectionInfo);
        return result == ModuleInfoStatus.Valid;
    }

    public bool HasFeatures(Features features)
    {
        // True only when every requested bit is set. Requesting no features always passes.
        return (Features & features) == features;
    }

    public ModuleInfo ToModuleInfo(ModuleRequest connectionInfo)
    {
        ModuleInfoStatus status = GetStatus(connectionInfo);
        // Both dates carry a zero offset, so Ticks counts UTC time.
        return new ModuleInfo(ProductCode, status, ExpirationTime.Ticks, MaintenanceEnd.Ticks, Features);
    }

    private static DateTimeOffset TimeConvert(CmTime cmTime)
    {
        return new DateTimeOffset(cmTime.GetDateTime().ToUniversalTime());
    }

    private static Features FeaturesConvert(uint featureMap)
    {
        // Only the least significant 8 bits hold features
        return (Features)(byte)(featureMap & 0x000000FF);
    }

    /// <summary>
    /// Calculates when the next maintenance period is, from the most recent activation time.
    /// </summary>
    /// <param name="activationTime">The beginning of the most recent activation period.</param>
    /// <param name="featureMap">The map that determines how many years are in an activation period.</param>
    private static DateTimeOffset NextActivationTimePeriod(DateTimeOffset activationTime, uint featureMap)
    {
        // Bits 9 to 12 add years to a one-year period; the largest value marks a 100-year period
        int yearsPerPeriod = 1;
        // Bits 8 to 11 weigh 1, 2, 4 and 8. For example, 0x300 gives 1 + 1 + 2 = 4 years. All four
        // bits set sum to 16, which maps to 100, so the result is 1 to 15 or 100.
        for (int bit = 8, shift = 0; bit < 12; bit++, shift++)
        {
            if ((featureMap & (1u << bit)) > 0)
            {
                yearsPerPeriod += 1 << shift;
            }
        }

        if (yearsPerPeriod == 16)
        {
            yearsPerPeriod = 100;
        }

        return activationTime.AddYears(yearsPerPeriod);
    }

    private static DateTimeOffset RoundToEndOfMonth(DateTimeOffset date)
    {
        // Round license expiration time up to the end of the month e.g. 2019-10-24 18:15:00:000 becomes 2019-10-31 18:15:00:000
        int days = DateTime.DaysInMonth(date.Year, date.Month);
        // Milliseconds are dropped; the offset is kept.
        return new DateTimeOffset(date.Year, date.Month, days, date.Hour, date.Minute, date.Second, date.Offset);
    }

    #endregion
}
