using AlneLor.Data.Configuration;
using AlneLor.Data.Provider.Upgrades.Informations;
using System;
using System.Collections.Generic;
using System.Data.Common;

/// <summary>
/// One database upgrade step. A runner decides with IsApplicableTo whether the step runs for the
/// current schema version and configuration. Apply then performs the step through the supplied
/// command.
/// </summary>
internal interface IDataUpgrade
{
	/// <summary>
	/// Returns whether this step must run for a database at currentVersion.
	/// </summary>
	Boolean IsApplicableTo(Int32 currentVersion, OpenConfiguration config);
	
	/// <summary>
	/// Executes the step using the caller's command. The return value reports whether it succeeded.
	/// </summary>
	Boolean Apply(DbCommand command, OpenConfiguration config);
	
	/// <summary>
	/// Text of the failure of the last Apply; empty after a success.
	/// </summary>
	String LastError { get; }
	
	/// <summary>
	/// The version the step upgrades to; the sort key among steps.
	/// </summary>
	Int32 TargetVersion { get; }
	
	List<BreakingChangeUpgradeInfo> GetUpgradeInfos(OpenConfiguration config);
}
