using System;

namespace Brimeto.Rw.Permission.Internal
{
    /// <summary>Who the service is: the id clients must name in every call, and the running program.</summary>
    internal static class AppIdentity
    {
        internal static readonly Guid EcosystemServiceId = new Guid("c9599ae3-c6b2-4f61-a875-89c284125cdf");

        internal static string AppId { get; private set; }

        internal static void Initialize()
        {
            AppId = typeof(AppIdentity).Assembly.GetName().Name + " " + Brimeto.Rw.Permission.Service.Program.AppVersion;
        }
    }
}
