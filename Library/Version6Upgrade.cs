using System;
using System.Data.Common;

using AlneLor.Data.Configuration;

// ReSharper disable InconsistentNaming

/// <summary>
/// Реализация обновлений уровня 6
/// </summary>
internal class Version6Upgrade : BreakingChangeUpgradeBase, IDataUpgrade
{
    /// <summary>
    /// Threshold compared in IsApplicableTo; a database already at 6 or above skips this upgrade.
    /// </summary>
    private int _version = 6;
    /// <summary>
    /// Holds the text of the last failure; emptied at the start of every Apply call.
    /// </summary>
    private string _lastError = "";

    /// <summary>
    /// Проверка целевой версии обновлений
    /// Целевая версия = 6 (любая база с версией ниже 6 будет обновлена, любая база с версией 6 пропустит это обновление)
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
        // Stays true unless one of the statements throws.
        bool _success = true;
        // Reset so an earlier failure is not reported after a successful run.
        _lastError = "";
        try
        {
            // The statements run in this order on the same command; the first one that throws
            // skips all later ones.
            command.CommandText = StringTable.pao(90703);
            command.ExecuteNonQuery();

            command.CommandText = StringTable.pao(90731);
            command.ExecuteNonQuery();

            command.CommandText = StringTable.pao(90736);
            command.ExecuteNonQuery();

            command.CommandText = StringTable.pao(90768);
            command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
            // The full exception text, including its stack trace, is kept for LastError; the
            // exception itself is not rethrown.
            _lastError = e.ToString();
            _success = false;
        }

        // False means some statements may already have run; this method does not undo them.
        return _success;
    }

    /// <summary>
    /// Последняя ошибка
    /// </summary>
    public string LastError => _lastError;

    /// <summary>
    /// Целевая версия обновления
    /// </summary>
    public int TargetVersion => _version;
}
