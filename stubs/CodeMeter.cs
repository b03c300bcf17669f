// Stand-in for the CodeMeter runtime API (namespace CodeMeter) and its licence dongle/server, which are not
// part of this code base. Only the members the permission service calls. No box is ever found: every access
// returns no entry and the last error is EntryNotFound.
using System;

namespace CodeMeter
{
    public enum CmAccessOption : uint { LocalLan = 0 }

    public enum CmGetBoxContentsOption : uint { FirmItem = 0 }

    public enum CmGetInfoOption : uint { BoxTime = 0 }

    public enum CmGetBoxesOption : uint { AllPorts = 0 }

    public enum ErrorCodes2 : uint { EntryNotFound = 200 }

    public class CmAccess
    {
        public enum Option : uint { Version1 = 0 }
    }

    public class HCMSysEntry
    {
    }

    public class CmAccess2
    {
        public uint FirmCode { get; set; }
        public CmAccess.Option Ctrl { get; set; }
        public uint ProductCode { get; set; }
    }

    public class CmTime
    {
        public int Year { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }

        public DateTime GetDateTime() => new DateTime(Year, Month, Day, Hours, Minutes, Seconds, DateTimeKind.Utc);
    }

    public class CmBoxTime
    {
        public CmTime BoxTime { get; set; }
        public CmTime SystemTime { get; set; }
        public CmTime CertifiedTime { get; set; }
        public DateTime UtcStart { get; set; }
    }

    public class CmBoxInfo
    {
        public uint BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public uint MajorVersion { get; set; }
        public uint MinorVersion { get; set; }
    }

    public class CmBoxEntry2
    {
        public uint ProductCode { get; set; }
        public uint FeatureMap { get; set; }
        public CmTime ExpirationTime { get; set; }
        public CmTime MaintenancePeriodEnd { get; set; }
        public CmTime ActivationTime { get; set; }
    }

    public class Api
    {
        private ErrorCodes2 lastError;

        public HCMSysEntry CmAccess2(CmAccessOption option, CmAccess2 access) => Fail<HCMSysEntry>();

        public CmBoxEntry2[] CmGetBoxContents2(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo box) => Fail<CmBoxEntry2[]>();

        public CmBoxEntry2[] CmGetBoxContents(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo box) => Fail<CmBoxEntry2[]>();

        public object CmGetInfo(HCMSysEntry entry, CmGetInfoOption option) => Fail<object>();

        public CmBoxInfo[] CmGetBoxes(HCMSysEntry entry, CmGetBoxesOption option) => Fail<CmBoxInfo[]>();

        public void CmRelease(HCMSysEntry entry) => Fail<object>();

        public ErrorCodes2 CmGetLastErrorCode2() => lastError;

        /// <summary>
        /// A fixed text whatever the last error code, where the CodeMeter runtime describes the
        /// error recorded by the last failing call.
        /// </summary>
        public string CmGetLastErrorText() => "no CodeMeter box found (stand-in)";

        private T Fail<T>() where T : class
        {
            lastError = ErrorCodes2.EntryNotFound;
            return null;
        }
    }
}
