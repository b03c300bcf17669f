using System;
using System.Data.Common;

using AlneLor.Data.Configuration;

// ReSharper disable InconsistentNaming

/// <summary>
/// Реализация обновлений уровня 7
/// </summary>
internal class Version7Upgrade : BreakingChangeUpgradeBase, IDataUpgrade
{
    /// <summary>
    /// Проверка целевой версии обновлений
    /// Целевая версия = 7 (любая база с версией ниже 7 будет обновлена, любая база с версией 7 пропустит это обновление)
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
        var success = true;
        // Reset so an earlier failure is not reported after a successful run.
        _lastError = "";
        try
        {
            // The statements run in order; if the first throws, the second never runs.
            command.CommandText = StringTable.pao(90806);
            command.ExecuteNonQuery();

            command.CommandText = StringTable.pao(90838);
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            // The full exception text is kept for LastError and is not rethrown.
            _lastError = e.ToString();
            success = false;
        }
        // False means the first statement may already have run; nothing here undoes it.
        return success;
    }

    private string _lastError = "";

    /// <summary>
    /// Последняя ошибка
    /// </summary>
    public string LastError => _lastError;

    /// <summary>
    /// Целевая версия обновления
    /// </summary>
    public int TargetVersion => _version;
    /// <summary>
    /// Threshold for this step; a stored version below 7 triggers it.
    /// </summary>
    private int _version = 7;
}
