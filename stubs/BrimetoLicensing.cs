// Stand-in for the Brimeto.Licensing serial-number library, which reads the device serial number from the
// licensing hardware and is not part of this code base. No serial is ever found.
namespace Brimeto.Licensing
{
    public static class LicensingFactory
    {
        public static V1.V1Licensing CreateV1Licensing() => new V1.V1Licensing();
    }
}

namespace Brimeto.Licensing.V1
{
    public enum SerialStatus { Valid = 0, NotFound = 1 }

    public class SerialInfo
    {
        public SerialStatus Status { get; set; }
        public string Serial { get; set; }
    }

    public class V1Licensing
    {
        public SerialInfo SerialNumber => new SerialInfo { Status = SerialStatus.NotFound };
    }
}
