/*
 * Runs a WCF ServiceHost for IPermissionService, implemented by PermissionService2, as a Windows
 * service or from the console. OnStart closes any earlier host, builds a new one with a tcp and an
 * ssl endpoint, opens it, logs the state of the required Windows services and their dependencies,
 * and records the real port when the ssl address uses port 0. Session logons start the hardware
 * identity worker. OnStop aborts or closes the host and clears it, so the next start builds a
 * fresh one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceProcess;

using NLog;

using Brimeto.Rw.Permission.Internal;

namespace Brimeto.Rw.Permission.Service.Install;

public class WindowsService : ServiceBase
{
    #region Fields

    /// <summary>
    /// The names checked and logged after each start attempt; ServiceAliases adds an explanation
    /// for the first one when it is missing.
    /// </summary>
    internal static readonly string[] RequiredServiceNames = { ResourceStrings.GetString(3843), ResourceStrings.GetString(3862) };

    internal static Dictionary<string, string> ServiceAliases = new Dictionary<string, string> { { ResourceStrings.GetString(3843), " (required for overlay logins)" } };

    // The LOG
    private static readonly Logger Log = LogManager.GetLogger(nameof(WindowsService));

    /// <summary>
    /// Null before the first start and after OnStop.
    /// </summary>
    private ServiceHost? serviceHost;

    #endregion

    // These capabilities are read by the Service Control Manager
    // ServiceBase also provides empty methods OnStart() and OnStop(); you only need to
    // override them if your service has a need to take action on these events
    #region Life-cycle Methods

    public WindowsService()
    {
        ServiceName                 = ResourceStrings.GetString(4398);
        // Stops ServiceBase from writing its own start and stop entries to the event log; NLog
        // handles logging instead.
        AutoLog                     = false;
        CanStop                     = true;
        // Needed for the Service Control Manager to deliver session notifications to
        // OnSessionChange.
        CanHandleSessionChangeEvent = true;
    }

    public ServiceHost? ServiceHost
    {
        get => serviceHost;
        private set => serviceHost = value;
    }

    /// <summary>
    /// Runs the same start path without the Service Control Manager; nothing here calls OnStop in
    /// this mode.
    /// </summary>
    public void StartConsoleSelfHosting() { OnStart(Array.Empty<string>()); }

    // OnStart gets called when a service starts... base.OnStart(args) does nothing, so you don't need to call it
    // but you must override if you want to make the service do anything other than be listed by the Service Control Manager
    protected override void OnStart(string[] args)
    {
        // Times startup for the success log line.
        var started = Stopwatch.StartNew();

        Log.Info("SERVICE START: {0}", ServiceName);
        try
        {
            // A host from an earlier start is closed before its handlers are removed, so its
            // Closing and Closed events are still logged; afterwards it can no longer log faults.
            if (ServiceHost is { } serviceHostImpl)
            {
                Log.Info(ResourceStrings.GetString(4355));
                ServiceHost.Close();
                ServiceHost.Faulted      -= OnServiceFaulted;
                ServiceHost.Closed       -= OnServiceClosed;
                ServiceHost.Closing      -= OnServiceClosing;
                ServiceHost.UnknownMessageReceived -= OnServiceUnknownMessageReceived;
                Log.Info("SERVICE RESTART: Closing previous instance");
            }

            var interfaceType = typeof(IPermissionService);
            var implementationType = typeof(PermissionService2);
            var tcpEndpoint = Endpoints.Address;
            var tcpBinding = Endpoints.Binding;
            var sslEndpoint = Addresses.GetAddress();
            var sslBinding = Addresses.Binding;

            // Both addresses are also passed as base addresses of the new host.
            ServiceHost = new ServiceHost(implementationType, tcpEndpoint, sslEndpoint);
            // Add tcp and ssl endpoints
            _           = ServiceHost.AddServiceEndpoint(interfaceType, tcpBinding, tcpEndpoint);
            var sslServiceEndpoint = ServiceHost.AddServiceEndpoint(interfaceType, sslBinding, sslEndpoint);
            
            // Use Unique ListenUriMode if the port is dynamically assigned.
            if (sslEndpoint.Port == 0)
                sslServiceEndpoint.ListenUriMode = ListenUriMode.Unique;
            
            // Log any messages/commands that are not implemented by the service
            ServiceHost            .UnknownMessageReceived += OnServiceUnknownMessageReceived;
            ServiceHost            .Closing                += OnServiceClosing;
            ServiceHost            .Closed                 += OnServiceClosed;
            ServiceHost            .Faulted                += OnServiceFaulted;

            // Any failure while opening throws and goes to the catch block.
            ServiceHost.Open();

            // Only logs the state of the required services and what they depend on.
            OpenDependentServices();

            // The elapsed time covers opening and the dependency log but not the port lookup
            // below; that lookup uses Single, which throws unless exactly one listener has the
            // net.tcp scheme, sending startup to the catch block.
            Log.Info($"SERVICE STARTED: Success in {started.ElapsedMilliseconds}ms");

            // If the service was configured with Port 0, we must query the host
            // to find out what port the OS actually assigned for the lifetime of this run.
            if (sslEndpoint.Port == 0)
            {
                // Get the live URI of the net.tcp listener
                var dispatcherUri = ServiceHost.ChannelDispatchers
                    .Select(d => d.Listener?.Uri)
                    .Where(u => u?.Scheme == Uri.UriSchemeNetTcp)
                    .Single();

                // Store the assigned address
                Addresses.SetAssignedSslUri(dispatcherUri);

                // With a configured port of 0 and an OS-chosen listener port of 50123, that URI is
                // stored and 50123 is logged.
                Log.Info($"SERVICE PORT: Using dynamically assigned port {dispatcherUri.Port}");
            }
            else
                Log.Info($"SERVICE PORT: Using {sslEndpoint.Port}");

            Log.Info(new string('-', 80));
        }
        catch (Exception e)
        {
            // The failure path logs the required services too, as diagnostics.
            Log.Error(e, "SERVICE FAILED: On Start");
            OpenDependentServices();
            Log.Error("END DIAGNOSTICS");

            // The partly built host is closed and the exception rethrown, so the Service Control
            // Manager sees the start fail.
            ServiceHost?.Close();

            throw;
        }
    }

    /// <summary>
    /// Gathers controllers for the required names, keeping the first for any duplicate, then logs
    /// each name in order: found services with their dependency tree, missing ones as errors, with
    /// the alias reason if there is one. If listing services fails, one error is logged and nothing
    /// else.
    /// </summary>
    private static void OpenDependentServices()
    {
        var foundList = new Dictionary<string, ServiceController>(RequiredServiceNames.Length);
        try
        {
            foreach (var sc in ServiceController.GetServices().Where(p => RequiredServiceNames.Contains(p.ServiceName)))
            {
                var name = sc.ServiceName;

                if (foundList.ContainsKey(name))
                    Log.Fatal("Found duplicate service {0}! Only 1 will be restarted", sc.ServiceName);
                else
                    foundList.Add(name, sc);
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "RESTART: FAILED");

            return;
        }

        foreach (var dependency in RequiredServiceNames)
            if (foundList.TryGetValue(dependency, out var dependent))
                DumpDependents(dependent);
            else if (ServiceAliases.TryGetValue(dependency, out var reason))
                Log.Error("RESTART: Not found: " + dependency + ResourceStrings.GetString(3704) + reason + ResourceStrings.GetString(3662));
            else
                Log.Error("RESTART: Not found: " + dependency + ResourceStrings.GetString(3656));
    }

    /// <summary>
    /// Logs a service and, recursively, each service it depends on, indented two spaces per level;
    /// at depth 2 the line starts with four spaces. Running services are logged as info, all others
    /// as warnings with their status.
    /// </summary>
    private static void DumpDependents(ServiceController sc, int depth = 0)
    {
        try
        {
            var spaces = new string(' ', depth * 2);
            var info = spaces + "Found service " + sc.DisplayName + " ServiceName=" + sc.ServiceName + ResourceStrings.GetString(3670);

            var status = sc.Status;
            var startType = sc.StartType;

            var startTypeStr = startType.ToString();
            if (status == ServiceControllerStatus.Running)
                Log.Info($"{info} {startTypeStr}");
            else
                Log.Warn($"{info} Status={status} {startTypeStr}");

            var dependents = sc.ServicesDependedOn;
            for (var i = 0; i < dependents.Length; i++)
                DumpDependents(dependents[i], depth + 1);
        }
        catch (Exception e)
        {
            // A property that cannot be read stops only this branch; the warning is indented one
            // level deeper than the service line.
            Log.Warn(new string(' ', depth * 2 + 2) + "Cannot access service properties: " + e.Message);
        }
    }

    /// <summary>
    /// Logon and logoff are logged; only logon also starts the hardware identity worker. The base
    /// method always runs.
    /// </summary>
    protected override void OnSessionChange(SessionChangeDescription changeDescription)
    {
        var reason = changeDescription.Reason;
        if (IsStartupReason(reason))
        {
            Log.Info("SESSION CHANGE: SessionId={0}, Reason={1}", changeDescription.SessionId, reason);
            if (reason == SessionChangeReason.SessionLogon)
                HardwareIdentity.EnsureWorkerStarted();
        }

        base.OnSessionChange(changeDescription);
    }

    /// <summary>
    /// True only for logon and logoff; every other reason, including values not listed, falls to
    /// false.
    /// </summary>
    private static bool IsStartupReason(SessionChangeReason reason)
    {
        switch (reason)
        {
            case SessionChangeReason.SessionLogon:
            case SessionChangeReason.SessionLogoff:
                return true;
            default:
            case SessionChangeReason.ConsoleConnect:
            case SessionChangeReason.ConsoleDisconnect:
            case SessionChangeReason.RemoteConnect:
            case SessionChangeReason.RemoteDisconnect:
            case SessionChangeReason.SessionLock:
            case SessionChangeReason.SessionUnlock:
            case SessionChangeReason.SessionRemoteControl:
                return false;
        }
    }

    // OnStop gets called when the service is stopped (when Stop service is called from Administrative Tools > Services)
    protected override void OnStop()
    {
        Log.Info("SERVICE STOP :: Closing service host");
        // Close on a faulted host throws, so a faulted host is aborted instead; with no host
        // nothing happens.
        if (ServiceHost?.State == CommunicationState.Faulted)
            ServiceHost?.Abort();
        else
            ServiceHost?.Close();
        // Cleared so a later OnStart builds a new host without closing this one again.
        ServiceHost = null;
    }

    #region ServiceHost Events

    private static void OnServiceUnknownMessageReceived(object? sender, UnknownMessageReceivedEventArgs e) { Log.Warn(ResourceStrings.GetString(3812)); }

    private static void OnServiceClosing(object? sender, EventArgs e) { Log.Info("SERVICE: Closing..."); }

    private static void OnServiceClosed(object? sender, EventArgs e) { Log.Info("SERVICE: Closed"); }

    /// <summary>
    /// A fault is only logged; the host is not restarted.
    /// </summary>
    private static void OnServiceFaulted(object? sender, EventArgs e) { Log.Fatal("SERVICE: Faulted!"); }

    #endregion

    #endregion
}
