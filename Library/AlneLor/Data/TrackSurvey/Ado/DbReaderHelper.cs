/*
 * Reads typed values from the current row of a DbDataReader, naming columns by a member of the
 * enum EN instead of by ordinal. Each getter resolves the enum member to a reader index through
 * the table's GetReaderIndexFromDatabaseColumn, then calls the matching reader accessor. The
 * GetOptional overloads check for DBNull first and return the caller's default. The GetObject
 * overloads hand the integer id to a function the caller supplies. The reader must already be
 * positioned on a row before any getter is called.
 */
using System;
using System.Data.Common;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using AlneLor.Data.Misc.Ado.Tables;

namespace AlneLor.Data.TrackSurvey.Ado {
    /// <summary>
    /// EN lists the table's columns, and the TableBase instance maps each member to its ordinal in
    /// this reader's result set.
    /// </summary>
    public class DbReaderHelper<EN> where EN : Enum {
        #region Private Fields

        private readonly DbDataReader reader;
        private readonly TableBase<EN> table;

        #endregion

        #region Constructors

        public DbReaderHelper(DbDataReader reader, TableBase<EN> table) {
            this.reader = reader;
            this.table = table;
        }

        #endregion

        #region Getters

        public int GetInteger(EN eColumn) {
            int iColumn = getColumnIndex(eColumn);
            return reader.GetInt32(iColumn);
        }

        public double GetDouble(EN eColumn) {
            int iColumn = getColumnIndex(eColumn);
            return reader.GetDouble(iColumn);
        }

        public bool GetBoolean(EN eColumn) {
            int iColumn = getColumnIndex(eColumn);
            return reader.GetBoolean(iColumn);
        }

        public string GetString(EN eColumn) {
            int iColumn = getColumnIndex(eColumn);
            return reader.GetString(iColumn);
        }

        public T GetEnum<T>(EN eColumn) {
            int iColumn = getColumnIndex(eColumn);
            int iValue = reader.GetInt32(iColumn);
            // The int is boxed and then cast, so this works only when T's underlying type is int.
            // Undefined values pass through unchecked.
            return (T) (object) iValue;
        }

        /// <summary>
        /// On NULL the default comes back. A non-null value of another database type still throws
        /// from the reader.
        /// </summary>
        public string GetOptional(EN eColumn, string strDefaultValue) {
            if (IsNull(eColumn)) return strDefaultValue;

            int iColumn = getColumnIndex(eColumn);
            return reader.GetString(iColumn);
        }

        public bool GetOptional(EN eColumn, bool bDefaultValue) {
            if (IsNull(eColumn)) return bDefaultValue;

            int iColumn = getColumnIndex(eColumn);
            return reader.GetBoolean(iColumn);
        }

        public double GetOptional(EN eColumn, double dDefaultValue) {
            if (IsNull(eColumn)) return dDefaultValue;

            int iColumn = getColumnIndex(eColumn);
            return reader.GetDouble(iColumn);
        }

        public int GetOptional(EN eColumn, int iDefaultValue) {
            if (IsNull(eColumn)) return iDefaultValue;

            int iColumn = getColumnIndex(eColumn);
            return reader.GetInt32(iColumn);
        }

        public T GetOptional<T>(EN eColumn, T eDefaultValue) where T : Enum {
            if (IsNull(eColumn)) return eDefaultValue;

            int iColumn = getColumnIndex(eColumn);
            int iValue = reader.GetInt32(iColumn);
            // Undefined values fall back to the default too. For example, 7 gives eDefaultValue
            // when T defines only 0 to 2.
            if (!Enum.IsDefined(typeof(T), iValue)) return eDefaultValue;

            return (T) (object) iValue;
        }

        public T GetObject<T>(EN eColumn, Func<int, T> fnLoadObject) where T : class {
            // On NULL the result is null, and fnLoadObject is never called.
            if (IsNull(eColumn)) return default;

            int iColumn = getColumnIndex(eColumn);

            int iObjectId = reader.GetInt32(iColumn);
            return fnLoadObject(iObjectId);
        }

        public T GetObject<T>(EN eColumn, Func<int, T> fnConvertToEnum, T eValNull) where T : Enum {
            // On NULL eValNull is returned, and fnConvertToEnum is skipped.
            if (IsNull(eColumn)) return eValNull;

            int iColumn = getColumnIndex(eColumn);
            int iObjectId = reader.GetInt32(iColumn);
            return fnConvertToEnum(iObjectId);
        }

        #endregion

        #region Public Methods

        public bool IsNull(EN eColumn) {
            int iColumn = getColumnIndex(eColumn);
            return reader.IsDBNull(iColumn);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Every column access in this class passes through this single mapping.
        /// </summary>
        private int getColumnIndex(EN eColumn) {
            return table.GetReaderIndexFromDatabaseColumn(eColumn);
        }

        #endregion
    }
}
