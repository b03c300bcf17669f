using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Brimeto.Rw.Permission;
using Brimeto.Rw.Permission.Internal;
using Brimeto.Rw.Permission.Service.Apps;
using Brimeto.Rw.Permission.Service.Install;
using Xunit;

namespace Tests.Service
{
    /// <summary>The service self-hosted on this machine on a free port, and a WCF client of it.</summary>
    public sealed class SelfHostedService : IDisposable
    {
        public SelfHostedService()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Addresses.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Service = new WindowsService();
            Service.StartConsoleSelfHosting();
            Factory = new ChannelFactory<IPermissionService>(Addresses.Binding, new EndpointAddress(Addresses.GetAddress()));
            Client = Factory.CreateChannel();
            DataDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "permission-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        internal WindowsService Service { get; }
        internal ChannelFactory<IPermissionService> Factory { get; }
        internal IPermissionService Client { get; }
        internal string DataDir { get; }
        internal string AddinDir => Path.Combine(DataDir, "addins");

        internal bool Register(Process process, Guid? serviceId = null, long tickOffset = 0, string dataDir = null) =>
            Client.Register(serviceId ?? AppIdentity.EcosystemServiceId, process.Id, process.GetStartDateUtcTicks() + tickOffset, dataDir ?? DataDir, AddinDir);

        public void Dispose()
        {
            Factory.Abort();
            Service.ServiceHost?.Close();
            // Mono's named-pipe listener keeps waiting for a client after Close, and aborting that wait when the
            // test domain unloads can crash the runtime: one client lets the wait end. WCF on .NET Framework names its
            // pipe otherwise and stops listening on Close.
            if (Type.GetType("Mono.Runtime") != null)
                using (var pipe = new NamedPipeClientStream(".", Endpoints.Address.LocalPath.Substring(1)))
                    pipe.Connect(5000);
            Directory.Delete(DataDir, true);
        }
    }

    public class PermissionServiceTests : IClassFixture<SelfHostedService>
    {
        private readonly SelfHostedService host;

        public PermissionServiceTests(SelfHostedService host) => this.host = host;

        private static Process Own => Process.GetCurrentProcess();

        [Fact]
        public void SelfHostedServiceAnswersAWcfClientOnItsPort()
        {
            Assert.Equal(Addresses.Port, Addresses.GetAddress().Port);
            Assert.True(host.Register(Own));
            Assert.True(Directory.Exists(host.AddinDir));
        }

        [Fact]
        public void RegisteredClientIsDeniedByBothProvidersAndAnswersCarryTheServiceId()
        {
            Assert.True(host.Register(Own));
            Assert.True(host.Register(Own));

            Assert.Empty(host.Client.GetModules(AppIdentity.EcosystemServiceId, Own.Id, new uint[] { 1, 7 }));
            var access = host.Client.CheckAccess(AppIdentity.EcosystemServiceId, Own.Id, 7);
            Assert.Equal(AccessMode.Denied, access.Mode);
            Assert.Equal(AppIdentity.EcosystemServiceId, access.ServiceId);
            Assert.Empty(access.Signature);
            var featureAccess = host.Client.CheckFeatureAccess(AppIdentity.EcosystemServiceId, Own.Id, 7, Features.Feature2);
            Assert.Equal(AccessMode.Denied, featureAccess.Mode);
            Assert.Equal(Features.Feature2, featureAccess.Features);
        }

        public enum BadRegistration { WrongServiceId, DeadProcess, StartClaimedAfterRealStart, MissingDataDir }

        [Theory]
        [InlineData(BadRegistration.WrongServiceId)]
        [InlineData(BadRegistration.DeadProcess)]
        [InlineData(BadRegistration.StartClaimedAfterRealStart)]
        [InlineData(BadRegistration.MissingDataDir)]
        public void RegistrationIsRefused(BadRegistration bad)
        {
            using (var child = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false }))
            {
                if (bad == BadRegistration.DeadProcess)
                {
                    child.Kill();
                    child.WaitForExit();
                }
                var refused = !host.Client.Register(bad == BadRegistration.WrongServiceId ? Guid.NewGuid() : AppIdentity.EcosystemServiceId,
                    child.Id, bad == BadRegistration.DeadProcess ? 0 : child.GetStartDateUtcTicks() + (bad == BadRegistration.StartClaimedAfterRealStart ? 1 : 0),
                    bad == BadRegistration.MissingDataDir ? Path.Combine(host.DataDir, "missing") : host.DataDir, host.AddinDir);
                if (!child.HasExited)
                    child.Kill();
                Assert.True(refused);
                Assert.False(SessionStore.TryGet(child.Id, out _));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WrongServiceIdOrUnregisteredProcessGetsNoModulesAndNoGrant(bool wrongServiceId)
        {
            var serviceId = wrongServiceId ? Guid.NewGuid() : AppIdentity.EcosystemServiceId;
            var pid = wrongServiceId ? Own.Id : int.MaxValue;
            Assert.True(host.Register(Own));
            Assert.Null(host.Client.GetModules(serviceId, pid, new uint[] { 1 }));
            Assert.NotEqual(AccessMode.Granted, host.Client.CheckAccess(serviceId, pid, 1)?.Mode ?? AccessMode.Denied);
        }

        [Fact]
        public void ExitedClientIsPurgedAndCanNoLongerRegister()
        {
            using (var child = Process.Start(new ProcessStartInfo("sleep", "30") { UseShellExecute = false }))
            {
                Assert.True(host.Register(child));
                Assert.True(SessionStore.TryGet(child.Id, out _));
                var startTicks = child.GetStartDateUtcTicks();
                child.Kill();
                child.WaitForExit();

                SessionStore.PurgeDeadSessions();

                Assert.False(SessionStore.TryGet(child.Id, out _));
                Assert.False(host.Client.Register(AppIdentity.EcosystemServiceId, child.Id, startTicks, host.DataDir, host.AddinDir));
            }
        }
    }
}
