/*
 * Tracks client processes that have registered for module access, keyed by process ID, and frees
 * their license state when they go away. SessionStore keeps ModuleRequest entries in a dictionary
 * guarded by a lock. Each ModuleRequest wraps the client's Process and raises Exited when that
 * process ends; SessionStore then removes the entry, calls AccessCalculator.Release and disposes
 * the request. PurgeDeadSessions does the same for entries whose process fails IsAlive.
 * AccessCalculator asks its providers, in a fixed order, for module info, access modes and
 * release, and CodeMeterTimeExtensions turns CodeMeter times into display text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CodeMeter;
using Brimeto.Rw.Permission;
using Brimeto.Rw.Permission.Service.Apps;

/// <summary>
/// Every read and write of Sessions happens under SyncRoot, so the Exited callback and purge can
/// run on other threads.
/// </summary>
internal static class SessionStore
{
    internal static bool TryGet(int processId, out ModuleRequest request)
    {
        lock (SyncRoot)
        {
            return Sessions.TryGetValue(processId, out request);
        }
    }

    /// <summary>
    /// A process ID can hold only one session at a time; a second Add for the same ID logs and
    /// throws before anything is stored.
    /// </summary>
    internal static void Add(ModuleRequest request)
    {
        lock (SyncRoot)
        {
            if (Sessions.ContainsKey(request.ProcessId))
            {
                Log.Error(ResourceStrings.GetString(3280), request.ProcessId);
                throw new InvalidOperationException(ResourceStrings.GetString(3382));
            }
            Sessions.Add(request.ProcessId, request);
            Log.Info(ResourceStrings.GetString(3359), request.ProcessId, Sessions.Count, request);
            // The handler is attached only after the entry is stored, so an exit raised from here
            // on finds the entry to remove.
            request.Exited += OnRequestExited;
        }
    }

    /// <summary>
    /// The entry may already be gone, for instance after PurgeDeadSessions removed it; then the
    /// method only warns and returns.
    /// </summary>
    private static void OnRequestExited(object sender, ModuleRequestExitedEventArgs e)
    {
        int processId = e.ProcessId;
        ModuleRequest request;
        lock (SyncRoot)
        {
            if (!Sessions.TryGetValue(processId, out request))
            {
                Log.Warn(ResourceStrings.GetString(3455), processId);
                return;
            }
            Sessions.Remove(processId);
            request.Exited -= OnRequestExited;
            Log.Info(ResourceStrings.GetString(3417), processId, Sessions.Count, request);
        }
        // Release and Dispose run outside the lock, so provider work never blocks other callers of
        // the store.
        AccessCalculator.Release(request);
        request.Dispose();
    }

    /// <summary>
    /// Removes sessions whose process no longer passes IsAlive, then releases them from every
    /// provider in one call and disposes each.
    /// </summary>
    public static void PurgeDeadSessions()
    {
        ModuleRequest[] dead;
        lock (SyncRoot)
        {
            // ToArray takes a snapshot first, because removing keys while enumerating
            // Sessions.Values would throw.
            dead = Sessions.Values.Where(s => !s.IsAlive()).ToArray();
            if (dead.Length == 0)
                return;
            foreach (var request in dead)
            {
                Sessions.Remove(request.ProcessId);
                Log.Warn(ResourceStrings.GetString(3517), request.ProcessId, Sessions.Count, request);
            }
        }
        AccessCalculator.Release(dead);
        foreach (var request in dead)
            request.Dispose();
    }

    private static readonly NLog.Logger Log = NLog.LogManager.GetLogger(ResourceStrings.GetString(3481));
    private static readonly object SyncRoot = new object();
    private static readonly Dictionary<int, ModuleRequest> Sessions = new Dictionary<int, ModuleRequest>();
}

namespace Brimeto.Rw.Permission.Service.Apps
{
    /// <summary>Extends <see cref="Process"/>.</summary>
    public static class ProcessExtensions
    {
        public static long GetStartDateUtcTicks(this Process p)
        {
            return GetStartDateUtc(p).UtcTicks;
        }

        /// <summary>
        /// Process.StartTime is local time, so it is wrapped with the local offset and converted to
        /// UTC to compare with stored UTC start times.
        /// </summary>
        public static DateTimeOffset GetStartDateUtc(this Process p)
        {
            return new DateTimeOffset(p.StartTime).ToUniversalTime();
        }
    }
}

internal sealed class ModuleRequest : IDisposable
{
    private readonly Process process;
    private readonly int processId;
    private readonly string processName;
    private readonly DateTimeOffset requestTimeUtc;
    private readonly DateTimeOffset processStartTimeUtc;
    private readonly DateTimeOffset registrationTimeUtc;
    private readonly string clientInfo;
    private readonly string clientName;
    private readonly DateTimeOffset buildTime;

    /// <summary>
    /// GetProcessById throws when no process has that ID, and any such exception is reported as not
    /// running.
    /// </summary>
    internal static bool TryGetRunningProcess(int processId, out Process process)
    {
        try
        {
            process = Process.GetProcessById(processId);
            return !process.HasExited;
        }
        catch (Exception)
        {
            process = null;
            return false;
        }
    }

    /// <summary>
    /// All three tick values are read as UTC, with a zero offset.
    /// </summary>
    internal ModuleRequest(Process process, long requestTimeTicks, long processStartTicks, long registrationTicks, string clientName, string clientInfo)
    {
        this.process = process ?? throw new ArgumentNullException(ResourceStrings.GetString(3479));
        processId = process.Id;
        requestTimeUtc = new DateTimeOffset(requestTimeTicks, TimeSpan.Zero);
        processStartTimeUtc = new DateTimeOffset(processStartTicks, TimeSpan.Zero);
        registrationTimeUtc = new DateTimeOffset(registrationTicks, TimeSpan.Zero);
        processName = process.ProcessName;
        this.clientInfo = clientInfo;
        this.clientName = clientName;
        // The client's release date: when its program file was built.
        buildTime = new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(process.MainModule.FileName));
        HookExited();
    }

    public int ProcessId
    {
        get { return processId; }
    }

    public string ProcessName
    {
        get { return processName; }
    }

    public DateTimeOffset RequestTimeUtc
    {
        get { return requestTimeUtc; }
    }

    public DateTimeOffset ProcessStartTimeUtc
    {
        get { return processStartTimeUtc; }
    }

    public DateTimeOffset RegistrationTimeUtc
    {
        get { return registrationTimeUtc; }
    }

    public string ClientInfo
    {
        get { return clientInfo; }
    }

    public string ClientName
    {
        get { return clientName; }
    }

    public DateTimeOffset BuildTime
    {
        get { return buildTime; }
    }

    /// <summary>
    /// Measured from registration, not from the request or the process start; for example,
    /// registering at 10:00:00 UTC and reading at 10:00:30 gives 30 seconds.
    /// </summary>
    public TimeSpan Elapsed
    {
        get { return DateTimeOffset.UtcNow - RegistrationTimeUtc; }
    }

    /// <summary>
    /// Guards against process ID reuse: a live process with ID 1234 still fails if its name or
    /// start time differs from the ones recorded for this request.
    /// </summary>
    public bool IsAlive()
    {
        Process current;
        if (!TryGetRunningProcess(ProcessId, out current))
            return false;
        using (current)
        {
            if (current.ProcessName != ProcessName)
                return false;
            if (ProcessExtensions.GetStartDateUtc(current) != ProcessStartTimeUtc)
                return false;
            return !current.HasExited;
        }
    }

    /// <summary>
    /// Separators and the date format come from resource strings and are placed between name, ID,
    /// the three UTC times and the client name.
    /// </summary>
    public override string ToString()
    {
        var builder = new System.Text.StringBuilder();
        builder.Append(ProcessName);
        builder.Append(ResourceStrings.GetString(3567));
        builder.Append(ProcessId);
        builder.Append(ResourceStrings.GetString(3557));
        builder.Append(RequestTimeUtc.ToString(ResourceStrings.GetString(3580)));
        builder.Append(ResourceStrings.GetString(3532));
        builder.Append(ProcessStartTimeUtc.ToString(ResourceStrings.GetString(3580)));
        builder.Append(ResourceStrings.GetString(3526));
        builder.Append(RegistrationTimeUtc.ToString(ResourceStrings.GetString(3580)));
        builder.Append(ResourceStrings.GetString(3541));
        builder.Append(ClientName);
        builder.Append(ResourceStrings.GetString(2605));
        return builder.ToString();
    }

    /// <summary>
    /// Process raises Exited only when EnableRaisingEvents is true, so this must be set before
    /// subscribing.
    /// </summary>
    private void HookExited()
    {
        process.EnableRaisingEvents = true;
        process.Exited += OnProcessExited;
    }

    /// <summary>
    /// Detaches first so the request raises its own Exited once for this handler, passing only the
    /// process ID.
    /// </summary>
    private void OnProcessExited(object sender, EventArgs e)
    {
        process.Exited -= OnProcessExited;
        Exited?.Invoke(this, new ModuleRequestExitedEventArgs(ProcessId));
    }

    public event EventHandler<ModuleRequestExitedEventArgs> Exited;

    /// <summary>
    /// Detaches from the process before disposing it and suppresses the finalizer, which would
    /// otherwise dispose the process again.
    /// </summary>
    public void Dispose()
    {
        process.Exited -= OnProcessExited;
        process.Dispose();
        GC.SuppressFinalize(this);
    }

    ~ModuleRequest()
    {
        process.Dispose();
    }
}

internal sealed class ModuleRequestExitedEventArgs : EventArgs
{
    private readonly int processId;

    public ModuleRequestExitedEventArgs(int processId)
    {
        this.processId = processId;
    }

    public int ProcessId
    {
        get { return processId; }
    }
}

/// <summary>
/// Providers are asked in array order, and that order decides the outcome of GetAccessMode.
/// </summary>
internal static class AccessCalculator
{
    /// <summary>
    /// Returns null for a null or empty ID list; otherwise the merged modules from every provider
    /// that reports success, sorted by Id.
    /// </summary>
    internal static ModuleInfo[] GetModules(ModuleRequest request, uint[] moduleIds)
    {
        if (moduleIds == null || moduleIds.Length == 0)
            return null;

        var modules = new Dictionary<uint, ModuleInfo>();
        foreach (var provider in Providers)
        {
            ModuleInfo[] found;
            if (provider.TryGetModules(request, moduleIds, out found))
                Merge(modules, found);
        }
        return modules.Values.OrderBy(m => m.Id).ToArray();
    }

    /// <summary>
    /// The first entry for an Id is kept unless it is invalid and a later one is valid; for
    /// example, invalid 5 from the gate and then valid 5 from the registry gives the registry's
    /// entry, while valid then invalid keeps the first.
    /// </summary>
    private static void Merge(IDictionary<uint, ModuleInfo> target, ModuleInfo[] modules)
    {
        if (target == null || modules == null)
            return;

        foreach (var module in modules)
        {
            uint id = module.Id;
            ModuleInfo existing;
            if (!target.TryGetValue(id, out existing))
            {
                target.Add(id, module);
                continue;
            }
            if (existing.IsValid)
                continue;
            if (module.IsValid)
                target[id] = module;
        }
    }

    /// <summary>
    /// The first provider that reports a decision wins; if none does, access is Denied.
    /// </summary>
    internal static AccessMode GetAccessMode(ModuleRequest request, uint moduleId, Features features)
    {
        foreach (var provider in Providers)
        {
            AccessMode mode;
            if (provider.TryCheckAccess(request, moduleId, features, out mode))
                return mode;
        }
        return AccessMode.Denied;
    }

    /// <summary>
    /// Every provider is told to drop the given requests; a null or empty array does nothing.
    /// </summary>
    internal static void Release(params ModuleRequest[] requests)
    {
        if (requests == null || requests.Length == 0)
            return;

        foreach (var provider in Providers)
            provider.RemoveModules(requests);
    }

    private static readonly LicenseProviderBase[] Providers = new LicenseProviderBase[]
    {
        new LicenseAccessGate(),
        new ModuleRegistry()
    };
}

internal static class CodeMeterTimeExtensions
{
    /// <summary>
    /// Joins box, system and certified time with resource-string labels; a null box time gives a
    /// fixed resource string.
    /// </summary>
    public static string ToDisplayString(this CmBoxTime boxTime)
    {
        if (boxTime == null)
            return ResourceStrings.GetString(2607);

        return ResourceStrings.GetString(2602) + boxTime.BoxTime.ToDisplayString()
            + ResourceStrings.GetString(2593) + boxTime.SystemTime.ToDisplayString()
            + ResourceStrings.GetString(2622) + boxTime.CertifiedTime.ToDisplayString();
    }

    /// <summary>
    /// The resource format string receives year, month, day, hours, minutes and seconds in that
    /// order.
    /// </summary>
    public static string ToDisplayString(this CmTime time)
    {
        if (time == null)
            return ResourceStrings.GetString(2614);

        return string.Format(ResourceStrings.GetString(2573), time.Year, time.Month, time.Day, time.Hours, time.Minutes, time.Seconds);
    }
}
