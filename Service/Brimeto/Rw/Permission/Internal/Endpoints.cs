using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Brimeto.Rw.Permission.Internal
{
    /// <summary>The named-pipe endpoint: reachable from this machine only.</summary>
    internal static class Endpoints
    {
        internal static Uri Address => new Uri("net.pipe://localhost/PermissionService");

        internal static Binding Binding => new NetNamedPipeBinding();
    }

    /// <summary>
    /// The TCP endpoint on this machine. Its port comes from the appSettings key PermissionServicePort; 0 or no
    /// setting lets the system assign one when the host opens.
    /// </summary>
    internal static class Addresses
    {
        private static Uri assignedSslUri;

        internal static int Port { get; set; } = int.TryParse(ConfigurationManager.AppSettings["PermissionServicePort"], out var port) ? port : 0;

        internal static Binding Binding => new NetTcpBinding(SecurityMode.Transport);

        internal static Uri GetAddress() => assignedSslUri ?? new Uri("net.tcp://localhost:" + Port + "/PermissionService");

        internal static void SetAssignedSslUri(Uri uri) => assignedSslUri = uri;
    }
}
