/*
 * Keeps one section record in a SQLite table in step with an in-memory object. Each property
 * setter writes its one changed column straight to the row chosen by the record Id, opening and
 * closing the context's DbManager around each statement. Rows are created by Init, which inserts a
 * row and reads back the largest Id, or are rebuilt by Load and FromReader, which read a row by
 * column position. CalcAll has no column of its own and is packed into bit 0 of SplineTrackIndex.
 * Spline tracks stored in another table are tied to the section by RailInspectionId and the Ws8
 * track type, and they are listed, cleared or deleted together with it.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Identity rests on mId alone: it is 0 after the short constructor, set by CreateRecord or
/// FromReader, and reset to 0 by Delete.
/// </summary>
class TrackSection : Ril8838100, IIdentifiable {

    private DatabaseContext context;
    private bool mIsJr;
    private int mId;
    private int mSplineTrackIndex;
    /// <summary>
    /// mName is the table name used by every instance statement; it is separate from mDbName, which
    /// holds the record's Name column.
    /// </summary>
    private string mName = "Ril8838100";
    private string mDbName;
    private string mDataSource;
    private double mStartChainage;
    private double mEndChainage;
    private double mSleeperDistance;
    private double mDesignSpeed;
    private double mRadius;
    /// <summary>
    /// Mirrors bit 0 of mSplineTrackIndex; the two are kept in step by ApplySplineTrackIndex and
    /// ComposeSplineTrackIndex.
    /// </summary>
    private bool mCalcAll;
    private Ril8838100GaugeTrackType mGaugeTrackType;

    /// <summary>
    /// Leaves every field at its default with Id 0, and setters update the row whose Id equals mId,
    /// so Init is what ties this object to a stored row.
    /// </summary>
    public TrackSection(DatabaseContext parent, bool isJr) {
        context = parent;
        mIsJr = isJr;
    }

    /// <summary>
    /// Used by FromReader, with arguments in table column order.
    /// </summary>
    public TrackSection(int iD, string name, string dataSource, double sleeperDistance, double startChainage, 
        double endChainage, double designSpeed, double radius, Ril8838100GaugeTrackType gaugeTrackType, int splineTrackIndex,
        DatabaseContext parent, bool isJr) : this(parent, isJr) {
        mId = iD;
        mDbName = name;
        mDataSource = dataSource;
        mSleeperDistance = sleeperDistance;
        mStartChainage = startChainage;
        mEndChainage = endChainage;
        mDesignSpeed = designSpeed;
        mRadius = radius;
        mGaugeTrackType = gaugeTrackType;
        // Decodes the stored index so CalcAll matches its bit 0 rather than being passed
        // separately.
        ApplySplineTrackIndex(splineTrackIndex);
    }

    public override string Name {
        get => mDbName;
        set {
            // The raw value is compared before cleaning, so the getter returns the cleaned name,
            // which may differ from the value assigned.
            if (value == mDbName) return;
            mDbName = DataChecker.CreateValidName(value);
            // Open(true) yields a command object whose text and parameters are reused for the
            // statement; the name goes in as a parameter while the Id is written into the SQL
            // text.
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"update {mName} set Name = @Name where Id = {mId}";
                connection.Parameters.Add(new SQLiteParameter("@Name", mDbName));
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            // Close runs after the command is disposed; if ExecuteNonQuery throws, finally
            // disposes the command but this Close is skipped.
            context.DbManager.Close();
        }
    }

    public override double StartChainage {
        get => mStartChainage;
        set {
            // Values that IsEqual treats as unchanged skip the database write entirely.
            if (value.IsEqual(mStartChainage)) return;
            mStartChainage = value;
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"update {mName} set StartChainage = {mStartChainage.ToString(context.NumberFormat)} where Id = {mId}";
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override double EndChainage {
        get => mEndChainage;
        set {
            if (value.IsEqual(mEndChainage)) return;
            mEndChainage = value;
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"update {mName} set EndChainage = {mEndChainage.ToString(context.NumberFormat)} where Id = {mId}";
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override double SleeperDistance {
        get => mSleeperDistance;
        set {
            if (value.IsEqual(mSleeperDistance)) return;
            mSleeperDistance = value;
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"update {mName} set SleeperDistance = {mSleeperDistance.ToString(context.NumberFormat)} where Id = {mId}";
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override double DesignSpeed {
        get => mDesignSpeed;
        set {
            if (value.IsEqual(mDesignSpeed)) return;
            mDesignSpeed = value;
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"update {mName} set DesignSpeed = {mDesignSpeed.ToString(context.NumberFormat)} where Id = {mId}";
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override double Radius {
        get => mRadius;
        set {
            if (value.IsEqual(mRadius)) return;
            mRadius = value;
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"update {mName} set Radius = {mRadius.ToString(context.NumberFormat)} where Id = {mId}";
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override Ril8838100GaugeTrackType GaugeTrackType {
        get => mGaugeTrackType;
        set {
            if (value == mGaugeTrackType) return;
            mGaugeTrackType = value;
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"update {mName} set GaugeTrackType = {Convert.ToInt32(mGaugeTrackType)} where Id = {mId}";
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override bool CalcAll {
        get => mCalcAll;
        set {
            if (mCalcAll == value) return;
            mCalcAll = value;
            // CalcAll has no column of its own; it reaches the database only through SplineTrackIndex,
            // so the private setter must run after mCalcAll is updated.
            SplineTrackIndex = ComposeSplineTrackIndex();
        }
    }

    /// <summary>
    /// Returns every spline track whose RailInspectionId is this Id and whose TrackType is Ws8,
    /// each built by StoredSplineTrack.FromReader and cast to SplineTrack.
    /// </summary>
    public override List<SplineTrack> GetTrackList() {
        var retVal = new List<SplineTrack>();
        var connection = context.DbManager.Open(true);
        try {
            connection.CommandText =
                $"select * from {StoredSplineTrack.ColumnList()} where RailInspectionId = {mId} " +
                $"and TrackType = {Convert.ToInt32(ToggleState.Ws8)}";
            using (var reader = connection.ExecuteReader()) {
                while (reader.Read()) {
                    retVal.Add((SplineTrack)StoredSplineTrack.FromReader(reader, context, mIsJr));
                }
            }
        }
        catch (Exception) {
            // On a failed read, RollBack is set before Close so the manager has the flag when this
            // call closes it, and the exception is rethrown.
            context.DbManager.RollBack = true;
            context.DbManager.Close();
            throw;
        }
        finally {
            connection?.Dispose();
        }

        // Reached only on success; the catch path has already closed and rethrown.
        context.DbManager.Close();
        return retVal;
    }

    public override void ClearTracks() {
        // With Id 0 there is no stored row, so nothing is deleted.
        if (mId > 0) {
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"delete from {StoredSplineTrack.ColumnList()} where RailInspectionId = {mId} and TrackType = {Convert.ToInt32(ToggleState.Ws8)}";
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override string DataSource {
        get => mDataSource;
        set {
            if (value == mDataSource) return;
            // As with Name, the cleaned value is stored, and an empty string is passed by Init for
            // new records.
            mDataSource = DataChecker.CreateValidName(value);
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"update {mName} set DataSource = @DataSource where Id = {mId}";
                connection.Parameters.Add(new SQLiteParameter("@DataSource", mDataSource));
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Writes nothing here: a StoredSplineTrack is tagged with Ws8 and this section as its Source,
    /// and any other SplineTrack kind is left untouched.
    /// </summary>
    public override void Add(SplineTrack track) {
        var sgTrack = track as StoredSplineTrack;
        if (sgTrack != null) {
            sgTrack.TrackType = ToggleState.Ws8;
            sgTrack.Source = this;
        }
    }
    /// <summary>
    /// Child tracks are deleted before the section row on the same command object, then mId is
    /// reset to 0 so later ClearTracks and Delete calls do nothing and Equals treats the object as
    /// unsaved.
    /// </summary>
    public override void Delete() {
        if (mId > 0) {
            using (var connection = context.DbManager.Open(true)) {
                connection.CommandText =
                    $"delete from {StoredSplineTrack.ColumnList()} where RailInspectionId = {mId} and TrackType = {Convert.ToInt32(ToggleState.Ws8)}";
                connection.ExecuteNonQuery();
                connection.CommandText = $"delete from {mName} where Id = {mId}";
                connection.ExecuteNonQuery();
            }

            context.DbManager.Close();
            mId = 0;
        }
    }

    public override void Init(string name, double startChainage, double endChainage, bool calcAll, 
        double sleeperDistance, double designSpeed, double radius, Ril8838100GaugeTrackType gaugeTrackType) {
        // New records start with an empty DataSource.
        CreateRecord(name, "", startChainage, endChainage, calcAll, sleeperDistance,
            designSpeed, radius, gaugeTrackType);
    }

    /// <summary>
    /// The parameter mDataSource shadows the field, which is why the field is reached through this.
    /// </summary>
    private void CreateRecord(string name, string mDataSource,
        double startChainage, double endChainage, bool calcAll,
        double sleeperDistance, double designSpeed, double radius, Ril8838100GaugeTrackType gaugeTrackType) {
        // mCalcAll must be set before ComposeSplineTrackIndex, which reads it: calcAll true gives
        // index 1, false gives 0.
        mCalcAll = calcAll;
        var splineTrackIndex = ComposeSplineTrackIndex();
        mDbName = DataChecker.CreateValidName(name);
        mStartChainage = startChainage;
        mEndChainage = endChainage;
        mSleeperDistance = sleeperDistance;
        mDesignSpeed = designSpeed;
        mRadius = radius;
        this.mDataSource = mDataSource;
        mGaugeTrackType = gaugeTrackType;
        mSplineTrackIndex = splineTrackIndex;

        var connection = context.DbManager.Open(true);
        try {
            connection.CommandText =
                $"insert into {mName} (Name, DataSource, SleeperDistance, StartChainage, EndChainage, DesignSpeed, Radius, GaugeTrackType, SplineTrackIndex) values (" +
                $"@Name, @DataSource, {mSleeperDistance.ToString(context.NumberFormat)}, " +
                $"{mStartChainage.ToString(context.NumberFormat)}, {mEndChainage.ToString(context.NumberFormat)}, {mDesignSpeed.ToString(context.NumberFormat)}, " +
                $"{mRadius.ToString(context.NumberFormat)}, {Convert.ToInt32(mGaugeTrackType)}, {splineTrackIndex})";
            connection.Parameters.Add(new SQLiteParameter("@Name", mDbName));
            connection.Parameters.Add(new SQLiteParameter("@DataSource", this.mDataSource));
            connection.ExecuteNonQuery();

            // The largest Id is read back as the Id of the row just inserted.
            connection.CommandText = $"select max(Id) from {mName}";
            mId = Convert.ToInt32(connection.ExecuteScalar());
        }
        finally {
            connection?.Dispose();
        }

        context.DbManager.Close();
    }

    /// <summary>
    /// Private and written only through CalcAll.
    /// </summary>
    private int SplineTrackIndex {
        get => mSplineTrackIndex;
        set {
            if (value == mSplineTrackIndex) return;
            mSplineTrackIndex = value;
            var connection = context.DbManager.Open(true);
            try {
                connection.CommandText =
                    $"update {mName} set SplineTrackIndex = {mSplineTrackIndex} where Id = {mId}";
                connection.ExecuteNonQuery();
            }
            finally {
                connection?.Dispose();
            }

            context.DbManager.Close();
        }
    }


    /// <summary>
    /// For a stored value of 3, bit 0 is set, so CalcAll is true and mSplineTrackIndex keeps 3 with
    /// its other bits; a later CalcAll change recomposes the index from bit 0 alone, so false
    /// writes 0.
    /// </summary>
    private void ApplySplineTrackIndex(int splineTrackIndex) {
        mCalcAll = IsBitSet(splineTrackIndex, 0);
        mSplineTrackIndex = splineTrackIndex;
    }

    private int ComposeSplineTrackIndex() {
        var retVal = 0;
        SetBit(ref retVal, mCalcAll, 0);
        return retVal;
    }

    private bool IsBitSet(int val, int pos) {
        //ビットが立ってたらTrue
        return (val & (1 << pos)) != 0;
    }

    /// <summary>
    /// Sets or clears one bit in place: tVal 5, par 0, val false gives 5 &amp; ~1 = 4.
    /// </summary>
    private void SetBit(ref int tVal, bool val, int par) {
        if (val) {
            tVal |= (1 << par);
        }
        else {
            tVal &= ~(1 << par);
        }
    }

    /// <summary>
    /// Compares Id only, so two unsaved objects with Id 0 compare equal.
    /// </summary>
    public override bool Equals(object other) {
        return other is TrackSection track ? track.Id == mId : false;
    }

    /// <summary>
    /// Same Id test, taking the base type as its parameter.
    /// </summary>
    public bool IsSameRecord(Ril8838100 other) {
        return other is TrackSection track ? track.Id == mId : false;
    }

    /// <summary>
    /// Matches Equals by hashing the Id alone.
    /// </summary>
    public override int GetHashCode() {
        return mId;
    }

    public int Id => mId;

    /// <summary>
    /// Returns a column-definition list rather than a name; its column order is the one FromReader
    /// reads by index 0 to 9.
    /// </summary>
    public static string GetTableName() {
        return
            $"{nameof(IInspection.Id)} int primary key, " +
            $"{nameof(IInspection.Name)} text, " +
            $"{nameof(IInspection.DataSource)} text, " +
            $"{nameof(IInspection.SleeperDistance)} real, " +
            $"{nameof(IInspection.StartChainage)} real," +
            $"{nameof(IInspection.EndChainage)} real," +
            $"{nameof(IInspection.DesignSpeed)} real," +
            $"{nameof(IInspection.Radius)} real," +
            $"{nameof(IInspection.GaugeTrackType)} integer not null," +
            $"{nameof(IInspection.SplineTrackIndex)} integer";
    }

    /// <summary>
    /// The do/while(false) lets iD &lt;= 0 break out and return null; null is also returned when no
    /// row matches.
    /// </summary>
    public static TrackSection Load(int iD, DatabaseContext parent, bool IsJr) {
        TrackSection retVal = null;
        do {
            if (iD <= 0) break;
            var connection = parent.DbManager.Open(true);
            try {
                // nameof(Ril8838100) yields the same table name that mName holds.
                connection.CommandText = $"select * from {nameof(Ril8838100)} where " +
                                         $"{nameof(IInspection.Id)} = {iD} ";
                using (var reader = connection.ExecuteReader()) {
                    if (reader.Read()) {
                        retVal = FromReader(reader, parent, IsJr);
                    }
                }
            }
            catch (Exception) {
                parent.DbManager.RollBack = true;
                parent.DbManager.Close();
                throw;
            }
            finally {
                connection?.Dispose();
            }

            parent.DbManager.Close();
        } while (false);

        return retVal;
    }

    /// <summary>
    /// Reads columns by position, so the select * column order must match GetTableName: Id, Name,
    /// DataSource, SleeperDistance, StartChainage, EndChainage, DesignSpeed, Radius,
    /// GaugeTrackType, SplineTrackIndex.
    /// </summary>
    public static TrackSection FromReader(DbDataReader reader, DatabaseContext parent, bool IsJr) {
        if (reader == null) return null;
        return new TrackSection(reader.GetInt32(0), reader.GetString(1), reader.GetString(2), reader.GetDouble(3), reader.GetDouble(4),
            reader.GetDouble(5), reader.GetDouble(6), reader.GetDouble(7), (Ril8838100GaugeTrackType)Enum.ToObject(typeof(Ril8838100GaugeTrackType), reader.GetInt32(8)),
            reader.GetInt32(9), parent, IsJr);
    }
}
