/*
 * Shared ADO helpers for the SQLite layer. They provide a sentinel id for absent entries, pull ids
 * from IIdentifiable objects and probe whether a table exists. Two wrappers open a command through
 * DatabaseContext.DbManager, run a delegate on it, dispose it and close the manager, breaking into
 * an attached debugger before rethrowing any failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;

namespace AlneLor.Data.Misc.Ado
{
    public static class DbMisc
    {
        /// <summary>
        /// -1 marks an entry with no stored row. ApplySelectFromWhereIdIsCommand turns it into IS
        /// NULL, and UpdateAttributeWithId skips it.
        /// </summary>
        internal static int NoId { get { return -1; } }

        internal static bool TableExists(DbCommand command, string strTableName)
        {
            command.CommandText = @"SELECT count(*) FROM main.sqlite_master WHERE type='table' AND name=@tableName;";
            SQLiteParameter param = new SQLiteParameter("@tableName", strTableName);
            command.Parameters.Add(param);
            try
            {
                // SQLite returns count(*) boxed as a long, so it must be unboxed as long before
                // narrowing to int. The parameter is removed in finally so the shared command can
                // be reused.
                return ((int)((long)command.ExecuteScalar()) == 1);
            }
            finally
            {
                command.Parameters.Remove(param);
            }
        }

        internal static int GetIdOrNone(IIdentifiable entry)
        {
            if (entry == null)
                return NoId;

            return entry.Id;
        }
        internal static int GetIdFromObject(object obj)
        {
            IIdentifiable entry = obj as IIdentifiable;

            while (entry != null)
                return entry.Id;

            return NoId;
        }
        public static string JoinString(string strSeparator, List<string>list)
        {
            return String.Join(strSeparator, list.ToArray());
        }
        internal static void ExecuteWithConnection(DatabaseContext manager, Action<DbCommand> fnExecution)
        {
            try
            {
                using (DbCommand command = manager.DbManager.Open(true))
                {
                    fnExecution(command);
                }
                // Reached only after the delegate returned and the command was disposed. Failures
                // go to the catch below, which rethrows them unchanged.
                manager.DbManager.Close();
            }
            catch
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                throw;
            }
        }
        internal static int QueryIntWithConnection(DatabaseContext manager, Func<DbCommand, int>fnExecution)
        {
            int iResult = NoId;
            try
            {
                using (DbCommand command = manager.DbManager.Open(true))
                {
                    iResult = fnExecution(command);
                }
                manager.DbManager.Close();
            }
            catch
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                throw;
            }
            return iResult;
        }
    }
}
