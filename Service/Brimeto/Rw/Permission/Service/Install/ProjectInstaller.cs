using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Brimeto.Rw.Permission.Service.Install
{
    /// <summary>Found by ManagedInstallerClass: installs the service to run as LocalSystem and start automatically.</summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            var serviceName = PermissionService.ServiceName;
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller
            {
                ServiceName = serviceName,
                DisplayName = serviceName + " " + Program.AppVersion,
                StartType   = ServiceStartMode.Automatic
            });
        }
    }
}
