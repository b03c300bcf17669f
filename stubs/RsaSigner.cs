// Stand-in for the permission service's RSA signer: its private key is not part of this code base and none is
// made here. SignData returns an empty signature, which no client accepts as valid.
using System;

namespace Brimeto.Rw.Permission.Internal
{
    public static class RsaSigner
    {
        public static byte[] SignData(byte[] data) => Array.Empty<byte>();
    }
}
