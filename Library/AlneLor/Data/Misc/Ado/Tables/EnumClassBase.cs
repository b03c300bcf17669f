/*
 * Maps an enum to a SQLite table. EnumClassBase reflects the enum's members into a cached list,
 * minus any hidden with HideEntry. TableBase turns that list into SQL text through the abstract
 * GetColName, GetColType and GetTableName: column lists, insert and select statements, CREATE
 * TABLE with missing-column repair, renames and indexes. Every generated column list, parameter
 * alias list and reader position comes from the same list, so they share one order. Schema helpers
 * work on a command the caller supplies. The UpdateAttribute helpers write only on change and open
 * and close the DbManager connection themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data.Common;
using System.Data.SQLite;

using System.Diagnostics;
using AlneLor.Data.Provider;

namespace AlneLor.Data.Misc.Ado.Tables
{
    public abstract class EnumClassBase<T> where T : Enum
    {
        /// <summary>
        /// Cache of visible enum members; empty means not built yet. HideEntry clears it, so the
        /// next GetEntryList rebuilds it without the hidden member.
        /// </summary>
        private List<T> listEnumer = new List<T>();
        private HashSet<T> hashsetHiddenEntries = new HashSet<T>();
        private HashSet<T> hiddenEntries
        {
            get
            {
                return hashsetHiddenEntries;
            }
            set
            {
                hashsetHiddenEntries = value;
            }
        }

        /// <summary>
        /// Unboxing the boxed enum as int only works when T's underlying type is int; other
        /// underlying types throw InvalidCastException. GetFromIndex relies on the same rule in
        /// reverse.
        /// </summary>
        public static int GetIndex(T en)
        {
            return (int)((object)en);
        }
        public static T GetFromIndex(int idx)
        {
            return (T)((object)idx);
        }
        protected void HideEntry(T eCol)
        {
            hiddenEntries.Add(eCol);
            listEnumer.Clear();
        }
        public List<T> GetEntryList()
        {
            // When every member is hidden the list stays empty, so the reflection pass reruns on
            // each call.
            if (listEnumer.Count == 0)
            {
                FieldInfo[] fields = typeof(T).GetFields();

                foreach (var field in fields)
                {
                    // An enum's members are its public static fields. The instance field holding
                    // the underlying value fails the IsStatic check and is skipped.
                    if (!field.IsPublic || !field.IsStatic)
                        continue;

                    // GetValue ignores its argument for static fields, so passing the FieldInfo
                    // still yields the member's value.
                    var value = field.GetValue(field);
                    if (!hiddenEntries.Contains((T)value))
                        listEnumer.Add((T)value);
                }
            }
            return listEnumer;
        }
        public List<TO> ApplyToAllEnumEntries<TO>(Func<int, string, TO> fn)
        {
            // Adapts an (index, name) callback: a member with value 2 named Name reaches fn as (2,
            // "Name").
            return ApplyToAllEnumEntries((a) => fn(GetIndex(a), a.ToString()));
        }
        public List<TO> ApplyToAllEnumEntries<TO>(Func<T, TO> fn)
        {
            List<TO> listRet = new List<TO>();
            // The order of GetEntryList decides the order of every generated column list,
            // parameter alias list and reader index, which keeps them aligned.
            foreach (var enVal in GetEntryList())
                listRet.Add(fn(enVal));

            return listRet;
        }
    
    }

    public abstract class TableBase<T> : EnumClassBase<T> where T : Enum
    {
        /// <summary>
        /// Lazily built SQL fragments. Once non-empty they are never rebuilt, so HideEntry has to
        /// run before QueryOrder, QueryOrderVerbose or ParameterAliasesString is first read.
        /// </summary>
        private string strQueryOrder = string.Empty;
        private string strQueryOrderVerbose = string.Empty;
        private string strRetVal = string.Empty;

        protected TableBase()
        {
            CreateVerboseView();
        }

        /// <summary>
        /// For tables that share one column layout under several names; GetTableName returns it.
        /// </summary>
        protected TableBase(string tableName) : this()
        {
            TableName = tableName;
        }

        /// <summary>
        /// Set only by the one-argument constructor and null otherwise; the abstract GetTableName
        /// decides whether it is used.
        /// </summary>
        public string TableName { get; }
        
        public abstract string GetColName(T en);
        public abstract string GetColType(T en);
        public abstract string GetTableName();

        /// <summary>
        /// Members returned here are combined into a single UNIQUE(...) constraint by
        /// GetTableCreationString. The default adds none.
        /// </summary>
        public virtual List<T> GetUniqueList()
        {
            return new List<T>();
        }

        public virtual string QueryOrder
        {
            get
            {
                // Column names joined with a bare comma, e.g. "i,n". This is the row layout that
                // every SELECT built here reads back.
                if (strQueryOrder == string.Empty)
                    strQueryOrder = string.Join(",", GetColumnList());
                return strQueryOrder;
            }
        }

        public virtual string QueryOrderVerbose
        {
            get
            {
                if (strQueryOrderVerbose == string.Empty)
                {
                    // Table-qualified names joined with comma and space, e.g. "t.i, t.n".
                    var list = ApplyToAllEnumEntries(_GetColNameVerbose);
                    strQueryOrderVerbose = string.Join(", ", list);
                }
                return strQueryOrderVerbose;
            }
        }

        public virtual string GetQueryOrderVerboseWithPrefix(string strPrefix)
        {
            // Example: table t, column n and prefix "p" give "t.n AS pN"; the entries are joined
            // with ", ".
            Func<T, string> fn = (a) => {
                return GetColNameVerbose(a)
                    + " AS " + strPrefix
                    + ((Func<string, string>)((s) => {
                        // Uppercases only the first character and leaves an empty column name as
                        // it is.
                        return (string.IsNullOrEmpty(s)) ? s : (s.Substring(0, 1).ToUpper() + s.Substring(1));
                    })).Invoke(GetColName(a));
                };

            List<string> list = ApplyToAllEnumEntries(fn);

            return string.Join(", ", list);
        }
        public String GetColNameVerbose(T en)
        {
            return this.GetTableName() + "." + this.GetColName(en);
        }

        private string _GetColNameVerbose(T a)
        {
            return GetColNameVerbose(a);
        }
        private List<string> GetColumnList()
        {
            return ApplyToAllEnumEntries(GetColName);
        }
        public virtual string ParameterAliasesString
        {
            get
            {
                // Uses enum member names, not column names: members Id and Name give "@Id, @Name".
                // This matches GetParameterName, so values added through AddParameterValue bind to
                // DefaultInsertQuery.
                if (strRetVal == string.Empty)
                    strRetVal = "@" + string.Join(", @", GetValueList());
                return strRetVal;
            }
        }
        private List<string> GetValueList()
        {
            return ApplyToAllEnumEntries((a) => a.ToString());
        }
        public virtual string DefaultInsertQuery
        {
            get
            {
                // Example: table t with columns i and n for members Id and Name gives "insert into
                // t ( i,n ) values( @Id, @Name );".
                return "insert into " + GetTableName() + " ( " + QueryOrder + " ) values( " + ParameterAliasesString + " );";
            }
        }

        internal static void AddParameterValue<T0>(DbCommand command, T eCol, T0 value)
        {
            command.Parameters.Add(new SQLiteParameter(GetParameterName(eCol), value));
        }
        internal static void AddStringParameter(DbCommand command, T eCol, string strValue)
        {
            command.Parameters.Add(new SQLiteParameter(GetParameterName(eCol), strValue));
        }
        internal static void AddObjectParameter(DbCommand command, T eCol, object objEntry)
        {
            // A non-null value that is not IIdentifiable breaks into the debugger. Such a value
            // and null both bind a null id.
            if (!(objEntry is IIdentifiable) && objEntry != null)
                Debugger.Break();

            int? iId = ((objEntry is IIdentifiable entry) ? new Nullable<int>(entry.Id) : null);
            command.Parameters.Add(new SQLiteParameter(GetParameterName(eCol), iId));
        }
        internal static string GetParameterName(T eCol)
        {
            return "@" + eCol.ToString();
        }

        public void CheckParameters(DbCommand command)
        {

        }
        public void ApplySelectFromWhereIdIsCommand(DbCommand command, T eColumn, int id)
        {
            const string kstrId = "@id";
            // NoId selects with IS NULL, because an equality comparison with NULL never matches a
            // row in SQL.
            if (id != DbMisc.NoId)
            {
                command.CommandText = GetSelectFromWhereIdIsCommand(eColumn, kstrId);
                command.Parameters.Add(new SQLiteParameter(kstrId, id));
            }
            else
            {
                command.CommandText = GetSelectFromWhereIdIsNullCommand(eColumn);
            }
        }
        private string GetSelectFromWhereIdIsCommand(T a, string strIdParamAlias)
        {
            return "SELECT " + QueryOrder + " FROM " + GetTableName() + " WHERE " + GetColName(a) + " = " + strIdParamAlias + ";";
        }
        private string GetSelectFromWhereIdIsNullCommand(T a)
        {
            return "SELECT " + QueryOrder + " FROM " + GetTableName() + " WHERE " + GetColName(a) + " IS NULL;";
        }
        public string GetSelectFromWhereInListCommand(T eColumn, string strToken)
        {
            return StringTable.Get(124231) + QueryOrder + StringTable.Get(124255) + GetTableName() + StringTable.Get(124248) + GetColName(eColumn) + StringTable.Get(124240) + strToken + StringTable.Get(124265);
        }

        public static string SimulateExecution(DbCommand command)
        {
            string strCommandText = command.CommandText;
            List<SQLiteParameter> list = new List<SQLiteParameter>();
            foreach (SQLiteParameter param in command.Parameters)
                list.Add(param);

            // Longest names are replaced first so a short name cannot consume the start of a
            // longer one. With @n and @no, replacing @n first would turn @no into the value
            // followed by "o".
            list.Sort((a, b) => (b.ParameterName.Length.CompareTo(a.ParameterName.Length)));

            foreach (SQLiteParameter param in list)
            {
                string strParamName = param.ParameterName;
                string strRepl = ToSqlString(param);
                // The result is text for display; nothing is executed.
                strCommandText = strCommandText.Replace(strParamName, strRepl);
            }

            return strCommandText;
        }

        private static string ToSqlString(SQLiteParameter param)
        {
            // Checks run in order; a value of any type not listed falls through to the NULL at the
            // end.
            if (param.Value == null)
                return "NULL";

            if (param.Value is IIdentifiable iid)
                return iid.Id.ToString();
            if (param.Value is Int64 i64)
                return i64.ToString();
            if (param.Value is Int32 i32)
                return i32.ToString();
            // Invariant culture keeps the decimal separator a dot, e.g. 1.5 rather than 1,5.
            if (param.Value is Double d)
                return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (param.Value is Single f)
                return f.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (param.Value is bool b)
                return (b) ? "true" : "false";
            if (param.Value is Enum en)
                return ((int)param.Value).ToString();

            string s = param.Value as string;
            // Strings are wrapped in double quotes as they stand.
            if (s != null)
                return @"""" + s + @"""";

            return "NULL";
        }
        /// <summary>
        /// Example: columns i INTEGER and n TEXT with unique n give "CREATE TABLE IF NOT EXISTS t ('i' INTEGER,
        /// 'n' TEXT, UNIQUE("n"));".
        /// </summary>
        protected virtual string GetTableCreationString(string strTableName)
        {
            // Only visible entries become columns. The extra slot leaves room for the optional
            // UNIQUE clause.
            var list = GetEntryList();
            List<string> listEnDefs = new List<string>(list.Count + 1);
            try
            {
                foreach (var entry in list)
                {
                    listEnDefs.Add("\'" + GetColName(entry) + "\'" + " " + GetColType(entry));
                }
                // Example: unique members for columns i and n add UNIQUE("i", "n"). Unique columns
                // are double-quoted, while column definitions use single quotes.
                string strUnique = CreateUnqiueColumns();
                if (strUnique != string.Empty)
                {
                    listEnDefs.Add(strUnique);
                }
                string str = string.Join(", ", listEnDefs);
                return "CREATE TABLE IF NOT EXISTS " + strTableName + " (" + str + ");";
            }
            catch(Exception)
            {
                Debugger.Break();
                // A bare throw keeps the original stack trace after the debugger break.
                throw;
            }
        }

        private string CreateUnqiueColumns()
        {
            var uniqueList = GetUniqueList();

            if (uniqueList.Count == 0)
                return string.Empty;

            List<string> list = new List<string>(uniqueList.Count);
            foreach(var entry in uniqueList)
            {
                list.Add("\"" + GetColName(entry) + "\"");
            }
            string strCombos = string.Join(", ", list);

            return string.Format("UNIQUE({0})", strCombos);
        }

        private string GetColTypeDef(T a)
        {
            return "\'" + GetColName(a) + "\'" + " " + GetColType(a);
        }

        private string GetColUserName(T a)
        {
            string strDef = GetColTypeDef(a);
            if (strDef.Contains("'"))
            {
                // GetColTypeDef starts with a quote, so the search from index 1 finds the closing
                // one. Example: "'n' TEXT" gives i = 2 and Substring(1, 1) = "n".
                int i = strDef.IndexOf("'", 1);
                strDef = strDef.Substring(1, i - 1);
            }
            return strDef;
        }

        private bool DoesColumnExist(DbCommand command, T a)
        {
            string strTableName = this.GetTableName();
            string c = this.GetColUserName(a);
            command.CommandText = @"SELECT sql FROM sqlite_master WHERE type = 'table' AND name= """ + strTableName + StringTable.Get(123924) + c + StringTable.Get(123938);
            // On a first miss, the query is retried with square brackets in its text replaced by
            // double quotes.
            if (command.ExecuteScalar() != null)
                return true;

            command.CommandText = command.CommandText.Replace('[', '"');
            command.CommandText = command.CommandText.Replace(']', '"');
            return (command.ExecuteScalar() != null);
        }
        protected bool HasColumn(DbCommand command, string strColName)
        {
            string strName = GetTableName();
            command.CommandText = "SELECT name FROM pragma_table_info(@tableName) WHERE name=@colName;";
            SQLiteParameter paramTable = new SQLiteParameter("@tableName", strName);
            SQLiteParameter paramCol = new SQLiteParameter("@colName", strColName);
            command.Parameters.Add(paramTable);
            command.Parameters.Add(paramCol);
            try
            {
                return (command.ExecuteScalar() != null);
            }
            finally
            {
                command.Parameters.Remove(paramTable);
                command.Parameters.Remove(paramCol);
            }
        }
        private void AddNewColumn(DbCommand command, T a)
        {
            string strName = GetTableName();
            // Uses the same quoted definition as table creation, e.g. "ALTER TABLE t ADD 'n'
            // TEXT;".
            command.CommandText = "ALTER TABLE " + strName + " ADD " + GetColTypeDef(a) + ";";

            command.ExecuteNonQuery();
        }
        protected void AddColumnIfNotExists(DbCommand command, T eCol)
        {
            try
            {
                // Any failure is swallowed after Debugger.Break, so one failing column does not
                // stop AddColumnsIfNotExists from trying the rest.
                if (!DoesColumnExist(command, eCol))
                {
                    AddNewColumn(command, eCol);
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }
        private void AddColumnsIfNotExists(DbCommand command)
        {
            foreach (var entry in GetEntryList())
            {
                AddColumnIfNotExists(command, entry);
            }
        }
        public void UpdateTableName(DbCommand command, string strNameOld)
        {
            string strNameNew = this.GetTableName();
            try
            {
                // Renames only while the old table exists, so a repeated call does nothing.
                // Errors, such as the new name already being taken, are swallowed after
                // Debugger.Break.
                if (DbMisc.TableExists(command, strNameOld))
                {
                    command.CommandText = "ALTER TABLE " + strNameOld + " RENAME TO " + strNameNew + ";";
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                Debugger.Break();
            }

        }
        public void UpdateColumnName(DbCommand command, T eColumn, string strNameOld)
        {
            string strName = this.GetTableName();

            try
            {
                // Renames only when the new column is missing and the old one is present, so
                // repeated runs change nothing.
                if (!DoesColumnExist(command, eColumn))
                {
                    if (this.HasColumn(command, strNameOld))
                    {
                        command.CommandText = "ALTER TABLE " + strName + " RENAME COLUMN " + strNameOld + " TO " + GetColName(eColumn) + ";";
                        command.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception)
            {
                Debugger.Break();
            }

        }

        public virtual void CreateIndex(DbCommand command, T eColumn)
        {
            // Example: table t and column n give index idx_t_n on t (n).
            string strIdx = string.Format(@"CREATE INDEX IF NOT EXISTS idx_{0}_{1} ON {0} ({1});", GetTableName(), GetColName(eColumn));
            command.CommandText = strIdx;
            command.ExecuteNonQuery();
        }
        public virtual void CreateIndex(DbCommand command, T eCol1, T eCol2, bool isUnique = false)
        {
            string strUnique = (isUnique) ? "UNIQUE" : "";
            // Example: table t with columns a and b gives "CREATE  INDEX IF NOT EXISTS t_a ON t(a,
            // b);". The name uses only the table and first column, so a later index on t that also
            // starts with a is skipped by IF NOT EXISTS.
            string strSql = string.Format("CREATE {3} INDEX IF NOT EXISTS {0}_{1} ON {0}({1}, {2}); ", GetTableName(), GetColName(eCol1), GetColName(eCol2), strUnique);
            command.CommandText = strSql;
            command.ExecuteNonQuery();
        }
        public virtual void CreateTable(DbCommand command)
        {
            {
                var strName = this.GetTableName();
                {
                    var strSql = this.GetTableCreationString(strName);
                    command.CommandText = strSql;
                }

                command.ExecuteNonQuery();
            }

            // Runs after CREATE TABLE IF NOT EXISTS so an existing table gains columns added to
            // the enum since it was created. For a table created just now every column already
            // exists and nothing is added.
            this.AddColumnsIfNotExists(command);
        }
        public void DeleteEntryWithId(DbCommand command, int id)
        {
            // The key column is whichever member has value 0 (see GetIdColumnName).
            string strColId = GetIdColumnName();
            {
                const string strIdParamName = "@id";
                string strTableName = this.GetTableName();
                {
                    command.CommandText = "DELETE FROM " + strTableName + " WHERE " + strColId + " = " + strIdParamName + ";";
                }
                command.Parameters.Add(new SQLiteParameter(strIdParamName, id));
            }
            command.ExecuteNonQuery();
        }
        internal void ReadEntryById(DbManager manager, int id, Action<DbDataReader> fn)
        {
            try
            {
                using (DbCommand command = manager.Open(true))
                {
                    string strColIdName = GetIdColumnName();
                    string strTableName = this.GetTableName();
                    // LIMIT 1 and the single Read mean fn sees at most one row and is not called
                    // when no row matches.
                    command.CommandText = "SELECT " + QueryOrder + " FROM " + strTableName + " WHERE " + strColIdName + " = @id" + " LIMIT 1;";

                    command.Parameters.Add(new SQLiteParameter(@"id", id));
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            if (reader != null)
                                fn(reader);
                            else
                                Debugger.Break();

                        }
                    }
                }
            }
            finally
            {
                // The manager is closed even when the read throws; the exception still propagates.
                manager.Close();
            }
        }

        internal T0 UpdateReferenceIfChanged<T0>(T0 a, T0 b, int id, T eAttr, DbManager manager) where T0 : IIdentifiable
        {
            int entryId = DbMisc.GetIdOrNone(a);
            int entryIdNew = DbMisc.GetIdOrNone(b);

            // Equal ids, including both being null (NoId), mean nothing changed: a is returned and
            // nothing is written.
            if (entryId == entryIdNew)
                return a;

            if (b == null)
                UpdateAttributeWithId<int?>(manager, id, eAttr, null);
            else
                UpdateIdAttribute(manager, id, eAttr, b);
            // Returns the object the caller should hold from now on.
            return b;
        }
        internal void UpdateIdAttribute(DbManager manager, int id, T eAttr, object objReferenced)
        {
            IIdentifiable entry = objReferenced as IIdentifiable;
            // A value that is not IIdentifiable, including null, writes nothing.
            while (entry == null)
                return;

            UpdateAttributeWithId(manager, id, eAttr, entry.Id);
        }

        public void UpdateAttributeWithId<TATTR>(DbManager manager, int id, T eAttr, TATTR valueNew)
        {
            // An entry without a stored row has nothing to update.
            if (id == DbMisc.NoId)
                return;

            try
            {
                // Each call opens its own command and closes the manager in finally. Updating
                // several attributes therefore opens and closes once per attribute.
                using (DbCommand command = manager.Open(true))
                {
                    string strTableName = GetTableName();
                    string strCondition = GetIdColumnName();
                    string strColName = GetColName(eAttr);

                    // Example: table t, key column i and column n give "UPDATE t SET n = @valNew
                    // WHERE i = @id;".
                    command.CommandText = "UPDATE " + strTableName + " SET " + strColName + " = @valNew " + " WHERE " + strCondition + " = @id;";

                    command.Parameters.Add(new SQLiteParameter("@id", id));
                    command.Parameters.Add(new SQLiteParameter("@valNew", valueNew));
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                manager.Close();
            }
        }

        public void UpdateAttribute(ref string strValueExisting, string strValueNew, int id, T eAttr, DbManager manager)
        {
            if (strValueExisting == strValueNew)
                return;

            // The caller's field is assigned before the write, so it already holds the new value
            // if the database update throws.
            strValueExisting = strValueNew;

            UpdateAttributeWithId(manager, id, eAttr, strValueNew);
        }

        public void UpdateAttribute(ref double dValueExisting, double dValueNew, int id, T eAttr, DbManager manager)
        {
            // Exact comparison: any difference, however small, triggers a write.
            if (dValueExisting == dValueNew)
                return;

            dValueExisting = dValueNew;

            UpdateAttributeWithId(manager, id, eAttr, dValueNew);
        }

        public void UpdateAttribute(ref Int32 iValueExisting, Int32 iValueNew, int id, T eAttr, DbManager manager)
        {
            if (iValueExisting == iValueNew)
                return;
            iValueExisting = iValueNew;

            UpdateAttributeWithId(manager, id, eAttr, iValueNew);
        }
        internal void UpdateReferenceAttribute(ref IIdentifiable entry, IIdentifiable entryNew, int id, T eAttr, DbManager manager)
        {
            // Stores the new entry's id, or NoId when entryNew is null, after swapping the
            // caller's reference.
            int iEntryId = DbMisc.GetIdOrNone(entryNew);
            if (DbMisc.GetIdOrNone(entry) == iEntryId)
                return;
            entry = entryNew;
            UpdateAttributeWithId(manager, id, eAttr, iEntryId);
        }
        public void UpdateAttribute<E>(ref E eValueExisting, E eValueNew, int id, T eAttr, DbManager manager)
        {
            // eValueExisting must not be null, since Equals is called on it.
            if (eValueExisting.Equals(eValueNew))
                return;

            eValueExisting = eValueNew;

            UpdateAttributeWithId(manager, id, eAttr, eValueNew);
        }

        internal List<T0> ReadAllEntries<T0>(DatabaseContext manager, Func<DatabaseContext, DbDataReader, T0> fnGetEntry)
        {
            List<T0> listEntries = new List<T0>();
            try
            {
                {
                    using (DbCommand command = manager.DbManager.Open(true))
                    {
                        string strTablename = GetTableName();
                        command.CommandText = "SELECT " + QueryOrder + " FROM " + strTablename + ";";
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            // fnGetEntry reads columns by position in QueryOrder order;
                            // GetReaderIndexFromDatabaseColumn gives those positions.
                            while (reader.Read())
                            {
                                if (reader != null)
                                {
                                    var entry = fnGetEntry(manager, reader);
                                    listEntries.Add(entry);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Marks the manager for rollback before rethrowing; Close in finally runs in
                // either case.
                manager.DbManager.RollBack = true;
                throw;
            }
            finally
            {
                manager.DbManager.Close();
            }
            return listEntries;
        }
        /// <summary>
        /// Position of a column in rows read with QueryOrder (the visible entries in enum order).
        /// </summary>
        internal int GetReaderIndexFromDatabaseColumn(T eColumn)
        {
            // A hidden member returns -1. Example: with members 0, 1 and 2 and member 1 hidden,
            // member 2 is at index 1.
            return GetEntryList().IndexOf(eColumn);
        }

        internal string GetIdColumnName()
        {
            // Takes the member whose value is 0, so the enum must give the key column the value 0
            // whatever its position in GetEntryList.
            T eCol0 = GetFromIndex(0);
            return GetColName(eCol0);
        }
        private void CreateVerboseView()
        {

        }
        protected void CreateVerboseView(DbCommand command)
        {
        }
    }

}
