/*
 * Mirrors each measurement value held in a private field to one row of the table named by
 * tableName, addressed by STORAGE_OBJECT_ID = idField. Scalar setters skip unchanged values;
 * otherwise they store the field, open a command via dbRef.DbManager, run a one-column UPDATE,
 * dispose the command and close the manager. Related objects are kept both as object and as
 * integer id: setters persist the id, and getters rebuild the object lazily from it. Insert writes
 * every value at once and takes idField from a follow-up scalar query, while Delete removes the
 * row and sets idField back to 0.
 */
using AlneLor;
using AlneLor.Conversions;
using AlneLor.TalvoDor.Constants;
using System;
using System.Data.Common;
using System.Data.SQLite;

internal partial class TotalstationMeasurement2 : AlneLor.Data.Cylenix.TotalstationProfilerMeasurement, IIdentifiable
{
    /// <summary>
    /// Values.IsEqual decides whether the new value counts as unchanged, and if so no command is
    /// opened. The field is assigned before the UPDATE runs, so it keeps the new value even when
    /// ExecuteNonQuery throws, and DbManager.Close is reached only after the try/finally completes
    /// normally.
    /// </summary>
    public override Double Chainage
    {
        get
        {
            return chainageField;
        }
        set
        {
            if (Values.IsEqual(value, chainageField))
            {
                return;
            }

            chainageField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                // The number is formatted with dbRef.NumberFormat rather than the current culture,
                // so the SQL literal uses that provider's decimal separator; with idField 0, as
                // before Insert succeeds or after Delete, the WHERE clause matches
                // STORAGE_OBJECT_ID = 0.
                dbCmd.CommandText = "UPDATE " + tableName + " SET FIELD_CHAINAGE = " + chainageField.ToString(dbRef.NumberFormat) + " WHERE " +
                                    "STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Same check, store and UPDATE sequence as Chainage, writing the GLOBAL_CHAINAGE column;
    /// Insert receives this value as its second argument, right after chainage.
    /// </summary>
    public override Double GlobalChainage
    {
        get
        {
            return globalChainageField;
        }
        set
        {
            if (Values.IsEqual(value, globalChainageField))
            {
                return;
            }

            globalChainageField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET GLOBAL_CHAINAGE = " + globalChainageField.ToString(dbRef.NumberFormat) + " " +
                                    "WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// The string == operator compares contents, so assigning an equal string, or null when the
    /// field is already null, issues no UPDATE.
    /// </summary>
    public override String Code
    {
        get
        {
            return codeField;
        }
        set
        {
            if (codeField == value)
            {
                return;
            }

            codeField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                // The code is bound as the SQLite parameter Code instead of being pasted into the
                // text, so quotes or other characters in it cannot change the statement; SQLite
                // accepts the :Code spelling for that named parameter.
                dbCmd.CommandText = "UPDATE " + tableName + " SET PT_CODE = :Code WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.Parameters.Add(new SQLiteParameter("Code", codeField));
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// DateTime == compares ticks only, so a value that differs only in Kind counts as unchanged.
    /// The column holds whatever TimestampConverter.ToLongDB returns, and FromReader reads it back
    /// as Int64 through TimestampConverter.ConvertTimeStamp, so a timestamp only survives a save
    /// and Load if those two conversions match.
    /// </summary>
    public override DateTime Timestamp
    {
        get
        {
            return timestampField;
        }
        set
        {
            if (value == timestampField)
            {
                return;
            }

            timestampField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET MEAS_DATE = " + TimestampConverter.ToLongDB(timestampField) + " WHERE " +
                                    "STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// The enum is stored as its underlying integer via Convert.ToInt32; FromReader turns column 24
    /// back into the enum with Enum.ToObject, which also accepts integers that match no declared
    /// member.
    /// </summary>
    public override TargetOffsetOrigin TotalstationOffsetOrigin
    {
        get
        {
            return originOffsetField;
        }
        set
        {
            if (value == originOffsetField)
            {
                return;
            }

            originOffsetField = value;

            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET TOTALSTATION_ORG_OFFSET = " + Convert.ToInt32(originOffsetField) + " WHERE " +
                                    "STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// The getter calls dbRef.Factory.GetTribrach only when nothing is cached and tribrIdField is
    /// non-zero, then keeps the result, so a measurement built from a database row reads the
    /// tribrach on first access rather than in its constructor.
    /// </summary>
    public override AlneLor.Data.Cylenix.Tribrach Tribrach
    {
        get
        {
            if ((tribrachField == null) && (tribrIdField != 0))
            {
                tribrachField = dbRef.Factory.GetTribrach(tribrIdField);
            }

            return tribrachField;
        }
        set
        {
            // Because of the != comparison, assigning the object that is already cached does
            // nothing and issues no UPDATE.
            if (tribrachField != value)
            {
                tribrachField = value;

                IIdentifiable dbObject = (tribrachField as IIdentifiable);

                // The id is reset before the cast, so null or an object that does not implement
                // IIdentifiable is persisted as TRIBRACH_ID 0, which a later Load turns back into
                // a null Tribrach even though the getter returns the cached object until then.
                tribrIdField = 0;
                if (dbObject != null)
                {
                    tribrIdField = dbObject.Id;
                }

                DbCommand dbCmd = dbRef.DbManager.Open(true);
                try
                {
                    dbCmd.CommandText = "UPDATE " + tableName + " SET TRIBRACH_ID = " + tribrIdField + " WHERE STORAGE_OBJECT_ID = " + idField;
                    dbCmd.ExecuteNonQuery();
                }
                finally
                {
                    dbCmd.Dispose();
                }

                dbRef.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same lazy-load and id-persisting pattern as Tribrach, using tsIdField,
    /// dbRef.Factory.GetTotalstation and the TOTALSTATION_ID column.
    /// </summary>
    public override AlneLor.Data.Cylenix.Totalstation TotalStation
    {
        get
        {
            if ((totalstationField == null) && (tsIdField != 0))
            {
                totalstationField = dbRef.Factory.GetTotalstation(tsIdField);
            }

            return totalstationField;
        }
        set
        {
            if (totalstationField != value)
            {
                totalstationField = value;

                IIdentifiable dbObject = (totalstationField as IIdentifiable);

                tsIdField = 0;
                if (dbObject != null)
                {
                    tsIdField = dbObject.Id;
                }

                DbCommand dbCmd = dbRef.DbManager.Open(true);
                try
                {
                    dbCmd.CommandText = "UPDATE " + tableName + " SET TOTALSTATION_ID = " + tsIdField + " WHERE STORAGE_OBJECT_ID = " + idField;
                    dbCmd.ExecuteNonQuery();
                }
                finally
                {
                    dbCmd.Dispose();
                }

                dbRef.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Unlike the other getters, this one loads through
    /// CalibrationLoader2.LoadTotalstationCalibration, passing dbRef and undoIsChecked, and only
    /// when tsilIdField is greater than 0, so a negative stored id yields null rather than a load
    /// attempt.
    /// </summary>
    public override AlneLor.Data.Cylenix.Calibration.TotalstationCalibration TotalStationCalibration
    {
        get
        {
            if ((totalstationCalibrationField == null) && (tsilIdField > 0))
            {
                totalstationCalibrationField = CalibrationLoader2.LoadTotalstationCalibration(tsilIdField, dbRef, undoIsChecked);
            }

            return totalstationCalibrationField;
        }
        set
        {
            if (totalstationCalibrationField != value)
            {
                totalstationCalibrationField = value;

                IIdentifiable dbObject = (totalstationCalibrationField as IIdentifiable);

                tsilIdField = 0;
                if (dbObject != null)
                {
                    tsilIdField = dbObject.Id;
                }

                DbCommand dbCmd = dbRef.DbManager.Open(true);
                try
                {
                    dbCmd.CommandText = "UPDATE " + tableName + " SET TOTALSTATION_CAL_ID = " + tsilIdField + " WHERE " +
                                        "STORAGE_OBJECT_ID = " + idField;
                    dbCmd.ExecuteNonQuery();
                }
                finally
                {
                    dbCmd.Dispose();
                }

                dbRef.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same lazy-load and id-persisting pattern as Tribrach, using targIdField,
    /// dbRef.Factory.GetTarget and the TARGET_ID column.
    /// </summary>
    public override AlneLor.Data.Cylenix.Target Target
    {
        get
        {
            if ((targetField == null) && (targIdField != 0))
            {
                targetField = dbRef.Factory.GetTarget(targIdField);
            }

            return targetField;
        }
        set
        {
            if (targetField != value)
            {
                targetField = value;

                IIdentifiable dbObject = (targetField as IIdentifiable);

                targIdField = 0;
                if (dbObject != null)
                {
                    targIdField = dbObject.Id;
                }

                DbCommand dbCmd = dbRef.DbManager.Open(true);
                try
                {
                    dbCmd.CommandText = "UPDATE " + tableName + " SET TARGET_ID = " + targIdField + " WHERE STORAGE_OBJECT_ID = " + idField;
                    dbCmd.ExecuteNonQuery();
                }
                finally
                {
                    dbCmd.Dispose();
                }

                dbRef.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same lazy-load and id-persisting pattern as Tribrach, using weathIdField,
    /// dbRef.Factory.GetWeather and the WEATHER_ID column.
    /// </summary>
    public override AlneLor.Data.Cylenix.Weather Weather
    {
        get
        {
            if ((weatherField == null) && (weathIdField != 0))
            {
                weatherField = dbRef.Factory.GetWeather(weathIdField);
            }

            return weatherField;
        }
        set
        {
            if (weatherField != value)
            {
                weatherField = value;

                IIdentifiable dbObject = (weatherField as IIdentifiable);

                weathIdField = 0;
                if (dbObject != null)
                {
                    weathIdField = dbObject.Id;
                }

                DbCommand dbCmd = dbRef.DbManager.Open(true);
                try
                {
                    dbCmd.CommandText = "UPDATE " + tableName + " SET WEATHER_ID = " + weathIdField + " WHERE STORAGE_OBJECT_ID = " + idField;
                    dbCmd.ExecuteNonQuery();
                }
                finally
                {
                    dbCmd.Dispose();
                }

                dbRef.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Reads and writes sdField, which Insert receives as its sd argument; this setter stores it in
    /// the DISTANCE column, and Insert writes it right after the vertical angle.
    /// </summary>
    public override Double DistanceStdDev
    {
        get
        {
            return sdField;
        }
        set
        {
            if (Values.IsEqual(value, sdField))
            {
                return;
            }

            sdField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET DISTANCE = " + sdField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes hzField to HZ. RawHz and OrientationHz each have their own field and column, and none
    /// of these setters derives one value from another.
    /// </summary>
    public override Double HorizontalAngle
    {
        get
        {
            return hzField;
        }
        set
        {
            if (Values.IsEqual(value, hzField))
            {
                return;
            }

            hzField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET HZ = " + hzField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes vField to V with the same unchanged-value check and number formatting as the other
    /// numeric setters.
    /// </summary>
    public override Double VerticalAngle
    {
        get
        {
            return vField;
        }
        set
        {
            if (Values.IsEqual(value, vField))
            {
                return;
            }

            vField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET V = " + vField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Stores rawHzField in RAW_HZ; changing HorizontalAngle leaves this value and its column
    /// untouched.
    /// </summary>
    public override Double RawHz
    {
        get
        {
            return rawHzField;
        }
        set
        {
            if (Values.IsEqual(value, rawHzField))
            {
                return;
            }

            rawHzField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET RAW_HZ = " + rawHzField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Stores rawVField in RAW_V, independently of VerticalAngle and its V column.
    /// </summary>
    public override Double RawV
    {
        get
        {
            return rawVField;
        }
        set
        {
            if (Values.IsEqual(value, rawVField))
            {
                return;
            }

            rawVField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET RAW_V = " + rawVField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Like TotalStationCalibration, the getter needs trolleyIdField to be greater than 0 before it
    /// calls dbRef.Factory.GetTrolleyOrientation; the setter stores 0 for null or non-identifiable
    /// values.
    /// </summary>
    public override AlneLor.Data.Cylenix.TrolleyOrientation TrolleyOri
    {
        get
        {
            if ((trolleyroriField == null) && (trolleyIdField > 0))
            {
                trolleyroriField = dbRef.Factory.GetTrolleyOrientation(trolleyIdField);
            }

            return trolleyroriField;
        }
        set
        {
            if (trolleyroriField != value)
            {
                trolleyroriField = value;

                IIdentifiable dbObject = (trolleyroriField as IIdentifiable);

                trolleyIdField = 0;
                if (dbObject != null)
                {
                    trolleyIdField = dbObject.Id;
                }

                DbCommand dbCmd = dbRef.DbManager.Open(true);
                try
                {
                    dbCmd.CommandText = "UPDATE " + tableName + " SET TROLLEY_ORI_ID = " + trolleyIdField + " WHERE STORAGE_OBJECT_ID = " + idField;
                    dbCmd.ExecuteNonQuery();
                }
                finally
                {
                    dbCmd.Dispose();
                }

                dbRef.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Writes refEastField to REF_EAST; East is kept in its own field and column and is not
    /// affected.
    /// </summary>
    public override Double RefEast
    {
        get
        {
            return refEastField;
        }
        set
        {
            if (Values.IsEqual(value, refEastField))
            {
                return;
            }

            refEastField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET REF_EAST = " + refEastField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes refNorthField to REF_NORTH, separately from North.
    /// </summary>
    public override Double RefNorth
    {
        get
        {
            return refNorthField;
        }
        set
        {
            if (Values.IsEqual(value, refNorthField))
            {
                return;
            }

            refNorthField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET REF_NORTH = " + refNorthField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }
            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes refElevationField to REF_ELEVATION, separately from Elevation.
    /// </summary>
    public override Double RefElevation
    {
        get
        {
            return refElevationField;
        }
        set
        {
            if (Values.IsEqual(value, refElevationField))
            {
                return;
            }

            refElevationField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET REF_ELEVATION = " + refElevationField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored exactly as given; nothing in these setters recomputes it when East, North, RefEast or
    /// RefNorth change.
    /// </summary>
    public override Double DeltaLateral
    {
        get
        {
            return deltaLateralField;
        }
        set
        {
            if (Values.IsEqual(value, deltaLateralField))
            {
                return;
            }

            deltaLateralField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET DELTA_LATERAL = " + deltaLateralField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored exactly as given; changing Elevation or RefElevation does not update this value.
    /// </summary>
    public override Double DeltaHeight
    {
        get
        {
            return deltaHeightField;
        }
        set
        {
            if (Values.IsEqual(value, deltaHeightField))
            {
                return;
            }

            deltaHeightField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET DELTA_HEIGHT = " + deltaHeightField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes inclinationField to INCLINATION using the shared unchanged-value check and
    /// formatting.
    /// </summary>
    public override Double Inclination
    {
        get
        {
            return inclinationField;
        }
        set
        {
            if (Values.IsEqual(value, inclinationField))
            {
                return;
            }

            inclinationField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET INCLINATION = " + inclinationField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes gaugeField to GAUGE using the shared unchanged-value check and formatting.
    /// </summary>
    public override Double Gauge
    {
        get
        {
            return gaugeField;
        }
        set
        {
            if (Values.IsEqual(value, gaugeField))
            {
                return;
            }

            gaugeField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET GAUGE = " + gaugeField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes cantMeasField to MEAS_CANT; CantRef has its own field and REF_CANT column.
    /// </summary>
    public override Double CantMeas
    {
        get
        {
            return cantMeasField;
        }
        set
        {
            if (Values.IsEqual(value, cantMeasField))
            {
                return;
            }

            cantMeasField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET MEAS_CANT = " + cantMeasField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes cantRefField to REF_CANT, independently of CantMeas.
    /// </summary>
    public override Double CantRef
    {
        get
        {
            return cantRefField;
        }
        set
        {
            if (Values.IsEqual(value, cantRefField))
            {
                return;
            }

            cantRefField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET REF_CANT = " + cantRefField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes orientationHzField to REL_ORI_HZ; it is not combined with HorizontalAngle here.
    /// </summary>
    public override Double OrientationHz
    {
        get
        {
            return orientationHzField;
        }
        set
        {
            if (Values.IsEqual(value, orientationHzField))
            {
                return;
            }

            orientationHzField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET REL_ORI_HZ = " + orientationHzField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Replaces every field with the arguments and adds a row for them. Any id this object held is
    /// discarded first, so idField only becomes non-zero if the insert reports an affected row.
    /// </summary>
    public void Insert(Double chainage, Double globalChainage, String name, String code, Double east, Double north, Double elevation, Double refEast, Double refNorth,
                       Double refElevation, Double hz, Double v, Double sd, Double rawHz, Double rawV, Double orientationHz, Double deltaLateral, Double deltaHeight, Double gauge,
                       Double inclination, Double cantMeas, Double cantRef, DateTime timestamp, TargetOffsetOrigin originOffset, 
                       AlneLor.Data.Cylenix.Totalstation totalstation, AlneLor.Data.Cylenix.Calibration.TotalstationCalibration totalstationCalibration, AlneLor.Data.Cylenix.Tribrach tribrach, 
                       AlneLor.Data.Cylenix.Target target, AlneLor.Data.Cylenix.TrolleyOrientation trolleyOri, AlneLor.Data.Cylenix.Weather weather)
    {
        idField = 0;
        chainageField = chainage;
        globalChainageField = globalChainage;
        nameField = name;
        codeField = code;
        eastField = east;
        northField = north;
        elevationField = elevation; 
        refEastField = refEast; 
        refNorthField = refNorth; 
        refElevationField = refElevation; 
        hzField = hz; 
        vField = v;
        sdField = sd; 
        rawHzField = rawHz; 
        rawVField = rawV; 
        orientationHzField = orientationHz;
        deltaLateralField = deltaLateral;
        deltaHeightField = deltaHeight;
        gaugeField = gauge;
        inclinationField = inclination;
        cantMeasField = cantMeas;
        cantRefField = cantRef;
        timestampField = timestamp;
        originOffsetField = originOffset;
        // Each related object is cached exactly as passed, and its id is taken from
        // IIdentifiable.Id; a null or non-identifiable object leaves the id at 0, and that 0 is
        // what gets written.
        tsIdField = 0;
        totalstationField = totalstation;
        IIdentifiable dbObject = (totalstationField as IIdentifiable);
        if (dbObject != null)
        {
            tsIdField = dbObject.Id;
        }
        tsilIdField = 0;
        totalstationCalibrationField = totalstationCalibration;
        dbObject = (totalstationCalibrationField as IIdentifiable);
        if (dbObject != null)
        {
            tsilIdField = dbObject.Id;
        }
        tribrIdField = 0;
        tribrachField = tribrach;
        dbObject = (tribrachField as IIdentifiable);
        if (dbObject != null)
        {
            tribrIdField = dbObject.Id;
        }
        targIdField = 0;
        targetField = target;
        dbObject = (targetField as IIdentifiable);
        if (dbObject != null)
        {
            targIdField = dbObject.Id;
        }
        trolleyIdField = 0;
        trolleyroriField = trolleyOri;
        dbObject = (trolleyroriField as IIdentifiable);
        if (dbObject != null)
        {
            trolleyIdField = dbObject.Id;
        }
        weathIdField = 0;
        weatherField = weather;
        dbObject = (weatherField  as IIdentifiable);
        if (dbObject != null)
        {
            weathIdField = dbObject.Id;
        }

        DbCommand dbCmd = dbRef.DbManager.Open(true);
        try
        {
            // The text is assembled from StringTable.pao fragments interleaved with tableName,
            // GetTableName() and the numeric values formatted with dbRef.NumberFormat, followed by
            // the timestamp via TimestampConverter.ToLongDB, the enum as an integer, the six
            // related ids and bitFieldErrorState.
            dbCmd.CommandText = StringTable.pao(106885) + tableName + StringTable.pao(106904) + GetTableName() + StringTable.pao(106902) + chainageField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + globalChainageField.ToString(dbRef.NumberFormat) + StringTable.pao(106915) + eastField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + northField.ToString(dbRef.NumberFormat) + StringTable.pao(106917) + elevationField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + refEastField.ToString(dbRef.NumberFormat) + StringTable.pao(106917) + refNorthField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + refElevationField.ToString(dbRef.NumberFormat) + StringTable.pao(106917) + hzField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + vField.ToString(dbRef.NumberFormat) + StringTable.pao(106917) + sdField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + rawHzField.ToString(dbRef.NumberFormat) + StringTable.pao(106917) + rawVField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + orientationHzField.ToString(dbRef.NumberFormat) + StringTable.pao(106917) + deltaLateralField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + deltaHeightField.ToString(dbRef.NumberFormat) + StringTable.pao(106917) + gaugeField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + inclinationField.ToString(dbRef.NumberFormat) + StringTable.pao(106917) + cantMeasField.ToString(dbRef.NumberFormat) + 
                                StringTable.pao(106917) + cantRefField.ToString(dbRef.NumberFormat) + StringTable.pao(106917) + TimestampConverter.ToLongDB(timestampField) + 
                                StringTable.pao(106917) + Convert.ToInt32(originOffsetField) + StringTable.pao(106917) + tsIdField + StringTable.pao(106917) + tsilIdField + 
                                StringTable.pao(106917) + tribrIdField + StringTable.pao(106917) + targIdField + StringTable.pao(106917) + trolleyIdField + 
                                StringTable.pao(106917) + weathIdField + StringTable.pao(106917) + bitFieldErrorState + StringTable.pao(106959);

            // Name and code are the only values passed as parameters, so text containing quotes
            // does not alter the statement.
            dbCmd.Parameters.Add(new SQLiteParameter("Name", nameField));
            dbCmd.Parameters.Add(new SQLiteParameter("Code", codeField));

            // The follow-up query runs only when ExecuteNonQuery reports at least one affected
            // row. Its scalar result, converted with Convert.ToInt32, becomes idField, so every
            // later UPDATE and Delete addresses that row.
            if (dbCmd.ExecuteNonQuery() != 0)
            {
                dbCmd.CommandText = StringTable.pao(106971) + tableName + StringTable.pao(106981);

                idField = Convert.ToInt32(dbCmd.ExecuteScalar());
            }
        }
        finally
        {
            dbCmd.Dispose();
        }

        dbRef.DbManager.Close();
    }

    /// <summary>
    /// Runs a command built from StringTable.pao fragments, tableName and idField, then sets
    /// idField to 0. The reset happens only if the command did not throw; afterwards Equals treats
    /// this instance as equal to any other with Id 0, and setters address STORAGE_OBJECT_ID = 0.
    /// </summary>
    public override void Delete()
    {
        DbCommand dbCmd = dbRef.DbManager.Open(true);
        try
        {
            dbCmd.CommandText = StringTable.pao(106978) + tableName + StringTable.pao(106997) + idField + StringTable.pao(106504);
            dbCmd.ExecuteNonQuery();
        }
        finally
        {
            dbCmd.Dispose();
        }

        dbRef.DbManager.Close();

        idField = 0;
    }

    /// <summary>
    /// Uses the same parameter binding as Code, under the name Name. nameField starts as an empty
    /// string, so assigning "" to a fresh object issues no UPDATE.
    /// </summary>
    public override String Name
    {
        get
        {
            return nameField;
        }
        set
        {
            if (nameField == value)
            {
                return;
            }

            nameField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET NAME = :Name WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.Parameters.Add(new SQLiteParameter("Name", nameField));
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes eastField to EAST; the reference coordinate in RefEast is stored separately.
    /// </summary>
    public override Double East
    {
        get
        {
            return eastField;
        }
        set
        {
            if (Values.IsEqual(value, eastField))
            {
                return;
            }

            eastField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET EAST = " + eastField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes northField to NORTH; RefNorth is stored separately.
    /// </summary>
    public override Double North
    {
        get
        {
            return northField;
        }
        set
        {
            if (Values.IsEqual(value, northField))
            {
                return;
            }

            northField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET NORTH = " + northField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes elevationField to ELEVATION; RefElevation is stored separately.
    /// </summary>
    public override Double Elevation
    {
        get
        {
            return elevationField;
        }
        set
        {
            if (Values.IsEqual(value, elevationField))
            {
                return;
            }

            elevationField = value;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET ELEVATION = " + elevationField.ToString(dbRef.NumberFormat) + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }

            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// Sets the bit field in memory only, with no database write; the loading constructor uses it
    /// for the value read from column 31.
    /// </summary>
    private void InitBitFieldErrorState(Int32 nBitFieldErrorState)
    {
        bitFieldErrorState = nBitFieldErrorState;
    }

    private Int32 CreateBitFieldErrorState()
    {
        return 0;
    }

    /// <summary>
    /// The argument, held in nOldBitFieldErrorState, is compared with the stored
    /// bitFieldErrorState, and BIT_FIELD_ERROR_STATE is written only on a difference. For example,
    /// with a stored value of 5, an argument of 5 does nothing, while an argument of 4 stores 4 and
    /// issues one UPDATE.
    /// </summary>
    private void UpdateBitFieldErrorState(Int32 nBitFieldErrorState)
    {
        Int32 nOldBitFieldErrorState = nBitFieldErrorState; 
        Int32 nCurrBitFieldErrorState = bitFieldErrorState;

        if (nOldBitFieldErrorState != nCurrBitFieldErrorState)
        {
            bitFieldErrorState = nBitFieldErrorState;
            DbCommand dbCmd = dbRef.DbManager.Open(true);
            try
            {
                dbCmd.CommandText = "UPDATE " + tableName + " SET BIT_FIELD_ERROR_STATE = " + bitFieldErrorState + " WHERE STORAGE_OBJECT_ID = " + idField;
                dbCmd.ExecuteNonQuery();
            }
            finally
            {
                dbCmd.Dispose();
            }
            dbRef.DbManager.Close();
        }
    }

    /// <summary>
    /// bitMask is a bit position, not a mask. With state 10 (binary 1010), position 3 tests 1
    /// &lt;&lt; 3 = 8 and returns true, and position 2 tests 4 and returns false. C# uses only the
    /// low five bits of an Int32 shift count, so position 33 tests the same bit as 1.
    /// </summary>
    private Boolean GetBitMaskErrorState(Int32 nBitFieldErrorState, Int32 bitMask)
    {
        return (nBitFieldErrorState & (1 << bitMask)) != 0;
    }

    /// <summary>
    /// Changes only the caller's variable through ref and writes nothing to the database. With
    /// eValue 10, clearing position 1 gives 10 &amp; ~2 = 8, and setting position 0 gives 10 | 1 =
    /// 11; persisting the result needs a separate UpdateBitFieldErrorState call.
    /// </summary>
    private void SetBitMaskErrorState(ref Int32 eValue, bool enableBitMask, Int32 bitMask)
    {
        if (enableBitMask)
        {
            eValue |= (1 << bitMask);
        }
        else
        {
            eValue &= ~(1 << bitMask);
        }
    }
}
