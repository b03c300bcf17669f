/*
 * Serves project settings as string key-value pairs from an in-memory dictionary that mirrors a
 * settings table. The constructor loads the rows once; afterwards reads come only from the
 * dictionary, while writes go to the database first and change the dictionary only after the
 * command has run. Doubles are turned into text and back with one NumberFormatInfo, so stored
 * numbers keep one decimal separator. The typed TryGetSetting overloads build on the string one,
 * and BasicProjectSettings combines several keys into one object.
 */
using System.Collections.Generic;
using System;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Provider;
using AlneLor.Conversions;
using System.Data.SQLite;
using AlneLor.Data.Undo;
using AlneLor.Data.Undo.Ado;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

class ProjectSettings2 : Settings
{

#region "members"

private DbManager dbManager;
private Dictionary<string, string> settings;

/// <summary>
/// Used for every double written or parsed here; only its decimal separator differs from the
/// defaults.
/// </summary>
private NumberFormatInfo numberFormat;

#endregion "members"

#region "construction"

public ProjectSettings2(DbManager manager)
{

numberFormat = new NumberFormatInfo();
numberFormat.NumberDecimalSeparator = StringTable.pao(0x2FD98);

dbManager = manager;
settings = new Dictionary<string, string>();

// Must run after settings is created, since LoadSettings fills that dictionary.
LoadSettings();

}

#endregion "construction"

#region "properties"

public override string Version
{
get
{
// A missing key gives an empty string, as in the other text properties and GetSetting.
if (settings.ContainsKey(StringTable.pao(0x2FD96))) {
return settings[StringTable.pao(0x2FD96)];
} 
return "";
}
}

public override string CreationVersion
{
get
{
if (settings.ContainsKey(StringTable.pao(0x2FDAE))) {
return settings[StringTable.pao(0x2FDAE)];
} 
return "";
}
}

public override string CreationGuid
{
get
{
if (settings.ContainsKey(StringTable.pao(0x2FDBE))) {
return settings[StringTable.pao(0x2FDBE)];
} 
return "";
}
}

public override string CreationDate
{
get
{
if (settings.ContainsKey(StringTable.pao(0x2FDB9))) {
return settings[StringTable.pao(0x2FDB9)];
} 
return "";
}
}

public override string CreationRevision
{
get
{
if (settings.ContainsKey(StringTable.pao(0x2FDCC))) {
return settings[StringTable.pao(0x2FDCC)];
} 
return "";
}
}

public override ProjectType ProjectType
{
get
{
if (settings.ContainsKey(StringTable.pao(0x2FDDB))) {
// The stored text is converted to an integer and mapped to the enum; a non-numeric value makes
// Convert.ToInt32 throw, and a missing key gives UNDEFINED.
return (ProjectType)Enum.ToObject(typeof(ProjectType), Convert.ToInt32(settings[StringTable.pao(0x2FDDB)]));
} else {
return ProjectType.UNDEFINED;
}
}
set
{
    SetSetting(StringTable.pao(0x2FDD6), Convert.ToInt32(value).ToString());
}
}

#endregion "properties"

#region "methods"


#region "public methods"

/// <summary>Returns a setting as string.
/// </summary>
/// <param name="key">The key of the setting.</param>
/// <returns>The setting. If the setting does not exist it returns an empty string.</returns>
public override string GetSetting(string key)
{
if (settings.ContainsKey(key)) {
return settings[key];
} else {
return "";
}
}

/// <summary>Settings/Modifies a setting
/// </summary>
/// <param name="key">The key of the setting.</param>
/// <param name="value">The value of the setting.</param>
/// <returns>True if successfull.</returns>
public override bool SetSetting(string key, string value)
{
    // Chooses update or insert from the cache, not from the table; the result is true whenever no
    // exception is thrown.
    if (settings.ContainsKey(key)) {
        UpdateSetting(key, value);
    } else {
        InsertSetting(key, value);
    }
    return true;
}

private void UpdateSetting(string key, string value)
{
    // An unchanged value skips the database; the cache is updated only after ExecuteNonQuery
    // succeeds, so a failing command leaves the old value cached.
    if (settings.ContainsKey(key) && settings[key] != value) {
    DbCommand command = dbManager.Open(true);
    try {
    command.CommandText = StringTable.pao(0x2FDD1);
    command.Parameters.Add(new SQLiteParameter(StringTable.pao(0x2FC16), key));
    command.Parameters.Add(new SQLiteParameter(StringTable.pao(0x2FC2C), value));

    command.ExecuteNonQuery();

    settings[key] = value;
    } finally { if (command is object)  { command.Dispose(); }}
    dbManager.Close();
    }
}

private void InsertSetting(string key, string value)
{
    
    // Dictionary.Add comes after the insert, so a failing command leaves the key uncached; Add
    // would throw on a cached key, which SetSetting avoids by checking first.
    using (var command = dbManager.Open(true))
    {
        command.CommandText = StringTable.pao(0x2FC22);
        command.Parameters.Add(new SQLiteParameter(StringTable.pao(0x2FC67), key));
        command.Parameters.Add(new SQLiteParameter(StringTable.pao(0x2FC7D), value));

        command.ExecuteNonQuery();

        settings.Add(key, value);
    }
    dbManager.Close();
}

/// <summary>Deletes a setting
/// </summary>
/// <param name="key">The key of the setting.</param>
public override void DeleteSetting(string key)
{
    // Only a cached key causes a delete, and its cache entry is removed after the command runs.
    if (settings.ContainsKey(key)) {
    DbCommand command = dbManager.Open(true);
    try {
    command.CommandText = StringTable.pao(0x2FC73);
    command.Parameters.Add(new SQLiteParameter(StringTable.pao(0x2FCA6), key));
    command.ExecuteNonQuery();

    settings.Remove(key);
    } finally { if (command is object)  { command.Dispose(); }}
    }
    dbManager.Close();
}

/// <summary>Indicates whether a setting exists.
/// </summary>
/// <param name="key">The key of the setting.</param>
public override bool Contains(string key)
{
return settings.ContainsKey(key);
}

#endregion "public methods"

#region "internal methods"

/// <summary>Reads all settings from the database and deletes records with duplicate keys.</summary>
public void LoadSettings()
{
using (var command = dbManager.Open(true))
{
var duplicateIds = new List<int>();

// Column 0 is the row id, 1 the key and 2 the value; the first row read for a key wins and later
// rows are queued for deletion. For rows (1, a, x) and (2, a, y) the cache gets a = x and row 2 is
// deleted. Keys already in the dictionary also count as duplicates.
command.CommandText = StringTable.pao(0x2FCBC);
try {
using (var reader = command.ExecuteReader()) {
while (reader.Read())
if (!settings.ContainsKey(reader.GetString(1))) {
settings.Add(reader.GetString(1), reader.GetString(2));
} else {
duplicateIds.Add(reader.GetInt32(0));
}
}
// The deletes reuse the same command with new text after the reader has been disposed.
if (duplicateIds.Count > 0) {
foreach (int duplicateId in duplicateIds) {
command.CommandText = StringTable.pao(0x2FCDA) + duplicateId.ToString();
command.ExecuteNonQuery();
}
}
} catch (Exception) {
// Marks the work for rollback and closes before rethrowing, so the Close after the using block is
// not reached.
dbManager.RollBack = true;
dbManager.Close();
throw;
}
}
dbManager.Close();
}

#endregion "internal methods"

/// <summary>Sets/Modifies a setting with an integer value.
/// </summary>
/// <param name="key">The key of the setting.</param>
/// <param name="value">The value of the setting.</param>
/// <returns>True if successfull.</returns>
public override bool SetSetting(string key, int value)
{
return SetSetting(key, value.ToString());
}

/// <summary>Sets/Modifies a setting with a rounded double value.
/// </summary>
/// <param name="key">The key of the setting.</param>
/// <param name="value">The value of the setting.</param>
/// <param name="digits">The number of fractional digits.</param>
/// <returns>True if successfull.</returns>
public override bool SetSetting(string key, double value, int digits)
{
// Rounds before formatting: 1.23456 with digits 4 is stored as 1.2346; Math.Round rounds halves to
// even by default, so 0.5 with 0 digits becomes 0.
return SetSetting(key, Math.Round(value, digits).ToString(numberFormat));
}

/// <summary>Sets/Modifies a setting with a double value.
/// </summary>
/// <param name="key">The key of the setting.</param>
/// <param name="value">The value of the setting.</param>
/// <returns>True if successfull.</returns>
public override bool SetSetting(string key, double value)
{
return SetSetting(key, value.ToString(numberFormat));
}

public override bool TryGetSetting(string key, out string value)
{
value = GetSetting(key);
// An empty stored value is reported as missing, the same as an absent key.
return !string.IsNullOrEmpty(value);
}

public override bool TryGetSetting(string key, out int value)
{
if (TryGetSetting(key, out string text)) {
// When text exists but does not parse, int.TryParse sets value to 0 and returns false; only a
// missing or empty value yields int.MaxValue.
return int.TryParse(text, out value);
} else {
value = int.MaxValue;
return false;
}
}

public override bool TryGetSetting(string key, out double value)
{
if (TryGetSetting(key, out string text)) {
// Parses with the same format used for writing, so a value stored by the double overloads reads
// back; a missing value yields 100000000.0 and false.
return double.TryParse(text, NumberStyles.Float, numberFormat, out value);
} else {
value = 100000000.0;
return false;
}
}

public override bool TryGetSetting(string key, int digits, out double value)
{
    bool bSuccess = TryGetSetting(key, out value);
    if (bSuccess) {
        // Rounds only a successfully read value, so the failure value from the double overload is
        // returned unchanged.
        value = Math.Round(value, digits);
    }
    return bSuccess;
}

public override void Init(Settings source)
{

// Copies every record of source except five keys, each through SetSetting so table and cache both
// change; & evaluates all five comparisons, with the same result as &&.
foreach (var record in source.Records)
if (record.Key != StringTable.pao(0x2FCFB) & record.Key != StringTable.pao(0x2FCF3) & record.Key != StringTable.pao(0x2FF0E) & record.Key != StringTable.pao(0x2FF01) & record.Key != StringTable.pao(0x2FF11))
SetSetting(record.Key, record.Value);

}

/// <summary>Returns a copy as list of key-value-pairs.</summary>
public override List<KeyValuePair<string, string>> Records
{
    get
    {
    // A fresh list, so callers changing it do not touch the cache.
    var result = new List<KeyValuePair<string, string>>(settings.Count);
    foreach (var entry in settings)
    result.Add(new KeyValuePair<string, string>(entry.Key, entry.Value));

    return result;
    }
}

public override BasicProjectSettings BasicProjectSettings
{
    get {
        // Both values must be present and parse; & runs both reads, each rounded to 4 digits. If
        // either fails, a default MemBasicProjectSettings is returned.
        if (TryGetSetting(StringTable.pao(0x2FF20), 4, out double cb) & TryGetSetting(StringTable.pao(0x2FF3A), 4, out double rg)) {
            int iTrackType = 1;
            // Track type falls back to 1 when missing or not an integer, replacing the 0 or
            // int.MaxValue a failed read leaves.
            if (!TryGetSetting(StringTable.pao(0x2FF35), out iTrackType)) {
                iTrackType = 1;
            }

            var verticalCurveMethode = "";
            // The result is ignored; a missing key leaves an empty string.
            TryGetSetting(StringTable.pao(0x2FF4B), out verticalCurveMethode);

            return new AlneLor.Data.Common.Mem.MemBasicProjectSettings(iTrackType, rg, cb, verticalCurveMethode);
        } else {
            return new AlneLor.Data.Common.Mem.MemBasicProjectSettings();
        }
    }
    set
    {
        if (value == null) {
            return;
        }

        // Null or invalid settings are ignored without an error; cant base and reference gauge are
        // stored rounded to 4 digits, like the values the getter returns.
        if(value.IsValid()) {
            SetSetting(StringTable.pao(0x2FF44), value.CantBase, 4);
            SetSetting(StringTable.pao(0x2FF5F), value.RefGauge, 4);

            SetSetting(StringTable.pao(0x2FF59), value.TrackType);

            SetSetting(StringTable.pao(0x2FF6F), value.VerticalCurveMethode.ToString());
        }
    }
}

#endregion "methods"

}
