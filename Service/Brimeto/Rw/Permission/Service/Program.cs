using System;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;

using Brimeto.Rw.Permission.Service.Install;

namespace Brimeto.Rw.Permission.Service
{
    /// <summary>The start: install, uninstall, console self-hosting, or the Windows service under the SCM.</summary>
    internal static class Program
    {
        internal static Version AppVersion => Assembly.GetExecutingAssembly().GetName().Version;

        private static void Main(string[] args)
        {
            LogConfigurator.Configure();
            var command = args.Length > 0 ? args[0].ToLowerInvariant() : "";
            if (command == "install")
                ServiceInstaller2.Install();
            else if (command == "uninstall")
                ServiceInstaller2.Uninstall();
            else if (command == "console" || Environment.UserInteractive)
            {
                new WindowsService().StartConsoleSelfHosting();
                Console.WriteLine("Permission service running; press Ctrl+C to stop.");
                Thread.Sleep(Timeout.Infinite);
            }
            else
                ServiceBase.Run(new WindowsService());
        }
    }

    /// <summary>The installed Windows service, as the installer sees it.</summary>
    internal static class PermissionService
    {
        /// <summary>The name ServiceInstaller2 starts the installed service by.</summary>
        internal static string ServiceName => ResourceStrings.GetString(4847);

        /// <summary>The installed service, or null when none is installed.</summary>
        internal static ServiceController InstalledService
        {
            get
            {
                foreach (var service in ServiceController.GetServices())
                    if (service.ServiceName == ServiceName)
                        return service;
                return null;
            }
        }

        /// <summary>The version at the end of the installed service's display name (see ProjectInstaller); 0.0 if there is none.</summary>
        internal static Version ReadRequiredVersion(string displayName)
        {
            var lastWord = displayName?.Substring(displayName.LastIndexOf(' ') + 1);
            return Version.TryParse(lastWord, out var version) ? version : new Version(0, 0);
        }
    }
}
