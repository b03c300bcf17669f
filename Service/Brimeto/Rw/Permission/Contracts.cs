using System;
using System.IO;
using System.Runtime.Serialization;

namespace Brimeto.Rw.Permission
{
    /// <summary>The eight feature bits of a module licence.</summary>
    [Flags]
    public enum Features : byte
    {
        None = 0,
        Feature1 = 1 << 0,
        Feature2 = 1 << 1,
        Feature3 = 1 << 2,
        Feature4 = 1 << 3,
        Feature5 = 1 << 4,
        Feature6 = 1 << 5,
        Feature7 = 1 << 6,
        Feature8 = 1 << 7
    }

    public enum ModuleInfoStatus
    {
        Valid,
        LicenseExpired,
        LicenseExpiredBeforeAppWasBuilt,
        LicenseInvalidForUpdate
    }

    public enum AccessMode
    {
        Denied,
        Granted,
        DeniedRevoked
    }

    /// <summary>One module's licence as a provider sees it.</summary>
    [DataContract]
    public class ModuleInfo
    {
        public ModuleInfo(uint id, ModuleInfoStatus status, long expirationTicks, long updateEndTicks, Features features)
        {
            Id = id;
            Status = status;
            ExpirationTicks = expirationTicks;
            UpdateEndTicks = updateEndTicks;
            Features = features;
        }

        [DataMember] public uint Id { get; private set; }
        [DataMember] public ModuleInfoStatus Status { get; private set; }
        [DataMember] public long ExpirationTicks { get; private set; }
        [DataMember] public long UpdateEndTicks { get; private set; }
        [DataMember] public Features Features { get; private set; }

        public bool IsValid => Status == ModuleInfoStatus.Valid;

        /// <summary>True when every requested feature bit is set.</summary>
        public bool Supports(Features features) => (Features & features) == features;

        public override string ToString() => $"Id={Id}, Status={Status}, Expiration={new DateTime(ExpirationTicks):yyyy-MM-dd}, UpdateEnd={new DateTime(UpdateEndTicks):yyyy-MM-dd}, Features={Features}";
    }

    /// <summary>The answer to an access check, signed by the service.</summary>
    [DataContract]
    public class Access
    {
        public Access(AccessMode mode, long utcTicks, Guid serviceId, byte[] signature, Features features)
        {
            Mode = mode;
            UtcTicks = utcTicks;
            ServiceId = serviceId;
            Signature = signature;
            Features = features;
        }

        [DataMember] public AccessMode Mode { get; private set; }
        [DataMember] public long UtcTicks { get; private set; }
        [DataMember] public Guid ServiceId { get; private set; }
        [DataMember] public byte[] Signature { get; private set; }
        [DataMember] public Features Features { get; private set; }

        /// <summary>The bytes the signature covers: mode, ticks, service id and features.</summary>
        public static byte[] GetDataToSign(AccessMode mode, long utcTicks, Guid serviceId, Features features)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((int)mode);
                writer.Write(utcTicks);
                writer.Write(serviceId.ToByteArray());
                writer.Write((byte)features);
                writer.Flush();
                return stream.ToArray();
            }
        }
    }
}
