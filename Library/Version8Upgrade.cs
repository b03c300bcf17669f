using System;
using System.Data.Common;

using AlneLor;
using AlneLor.Data.Configuration;

// ReSharper disable MissingLinebreak
// ReSharper disable InconsistentNaming

/// <summary>
/// Реализация обновлений уровня 8
/// </summary>
internal class Version8Upgrade : BreakingChangeUpgradeBase, IDataUpgrade
{

    /// <summary>
    /// Проверка целевой версии обновлений
    /// Целевая версия = 8 (любая база с версией ниже 8 будет обновлена, любая база с версией 8 пропустит это обновление)
    /// </summary>
    /// <param name="targetVersion">Целевая версия</param>
    /// <param name="configuration">Конфигурация подключения</param>
    /// <returns>Флаг необходимостиобработки обновления</returns>
    public bool IsApplicableTo(int targetVersion, OpenConfiguration configuration) => targetVersion < TargetVersion;

    /// <summary>
    /// Обработка обновлений
    /// </summary>
    /// <param name="command">Команда обновления</param>
    /// <param name="configuration">Конфигурация подключения</param>
    /// <returns>Флаг успешности выполнения</returns>
    public bool Apply(DbCommand command, OpenConfiguration configuration)
    {
        // Project type and platform decide whether any statement runs at all.
        var projType = configuration.ProjectType;
        var projPlatform = configuration.Platform;

        var success = true;
        _lastError = "";
        try
        {
            // Only GEDOIMS projects on platform 0 get these statements; for every other
            // combination Apply returns true without running anything.
            if ((projType == ProjectType.GEDOIMS) && (projPlatform == 0))
            {
                // The second statement runs only after the first succeeds.
                command.CommandText = StringTable.pao(90879);
                command.ExecuteNonQuery();

                command.CommandText = StringTable.pao(91392);
                command.ExecuteNonQuery();
            }
        }
        catch (Exception e)
        {
            // The full exception text is kept for LastError and is not rethrown.
            _lastError = e.ToString();
            success = false;
        }

        return success;
    }

    /// <summary>
    /// Последняя ошибка
    /// </summary>
    public string LastError => _lastError;

    /// <summary>
    /// Целевая версия обновления
    /// </summary>
    public int TargetVersion => _version;
    /// <summary>
    /// Threshold for this step; a stored version below 8 triggers it.
    /// </summary>
    private int _version = 8;
    private string _lastError = "";
}
