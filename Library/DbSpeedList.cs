using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Data.Common;
using AlneLor.Data.Provider;
using AlneLor.Data.Undo.Ado;

/// <summary>
/// A named speed list row. Its elements are stored in a separate table linked by the list id.
/// </summary>
class DbSpeedList : SpeedList, IIdentifiable
{

#region "Fields"

private DatabaseContext context;
protected bool undoEnabled;
protected DbUndoStack undoStack;
private int id;
private int version;
private string name;

private string tableName = StringTable.pao(0x2FEED);

#endregion "Fields"

#region "Konstruktoren"

public DbSpeedList(DatabaseContext databaseContext, bool enableUndo)
{
context = databaseContext;
undoEnabled = enableUndo;
if (enableUndo) {
undoStack = new DbUndoStack(context.DbManager);
}
ResetId();
}

public DbSpeedList(int listId, string listName, int listVersion, DatabaseContext databaseContext, bool enableUndo)
{
tableName = StringTable.pao(0x2FEE5);
context = databaseContext;
undoEnabled = enableUndo;
if (enableUndo) {
undoStack = new DbUndoStack(context.DbManager);
}
id = listId;
name = listName;
SetVersion(listVersion);
}

#endregion "Konstruktoren"

#region "Interne-Methoden"

/// <summary>Resets the id of the speed list.</summary>
/// <remarks></remarks>
public void ResetId()
{
id = 0;
}

private void SetVersion(int newVersion)
{
version = newVersion;
}

/// <summary>Reads the actual Version from the SpeedObject.</summary>
/// <returns>The actual version.</returns>
/// <remarks></remarks>
private int ReadVersion()
{
return 0;
}

/// <summary>Writes the actual Version to the SpeedObject.</summary>
/// <param name="newVersion">Die neue Version.</param>
/// <returns></returns>
/// <remarks></remarks>
private void WriteVersion(int newVersion)
{
var requested = newVersion;
if (requested == version) {
return;
}
if (undoEnabled) {
undoStack.PushBack(StringTable.pao(0x2FEFD) + tableName + StringTable.pao(0x2FEF5) + version.ToString() + StringTable.pao(0x2F10B) + id.ToString());
}
version = newVersion;

using (var command = context.DbManager.Open(true))
{
command.CommandText = StringTable.pao(0x2FEFD) + tableName + StringTable.pao(0x2FEF5) + version.ToString() + StringTable.pao(0x2F10B) + id.ToString();
command.ExecuteNonQuery();
}
context.DbManager.Close();
}

/// <summary>Indicates whether the 'n'th bit is set.</summary>
/// <param name="i">The integer to test.</param>
/// <param name="n">The position of the bit.</param>
/// <returns></returns>
/// <remarks></remarks>
private bool IsBitSet(int i, int n)
{
return (i & 1 << n) != 0;
}

/// <summary>Sets the 'n'rd bit to 'b'.</summary>
/// <param name="i">The integer to be modified.</param>
/// <param name="b">The value to set.</param>
/// <param name="n">The position of the bit.</param>
/// <remarks></remarks>
private void SetBit(ref int i, bool b, int n)
{
if (b) {
i = i | 1 << n;
} else {
i = i & ~(1 << n);
}
}

#endregion "Interne-Methoden"

public override void Delete()
{
using (var command = context.DbManager.Open(true))
{
// The list's elements are deleted first, then the list row itself, and then one more statement
// keyed by the same id.
command.CommandText = StringTable.pao(0x2F11E) + id.ToString() + StringTable.pao(0x2F13F);
command.ExecuteNonQuery();
command.CommandText = StringTable.pao(0x2F13C) + tableName + StringTable.pao(0x2F14F) + id.ToString() + StringTable.pao(0x2F13F);
command.ExecuteNonQuery();
command.CommandText = StringTable.pao(0x2F144) + id.ToString();
command.ExecuteNonQuery();
}
context.DbManager.Close();
// After deletion the id is 0, so this object compares equal to any unsaved list.
id = 0;
}

public override void ClearElements()
{

using (var command = context.DbManager.Open(true))
{
command.CommandText = StringTable.pao(0x2F17A) + id.ToString() + StringTable.pao(0x2F19B);
command.ExecuteNonQuery();
}

context.DbManager.Close();
}

public override List<SpeedElement> GetElements()
{
var elements = new List<SpeedElement>();

using (var command = context.DbManager.Open(true))
{
// Each row goes through DbSpeedElement.FromReader, so the query must return columns in the order
// that method expects.
command.CommandText = StringTable.pao(0x2F198) + DbSpeedElement.GetTableName() + StringTable.pao(0x2F190) + id.ToString() + StringTable.pao(0x2F1B7);
try {
using (var reader = command.ExecuteReader()) {
while (reader.Read())
elements.Add(DbSpeedElement.FromReader(reader, context, undoEnabled));
}
} catch (Exception) {
context.DbManager.RollBack = true;
context.DbManager.Close();
throw;
}
}
context.DbManager.Close();

return elements;
}

public override string Name
{
get
{
return name;
}
set
{
if (name != value) {
if (undoEnabled) {
// The old name is passed as a parameter in the undo entry so that it can be restored exactly,
// quotes included.
undoStack.PushBack(StringTable.pao(0x2F1C9) + tableName + StringTable.pao(0x2F1C1) + id.ToString(), new SQLiteParameter(StringTable.pao(0x2F1E6), name));
}
name = value;

{
using (var command = context.DbManager.Open(true))
{
command.CommandText = StringTable.pao(0x2F1C9) + tableName + StringTable.pao(0x2F1C1) + id.ToString();
command.Parameters.Add(new SQLiteParameter(StringTable.pao(0x2F1E6), name));

command.ExecuteNonQuery();
}
}

context.DbManager.Close();
}
}
}

public override void Init(SpeedList source)
{
// The id is cleared before the null check, so a null source still leaves this object unsaved.
ResetId();
if (source is null) {
return;
}
// The list must be inserted first so that its new id exists when the copied elements read it
// through IIdentifiable.
InsertList(source.Name);
foreach (var element in source.GetElements())
{
var speedElement = new DbSpeedElement(context, undoEnabled);
speedElement.Init(this, element);
}

}

public override void Init(string listName)
{
InsertList(listName);
}


private void InsertList(string listName)
{
name = listName;
version = ReadVersion();

using (var command = context.DbManager.Open(true))
{
command.CommandText = StringTable.pao(0x2F1E0) + tableName + StringTable.pao(0x2F1F3) + GetTableName() + StringTable.pao(0x2F1F1) + version.ToString() + StringTable.pao(0x2F018);
command.Parameters.Add(new SQLiteParameter(StringTable.pao(0x2F016), name));
// The generated id is read back only when the insert changed a row.
if (command.ExecuteNonQuery() != 0) {
command.CommandText = StringTable.pao(0x2F02F) + tableName + StringTable.pao(0x2F039);
id = Convert.ToInt32(command.ExecuteScalar());
}
}
context.DbManager.Close();
}

public override bool Equals(object obj)
{

if (obj is DbSpeedList other) {
return other.Id == id;
} else {
return false;
}

}

public bool EqualsList(SpeedList list)
{

if (list is DbSpeedList other) {
return other.Id == id;
} else {
return false;
}

}

public override int GetHashCode()
{
return id;
}

public int Id
{
get
{
return id;
}
}

#region "Factory-Methoden"

/// <summary>Returns an SQLite-statement to initialize a SpeedObject selectstatement.</summary>
/// <returns>A command text.</returns>
/// <remarks></remarks>
public static string GetTableName()
{
return StringTable.pao(0x2F036);
}

/// <summary>Reads a speed object from database.</summary>
/// <param name="id">ID of the speed object.</param>
/// <param name="databaseContext">Ein SQLite-Datenbankobjekt.</param>
/// <param name="enableUndo">Indicates whether changes can be undone.</param>
/// <returns>The speed object from database.</returns>
/// <remarks></remarks>
public static DbSpeedList LoadById(int id, DatabaseContext databaseContext, bool enableUndo)
{
    DbSpeedList result = null;
    // An id of zero or less returns null without querying the database.
    if (id > 0) {
        using (var command = databaseContext.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(0x2F04F) + DbSpeedList.GetTableName() + StringTable.pao(0x2F047) + id.ToString();
            try {
                using (var reader = command.ExecuteReader()) {
                    if (reader.Read()) {
                        result = FromReader(reader, databaseContext, enableUndo);
                    }
                }
            } catch (Exception) {
                databaseContext.DbManager.RollBack = true;
                databaseContext.DbManager.Close();
                throw;
            }
        }
        databaseContext.DbManager.Close();
    }
    return result;
}

/// <summary>Reads a speed object from database using an open reader.</summary>
/// <param name="r">An open DbDataReader.</param>
/// <param name="databaseContext">An SQLite-database object.</param>
/// <param name="enableUndo">Indicates whether changes can be undone.</param>
/// <returns>The speed object from database.</returns>
/// <remarks></remarks>
public static DbSpeedList FromReader(DbDataReader r, DatabaseContext databaseContext, bool enableUndo)
{
if (r is object) {
// The reader columns must come in this order: id, name, version.
return new DbSpeedList(r.GetInt32(0), r.GetString(1), r.GetInt32(2), databaseContext, enableUndo);
} else {
return null;
}
}

#endregion "Factory-Methoden"

}
