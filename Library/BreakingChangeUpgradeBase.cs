using System.Collections.Generic;

using AlneLor.Data.Configuration;
using AlneLor.Data.Provider.Upgrades.Informations;

/// <summary>
/// Базовый класс обновлений
/// </summary>
internal class BreakingChangeUpgradeBase
{
    /// <summary>
    /// Список несовместимых изменений обновления
    /// </summary>
    /// <param name="configuration">Конфигурация подключения</param>
    /// <returns>Пустой список</returns>
    public virtual List<BreakingChangeUpgradeInfo> GetUpgradeInfos(OpenConfiguration configuration)
    {
        // A new list on every call, so callers may change it freely; overrides supply real
        // entries.
        return new List<BreakingChangeUpgradeInfo>();
    }
}
