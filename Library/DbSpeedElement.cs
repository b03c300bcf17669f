/*
 * Keeps one speed element as a row in an SQLite table and mirrors its fields in memory. A new
 * element gets its row and id from Init, which inserts the values and reads back the key. A loaded
 * element is built by LoadById or FromReader from the columns of one row. A property setter that
 * sees a changed value first pushes a statement built from the old value onto the undo stack when
 * undo is on, then stores the new value and writes it to the row. Each database step opens a
 * command from the context's DbManager, disposes it and then closes the manager.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Data.Common;
using AlneLor.Data.Provider;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor.Constants;

class DbSpeedElement : SpeedElement, IIdentifiable
{

#region "Fields"

/// <summary>
/// Supplies the DbManager for every command and the number format used to write doubles into
/// statement text.
/// </summary>
private DatabaseContext context;
protected bool undoEnabled;
/// <summary>
/// Created only when undo is enabled; every push is guarded by undoEnabled, so the stack is null
/// otherwise.
/// </summary>
protected DbUndoStack undoStack;
private int id;
private int listId;
private int version;
private double chainage;
private double globalChainage;
private double designSpeed;
private string information;

private string tableName = StringTable.pao(0x2FF68);
      

#endregion "Fields"

#region "Konstruktoren"

/// <summary>
/// Builds an element that has no row yet; ResetIds leaves id and listId at 0 until Init inserts it.
/// </summary>
public DbSpeedElement(DatabaseContext databaseContext, bool enableUndo)
{
context = databaseContext;
undoEnabled = enableUndo;
if (enableUndo) {
undoStack = new DbUndoStack(context.DbManager);
}
ResetIds();
}

/// <summary>
/// Wraps an existing row: values come straight from the caller, usually FromReader, and nothing is
/// written to the database.
/// </summary>
public DbSpeedElement(int elementId, int speedListId, double elementChainage, double elementGlobalChainage, double elementDesignSpeed, string elementInformation, int elementVersion, DatabaseContext databaseContext, bool enableUndo)
{
tableName = StringTable.pao(0x2FF7F);
context = databaseContext;
undoEnabled = enableUndo;
if (enableUndo) {
undoStack = new DbUndoStack(context.DbManager);
}
id = elementId;
listId = speedListId;
chainage = elementChainage;
globalChainage = elementGlobalChainage;
designSpeed = elementDesignSpeed;
information = elementInformation;
SetVersion(elementVersion);
}

#endregion "Konstruktoren"

#region "Public-Methoden"

/// <summary>
/// Removes the row with this id, then sets id to 0, so Equals and GetHashCode afterwards treat the
/// element like one with no row.
/// </summary>
public override void Delete()
{

using (var command = context.DbManager.Open(true))
{
    command.CommandText = StringTable.pao(0x2FF97) + tableName + StringTable.pao(0x2FFAA) + id.ToString() + StringTable.pao(0x2FFBF);
    command.ExecuteNonQuery();
}

context.DbManager.Close();


id = 0;
}


public override double Chainage
{
get
{
return chainage;
}
set
{
if (!Values.IsEqual(value, chainage)) {
// The undo statement is built before chainage is assigned, so it carries the old value; swapping
// these steps would make undo restore the new value.
if (undoEnabled) {
undoStack.PushBack(StringTable.pao(0x2FFBC) + tableName + StringTable.pao(0x2FFB4) + chainage.ToString(context.NumberFormat) + StringTable.pao(0x2FFC9) + id.ToString());
}
chainage = value;

using (var command = context.DbManager.Open(true))
{
// Doubles are formatted with context.NumberFormat, so the decimal separator in the statement text
// does not follow the current culture.
command.CommandText = StringTable.pao(0x2FFBC) + tableName + StringTable.pao(0x2FFB4) + chainage.ToString(context.NumberFormat) + StringTable.pao(0x2FFC9) + id.ToString();
command.ExecuteNonQuery();
}

context.DbManager.Close();
}
}
}

public override double GlobalChainage
{
get
{
return globalChainage;
}
set
{
if (!Values.IsEqual(value, globalChainage)) {
if (undoEnabled) {
undoStack.PushBack(StringTable.pao(0x2FFDC) + tableName + StringTable.pao(0x2FFD4) + globalChainage.ToString(context.NumberFormat) + StringTable.pao(0x2FFE9) + id.ToString());
}
globalChainage = value;

using (var command = context.DbManager.Open(true))
{
command.CommandText = StringTable.pao(0x2FFDC) + tableName + StringTable.pao(0x2FFD4) + globalChainage.ToString(context.NumberFormat) + StringTable.pao(0x2FFE9) + id.ToString();
command.ExecuteNonQuery();
}

context.DbManager.Close();
}
}
}

public override double DesignSpeed
{
get
{
return designSpeed;
}
set
{
if (!Values.IsEqual(value, designSpeed)) {
if (undoEnabled) {
undoStack.PushBack(StringTable.pao(0x2FFFC) + tableName + StringTable.pao(0x2FFF4) + designSpeed.ToString(context.NumberFormat) + StringTable.pao(0x2FE09) + id.ToString());
}
designSpeed = value;

using (var command = context.DbManager.Open(true))
{
command.CommandText = StringTable.pao(0x2FFFC) + tableName + StringTable.pao(0x2FFF4) + designSpeed.ToString(context.NumberFormat) + StringTable.pao(0x2FE09) + id.ToString();
command.ExecuteNonQuery();
}

context.DbManager.Close();
}
}
}

public override string Information
{
get
{
return information;
}
set
{
// Compared with string inequality, so null and an empty string count as different values and
// trigger a write.
if (information != value) {
if (undoEnabled) {
// Unlike the numeric setters, the text goes in as an SQLiteParameter rather than being spliced
// into the statement; the undo entry carries the old text as its parameter.
undoStack.PushBack(StringTable.pao(0x2FE1C) + tableName + StringTable.pao(0x2FE14) + id.ToString(), new SQLiteParameter(StringTable.pao(0x2FE39), information));
}
information = value;

{
using (var command = context.DbManager.Open(true))
{
command.CommandText = StringTable.pao(0x2FE1C) + tableName + StringTable.pao(0x2FE33) + id.ToString();
command.Parameters.Add(new SQLiteParameter(StringTable.pao(0x2FE57), information));

command.ExecuteNonQuery();
}
}

context.DbManager.Close();
}
}
}

public override void Init(SpeedList speedList, double newChainage, double newGlobalChainage, double newDesignSpeed, string newInformation)
{
InsertElement(speedList, newChainage, newGlobalChainage, newDesignSpeed, newInformation);
}

private void InsertElement(SpeedList speedList, double newChainage, double newGlobalChainage, double newDesignSpeed, string newInformation)
{
    information = newInformation;

    // ReadVersion returns 0, so each inserted row starts with version 0.
    version = ReadVersion();

    // listId stays 0 when the given list does not implement IIdentifiable.
    listId = 0;
    if (speedList is IIdentifiable identifiable) {
        listId = identifiable.Id;
    }

    chainage = newChainage;
    globalChainage = newGlobalChainage;
    designSpeed = newDesignSpeed;

    using (var command = context.DbManager.Open(true))
    {
        command.CommandText = StringTable.pao(0x2FE50) + tableName + StringTable.pao(0x2FE63) + GetTableName() + StringTable.pao(0x2FE61) + listId.ToString() + StringTable.pao(0x2FE70) + chainage.ToString(context.NumberFormat) + StringTable.pao(0x2FE70) + globalChainage.ToString(context.NumberFormat) + StringTable.pao(0x2FE70) + designSpeed.ToString(context.NumberFormat) + StringTable.pao(0x2FE8E) + version.ToString() + StringTable.pao(0x2FE85);
        command.Parameters.Add(new SQLiteParameter(StringTable.pao(0x2FE83), information));
        // ExecuteNonQuery returns the affected row count; only when the insert touched a row does
        // the follow-up scalar query on the same command supply the new id, otherwise id keeps its
        // earlier value.
        if (command.ExecuteNonQuery() != 0) {
            command.CommandText = StringTable.pao(0x2FE9C) + tableName + StringTable.pao(0x2FEA6);
            id = Convert.ToInt32(command.ExecuteScalar());
        }
    }
    context.DbManager.Close();
}

public override bool Equals(object obj)
{
    // Equality rests only on the id, so any two elements whose id is 0 compare equal.
    if (obj is DbSpeedElement other) {
        return other.Id == id;
    } else {
        return false;
    }
}

public bool EqualsElement(SpeedElement element)
{

if (element is DbSpeedElement other) {
return other.Id == id;
} else {
return false;
}

}

/// <summary>
/// Matches Equals: equal ids give equal hash codes.
/// </summary>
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

#endregion "Public-Methoden"
#region "Interne-Methoden"

/// <summary>Resets the ids of the element and its speed list.</summary>
/// <remarks></remarks>
public void ResetIds()
{
id = 0;
listId = 0;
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

private void WriteVersion(int newVersion)
{
var requested = newVersion;
// An unchanged version returns early; otherwise the old version is pushed for undo before the new
// one is stored and written, in the same order as the property setters.
if (requested == version)
return;
if (undoEnabled) {
undoStack.PushBack(StringTable.pao(0x2FF76) + tableName + StringTable.pao(0x2FF8E) + version.ToString() + StringTable.pao(0x2FF84) + id.ToString());
}
version = newVersion;

using (var command = context.DbManager.Open(true))
{
command.CommandText = StringTable.pao(0x2FF76) + tableName + StringTable.pao(0x2FF8E) + version.ToString() + StringTable.pao(0x2FF84) + id.ToString();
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
// Shift binds tighter than &, so this tests bit n: for i = 5 and n = 2, 5 & 4 = 4, which is
// non-zero, giving true.
return (i & 1 << n) != 0;
}

/// <summary>Sets the 'n'th bit to 'b'.</summary>
/// <param name="i">The integer to be modified.</param>
/// <param name="b">The value to set.</param>
/// <param name="n">The position of the bit.</param>
/// <remarks></remarks>
private void SetBit(ref int i, bool b, int n)
{
// Sets the bit with OR or clears it with AND of the inverted mask: for i = 5, b = false, n = 0, 5
// & ~1 = 4.
if (b) {
i = i | 1 << n;
} else {
i = i & ~(1 << n);
}
}

#endregion "Interne-Methoden"

#region "Factory-Methoden"

/// <summary>Reads a speed object from database.</summary>
/// <param name="id">ID of the speed object.</param>
/// <param name="databaseContext">Ein SQLite-Datenbankobjekt.</param>
/// <param name="enableUndo">Indicates whether changes can be undone.</param>
/// <returns>The speed object from database.</returns>
/// <remarks></remarks>
public static DbSpeedElement LoadById(int id, DatabaseContext databaseContext, bool enableUndo)
{
    DbSpeedElement result = null;
    // An id of 0 or below returns null without touching the database.
    if (id > 0) {
        using (var command = databaseContext.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(0x2FEB0) + DbSpeedElement.GetTableName() + StringTable.pao(0x2FEC8) + id.ToString();
            try {
                using (var reader = command.ExecuteReader()) {
                    // Only the first row is used; when no row is read the result stays null.
                    if (reader.Read()) {
                        result = FromReader(reader, databaseContext, enableUndo);
                    }
                }
            } catch (Exception) {
                // On failure the manager is marked for rollback and closed before the exception is
                // rethrown, so the Close after the using block is not reached.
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
public static DbSpeedElement FromReader(DbDataReader r, DatabaseContext databaseContext, bool enableUndo)
{
if (r is object) {
// Columns 0 to 6 map in order to id, list id, chainage, global chainage, design speed, information
// and version of the row constructor, so the select must return them in that order.
return new DbSpeedElement(r.GetInt32(0), r.GetInt32(1), r.GetDouble(2), r.GetDouble(3), r.GetDouble(4), r.GetString(5), r.GetInt32(6), databaseContext, enableUndo);
} else {
return null;
}
}

/// <summary>Returns an SQLite-statement to initialize a SpeedObject selectstatement.</summary>
/// <returns>A command text.</returns>
/// <remarks></remarks>
public static string GetTableName()
{
return StringTable.pao(0x2FEA3);
}

#endregion "Factory-Methoden"

}
