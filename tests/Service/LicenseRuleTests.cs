using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Brimeto.Rw.Permission;
using CodeMeter;
using Xunit;

namespace Tests.Service
{
    public class LicenseRuleTests
    {
        private static ModuleRequest OwnRequest()
        {
            var now = DateTimeOffset.UtcNow.Ticks;
            return new ModuleRequest(Process.GetCurrentProcess(), now, now, now, Path.GetTempPath(), Path.GetTempPath());
        }

        private static CmTime Time(DateTime t) => new CmTime { Year = t.Year, Month = t.Month, Day = t.Day, Hours = t.Hour, Minutes = t.Minute, Seconds = t.Second };

        [Fact]
        public void InstallStopsWhereThisMachineHasNoServiceControlManager()
        {
            Assert.Throws<NotImplementedException>(() => ServiceInstaller2.Install());
        }

        // The first provider's answer stays unless it is invalid and a later one is valid.
        [Theory]
        [InlineData(ModuleInfoStatus.LicenseExpired, ModuleInfoStatus.Valid, ModuleInfoStatus.Valid)]
        [InlineData(ModuleInfoStatus.Valid, ModuleInfoStatus.LicenseExpired, ModuleInfoStatus.Valid)]
        [InlineData(ModuleInfoStatus.LicenseExpired, ModuleInfoStatus.LicenseInvalidForUpdate, ModuleInfoStatus.LicenseExpired)]
        public void AccessCalculatorMergesTwoProvidersAnswers(ModuleInfoStatus first, ModuleInfoStatus second, ModuleInfoStatus merged)
        {
            var merge = typeof(AccessCalculator).GetMethod("Merge", BindingFlags.NonPublic | BindingFlags.Static);
            var modules = new Dictionary<uint, ModuleInfo>();
            merge.Invoke(null, new object[] { modules, new[] { new ModuleInfo(7, first, 0, 0, Features.None) } });
            merge.Invoke(null, new object[] { modules, new[] { new ModuleInfo(7, second, 0, 0, Features.None), new ModuleInfo(3, second, 0, 0, Features.None) } });
            Assert.Equal(merged, modules[7].Status);
            Assert.Equal(2, modules.Count);
        }

        // Without a maintenance end the period runs from activation for 1 + bits 8..11 years (all four: 100),
        // rounded up to the month's end; the low 8 bits are the features.
        [Theory]
        [InlineData(0x305u, "2023-03-31", Features.Feature1 | Features.Feature3)]
        [InlineData(0xF80u, "2119-03-31", Features.Feature8)]
        [InlineData(0x000u, "2020-03-31", Features.None)]
        public void LicenseEntryTakesMaintenanceEndAndFeaturesFromTheFeatureMap(uint featureMap, string maintenanceEnd, Features features)
        {
            var entry = new LicenseEntry(new CmBoxEntry2
            {
                ProductCode = 7, FeatureMap = featureMap, ExpirationTime = Time(DateTime.UtcNow.AddYears(1)),
                MaintenancePeriodEnd = new CmTime { Year = 1970, Month = 1, Day = 1 }, ActivationTime = Time(new DateTime(2019, 3, 10))
            }, new HCMSysEntry());
            Assert.Equal(DateTime.Parse(maintenanceEnd), entry.MaintenanceEnd.Date);
            Assert.Equal(features, entry.Features);
            Assert.True(entry.HasFeatures(features));
            Assert.False(entry.HasFeatures(features | Features.Feature2));
        }

        // Missing handle or expiry gives LicenseExpired; a build after the maintenance end gives LicenseInvalidForUpdate.
        [Theory]
        [InlineData(true, -1, 5, ModuleInfoStatus.LicenseExpired)]
        [InlineData(false, 1, 5, ModuleInfoStatus.LicenseExpired)]
        [InlineData(true, 1, -20, ModuleInfoStatus.LicenseInvalidForUpdate)]
        [InlineData(true, 1, 5, ModuleInfoStatus.Valid)]
        public void LicenseEntryStatusFollowsHandleExpiryAndMaintenance(bool handle, int expiryYears, int maintenanceYears, ModuleInfoStatus status)
        {
            var entry = new LicenseEntry(new CmBoxEntry2
            {
                ProductCode = 7, ExpirationTime = Time(DateTime.UtcNow.AddYears(expiryYears)), MaintenancePeriodEnd = Time(DateTime.UtcNow.AddYears(maintenanceYears))
            }, handle ? new HCMSysEntry() : null);
            using (var request = OwnRequest())
                Assert.Equal(status, entry.GetStatus(request));
        }

        [Fact]
        public void LegacyReaderRejectsAMadeKeyfile()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "keyfile-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                var keyFile = Path.Combine(dir, LicenseValidator.KeyFileName);
                var content = new byte[256];
                new Random(1).NextBytes(content);
                File.WriteAllBytes(keyFile, content);
                using (var request = OwnRequest())
                {
                    Assert.False(LegacyLicenseReader.TryReadLegacyModule(request, keyFile, out var module));
                    Assert.Null(module);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
