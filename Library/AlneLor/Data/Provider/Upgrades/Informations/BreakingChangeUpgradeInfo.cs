namespace AlneLor.Data.Provider.Upgrades.Informations;

/// <summary>
/// Сведения о несовместимом изменении
/// </summary>
public class BreakingChangeUpgradeInfo
{
    /// <summary>
    /// Pairs an incompatible change with the version it belongs to; both stay settable afterwards.
    /// </summary>
    public BreakingChangeUpgradeInfo(BreakingChangesUpgrade breakingChange, int version)
    {
        BreakingChange = breakingChange;
        Version = version;
    }

    /// <summary>
    /// Версия
    /// </summary>
    public int Version { get; set; }

    /// <summary>
    /// Несовместимое изменение
    /// </summary>
    public BreakingChangesUpgrade BreakingChange { get; set; }
}
