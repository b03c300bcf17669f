using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.Globalization;
using System.Security.Principal;
using System.ServiceProcess;

using NLog;

using Brimeto.Rw.Permission;
using Brimeto.Rw.Permission.Service;

/// <summary>Installs, updates and uninstalls the Windows service.</summary>
internal static class ServiceInstaller2
{
    // The LOG
    private static readonly Logger Log = LogManager.GetLogger(ResourceStrings.GetString(4304));

    /// <summary>The amount of time, in milliseconds, to wait for service stop before starting again.</summary>
    private const int RestartDelayMs    = 0;

    /// <summary>The amount of time, in milliseconds, to wait for service start before declaring Running.</summary>
    private const int StartDelayMs      = 10000;

    /// <summary>Must be run with Administrative privileges.</summary>
    internal static void Install()
    {
        Log.Info(ResourceStrings.GetString(4714));
        ThrowIfNotAdmin();

        try
        {
            // Look for existing PermissionService
            if (PermissionService.InstalledService is { } service)
            {
                // Compare versions
                if (IsUpdateRequired(service))
                {
                    Uninstall();
                    Log.Info(ResourceStrings.GetString(4690));
                }
                else
                {
                    Log.Warn("  CHECK: No update required, update aborted");
                    return;
                }
            }
            else
                Log.Info("  CHECK: Existing version not found, install beginning");

            var serviceExe = typeof(ServiceInstaller2).Assembly.Location;

            Log.Info("  INSTALL: Installing service {0}", serviceExe);
            ManagedInstallerClass.InstallHelper(new[] { serviceExe });

            RestartServiceAsAdmin();
        }
        finally
        {
            var newService = new ServiceController(ResourceStrings.GetString(4847));

            // Make sure the service ends up running
            switch (newService.Status)
            {
                case ServiceControllerStatus.Paused:
                case ServiceControllerStatus.PausePending:
                    Log.Info("  START: Service {0} is {1}, will continue", ResourceStrings.GetString(4847), newService.Status);
                    newService.Continue();
                    break;
                case ServiceControllerStatus.Running:
                case ServiceControllerStatus.ContinuePending:
                case ServiceControllerStatus.StartPending:
                    Log.Info("  START: Service {0} is {1}, no action will be taken", ResourceStrings.GetString(4847), newService.Status);
                    break;
                case ServiceControllerStatus.Stopped:
                case ServiceControllerStatus.StopPending:
                default:
                    Log.Info("  START: Service {0} is {1}, will start", ResourceStrings.GetString(4847), newService.Status);
                    newService.Start();
                    break;
            }
        }
    }

    private static bool IsUpdateRequired(ServiceController controller)
    {
        if (controller is null)
            return true;

        var existingVersion = PermissionService.ReadRequiredVersion(controller.DisplayName);
        var newVersion = Program.AppVersion;
        Log.Info(ResourceStrings.GetString(5078), existingVersion);
        Log.Info(ResourceStrings.GetString(4156), newVersion);
        
        return newVersion > existingVersion;
    }

    /// <summary>Stops the installed service, if running, and uninstalls it.</summary>
    internal static void Uninstall()
    {
        Log.Info(ResourceStrings.GetString(4889));
        ThrowIfNotAdmin();

        try
        {
            var controller = PermissionService.InstalledService;
            if (controller is null)
                Log.Warn(ResourceStrings.GetString(5097));
            else
            {
                Log.Info(ResourceStrings.GetString(4969), controller.ServiceName);
                Log.Info(ResourceStrings.GetString(4933), controller.DisplayName);
                Log.Info(ResourceStrings.GetString(5025), controller.Status);
                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    Log.Info($"  STOP: Waiting for service to be {ServiceControllerStatus.Stopped}...");
                    controller.Stop();
                    controller.WaitForStatus(ServiceControllerStatus.Stopped);
                }
            }
        }
        finally
        {
            var serviceExe = typeof(ServiceInstaller2).Assembly.Location;

            Log.Info("  UNINSTALL: Uninstalling service {0}", serviceExe);
            ManagedInstallerClass.InstallHelper(new[] { "/u", serviceExe });
        }
    }

    private static void RestartServiceAsAdmin()
    {
        var     formatInfo  = NumberFormatInfo.InvariantInfo;
        var     command     = string.Format(formatInfo, ResourceStrings.GetString(4106), ResourceStrings.GetString(4216), RestartDelayMs, StartDelayMs);
        var     startInfo   = new ProcessStartInfo(ResourceStrings.GetString(4191), command);

        startInfo.WindowStyle = ProcessWindowStyle.Hidden;
        Log.Info("  EXEC: Starting process '{0}' '{1}'...", startInfo.FileName, startInfo.Arguments);

        var commandProcess = Process.Start(startInfo);
        try
        {
            if (commandProcess is null)
            {
                Log.Error("EXEC FAIL: Start");

                return;
            }

            commandProcess.WaitForExit();

            var exitCode = commandProcess.ExitCode;

            if (exitCode != 0)
            {
                Log.Error("EXEC FAIL: Exit Code: {0}", exitCode);

                return;
            }

            Log.Info("  EXEC: Pausing {0}ms for service to start", StartDelayMs);
        }
        finally
        {
            commandProcess?.Dispose();
        }
    }

    /// <summary>
    ///     Checks if the application is being run as an administrator and writes an explanation to <b>stderr</b> if
    ///     not.
    /// </summary>
    private static void ThrowIfNotAdmin()
    {
        var isAdministrator = IsAdmin();
#if !DEBUG
        if (!isAdministrator)
            Console.Error.WriteLine(ResourceStrings.GetString(4303));
#endif

        if (!isAdministrator)
            Log.Error(ResourceStrings.GetString(4303));
    }

    /// <summary>Checks if the application is being run as an administrator.</summary>
    /// <returns>TRUE if the process has Role == Administrator</returns>
    private static bool IsAdmin()
    {
        try
        {
            using var identity = WindowsIdentity.GetCurrent();

            var principal = new WindowsPrincipal(identity);

            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
        catch (Exception)
        {
            return false;
        }
    }
}
