/*
 * Serves the permission contract as one WCF singleton. Register checks a client's service id,
 * process, start time and directories, then stores a ModuleRequest in SessionStore. The three
 * query methods look the caller up there by process id, under the shared _lock, and delegate to
 * AccessCalculator. Each query calls RefreshCache first, which purges dead sessions about once a
 * minute. Access results are timestamped and signed by CreateAccess, and every entry point first
 * calls LogSessionInfo to write a one-time startup header.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Threading;
using NLog;
using Brimeto.Rw.Permission;
using Brimeto.Rw.Permission.Internal;
using Brimeto.Rw.Permission.Service.Apps;
using Brimeto.Rw.Permission.Service.ErrorHandling;

/// <summary>
/// InstanceContextMode.Single with ConcurrencyMode.Single makes WCF run one instance and dispatch
/// one call at a time.
/// </summary>
[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single, AddressFilterMode = AddressFilterMode.Prefix)]
[GlobalErrorBehavior]
internal sealed class PermissionService2 : IPermissionService
{
	private static readonly Logger _logger;

	private static readonly object _lock;

	private static readonly Stopwatch _cacheLastRefreshStopwatch;

	private static bool _logSessionInfo;

	static PermissionService2()
	{
		_logger = LogManager.GetLogger(ResourceStrings.GetString(6554));
		_lock = new object();
		_cacheLastRefreshStopwatch = Stopwatch.StartNew();
		_logSessionInfo = true;
		// NLog applies a newly assigned LogManager.Configuration to loggers already created, so
		// _logger, obtained first, still writes to the new targets.
		LogConfigurator.Configure();
	}

	/// <summary>
	/// Checks run in a fixed order, and each failure logs a code: -1 wrong service id, -2 process
	/// not running, -5 missing data directory, -6 claimed start later than the real start, -7 real
	/// start later than now. A process id already in SessionStore skips these checks and is judged
	/// by CheckProcessStartTime, so a repeated call never adds a second session.
	/// </summary>
	public bool Register(Guid serviceId, int processId, long processStartTimeUtcTicks, string rwDataDir, string addinRootDir)
	{
		LogSessionInfo();
		try
		{
			if (serviceId != AppIdentity.EcosystemServiceId)
			{
				_logger.Warn(ResourceStrings.GetString(6628), processId, -1);
				return false;
			}
			if (SessionStore.TryGet(processId, out var rwData))
			{
				return CheckProcessStartTime(processId, processStartTimeUtcTicks, rwDataDir, addinRootDir, rwData);
			}
			if (!ModuleRequest.TryGetRunningProcess(processId, out var processById))
			{
				_logger.Warn(ResourceStrings.GetString(6628), processId, -2);
				return false;
			}
			// Every failure path from here disposes the Process; on success it is handed to the
			// new ModuleRequest and not disposed here.
			DateTimeOffset startDateUtc = processById.GetStartDateUtc();
			if (!Directory.Exists(rwDataDir))
			{
				_logger.Warn(ResourceStrings.GetString(6628), processId, -5);
				processById.Dispose();
				return false;
			}
			long ticks = DateTimeOffset.UtcNow.Ticks;
			long utcTicks = startDateUtc.UtcTicks;
			// A claimed start may be earlier than the real one but not later. With a real start of
			// 1000 ticks, a claim of 1005 is refused with -6 and a difference of 5, while a claim
			// of 995 passes.
			if (processStartTimeUtcTicks > utcTicks)
			{
				_logger.Warn(ResourceStrings.GetString(6601), processId, -6, processStartTimeUtcTicks - utcTicks);
				processById.Dispose();
				return false;
			}
			if (utcTicks > ticks)
			{
				_logger.Warn(ResourceStrings.GetString(6601), processId, -7, utcTicks - ticks);
				processById.Dispose();
				return false;
			}
			if (!Directory.Exists(addinRootDir))
			{
				try
				{
					Directory.CreateDirectory(addinRootDir);
				}
				catch (Exception exception)
				{
					_logger.Error(exception, ResourceStrings.GetString(5678) + addinRootDir + ResourceStrings.GetString(5646));
					processById.Dispose();
					return false;
				}
			}
			SessionStore.Add(new ModuleRequest(processById, processStartTimeUtcTicks, utcTicks, ticks, rwDataDir, addinRootDir));
			_logger.Info(ResourceStrings.GetString(5640), processId);
			return true;
		}
		catch (Exception exception)
		{
			_logger.Error(exception, ResourceStrings.GetString(5654));
			return false;
		}
	}

	private static bool CheckProcessStartTime(int processId, long processStartTimeUtcTicks, string rwDataDir, string addinRootDir, ModuleRequest rwData)
	{
		DateTimeOffset startDateUtc = rwData.ProcessStartTimeUtc;
		// A repeated registration succeeds only if the start ticks and both directories equal the
		// stored values; any mismatch logs -3 and leaves the stored session unchanged.
		if (startDateUtc.Ticks == processStartTimeUtcTicks && rwData.ClientName == rwDataDir && rwData.ClientInfo == addinRootDir)
		{
			_logger.Info(ResourceStrings.GetString(5734), processId);
			return true;
		}
		_logger.Warn(ResourceStrings.GetString(5720), processId, -3);
		return false;
	}

	public ModuleInfo[] GetModules(Guid serviceId, int processId, uint[] moduleIds)
	{
		_logger.Info(string.Format(ResourceStrings.GetString(5821), processId));
		LogSessionInfo();
		try
		{
			if (serviceId != AppIdentity.EcosystemServiceId)
			{
				_logger.Warn(string.Format(ResourceStrings.GetString(5773), processId, -1));
				return null;
			}
			// The service id check can return before the lock is taken, so the finally tests
			// Monitor.IsEntered, because Monitor.Exit without the lock would throw.
			Monitor.Enter(_lock);
			RefreshCache();
			if (!SessionStore.TryGet(processId, out var rwData))
			{
				_logger.Warn(string.Format(ResourceStrings.GetString(5773), processId, -4));
				return null;
			}
			// An unregistered process and a null or empty module list both return null, whereas an
			// exception returns an empty array.
			if (moduleIds == null || moduleIds.Length <= 0)
			{
				_logger.Error(string.Format(ResourceStrings.GetString(5776), processId));
				return null;
			}
			ModuleInfo[] modulesData = AccessCalculator.GetModules(rwData, moduleIds);
			StringBuilder stringBuilder = new StringBuilder(string.Format(ResourceStrings.GetString(5834), processId, modulesData.Length));
			ModuleInfo[] array = modulesData;
			foreach (ModuleInfo moduleInfo in array)
			{
				stringBuilder.AppendLine();
				stringBuilder.AppendFormat(ResourceStrings.GetString(5920), moduleInfo);
			}
			_logger.Info(stringBuilder.ToString());
			return modulesData;
		}
		catch (Exception exception)
		{
			_logger.Error(exception, ResourceStrings.GetString(5945));
			return Array.Empty<ModuleInfo>();
		}
		finally
		{
			if (Monitor.IsEntered(_lock))
			{
				Monitor.Exit(_lock);
			}
		}
	}

	public Access CheckAccess(Guid serviceId, int processId, uint moduleId)
	{
		_logger.Info(string.Format(ResourceStrings.GetString(5899), moduleId, processId));
		LogSessionInfo();
		try
		{
			// A wrong service id or an exception gives a signed Denied access, but an unregistered
			// process returns null.
			if (serviceId != AppIdentity.EcosystemServiceId)
			{
				_logger.Warn(string.Format(ResourceStrings.GetString(5998), moduleId, processId, -1));
				return CreateAccess(AccessMode.Denied, Features.None);
			}
			Monitor.Enter(_lock);
			RefreshCache();
			if (!SessionStore.TryGet(processId, out var rwData))
			{
				_logger.Warn(string.Format(ResourceStrings.GetString(5998), moduleId, processId, -4));
				return null;
			}
			AccessMode moduleAccess = AccessCalculator.GetAccessMode(rwData, moduleId, Features.None);
			Access result = CreateAccess(moduleAccess, Features.None);
			_logger.Info(string.Format(ResourceStrings.GetString(5981), moduleId, processId, moduleAccess));
			return result;
		}
		catch (Exception exception)
		{
			_logger.Error(exception, ResourceStrings.GetString(6073));
			return CreateAccess(AccessMode.Denied, Features.None);
		}
		finally
		{
			if (Monitor.IsEntered(_lock))
			{
				Monitor.Exit(_lock);
			}
		}
	}

	public Access CheckFeatureAccess(Guid serviceId, int processId, uint moduleId, Features features)
	{
		_logger.Info(string.Format(ResourceStrings.GetString(6026), moduleId, (byte)features, processId));
		LogSessionInfo();
		try
		{
			if (serviceId != AppIdentity.EcosystemServiceId)
			{
				_logger.Warn(string.Format(ResourceStrings.GetString(6112), moduleId, (byte)features, processId, -1));
				return CreateAccess(AccessMode.Denied, features);
			}
			Monitor.Enter(_lock);
			RefreshCache();
			if (!SessionStore.TryGet(processId, out var rwData))
			{
				_logger.Warn(string.Format(ResourceStrings.GetString(6112), moduleId, (byte)features, processId, -4));
				return null;
			}
			AccessMode moduleAccess = AccessCalculator.GetAccessMode(rwData, moduleId, features);
			Access result = CreateAccess(moduleAccess, features);
			_logger.Info(string.Format(ResourceStrings.GetString(5166), moduleId, (byte)features, processId, moduleAccess));
			return result;
		}
		catch (Exception exception)
		{
			_logger.Error(exception, ResourceStrings.GetString(5149));
			return CreateAccess(AccessMode.Denied, features);
		}
		finally
		{
			if (Monitor.IsEntered(_lock))
			{
				Monitor.Exit(_lock);
			}
		}
	}

	private static void LogSessionInfo()
	{
		// The flag is cleared before any work, so if initialization or the license wait throws,
		// later calls skip the header instead of retrying it.
		if (!_logSessionInfo)
		{
			return;
		}
		_logSessionInfo = false;
		_logger.Info(ResourceStrings.GetString(5230));
		AppIdentity.Initialize();
		if (!HardwareIdentity.WaitForLicenseReady())
		{
			_logger.Warn(ResourceStrings.GetString(5239));
		}
		int id = Process.GetCurrentProcess().Id;
		_logger.Info(ResourceStrings.GetString(5255), id, AppIdentity.EcosystemServiceId, AppIdentity.AppId);
		_logger.Info(new string('=', 80));
	}

	internal static Access CreateAccess(AccessMode access, Features features)
	{
		DateTimeOffset utcNow = DateTimeOffset.UtcNow;
		long utcTicks = utcNow.Ticks;
		Guid appId = AppIdentity.EcosystemServiceId;
		// The signature covers the mode, the current UTC ticks, the ecosystem service id and the
		// features, the same values stored in the Access.
		return new Access(access, utcTicks, appId, RsaSigner.SignData(Access.GetDataToSign(access, utcTicks, appId, features)), features);
	}

	private static void RefreshCache()
	{
		long elapsedMilliseconds = _cacheLastRefreshStopwatch.ElapsedMilliseconds;
		// A purge runs only after more than 60000 ms: at 61000 ms dead sessions are dropped and
		// the stopwatch restarts, while at 59000 ms nothing happens.
		if (elapsedMilliseconds < 0 || elapsedMilliseconds > 60000)
		{
			// Callers already hold _lock, and Monitor is reentrant for the same thread, so this
			// nested lock does not block.
			lock (_lock)
			{
				SessionStore.PurgeDeadSessions();
				_cacheLastRefreshStopwatch.Reset();
				_cacheLastRefreshStopwatch.Start();
			}
		}
	}
}
