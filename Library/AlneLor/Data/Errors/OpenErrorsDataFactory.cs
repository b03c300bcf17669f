using System;
using System.Collections.Generic;

using AlneLor.Data.Provider.Upgrades.Informations;

namespace AlneLor.Data.Errors
{
    /// <summary>
    /// Result of DataFactory.Open: the error code, the exception behind it if any, and the
    /// breaking changes of the upgrades that ran.
    /// </summary>
    public class OpenErrorsDataFactory
    {
        public OpenErrorsDataFactory(OpenErrors error, List<BreakingChangeUpgradeInfo> breakingChanges)
            : this(error, breakingChanges, null)
        {
        }

        public OpenErrorsDataFactory(OpenErrors error, List<BreakingChangeUpgradeInfo> breakingChanges, Exception exception)
        {
            Error = error;
            BreakingChanges = breakingChanges;
            Exception = exception;
        }

        public OpenErrors Error { get; private set; }

        public Exception Exception { get; private set; }

        public List<BreakingChangeUpgradeInfo> BreakingChanges { get; private set; }

        public bool IsOpenOk
        {
            get { return Error == OpenErrors.OK; }
        }
    }
}
