using System;
using System.Data.Common;
using System.Text;
using AlneLor.TalvoDor.Constants;
using AlneLor.Conversions;
using AlneLor.Data.Helper;

namespace AlneLor.Data.CylenixIms
{
    /// <summary>
    /// Ermittlungspunkt aus einem IMS-Resultat-Projekt
    /// </summary>
    internal class ImuFixPoint : ImsResultFixPointStatus, IIdentifiable
    {
#region Konstruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="id">Datenbankschlüssel</param>
        /// <param name="name">Punktname</param>
        /// <param name="measLineIndex">Messlinien-Index</param>
        /// <param name="odometerScale">Odometer-Korrekturwert [Korrekturmaßstab]</param>
        /// <param name="lateralDeltaValue">Querabweichung [m/rtm]</param>
        /// <param name="deltaHeight">Höhenabweichung [m]</param>
        /// <param name="imuCalibrationDate">Datum der Gyro-Kalibrierung</param>
        /// <param name="fitMethod">Methode der Messgenauigkeit (exakte Georeferenzierung, möglichste Genauigkeit)</param>
        /// <param name="statusFlags">Kodierte Statusflags</param>
        /// <param name="context">Datenbankkontext des Punkts</param>
        /// <param name="attach">Objekte an den übergebenen Verbindungen registrieren</param>
        public ImuFixPoint(int id, string name, int measLineIndex, double odometerScale, double lateralDeltaValue, double deltaHeight, DateTime imuCalibrationDate, ImuAnalysisFitMethod fitMethod, int statusFlags, DatabaseContext context, bool attach) : this(context, attach)
        {
            this.id = id;
            this.name = name;
            this.measLineIndex = measLineIndex;
            this.odometerScale = odometerScale;
            this.deltaHeight = deltaHeight;
            this.deltaLateral = lateralDeltaValue;
            this.imuCalibrationDate = imuCalibrationDate;
            this.fitMethod = fitMethod;
            // Loads the four booleans and keeps the raw number as it is, so any bits above bit 3
            // that were stored survive until one of the four options changes and the number is
            // rebuilt from bits 0 to 3 only.
            TranslateStatusCodesFromFlags(statusFlags);
        }
#endregion

#region Private Felder

        /// <summary>
        /// Datenbankkontext
        /// </summary>
        private DatabaseContext context;

        /// <summary>
        /// Beim parent registrieren
        /// </summary>
        private bool attach;

        /// <summary>
        /// Datenbankschlüssel
        /// </summary>
        private int id;

        /// <summary>
        /// Punktname
        /// </summary>
        private string name = "";

        /// <summary>
        /// Messlinien-Index
        /// </summary>
        private int measLineIndex;

        /// <summary>
        /// Odometer-Korrekturwert [Korrekturmaßstab]
        /// </summary>
        private double odometerScale;

        /// <summary>
        /// Querabweichung [m/rtm]
        /// </summary>
        private double deltaLateral;

        /// <summary>
        /// Höhenabweichung [m]
        /// </summary>
        private double deltaHeight;

        /// <summary>
        /// Wird der Fixpunkt zur Neubestimmung des Gyro-Drifts bzw. Neudefinition der Trajektorie benutzt?
        /// </summary>
        private bool autonomousEndPoint;

        /// <summary>
        /// Lage rückwärts vermessen?
        /// </summary>
        private bool reverseMeasured;

        /// <summary>
        /// True für Vorhandensein von Koordinaten des Punkts
        /// </summary>
        private bool coordinatesAvailable;

        /// <summary>
        /// Punkt in der finalen Berechnung benutzen?
        /// </summary>
        private bool usePointInFinalCalculation;

        /// <summary>
        /// Datum der Gyro-Kalibrierung
        /// </summary>
        private DateTime imuCalibrationDate = DateTime.MinValue;

        /// <summary>
        /// Methode der Messgenauigkeit (exakte Georeferenzierung, möglichste Genauigkeit)
        /// </summary>
        private ImuAnalysisFitMethod fitMethod;

        /// <summary>
        /// Codierte Statusflags
        /// </summary>
        private int statusFlagsValue;

        /// <summary>
        /// Name der Datenbanktabelle
        /// </summary>
        private readonly string tableName = "Points";
#endregion

#region Konstruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="context">Datenbankkontext des Punkts</param>
        /// <param name="attach">Beim parent registrieren</param>
        public ImuFixPoint(DatabaseContext context, bool attach)
        {
            // This constructor only stores the context and the attach setting. The point has no
            // key until Init or the loading constructor sets one.
            this.context = context;
            this.attach = attach;
        }
#endregion

#region öffentliche Methoden

        /// <summary>
        /// Anlegen eines Ermittlungspunkts in der Datenbank
        /// </summary>
        /// <param name="parent">übergeordnetes Ergebnis-Projekt</param>
        /// <param name="name">Punktname</param>
        /// <param name="measLineIndex">Index der Messlinie (analog messLine.Index)</param>
        /// <param name="autonomousEndPoint">Wird der Fixpunkt zur Neubestimmung des Gyro-Drifts bzw. Neudefinition der Trajektorie benutzt?</param>
        /// <param name="reverseMeasured">True für laterale Lage rückwärts </param>
        /// <param name="coordinatesAvailable">True für Koordinaten des Fixpunkts vorhanden</param>
        /// <param name="useInFinalCalc">Punkt in der Finalen Berechnung benutzen?</param>
        /// <param name="odometerScale">Errechneter Odometer-Korrekturwert [Korrekturmaßstab]</param>
        /// <param name="lateralDeltaValue">Errechnete Querabweichung auf der Basis der Trajektorieweite [m/rtm]</param>
        /// <param name="deltaHeight">Errechnete Höhenabweichung [m]</param>
        /// <param name="imuCalibrationDate">Datum der Gyro-Kalibrierung</param>
        /// <param name="fitMethod">Methode der Messgenauigkeit (exakte Georeferenzierung, möglichste Genauigkeit)</param>
        public override void Init(ResultProject parent, string name, int measLineIndex, bool autonomousEndPoint, bool reverseMeasured,
            bool coordinatesAvailable, bool useInFinalCalc, double odometerScale, double lateralDeltaValue, double deltaHeight,
            DateTime imuCalibrationDate, ImuAnalysisFitMethod fitMethod)
        {
            this.name = DataChecker.CreateValidPointName(name);
            this.measLineIndex = measLineIndex;
            this.odometerScale = odometerScale;
            this.deltaHeight = deltaHeight;
            this.deltaLateral = lateralDeltaValue;
            this.imuCalibrationDate = imuCalibrationDate;
            this.fitMethod = fitMethod;
            this.autonomousEndPoint = autonomousEndPoint;
            this.reverseMeasured = reverseMeasured;
            this.coordinatesAvailable = coordinatesAvailable;
            this.usePointInFinalCalculation = useInFinalCalc;
            // The packed number is computed before the insert because the row stores the number,
            // not the four booleans.
            this.statusFlagsValue = StatusCodesTranslated;

            // A parent that does not implement IIdentifiable, or a null parent, leaves the project
            // key at 0.
            int projKeyVal = 0;
            var parentItem = parent as IIdentifiable;
            if (parentItem != null)
                projKeyVal = parentItem.Id;

            DbCommand cmd = this.context.DbManager.Open(true);
            try
            {
                // Numbers are formatted with the context's number format so the decimal separator
                // matches what the SQL text expects. The name goes in as a parameter because it is
                // the only free text in the statement.
                cmd.CommandText = @"INSERT INTO " + this.tableName + "(keyIdResultProj,keyIdMeasLine,odometerScale,deltaLateral,deltaHeight,imuCalibrationDate,pointStatus,statusFlags,name)VALUES(" + projKeyVal.ToString() +
                    "," + this.measLineIndex.ToString() +
                    "," + this.odometerScale.ToString(this.context.NumberFormat) +
                    "," +
                    this.deltaLateral.ToString(this.context.NumberFormat)
                    +
                    "," + this.deltaHeight.ToString(this.context.NumberFormat) + "," +
                    TimestampConverter.ToLongDB(this.imuCalibrationDate).ToString() + "," +
                    Convert.ToInt32(this.fitMethod).ToString() + "," + this.statusFlagsValue.ToString() + ",@name)";

                    cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(@"name", this.name));

                // The new key is read back only when a row was inserted. Otherwise id keeps its
                // previous value, which is 0 for a new object.
                if (cmd.ExecuteNonQuery() != 0)
                {
                    // last_insert_rowid() belongs to the connection, so it must be read on the
                    // same open connection, before that connection inserts anything else.
                    cmd.CommandText = @"SELECT last_insert_rowid() FROM " + this.tableName
                        +
                        " WHERE rowid = last_insert_rowid()";
                    this.id = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            // Close runs only after a successful insert. If the command throws, the finally block
            // disposes the command but this line is skipped.
            this.context.DbManager.Close();
        }
#endregion

#region Eigenschaften

        /// <summary>
        /// Punktname
        /// </summary>
        public override string Name
        {
            get { return this.name; }
            set
            {
                // The comparison uses the raw value, but the stored name is the cleaned one. A
                // value that only differs before cleaning still causes a write.
                if (value != this.name)
                {
                    // The field is set before the update, so the object holds the new name even if
                    // the database write fails.
                    this.name = DataChecker.CreateValidPointName(value);

                    DbCommand cmd = this.context.DbManager.Open(true);
                    try
                    {
                        cmd.CommandText = @"UPDATE " + this.tableName + " SET name = @name WHERE rowid = " + Id.ToString();

                            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter(@"name", this.name));
                            cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }

                    this.context.DbManager.Close();
                }
            }

        }

        /// <summary>
        /// Messlinien-Index
        /// </summary>
        public override int MeasLineIndex
        {
            get { return this.measLineIndex; }
            set
            {
                if (value != this.measLineIndex)
                {
                    this.measLineIndex = value;

                    DbCommand cmd = this.context.DbManager.Open(true);
                    try
                    {
                        cmd.CommandText = @"UPDATE " + this.tableName + " SET keyIdMeasLine = " + this.measLineIndex.ToString() + " WHERE rowid = " + Id.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }

                    this.context.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Wird der Fixpunkt zur Neubestimmung des Gyro-Drifts bzw. Neudefinition der Trajektorie benutzt?
        /// </summary>
        public override bool AutonomousEndPoint
        {
            get { return this.autonomousEndPoint; }
            set
            {
                if (this.autonomousEndPoint != value)
                {
                    this.autonomousEndPoint = value;
                    // The packed number is rebuilt from all four booleans after the field changes.
                    // The statusFlags setter writes it only when it differs from the stored value,
                    // so a change that leaves the number the same causes no database write.
                    statusFlags = StatusCodesTranslated;
                }
            }
        }

        /// <summary>
        /// Lage rückwärts vermessen?
        /// </summary>
        public override bool ReverseMeasured
        {
            get { return reverseMeasured; }
            set
            {
                if (this.reverseMeasured != value)
                {
                    this.reverseMeasured = value;
                    statusFlags = StatusCodesTranslated;
                }
            }
        }

        /// <summary>
        /// True für Vorhandensein von Koordinaten des Punkts
        /// </summary>
        public override bool CoordinatesAvailable
        {
            get { return coordinatesAvailable; }
            set
            {
                if (this.coordinatesAvailable != value)
                {
                    this.coordinatesAvailable = value;
                    statusFlags = StatusCodesTranslated;
                }
            }
        }

        /// <summary>
        /// Punkt in der finalen Berechnung benutzen?
        /// </summary>
        public override bool UsePointInFinalCalculation
        {
            get { return usePointInFinalCalculation; }
            set
            {
                if (this.usePointInFinalCalculation != value)
                {
                    this.usePointInFinalCalculation = value;
                    statusFlags = StatusCodesTranslated;
                }
            }
        }

        /// <summary>
        /// Odometer-Korrekturwert [Korrekturmaßstab]
        /// </summary>
        public override double OdometerScale
        {
            get { return this.odometerScale; }
            set
            {
                // Values.IsEqual is used for doubles, so changes within its tolerance are neither
                // stored nor written.
                if (!Values.IsEqual(value, this.odometerScale))
                {
                    this.odometerScale = value;

                    DbCommand cmd = this.context.DbManager.Open(true);
                    try
                    {
                        cmd.CommandText = @"UPDATE " + this.tableName + " SET odometerScale = " + this.odometerScale.ToString(this.context.NumberFormat) + " WHERE rowid = " + Id.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }

                    this.context.DbManager.Close();
                }
            }

        }

        /// <summary>
        /// Querabweichung, bezogen auf TrackLen [m/rtm]
        /// </summary>
        public override double DeltaLateral
        {
            get { return this.deltaLateral; }
            set
            {
                if (!Values.IsEqual(value, this.deltaLateral))
                {
                    this.deltaLateral = value;

                    DbCommand cmd = this.context.DbManager.Open(true);
                    try
                    {
                        cmd.CommandText = @"UPDATE " + this.tableName + " SET deltaLateral = " + this.deltaLateral.ToString(this.context.NumberFormat) + " WHERE rowid = " + Id.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }

                    this.context.DbManager.Close();
                }
            }

        }

        /// <summary>
        /// Höhenabweichung [m]
        /// </summary>
        public override double DeltaHeight
        {
            get { return this.deltaHeight; }
            set
            {
                if (!Values.IsEqual(value, this.deltaHeight))
                {
                    this.deltaHeight = value;

                    DbCommand cmd = this.context.DbManager.Open(true);
                    try
                    {
                        cmd.CommandText = @"UPDATE " + this.tableName + " SET deltaHeight = " + this.deltaHeight.ToString(this.context.NumberFormat) + " WHERE rowid = " + Id.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }

                    this.context.DbManager.Close();
                }
            }

        }

        /// <summary>
        /// Datum der Gyro-Kalibrierung
        /// </summary>
        public override DateTime ImuCalibrationDate
        {
            get { return this.imuCalibrationDate; }
            set
            {
                if (value != this.imuCalibrationDate)
                {
                    this.imuCalibrationDate = value;

                    DbCommand cmd = this.context.DbManager.Open(true);
                    try
                    {
                        // The date is stored as the long value produced by
                        // TimestampConverter.ToLongDB. FromReader converts it back with
                        // ConvertTimeStamp, so both directions must use the same encoding.
                        cmd.CommandText = @"UPDATE " + this.tableName + " SET imuCalibrationDate = " + TimestampConverter.ToLongDB(this.imuCalibrationDate).ToString() + " WHERE rowid = " + Id.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }

                    this.context.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Methode der Messgenauigkeit (exakte Georeferenzierung, möglichste Genauigkeit)
        /// </summary>
        public override ImuAnalysisFitMethod FitMethod
        {
            get { return this.fitMethod; }
            set
            {
                if (value != this.fitMethod)
                {
                    this.fitMethod = value;

                    DbCommand cmd = this.context.DbManager.Open(true);
                    try
                    {
                        // The fit method lives in the pointStatus column, which is column 8 in
                        // GetTableName and is read back there by FromReader.
                        cmd.CommandText = @"UPDATE " + this.tableName + " SET pointStatus = " + Convert.ToInt32(this.fitMethod).ToString() + " WHERE rowid = " + Id.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }

                    this.context.DbManager.Close();
                }
            }
        }

        /// <summary>
        /// Löschen des Ermittlungspunkts aus der Datenbank
        /// </summary>
        public override void Delete()
        {
            DbCommand cmd = this.context.DbManager.Open(true);
            try
            {
                cmd.CommandText = @"DELETE FROM " + this.tableName + " WHERE rowid = " + Id.ToString();
                cmd.ExecuteNonQuery();
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            this.context.DbManager.Close();
            // Resetting the key makes the setters and Equals treat the object as having no row.
            // Later setters then update nothing, and two deleted points compare equal.
            this.id = 0;
        }
#endregion

#region private Eigenschaften

        /// <summary>
        /// Codierte Statusflags
        /// </summary>
        private int statusFlags
        {
            get { return statusFlagsValue; }
            set
            {
                // Comparing against the cached value skips the open, update and close round trip
                // when nothing changed.
                if (value != this.statusFlagsValue)
                {
                    this.statusFlagsValue = value;

                    DbCommand cmd = this.context.DbManager.Open(true);
                    try
                    {
                        // Uses Id, so it only reaches a row after Init has set the key or the
                        // point was loaded. When Id is 0, no row has rowid 0, so the update
                        // matches nothing and only the in-memory value changes.
                        cmd.CommandText = @"UPDATE " + this.tableName + " SET statusFlags = " + statusFlagsValue.ToString() + " WHERE rowid = " + Id.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (cmd != null)
                            cmd.Dispose();
                    }

                    this.context.DbManager.Close();
                }
            }
        }

#region verwaltende Methoden

        /// <summary>
        /// Optionen aus codierten Statusflags herauslesen
        /// </summary>
        /// <param name="flags">codierte Statusflags</param>
        private void TranslateStatusCodesFromFlags(int flags)
        {
            // Bit layout, fixed by the order here and in StatusCodesTranslated: bit 0 autonomous
            // end point, bit 1 reverse measured, bit 2 coordinates available, bit 3 used in final
            // calculation. Both places must keep the same positions, or stored rows read back with
            // swapped options.
            this.autonomousEndPoint = IsFlagBitSet(flags, 0);
            this.reverseMeasured = IsFlagBitSet(flags, 1);
            this.coordinatesAvailable = IsFlagBitSet(flags, 2);
            this.usePointInFinalCalculation = IsFlagBitSet(flags, 3);
            // Assigns the backing field rather than the statusFlags property, so reading a point
            // never writes back to the database.
            statusFlagsValue = flags;
        }

        /// <summary>
        /// In codierte Statusflags umrechnen
        /// </summary>
        /// <returns>codierte Statusflags</returns>
        private int StatusCodesTranslated
        {
            get
            {
                // Starts from zero, so only bits 0 to 3 can be set in the result. For example,
                // autonomous end point and used in final calculation give 1 + 8 = 9.
                int statusFlags = 0;
                SetFlagBit(ref statusFlags, this.autonomousEndPoint, 0);
                SetFlagBit(ref statusFlags, this.reverseMeasured, 1);
                SetFlagBit(ref statusFlags, this.coordinatesAvailable, 2);
                SetFlagBit(ref statusFlags, this.usePointInFinalCalculation, 3);
                return statusFlags;
            }
        }

        /// <summary>
        /// Ist ein bestimmtes Statusflag gesetzt?
        /// </summary>
        /// <param name="flags">kodierte Statusflags</param>
        /// <param name="bitPos">Bit-Position im Feld</param>
        /// <returns>True für gesetzt</returns>
        private bool IsFlagBitSet(int flags, int bitPos)
        {
            // Positions 0 to 3 are used here. Bit 0 gives mask 1, bit 3 gives mask 8.
            return (flags & (1 << bitPos)) != 0;
        }

        /// <summary>
        /// Flag in Status integrieren
        /// </summary>
        /// <param name="statusFlags">codierte Statusflags</param>
        /// <param name="newFlag">zu setzender Wert des Flags</param>
        /// <param name="bitPos">Bit-Position im Feld</param>
        private void SetFlagBit(ref int statusFlags, bool newFlag, int bitPos)
        {
            // Clearing as well as setting lets the method overwrite a bit that is already set, not
            // just add one.
            if (newFlag)
                statusFlags = statusFlags | (1 << bitPos);
            else
                statusFlags = statusFlags & ~(1 << bitPos);
        }
#endregion
#endregion

#region Intern genutzte öffentliche Eigenschaften

        /// <summary>
        /// Datenbankschlüssel
        /// </summary>
        public int Id
        {
            get { return id; }
        }
#endregion

#region Interne Methoden

        /// <summary>
        /// Gleichheits-Test
        /// </summary>
        /// <param name="obj">sw3d-Punkt für den Vergleich</param>
        /// <returns>True für eine Übereinstimmung des sw3d-Punkts</returns>
        public override bool Equals(object obj)
        {
            var other = obj as ImuFixPoint;
            // Equality and hash depend only on the database key, so two objects loaded for the
            // same row are equal. All unsaved points with id 0 are equal to each other. The key
            // changes in Init and Delete, so a point should not sit in a hash set or dictionary
            // across those calls.
            if (other != null)
                return other.Id == this.id;
            else
                return false;
        }

        /// <summary>
        /// Gibt Hash für den Ermittlungspunkt zurück
        /// </summary>
        /// <returns>Hash des Ermittlungspunkts (= Datenbank-Id)</returns>
        public override int GetHashCode()
        {
            return id;
        }
#endregion

#region Klassen-öffentliche Methoden

        /// <summary>
        /// Datenbankfelder des SQL - Select - Statements
        /// </summary>
        /// <returns>Datenbankfelder des SQL - Select - Statements</returns>
        public static string GetTableName()
        {
            // The column order is fixed: FromReader reads by position (0 rowid, 2 name, 3
            // measurement line, 4 to 6 the three deviations, 7 date, 8 fit method, 9 flags).
            // Column 1, the result project key, is not read. Reordering this list breaks loading.
            return @"rowid,keyIdResultProj,name,keyIdMeasLine,odometerScale,deltaLateral,deltaHeight,imuCalibrationDate,pointStatus,statusFlags";
        }
        
        /// <summary>
        /// Sw3d-Ermittlungspunkt auf der Grundlage der Datenbankschlüssel lesen
        /// </summary>
        /// <param name="id">Datenbankschlüssel für den sw3d-Ermittlungspunkt</param>
        /// <param name="context">Datenbankkontext</param>
        /// <param name="attach">Objekte an der übergebenen Projektverbindung anmelden</param>
        /// <returns>sw3d-Ermittlungspunkt</returns>
        public static ImuFixPoint LoadById(int id, DatabaseContext context, bool attach)
        {
            ImuFixPoint result = null;
            // Keys of zero or less are never looked up and give null. Zero is also the value for
            // unsaved or deleted points.
            if (id <= 0)
                return result;

            DbCommand cmd = context.DbManager.Open(true);
            try
            {
                cmd.CommandText = @"SELECT " + GetTableName() + " FROM Points WHERE rowid = " + id.ToString();
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    // Only the first row is used, and a missing row gives null rather than an
                    // exception.
                    if (reader.Read())
                        result = ImuFixPoint.FromReader(reader, context, attach);
                }
            }
            catch (Exception)
            {
                // On failure the manager is marked for rollback and closed before the exception is
                // passed on, so the open connection is not left behind.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
            context.DbManager.Close();
            return result;
        }

        /// <summary>
        /// Objekt auf der Basis des ausgewählten Satzes (SQL-SELECT) lesen
        /// </summary>
        /// <param name="row">SQL-Dataset für den Satz</param>
        /// <param name="context">Datenbankkontext</param>
        /// <param name="attach">Objekte an der übergebenen Projektverbindung anmelden</param>
        /// <returns>Sw3d-Objekt</returns>
        public static ImuFixPoint FromReader(DbDataReader row, DatabaseContext context, bool attach)
        {
            // A null reader gives null. A database NULL in any read column makes the typed getters
            // throw instead.
            if (row != null)
                return new ImuFixPoint(row.GetInt32(0),
                    row.GetString(2),
                    row.GetInt32(3),
                    row.GetDouble(4),
                    row.GetDouble(5),
                    row.GetDouble(6),
                    TimestampConverter.ConvertTimeStamp(row.GetInt64(7)),
                    (ImuAnalysisFitMethod)Enum.ToObject(typeof(ImuAnalysisFitMethod), row.GetInt32(8)),
                    row.GetInt32(9),
                    context,
                    attach);
            else
                return null;
        }
#endregion
    }
}
