/*
 * Reads the measure points tied to one station and data number from a SQLite database through the
 * context's DbManager. Construction resolves the station id and then loads the point count and
 * point ids. MeasurePoints re-queries full point rows on each access. Every query opens a command
 * from DbManager and closes the manager afterwards. Queries filter on station_id, on line_name
 * equal to 0, and on data_no bound to m_Name.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.CylenixRec.Ado;
using AlneLor.Data.CylenixRec;

using System.Data.SQLite;

/// <summary>内部処理用クラス</summary>
class StationMeasureLine : PointMeasureLine
{
    private DatabaseContext m_Db;
    /// <summary>
    /// Point ids in measure_point id order. This is null until LoadPointIds finds a positive count.
    /// </summary>
    private int[] m_PointIds;
    /// <summary>
    /// A value of -1 means the count has not been loaded, so MeasurePointCount queries it again.
    /// </summary>
    private int m_PointCount;
    /// <summary>
    /// This stays -1 unless the station is a DbStation, which makes HasMeasurePoints false.
    /// </summary>
    private int m_StationId;

    public StationMeasureLine(Station station, string name, DatabaseContext db)
    {
        m_Db = db;

        // Reset runs before Initialize so a station that is not a DbStation leaves m_StationId at
        // -1 instead of a stale value.
        Reset();

        Initialize(station, name);
    }

    private void Initialize(Station station, string name)
    {
        m_Station = station;

        if (station is DbStation)
            m_StationId = ((DbStation)station).Id;

        m_Name = name;

        LoadPointIds();
    }

    private void Reset()
    {
        m_PointCount = -1;
        m_PointIds = null;
        m_StationId = -1;
    }

    /// <summary>Station/Lineに紐づくポイント数</summary>
    public override int MeasurePointCount
    {
        get
        {
            int rowCount = m_PointCount;

            // The count is loaded lazily. A count of 0 is cached, so only a negative value
            // triggers another query.
            if (rowCount < 0)
            { LoadPointCount(); }

            return m_PointCount;
        }
    }

    /// <summary>Station/Lineに紐づく計測点</summary>
    public override List<LineMeasurePoint> MeasurePoints
    {
        get
        {
            List<LineMeasurePoint> lMps = new List<LineMeasurePoint>();

            // Open(true) hands back a command that this getter disposes. The manager is closed
            // separately, on both the success path and the failure path.
            DbCommand cmd = m_Db.DbManager.Open(true);

            try
            {
                // The column alias re-exposes line_name after p.* and mp.* so that
                // DbLinePoint.ReadPoint can find it. Convert.ToInt32(false) inserts the literal 0.
                cmd.CommandText = "SELECT p.*, mp.*, mp.line_name AS line_name"
                                  + " FROM " + DbLinePoint.GetTableName()
                                  + " AS p"
                                  + " INNER JOIN measure_point AS mp ON p.id = mp.point_id"
                                  + " WHERE mp.station_id = " + m_StationId.ToString()
                                  + " AND mp.line_name = " + Convert.ToInt32(false).ToString()
                                  + " AND mp.data_no = @DataNo"
                                  + " ORDER BY mp.id";

                try
                {
                    cmd.Parameters.Add(new SQLiteParameter("@DataNo", m_Name));

                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            lMps.Add((LineMeasurePoint)DbLinePoint.ReadPoint(reader, m_Db, false));
                        }
                    }
                }
                catch (Exception)
                {
                    // On failure the manager is flagged for rollback and closed before the
                    // exception is rethrown. The Close at the end of the getter is then never
                    // reached.
                    m_Db.DbManager.RollBack = true;

                    m_Db.DbManager.Close();

                    throw;
                }
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            m_Db.DbManager.Close();

            return lMps;
        }
    }

    /// <summary>有効な測線であるか否か</summary>
    public bool HasMeasurePoints
    {
        // Both a positive count and a positive station id are needed. For example, a count of 3
        // with m_StationId -1 gives false.
        get { return (MeasurePointCount > 0 && m_StationId > 0) ? true : false; }
    }

    private void LoadPointCount()
    {
        using (DbCommand cmd = m_Db.DbManager.Open(true))
        {
            cmd.CommandText = "SELECT COUNT(id) AS row_count FROM measure_point"
                              + " WHERE station_id = " + m_StationId.ToString()
                              + " AND line_name = " + Convert.ToInt32(false).ToString()
                              + " AND data_no = @DataNo";

            cmd.Parameters.Add(new SQLiteParameter("@DataNo", m_Name));

            object obj = cmd.ExecuteScalar();
            // A DBNull result sets the count to -1, which leaves it unloaded for the next
            // MeasurePointCount access.
            m_PointCount = (obj is DBNull) ? -1 : Convert.ToInt32(obj);
        }

        m_Db.DbManager.Close();
    }

    private void LoadPointIds()
    {
        m_PointIds = null;

        LoadPointCount();

        // With a count of 0 or -1 the ids stay null and no second query runs.
        if (m_PointCount > 0)
            m_PointIds = new int[m_PointCount];
        else return;

        DbCommand cmd = m_Db.DbManager.Open(true);

        try
        {
            cmd.CommandText = "SELECT p.id FROM point AS p"
                              + " INNER JOIN measure_point AS mp ON p.id = mp.point_id"
                              + " WHERE mp.station_id = " + m_StationId.ToString()
                              + " AND mp.line_name = " + Convert.ToInt32(false).ToString()
                              + " AND mp.data_no = @DataNo ORDER BY mp.id";

            cmd.Parameters.Add(new SQLiteParameter("@DataNo", m_Name));

            using (DbDataReader reader = cmd.ExecuteReader())
            {
                // The loop stops at the shorter of the rows and the array. If there are fewer rows
                // than the counted 5, the remaining slots keep 0.
                for (int i = 0; reader.Read() && i < m_PointCount; ++i)
                {
                    m_PointIds[i] = Convert.ToInt32(reader["id"]);
                }
            }            
        }
        finally
        {
            if (cmd != null)
                cmd.Dispose();
        }

        m_Db.DbManager.Close();
    }

    /// <summary>Station/Lineを識別するキー</summary>
    public int StationId
    {
        get { return m_StationId; }
    }
}
