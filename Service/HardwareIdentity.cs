/*
 * Collects this machine's identity once on a background thread and exposes it through static
 * properties that other code reads after waiting for readiness. EnsureWorkerStarted moves the
 * shared state from NotStarted to Starting and launches CollectLoop. CollectLoop reads board,
 * system and processor values over WMI plus a serial from the licensing library, then sets the
 * state to Ready. WaitUntilReady polls that state until a timeout. Collection runs only once and
 * Ready is final, so after that the properties no longer change.
 */
using NLog;
using System;
using System.Diagnostics;
using System.Management;
using System.Threading;
using Brimeto.Licensing;
using Brimeto.Licensing.V1;

internal static class HardwareIdentity
{
    private static readonly Logger Logger = LogManager.GetLogger(ResourceStrings.GetString(1179));
    private static readonly object SyncRoot = new object();
    /// <summary>
    /// Moves NotStarted, then Starting, then Ready; after the initial value it is only written
    /// under SyncRoot, and nothing moves it back from Ready.
    /// </summary>
    private static WorkerState state = WorkerState.NotStarted;

    /// <summary>
    /// Stays null if the licensing library reports a non-zero status or a blank serial, or throws;
    /// collection still ends in Ready in those cases.
    /// </summary>
    public static string SerialNumber { get; private set; }

    public static string BoardManufacturer { get; private set; }

    public static string BoardProduct { get; private set; }

    public static string BoardSerial { get; private set; }

    public static string SystemManufacturer { get; private set; }

    public static string SystemProduct { get; private set; }

    public static string ProcessorId { get; private set; }

    internal static void EnsureWorkerStarted()
    {
        // Unlocked fast path; the lock below checks again so that concurrent callers start at most
        // one worker thread.
        if (state == WorkerState.Ready)
        {
            return;
        }
        lock (SyncRoot)
        {
            // Starting or Ready means a worker thread already exists.
            if (state != WorkerState.NotStarted)
            {
                return;
            }
            state = WorkerState.Starting;
            // A background thread, so it does not keep the process alive while it is still
            // retrying.
            new Thread(CollectLoop)
            {
                Name = ResourceStrings.GetString(1843),
                IsBackground = true
            }.Start();
        }
    }

    internal static bool WaitForLicenseReady()
    {
        // Waits at most one second; callers treat false as not ready and deny the request.
        return WaitUntilReady(1000);
    }

    internal static bool WaitUntilReady(int timeoutMilliseconds)
    {
        WorkerState current = state;
        if (current == WorkerState.Ready)
        {
            return true;
        }
        Stopwatch stopwatch = Stopwatch.StartNew();
        if (current == WorkerState.NotStarted)
        {
            EnsureWorkerStarted();
        }
        // The poll interval is a fortieth of the timeout but never under 100 ms; for the 1000 ms
        // default, 1000/40 = 25, so it polls every 100 ms, about ten times. A timeout of zero or
        // less skips the loop and returns false.
        int delay = Math.Max(100, timeoutMilliseconds / 40);
        while (stopwatch.ElapsedMilliseconds < timeoutMilliseconds)
        {
            lock (SyncRoot)
            {
                current = state;
            }
            if (current == WorkerState.Ready)
            {
                return true;
            }
            Thread.Sleep(delay);
        }
        return false;
    }

    private static void CollectLoop()
    {
        // Retries until CollectIdentity returns without throwing, pausing 30 s after each
        // exception; values already filled are kept, so a retry only queries the ones still null.
        int attempt = 0;
        bool done = false;
        while (!done)
        {
            Logger.Info(string.Format(ResourceStrings.GetString(1797), attempt++));
            try
            {
                done = CollectIdentity();
            }
            catch (Exception exception)
            {
                Logger.Warn<Exception>(exception);
                done = false;
                Thread.Sleep(30000);
            }
        }
        Logger.Info(ResourceStrings.GetString(1813));
        lock (SyncRoot)
        {
            state = WorkerState.Ready;
        }
    }

    private static bool CollectIdentity()
    {
        // Each WMI query runs only while one of its values is null, so retries skip parts already
        // done; a query that finds no instances leaves nulls, which are kept because the method
        // still returns true.
        if (BoardManufacturer == null || BoardProduct == null || BoardSerial == null)
        {
            string[] board = QueryWmi(ResourceStrings.GetString(1897), ResourceStrings.GetString(1890), ResourceStrings.GetString(1905), ResourceStrings.GetString(1859));
            BoardManufacturer = board[0];
            BoardProduct = board[1];
            BoardSerial = board[2];
        }
        if (SystemManufacturer == null || SystemProduct == null)
        {
            string[] system = QueryWmi(ResourceStrings.GetString(1878), ResourceStrings.GetString(1890), ResourceStrings.GetString(1859));
            SystemManufacturer = system[0];
            SystemProduct = system[1];
        }
        if (ProcessorId == null)
        {
            ProcessorId = ReadProcessorId();
        }
        try
        {
            // A serial failure is logged but not retried, because the method returns true
            // regardless; SerialNumber then stays null and the v4 reader rejects every file.
            SerialInfo serial = LicensingFactory.CreateV1Licensing().SerialNumber;
            if ((int)serial.Status != 0 || string.IsNullOrWhiteSpace(serial.Serial))
            {
                Logger.Error(string.Format(ResourceStrings.GetString(1958), serial.Status));
            }
            else
            {
                SerialNumber = serial.Serial;
                Logger.Info(ResourceStrings.GetString(1942) + SerialNumber + ResourceStrings.GetString(2029));
            }
        }
        catch (Exception exception)
        {
            Logger.Error(ResourceStrings.GetString(2031) + exception.Message + ResourceStrings.GetString(1987));
        }
        return true;
    }

    /// <summary>
    /// Returns one string per requested property, in the same order. With several instances each
    /// one overwrites the previous values, so the last instance wins; with none, every entry stays
    /// null. A null property value makes ToString throw, which CollectLoop catches and retries.
    /// </summary>
    private static string[] QueryWmi(string className, params string[] properties)
    {
        int count = properties.Length;
        if (count == 0)
        {
            throw new ArgumentException();
        }
        string[] values = new string[count];
        using (ManagementClass managementClass = new ManagementClass(className))
        {
            foreach (ManagementBaseObject instance in managementClass.GetInstances())
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    values[i] = instance[properties[i]].ToString();
                }
            }
        }
        return values;
    }

    /// <summary>
    /// Reads one property of a fixed WMI object, uses it in a related-object query to get an index
    /// (0 if nothing matches), then selects by that index to get the string, which is null when the
    /// last query finds nothing.
    /// </summary>
    private static string ReadProcessorId()
    {
        string deviceId;
        using (ManagementObject managementObject = new ManagementObject(ResourceStrings.GetString(2013)))
        {
            deviceId = managementObject[ResourceStrings.GetString(1061)].ToString();
        }
        uint index = QueryValue<uint>(new RelatedObjectQuery(ResourceStrings.GetString(1081) + deviceId + ResourceStrings.GetString(1132)), ResourceStrings.GetString(1113), 0u);
        return QueryValue<string>(new SelectQuery(string.Format(ResourceStrings.GetString(1107), index)), ResourceStrings.GetString(1181), null);
    }

    /// <summary>
    /// Returns the property of the last result, or defaultValue when there are none; the cast
    /// unboxes, so the stored type must match T exactly or it throws.
    /// </summary>
    private static T QueryValue<T>(ObjectQuery query, string property, T defaultValue)
    {
        T value = defaultValue;
        using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
        {
            foreach (ManagementBaseObject item in searcher.Get())
            {
                value = (T)item[property];
            }
        }
        return value;
    }
}
