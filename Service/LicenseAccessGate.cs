/*
 * Grants access to licensed modules for client processes. Every public call holds one lock around
 * the shared session and the per-process reservations. Before each request, the CodeMeter session
 * is reopened once it is stale, and the handles it held are acquired again. _jobs maps each
 * process id to the product codes reserved for it. RemoveModules releases a handle only when no
 * remaining process still reserves that code.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;
using Brimeto.Rw.Permission;

internal class LicenseAccessGate : LicenseProviderBase
{
    private static readonly Logger logger = LogManager.GetLogger(@"Brimeto.Rw.Permission.Service.ProductManager");

    private readonly object _sync = new object();
    private CodeMeterSession _mgr;
    /// <summary>
    /// Keys are client process ids; values are the product codes whose handles that process uses.
    /// </summary>
    private readonly Dictionary<int, HashSet<uint>> _jobs = new Dictionary<int, HashSet<uint>>();

    #region Methods that interact directly with the CodeMeter session

    /// <summary>
    /// A fresh session is reused as it is. A stale one has its handles released and is disposed; a
    /// new session is opened, and the released codes are acquired on it again. If opening fails,
    /// _mgr still points at the old session, which lets TryCheckAccess measure its age.
    /// </summary>
    private bool EnsureTimelyCleanUpAndRefresh(out CodeMeterSession mgr)
    {
        mgr = _mgr;
        uint[] release = null;
        if (mgr is not null)
        {
            // Session is still fresh, keep using it
            if (!mgr.IsSessionStale())
            {
                return true;
            }

            // Dispose would release these anyway, but calling this first captures the codes for
            // reacquiring them.
            release = mgr.ReleaseLicenses();
            mgr.Dispose();
        }

        // Open a new session
        if (!CodeMeterSession.TryOpen(out mgr))
        {
            return false;
        }

        _mgr = mgr;

        // Acquire the licenses that were held by the previous session again
        mgr.ReacquireLicenses(release);
        return true;
    }

    #endregion

    #region Service Methods

    public override bool TryCheckAccess(ModuleRequest connInfo, uint id, Features features, out AccessMode mode)
    {
        lock (_sync)
        {
            if (!EnsureTimelyCleanUpAndRefresh(out CodeMeterSession mgr))
            {
                // Refresh only fails here after a stale session. So for a session aged between
                // 30,000 and 90,000 ms, the call returns true with DeniedRevoked. Past 90,000 ms,
                // _mgr is cleared and later calls return Denied.
                if (_mgr is not null)
                {
                    if (_mgr.SessionAge < 90000)
                    {
                        logger.Warn(string.Format(ResourceStrings.GetString(2400), _mgr.SessionAge));
                        mode = AccessMode.DeniedRevoked;
                        return true;
                    }

                    _mgr = null;
                }

                mode = AccessMode.Denied;
                return false;
            }

            if (!mgr.TryGetLicense(id, out LicenseEntry d))
            {
                mode = AccessMode.Denied;
                return false;
            }

            if (d.SystemEntry is not null)
            {
                // The module is reserved whenever a handle exists, even if the checks below then
                // deny access.
                ReserveModulesForClient(connInfo.ProcessId, id);
            }

            // Is in instance created, compatible, and has required features set
            if (d.IsValid(connInfo) && d.HasFeatures(features))
            {
                mode = AccessMode.Granted;
                return true;
            }

            mode = AccessMode.Denied;
            return false;
        }
    }

    public override bool TryGetModules(ModuleRequest connInfo, uint[] ids, out ModuleInfo[] modules)
    {
        lock (_sync)
        {
            if (!EnsureTimelyCleanUpAndRefresh(out CodeMeterSession mgr))
            {
                modules = null;
                return false;
            }

            modules = mgr.GetModuleInfos(connInfo, ids);

            // Reserve the licenses that the session holds for this client
            List<uint> matches = new List<uint>();
            foreach (ModuleInfo m in modules)
            {
                if (mgr.LicensesByProduct.TryGetValue(m.Id, out LicenseEntry d) && d.SystemEntry is not null)
                {
                    matches.Add(m.Id);
                }
            }

            // Called even with no matches, which still registers the process so RemoveModules
            // finds it.
            ReserveModulesForClient(connInfo.ProcessId, matches.ToArray());
            return true;
        }
    }

    /// <summary>
    /// For example, if process A reserved {1, 2} and process B reserved {2, 3}, removing A releases
    /// only code 1. Unknown process ids are logged and skipped.
    /// </summary>
    public override void RemoveModules(ModuleRequest[] connInfo)
    {
        lock (_sync)
        {
            HashSet<uint> release = new HashSet<uint>();
            foreach (ModuleRequest info in connInfo)
            {
                // Find out what was reserved for the client
                if (_jobs.TryGetValue(info.ProcessId, out HashSet<uint> modules))
                {
                    _jobs.Remove(info.ProcessId);
                    release.UnionWith(modules);
                }
                else
                {
                    logger.Error(string.Format(@"Process not found in registered list ({0})", info.ProcessId));
                }
            }

            // Keep what other clients still have reserved
            foreach (HashSet<uint> otherPending in _jobs.Values)
            {
                release.ExceptWith(otherPending);
            }

            // Nothing to release
            if (release.Count <= 0)
            {
                return;
            }

            // The filter restricts release to these codes. With no session, nothing is released.
            _mgr?.ReleaseLicenses(release);
        }
    }

    #endregion

    #region Internal helper methods

    private void ReserveModulesForClient(int p, params uint[] ids)
    {
        bool exists = _jobs.TryGetValue(p, out HashSet<uint> modules);
        if (!exists)
        {
            modules = new HashSet<uint>();
            _jobs.Add(p, modules);
        }

        // Are any new?
        List<uint> afterAdd = ids.Where(modules.Add).ToList();
        if (afterAdd.Count == 0)
        {
            return;
        }

        // Log about what has just been reserved for the client
        string[] r = modules.OrderBy(x => x).Select(x => x.ToString()).ToArray();
        // Logs the process's full sorted set, not just the new ids.
        logger.Info(string.Format(@"Process ({0}) accessed module [{1}]", p, string.Join(@", ", r)));
    }

    #endregion
}
