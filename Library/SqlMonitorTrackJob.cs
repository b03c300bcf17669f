/*
 * Keeps one monitoring job as a row of the SQLite table mon_job, with an in-memory field for every
 * column. A job enters memory in one of two ways. LoadById selects the columns listed by
 * GetColumns and passes the reader to FromReader and the full constructor. Init copies another
 * job, inserts a new row and reads back its key. After that, each public setter updates its field
 * and at once writes that single column with an UPDATE keyed by MonId, opening and closing the
 * context's DbManager around the write. Sixteen boolean flags share the integer Options column as
 * a bit mask, and the reference track and reference point list are held as ids and loaded on first
 * use.
 */
using AlneLor;
using AlneLor.Data.Helper;
using AlneLor.Data.Monitoring;
using AlneLor.TalvoDor.Constants;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;


/// <summary>
/// Every member reads or writes the single mon_job row identified by mMonId. The only copy of the
/// column values is the instance's own fields, so two instances loaded for the same MonId can hold
/// different values in memory, while each writes its own changes straight to the row.
/// </summary>
internal class SqlMonitorTrackJob : AlneLor.Data.Monitoring.MonitorTrackJob, IIdentifiable, IEquatable<AlneLor.Data.Monitoring.MonitorTrackJob>
{
   /// <summary>
   /// Every read and write goes through its DbManager: Open(true) hands back the command, Close
   /// follows the work. Its NumberFormat decides how doubles are spelled inside SQL text.
   /// </summary>
   private DatabaseContext databaseContext;
   /// <summary>
   /// Never checked by this class itself; it is passed on unchanged to every SqlMonitorTrack and
   /// StoredRefPointList this job loads or creates.
   /// </summary>
   protected bool isReadOnly;
   /// <summary>
   /// Row key. It is 0 after the two-argument constructor, set by the full constructor or by the
   /// insert in InitNew, and reset to 0 by Delete. Every UPDATE and DELETE uses it in its WHERE
   /// clause, and Id, Equals and GetHashCode all return or compare it.
   /// </summary>
   private int mMonId;
   /// <summary>
   /// Spliced into the UPDATE, INSERT, SELECT and DELETE text for the job row; track rows live in
   /// mon_tracks, which is written out literally where it is used.
   /// </summary>
   private const string TableName = "mon_job";
   // ends each DELETE statement
   private const string InUseFunction = ";";

   /// <summary>
   /// Starts as an empty string, so Name does not return null on an instance that has not been
   /// loaded or inserted.
   /// </summary>
   private string mName = "";
   /// <summary>
   /// Chainage, tolerance and raster values are kept exactly as read or set; nothing in this class
   /// checks that a Min lies below its Max or that the start lies before the end.
   /// </summary>
   private double mPointRaster, mStartChainage, mEndChainage, mToleranceDQMin, mToleranceDQMax, mToleranceDHMin, mToleranceDHMax, mToleranceDCantMin;
   private double mToleranceDCantMax, mToleranceDGaugeMin, mToleranceDGaugeMax;
   /// <summary>
   /// These flags have no columns of their own. Each is one bit of mOptions and reaches the
   /// database only through the Options property.
   /// </summary>
   private bool mEnableToleranceDLateral, mEnableToleranceDHeight, mEnableToleranceDCant, mEnableToleranceDGauge;
   private bool mEnableErrorMarkers, mEnableFixRasterY;
   private double mToleranceWarnDQMin, mToleranceWarnDQMax, mToleranceWarnDHMin, mToleranceWarnDHMax, mToleranceWarnDCantMin, mToleranceWarnDCantMax;
   private double mToleranceWarnDGaugeMin, mToleranceWarnDGaugeMax;
   private bool mEnableToleranceWarnDLateral, mEnableToleranceWarnDHeight, mEnableToleranceWarnDCant, mEnableToleranceWarnDGauge;
   /// <summary>
   /// Stored inverted: true here means the chart is off. The public EnableChart properties return
   /// the negation, so an Options value of 0 shows all four charts.
   /// </summary>
   private bool mEnableChartDLateral, mEnableChartDHeight, mEnableChartDCant, mEnableChartDGauge;
   private double mRasterDQMin, mRasterDQMax, mRasterDHMin, mRasterDHMax, mRasterDCantMin, mRasterDCantMax, mRasterDGaugeMin, mRasterDGaugeMax;
   /// <summary>
   /// Filled straight from the reader or from Init; only the public setters pass header text
   /// through DataChecker.CreateValidName.
   /// </summary>
   private string mHeaderProject, mHeaderTrack, mHeaderSection;
   private bool mShowPoints, mEnableTooltips;
   /// <summary>
   /// These defaults matter only on an instance built by the two-argument constructor, until Init
   /// or a setter overwrites them.
   /// </summary>
   private TrackPosition mTrackPosition = TrackPosition.TrackCenter;
   private TrafoGridInterpolationMethod mInterpolationMethod = TrafoGridInterpolationMethod.AutomaticStartEndStation;

   /// <summary>
   /// Packed flag word mirrored in the Options column. Bits 0 to 3 hold the tolerance switches, 4
   /// to 7 the warning switches, 8 ShowPoints, 9 tooltips, 10 fix raster Y, 11 error markers, and
   /// 12 to 15 the inverted chart flags.
   /// </summary>
   private int mOptions;
   /// <summary>
   /// Reference track row id in mon_tracks, with 0 meaning none. mMonitorTrackReference caches the
   /// object loaded for it.
   /// </summary>
   private int mRefTrackId;
   private SqlMonitorTrack mMonitorTrackReference;
   /// <summary>
   /// Reference point list id, with 0 meaning none. mRefPointListRef caches the object loaded for
   /// it.
   /// </summary>
   private int mRefPointsId;
   private StoredRefPointList mRefPointListRef;

   /// <summary>
   /// Read from and written to the ColorScheme column but not exposed by any member here. InitNew
   /// resets it to 0 before every insert.
   /// </summary>
   private int mColorScheme;

   /// <summary>
   /// Bare instance with no row; mMonId stays 0 until InitNew inserts one, so setters used before
   /// that aim their UPDATE at MonId 0.
   /// </summary>
   public SqlMonitorTrackJob(DatabaseContext parms, bool readOnly)
   {
      databaseContext = parms;
      isReadOnly = readOnly;
   }

   /// <summary>
   /// Rebuilds a job from stored column values without touching the database; FromReader calls it
   /// with the columns in GetColumns order. The boolean flags are not separate parameters; they are
   /// decoded from options.
   /// </summary>
   public SqlMonitorTrackJob(int monId, string name, double pointRaster, double startChainage, double endChainage, double toleranceDQMin, double toleranceDQMax,
      double toleranceDHMin, double toleranceDHMax, double toleranceDCantMin, double toleranceDCantMax, double toleranceDGaugeMin, double toleranceDGaugeMax,
      double toleranceWarnDQMin, double toleranceWarnDQMax, double toleranceWarnDHMin, double toleranceWarnDHMax, double toleranceWarnDCantMin,
      double toleranceWarnDCantMax, double toleranceWarnDGaugeMin, double toleranceWarnDGaugeMax, double rasterDQMin, double rasterDQMax, double rasterDHMin,
      double rasterDHMax, double rasterDCantMin, double rasterDCantMax, double rasterDGaugeMin, double rasterDGaugeMax, string headerProject, string headerTrack,
      string headerSection, TrackPosition trackPosition, int refTrackId, int refPointsId, TrafoGridInterpolationMethod interpolationMethod, int colorScheme,
      int options, DatabaseContext parms, bool readOnly) : this(parms, readOnly)
   {
      mMonId = monId;
      mName = name;
      mPointRaster = pointRaster;
      mStartChainage = startChainage;
      mEndChainage = endChainage;
      mToleranceDHMin = toleranceDHMin;
      mToleranceDHMax = toleranceDHMax;
      mToleranceDQMin = toleranceDQMin;
      mToleranceDQMax = toleranceDQMax;
      mToleranceDCantMin = toleranceDCantMin;
      mToleranceDCantMax = toleranceDCantMax;
      mToleranceDGaugeMin = toleranceDGaugeMin;
      mToleranceDGaugeMax = toleranceDGaugeMax;
      mToleranceWarnDHMin = toleranceWarnDHMin;
      mToleranceWarnDHMax = toleranceWarnDHMax;
      mToleranceWarnDQMin = toleranceWarnDQMin;
      mToleranceWarnDQMax = toleranceWarnDQMax;
      mToleranceWarnDCantMin = toleranceWarnDCantMin;
      mToleranceWarnDCantMax = toleranceWarnDCantMax;
      mToleranceWarnDGaugeMin = toleranceWarnDGaugeMin;
      mToleranceWarnDGaugeMax = toleranceWarnDGaugeMax;
      mRasterDHMin = rasterDHMin;
      mRasterDHMax = rasterDHMax;
      mRasterDQMin = rasterDQMin;
      mRasterDQMax = rasterDQMax;
      mRasterDCantMin = rasterDCantMin;
      mRasterDCantMax = rasterDCantMax;
      mRasterDGaugeMin = rasterDGaugeMin;
      mRasterDGaugeMax = rasterDGaugeMax;
      mHeaderProject = headerProject;
      mHeaderSection = headerSection;
      mHeaderTrack = headerTrack;
      mRefTrackId = refTrackId;
      mTrackPosition = trackPosition;
      mRefPointsId = refPointsId;
      mInterpolationMethod = interpolationMethod;
      mColorScheme = colorScheme;
      // Called last, so mOptions keeps the raw stored integer. GetOptions is not run here, so bits
      // above 15 survive until a flag setter recomputes the mask.
      Init(options);
   }

   #region  Properties

   /// <summary>
   /// Each public setter follows one pattern: skip when unchanged, update the field, then write
   /// that one column in its own Open/Close round trip. Changes are never batched; each goes to the
   /// row as it happens.
   /// </summary>
   public override string Name
   {
      get
      {
         return mName;
      }

      set
      {
         // The check compares the raw value, but the stored value is the result of
         // CreateValidName, so assigning a name that normalises to the current one still issues an
         // UPDATE.
         if (value != mName)
         {
            mName = DataChecker.CreateValidName(value);
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET Name=@Name WHERE MonId=" + mMonId;
               // Text is bound as a SQLite parameter, so quotes in the name need no escaping; the
               // numeric setters splice their values into the SQL text instead.
               cmd.Parameters.Add(new SQLiteParameter("@Name", mName));
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }
      }
   }

   public override double PointRaster
   {
      get
      {
         return mPointRaster;
      }

      set
      {
         // Values.IsEqual decides whether the new double counts as a change; when it reports
         // equal, neither the field nor the row is touched.
         if (!Values.IsEqual(value, mPointRaster))
         {
            mPointRaster = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               // Formatting with the context's NumberFormat makes the literal use that format's
               // decimal separator rather than the current culture's, which could otherwise split
               // the number at a comma.
               cmd.CommandText = "UPDATE " + TableName + " SET PointRaster=" + mPointRaster.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   /// <summary>
   /// StartChainage and EndChainage are written independently; setting one does not look at the
   /// other.
   /// </summary>
   public override double StartChainage
   {
      get
      {
         return mStartChainage;
      }

      set
      {
         if (!Values.IsEqual(value, mStartChainage))
         {
            mStartChainage = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET StartChainage=" + mStartChainage.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double EndChainage
   {
      get
      {
         return mEndChainage;
      }

      set
      {
         if (!Values.IsEqual(value, mEndChainage))
         {
            mEndChainage = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET EndChainage=" + mEndChainage.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   /// <summary>
   /// The eight ToleranceD Min and Max properties use the same single-column UPDATE as PointRaster,
   /// each writing the column of its own name.
   /// </summary>
   public override double ToleranceDQMin
   {
      get
      {
         return mToleranceDQMin;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceDQMin))
         {
            mToleranceDQMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceDQMin=" + mToleranceDQMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceDQMax
   {
      get
      {
         return mToleranceDQMax;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceDQMax))
         {
            mToleranceDQMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceDQMax=" + mToleranceDQMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceDHMin
   {
      get
      {
         return mToleranceDHMin;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceDHMin))
         {
            mToleranceDHMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceDHMin=" + mToleranceDHMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceDHMax
   {
      get
      {
         return mToleranceDHMax;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceDHMax))
         {
            mToleranceDHMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceDHMax=" + mToleranceDHMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceDCantMin
   {
      get
      {
         return mToleranceDCantMin;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceDCantMin))
         {
            mToleranceDCantMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceDCantMin=" + mToleranceDCantMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceDCantMax
   {
      get
      {
         return mToleranceDCantMax;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceDCantMax))
         {
            mToleranceDCantMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceDCantMax=" + mToleranceDCantMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceDGaugeMin
   {
      get
      {
         return mToleranceDGaugeMin;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceDGaugeMin))
         {
            mToleranceDGaugeMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceDGaugeMin=" + mToleranceDGaugeMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceDGaugeMax
   {
      get
      {
         return mToleranceDGaugeMax;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceDGaugeMax))
         {
            mToleranceDGaugeMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceDGaugeMax=" + mToleranceDGaugeMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   /// <summary>
   /// Flag setters do not write a column of their own. They recompute the whole mask with
   /// GetOptions and assign it to Options, whose setter writes only if the packed integer actually
   /// changed.
   /// </summary>
   public override bool EnableToleranceDLateral
   {
      get
      {
         return mEnableToleranceDLateral;
      }

      set
      {
         if (value != mEnableToleranceDLateral)
         {
            mEnableToleranceDLateral = value;
            // Example: with mOptions 0, setting this flag to true makes GetOptions return 1 (bit
            // 0), and the Options setter writes Options=1.
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Bit 1 of the mask, value 2.
   /// </summary>
   public override bool EnableToleranceDHeight
   {
      get
      {
         return mEnableToleranceDHeight;
      }

      set
      {
         if (value != mEnableToleranceDHeight)
         {
            mEnableToleranceDHeight = value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Bit 2 of the mask, value 4.
   /// </summary>
   public override bool EnableToleranceDCant
   {
      get
      {
         return mEnableToleranceDCant;
      }

      set
      {
         if (value != mEnableToleranceDCant)
         {
            mEnableToleranceDCant = value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Bit 3 of the mask, value 8.
   /// </summary>
   public override bool EnableToleranceDGauge
   {
      get
      {
         return mEnableToleranceDGauge;
      }

      set
      {
         if (value != mEnableToleranceDGauge)
         {
            mEnableToleranceDGauge = value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Warning bounds are columns separate from the tolerance bounds above and are written the same
   /// way; nothing orders a warning bound against its tolerance bound.
   /// </summary>
   public override double ToleranceWarnDQMin
   {
      get
      {
         return mToleranceWarnDQMin;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceWarnDQMin))
         {
            mToleranceWarnDQMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceWarnDQMin=" + mToleranceWarnDQMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceWarnDQMax
   {
      get
      {
         return mToleranceWarnDQMax;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceWarnDQMax))
         {
            mToleranceWarnDQMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceWarnDQMax=" + mToleranceWarnDQMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceWarnDHMin
   {
      get
      {
         return mToleranceWarnDHMin;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceWarnDHMin))
         {
            mToleranceWarnDHMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceWarnDHMin=" + mToleranceWarnDHMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceWarnDHMax
   {
      get
      {
         return mToleranceWarnDHMax;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceWarnDHMax))
         {
            mToleranceWarnDHMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceWarnDHMax=" + mToleranceWarnDHMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceWarnDCantMin
   {
      get
      {
         return mToleranceWarnDCantMin;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceWarnDCantMin))
         {
            mToleranceWarnDCantMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceWarnDCantMin=" + mToleranceWarnDCantMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceWarnDCantMax
   {
      get
      {
         return mToleranceWarnDCantMax;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceWarnDCantMax))
         {
            mToleranceWarnDCantMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceWarnDCantMax=" + mToleranceWarnDCantMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceWarnDGaugeMin
   {
      get
      {
         return mToleranceWarnDGaugeMin;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceWarnDGaugeMin))
         {
            mToleranceWarnDGaugeMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceWarnDGaugeMin=" + mToleranceWarnDGaugeMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double ToleranceWarnDGaugeMax
   {
      get
      {
         return mToleranceWarnDGaugeMax;
      }

      set
      {
         if (!Values.IsEqual(value, mToleranceWarnDGaugeMax))
         {
            mToleranceWarnDGaugeMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET ToleranceWarnDGaugeMax=" + mToleranceWarnDGaugeMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }
   }

   /// <summary>
   /// Warning flags take bits 4 to 7 (values 16 to 128) in the order DLateral, DHeight, DCant,
   /// DGauge.
   /// </summary>
   public override bool EnableToleranceWarnDLateral
   {
      get
      {
         return mEnableToleranceWarnDLateral;
      }

      set
      {
         if (value != mEnableToleranceWarnDLateral)
         {
            mEnableToleranceWarnDLateral = value;
            Options = GetOptions();
         }

      }

   }

   public override bool EnableToleranceWarnDHeight
   {
      get
      {
         return mEnableToleranceWarnDHeight;
      }

      set
      {
         if (value != mEnableToleranceWarnDHeight)
         {
            mEnableToleranceWarnDHeight = value;
            Options = GetOptions();
         }

      }

   }

   public override bool EnableToleranceWarnDCant
   {
      get
      {
         return mEnableToleranceWarnDCant;
      }

      set
      {
         if (value != mEnableToleranceWarnDCant)
         {
            mEnableToleranceWarnDCant = value;
            Options = GetOptions();
         }

      }

   }

   public override bool EnableToleranceWarnDGauge
   {
      get
      {
         return mEnableToleranceWarnDGauge;
      }

      set
      {
         if (value != mEnableToleranceWarnDGauge)
         {
            mEnableToleranceWarnDGauge = value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// The public value is the negation of bit 12. The setter acts when value equals the field,
   /// which is exactly when the public value would change. Example: with bit 12 clear the getter
   /// returns true; setting false stores true, sets bit 12 and adds 4096 to Options.
   /// </summary>
   public override bool EnableChartDLateral
   {
      get
      {
         return !mEnableChartDLateral;
      }

      set
      {
         if (value == mEnableChartDLateral)
         {
            mEnableChartDLateral = !value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Same inversion on bit 13, value 8192.
   /// </summary>
   public override bool EnableChartDHeight
   {
      get
      {
         return !mEnableChartDHeight;
      }

      set
      {
         if (value == mEnableChartDHeight)
         {
            mEnableChartDHeight = !value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Same inversion on bit 14, value 16384.
   /// </summary>
   public override bool EnableChartDCant
   {
      get
      {
         return !mEnableChartDCant;
      }

      set
      {
         if (value == mEnableChartDCant)
         {
            mEnableChartDCant = !value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Same inversion on bit 15, value 32768.
   /// </summary>
   public override bool EnableChartDGauge
   {
      get
      {
         return !mEnableChartDGauge;
      }

      set
      {
         if (value == mEnableChartDGauge)
         {
            mEnableChartDGauge = !value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// The RasterD Min and Max values are stored as given and written like the tolerance bounds; the
   /// setters do not compare a Min with its Max.
   /// </summary>
   public override double RasterDQMin
   {
      get
      {
         return mRasterDQMin;
      }

      set
      {
         if (!Values.IsEqual(value, mRasterDQMin))
         {
            mRasterDQMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RasterDQMin=" + mRasterDQMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double RasterDQMax
   {
      get
      {
         return mRasterDQMax;
      }

      set
      {
         if (!Values.IsEqual(value, mRasterDQMax))
         {
            mRasterDQMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RasterDQMax=" + mRasterDQMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double RasterDHMin
   {
      get
      {
         return mRasterDHMin;
      }

      set
      {
         if (!Values.IsEqual(value, mRasterDHMin))
         {
            mRasterDHMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RasterDHMin=" + mRasterDHMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double RasterDHMax
   {
      get
      {
         return mRasterDHMax;
      }

      set
      {
         if (!Values.IsEqual(value, mRasterDHMax))
         {
            mRasterDHMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RasterDHMax=" + mRasterDHMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double RasterDCantMin
   {
      get
      {
         return mRasterDCantMin;
      }

      set
      {
         if (!Values.IsEqual(value, mRasterDCantMin))
         {
            mRasterDCantMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RasterDCantMin=" + mRasterDCantMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double RasterDCantMax
   {
      get
      {
         return mRasterDCantMax;
      }

      set
      {
         if (!Values.IsEqual(value, mRasterDCantMax))
         {
            mRasterDCantMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RasterDCantMax=" + mRasterDCantMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double RasterDGaugeMin
   {
      get
      {
         return mRasterDGaugeMin;
      }

      set
      {
         if (!Values.IsEqual(value, mRasterDGaugeMin))
         {
            mRasterDGaugeMin = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RasterDGaugeMin=" + mRasterDGaugeMin.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override double RasterDGaugeMax
   {
      get
      {
         return mRasterDGaugeMax;
      }

      set
      {
         if (!Values.IsEqual(value, mRasterDGaugeMax))
         {
            mRasterDGaugeMax = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RasterDGaugeMax=" + mRasterDGaugeMax.ToString(databaseContext.NumberFormat) + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   /// <summary>
   /// Unlike InitNew, which stores headers as passed, the header setters normalise through
   /// DataChecker.CreateValidName. The inequality check uses the raw value, as in Name.
   /// </summary>
   public override string HeaderSection
   {
      get
      {
         return mHeaderSection;
      }

      set
      {
         if (value != mHeaderSection)
         {
            mHeaderSection = DataChecker.CreateValidName(value);
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET HeaderSection=@HeaderSection WHERE MonId=" + mMonId;
               cmd.Parameters.Add(new SQLiteParameter("@HeaderSection", mHeaderSection));
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override string HeaderProject
   {
      get
      {
         return mHeaderProject;
      }

      set
      {
         if (value != mHeaderProject)
         {
            mHeaderProject = DataChecker.CreateValidName(value);
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET HeaderProject=@HeaderProject WHERE MonId=" + mMonId;
               cmd.Parameters.Add(new SQLiteParameter("@HeaderProject", mHeaderProject));
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   public override string HeaderTrack
   {
      get
      {
         return mHeaderTrack;
      }

      set
      {
         if (value != mHeaderTrack)
         {
            mHeaderTrack = DataChecker.CreateValidName(value);
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET HeaderTrack=@HeaderTrack WHERE MonId=" + mMonId;
               cmd.Parameters.Add(new SQLiteParameter("@HeaderTrack", mHeaderTrack));
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   /// <summary>
   /// Bit 8 of the mask, value 256.
   /// </summary>
   public override bool ShowPoints
   {
      get
      {
         return mShowPoints;
      }

      set
      {
         if (value != mShowPoints)
         {
            mShowPoints = value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Bit 9 of the mask, value 512.
   /// </summary>
   public override bool EnableTooltips
   {
      get
      {
         return mEnableTooltips;
      }

      set
      {
         if (value != mEnableTooltips)
         {
            mEnableTooltips = value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Bit 11, value 2048. Init has no parameter for it, so it is set only from a stored mask or
   /// through this setter.
   /// </summary>
   public override bool EnableErrorMarkers
   {
      get
      {
         return mEnableErrorMarkers;
      }

      set
      {
         if (value != mEnableErrorMarkers)
         {
            mEnableErrorMarkers = value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// Bit 10, value 1024. Like the error-marker flag, it is set only from a stored mask or through
   /// this setter.
   /// </summary>
   public override bool EnableFixRasterY
   {
      get
      {
         return mEnableFixRasterY;
      }

      set
      {
         if (value != mEnableFixRasterY)
         {
            mEnableFixRasterY = value;
            Options = GetOptions();
         }

      }

   }

   /// <summary>
   /// The enum is written as its integer value; FromReader turns it back with Enum.ToObject.
   /// </summary>
   public override TrackPosition TrackCalcPosition
   {
      get
      {
         return mTrackPosition;
      }

      set
      {
         if (value != mTrackPosition)
         {
            mTrackPosition = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET TrackPosition=" + Convert.ToInt32(mTrackPosition).ToString() + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   /// <summary>
   /// Lazy: the first get with a positive id loads the track through SqlMonitorTrack.GetById and
   /// caches it, and later gets return the cached object. If the load yields null, the cache stays
   /// empty and the next get tries again.
   /// </summary>
   public override MonitorTrack ReferenceTrack
   {
      get
      {
         int id = mRefTrackId;
         if (id > 0 && mMonitorTrackReference == null)
         {
            // The loaded track receives the same context and read-only flag as this job.
            mMonitorTrackReference = SqlMonitorTrack.GetById(mRefTrackId, databaseContext, isReadOnly);
         }

         return mMonitorTrackReference;
      }

      set
      {
         // Only SqlMonitorTrack instances are kept. Null, or any other MonitorTrack type, leaves
         // the id at 0 and the cache empty, so the column is written as 0.
         int dummy = mRefTrackId;
         mRefTrackId = 0;
         mMonitorTrackReference = value as SqlMonitorTrack;
         if (mMonitorTrackReference != null)
         {
            mRefTrackId = mMonitorTrackReference.Id;
         }
         int newDummy = mRefTrackId;
         // The column is written only when the id differs, but the cached object is replaced in
         // every case, even by another instance carrying the same id.
         if (dummy != newDummy)
         {
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RefTrackId=" + mRefTrackId.ToString() + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   /// <summary>
   /// Same lazy pattern as ReferenceTrack, loading through StoredRefPointList.FindById when the id
   /// is positive and nothing is cached.
   /// </summary>
   public override AlneLor.Data.Common.RefPointList ReferencePoints
   {
      get
      {
         int id = mRefPointsId;
         if (id > 0 && mRefPointListRef == null)
         {
            mRefPointListRef = StoredRefPointList.FindById(mRefPointsId, databaseContext, isReadOnly);
         }

         return mRefPointListRef;
      }

      set
      {
         int dummy = mRefPointsId;
         mRefPointsId = 0;
         // Only StoredRefPointList instances are kept; other RefPointList types clear the link and
         // write RefPointsId=0.
         mRefPointListRef = value as StoredRefPointList;
         if (mRefPointListRef != null)
         {
            mRefPointsId = mRefPointListRef.Id;
         }
         int newDummy = mRefPointsId;
         if (dummy != newDummy)
         {
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET RefPointsId=" + mRefPointsId.ToString() + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }
      }

   }

   /// <summary>
   /// Stored as the integer value of the enum in the InterpolationMethod column, like
   /// TrackCalcPosition.
   /// </summary>
   public override TrafoGridInterpolationMethod CalculationMethod
   {
      get
      {
         return mInterpolationMethod;
      }

      set
      {
         if (mInterpolationMethod != value)
         {
            mInterpolationMethod = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET InterpolationMethod=" + Convert.ToInt32(mInterpolationMethod).ToString() + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }

   #endregion

   /// <summary>
   /// Turns this instance into a new stored copy of job. It inserts a fresh row, then links a
   /// copied reference track, copies every track of job and links the same reference point list
   /// object. The order matters: the insert must come first so that this job has its MonId before
   /// any link or track is attached.
   /// </summary>
   public override void Init(AlneLor.Data.Monitoring.MonitorTrackJob job)
   {
      // Init has no parameters for the fix-raster, error-marker, chart or colour values, so these
      // are not taken from job. InitNew packs whatever the fields hold, which on a fresh
      // two-argument instance is false, leaving all charts enabled.
      Init(job.Name, job.PointRaster, job.StartChainage, job.EndChainage, job.ToleranceDQMin, job.ToleranceDQMax, job.ToleranceDHMin, job.ToleranceDHMax,
          job.ToleranceDCantMin, job.ToleranceDCantMax, job.ToleranceDGaugeMin, job.ToleranceDGaugeMax, job.EnableToleranceDLateral, job.EnableToleranceDHeight,
          job.EnableToleranceDCant, job.EnableToleranceDGauge, job.ToleranceWarnDQMin, job.ToleranceWarnDQMax, job.ToleranceWarnDHMin, job.ToleranceWarnDHMax,
          job.ToleranceWarnDCantMin, job.ToleranceWarnDCantMax, job.ToleranceWarnDGaugeMin, job.ToleranceWarnDGaugeMax, job.EnableToleranceWarnDLateral,
          job.EnableToleranceWarnDHeight, job.EnableToleranceWarnDCant, job.EnableToleranceWarnDGauge, job.RasterDQMin, job.RasterDQMax, job.RasterDHMin,
          job.RasterDHMax, job.RasterDCantMin, job.RasterDCantMax, job.RasterDGaugeMin, job.RasterDGaugeMax, job.HeaderProject, job.HeaderTrack,
          job.HeaderSection, job.ShowPoints, job.EnableTooltips, job.TrackCalcPosition, job.CalculationMethod);
      // The reference track copy is initialised with null in place of a job, unlike the tracks
      // below, which receive this instance; the ReferenceTrack setter then writes its Id to
      // RefTrackId.
      if (job.ReferenceTrack != null)
      {
         SqlMonitorTrack refTrack = new SqlMonitorTrack(databaseContext, isReadOnly);
         refTrack.Init(null, job.ReferenceTrack);
         ReferenceTrack = refTrack;
      }

      // Each copy is handed this job, whose MonId now exists; nothing here keeps the new track
      // objects.
      foreach (MonitorTrack givenTrack in job.Tracks)
      {
         SqlMonitorTrack track = new SqlMonitorTrack(databaseContext, isReadOnly);
         track.Init(this, givenTrack);
      }

      // Linked, not copied: the same object is kept only when it is a StoredRefPointList;
      // otherwise RefPointsId stays 0.
      ReferencePoints = job.ReferencePoints;
   }

   /// <summary>
   /// Public entry point that forwards every argument to InitNew in the same order.
   /// </summary>
   public override void Init(string Name, double PointRaster, double StartChainage, double EndChainage, double ToleranceDQMin, double ToleranceDQMax,
      double ToleranceDHMin, double ToleranceDHMax, double ToleranceDCantMin, double ToleranceDCantMax, double ToleranceDGaugeMin, double ToleranceDGaugeMax,
      bool EnableToleranceDLateral, bool EnableToleranceDHeight, bool EnableToleranceDCant, bool EnableToleranceDGauge, double ToleranceWarnDQMin,
      double ToleranceWarnDQMax, double ToleranceWarnDHMin, double ToleranceWarnDHMax, double ToleranceWarnDCantMin, double ToleranceWarnDCantMax,
      double ToleranceWarnDGaugeMin, double ToleranceWarnDGaugeMax, bool EnableToleranceWarnDLateral, bool EnableToleranceWarnDHeight, bool EnableToleranceWarnDCant,
      bool EnableToleranceWarnDGauge, double RasterDQMin, double RasterDQMax, double RasterDHMin, double RasterDHMax, double RasterDCantMin, double RasterDCantMax,
      double RasterDGaugeMin, double RasterDGaugeMax, string HeaderProject, string HeaderTrack, string HeaderSection, bool ShowPoints, bool EnableTooltips,
      TrackPosition TrackCalcPosition, TrafoGridInterpolationMethod CalculationMethod) => InitNew(Name, PointRaster, StartChainage, EndChainage, ToleranceDQMin, ToleranceDQMax,
          ToleranceDHMin, ToleranceDHMax, ToleranceDCantMin, ToleranceDCantMax, ToleranceDGaugeMin, ToleranceDGaugeMax, EnableToleranceDLateral,
          EnableToleranceDHeight, EnableToleranceDCant, EnableToleranceDGauge, ToleranceWarnDQMin, ToleranceWarnDQMax, ToleranceWarnDHMin, ToleranceWarnDHMax,
          ToleranceWarnDCantMin, ToleranceWarnDCantMax, ToleranceWarnDGaugeMin, ToleranceWarnDGaugeMax, EnableToleranceWarnDLateral,
          EnableToleranceWarnDHeight, EnableToleranceWarnDCant, EnableToleranceWarnDGauge, RasterDQMin, RasterDQMax, RasterDHMin, RasterDHMax, RasterDCantMin,
          RasterDCantMax, RasterDGaugeMin, RasterDGaugeMax, HeaderProject, HeaderTrack, HeaderSection, ShowPoints, EnableTooltips, TrackCalcPosition,
          CalculationMethod);
   /// <summary>
   /// Sets every field, then inserts one row and reads back its key. Reference ids are cleared
   /// here, so links appear only if ReferenceTrack and ReferencePoints are assigned afterwards, as
   /// Init(job) does.
   /// </summary>
   private void InitNew(string Name, double PointRaster, double StartChainage, double EndChainage, double ToleranceDQMin, double ToleranceDQMax, double ToleranceDHMin,
      double ToleranceDHMax, double ToleranceDCantMin, double ToleranceDCantMax, double ToleranceDGaugeMin, double ToleranceDGaugeMax, bool EnableToleranceDLateral, bool EnableToleranceDHeight,
      bool EnableToleranceDCant, bool EnableToleranceDGauge, double ToleranceWarnDQMin, double ToleranceWarnDQMax, double ToleranceWarnDHMin, double ToleranceWarnDHMax,
      double ToleranceWarnDCantMin, double ToleranceWarnDCantMax, double ToleranceWarnDGaugeMin, double ToleranceWarnDGaugeMax, bool EnableToleranceWarnDLateral,
      bool EnableToleranceWarnDHeight, bool EnableToleranceWarnDCant, bool EnableToleranceWarnDGauge, double RasterDQMin, double RasterDQMax,
      double RasterDHMin, double RasterDHMax, double RasterDCantMin, double RasterDCantMax, double RasterDGaugeMin, double RasterDGaugeMax, string HeaderProject,
      string HeaderTrack, string HeaderSection, bool ShowPoints, bool EnableTooltips, TrackPosition TrackCalcPosition, TrafoGridInterpolationMethod CalculationMethod)
   {
      // Not taken from any argument; every job created this way starts with colour scheme 0.
      mColorScheme = 0;

      mEnableToleranceDLateral = EnableToleranceDLateral;
      mEnableToleranceDHeight = EnableToleranceDHeight;
      mEnableToleranceDCant = EnableToleranceDCant;
      mEnableToleranceDGauge = EnableToleranceDGauge;
      mEnableToleranceWarnDLateral = EnableToleranceWarnDLateral;
      mEnableToleranceWarnDHeight = EnableToleranceWarnDHeight;
      mEnableToleranceWarnDCant = EnableToleranceWarnDCant;
      mEnableToleranceWarnDGauge = EnableToleranceWarnDGauge;
      mShowPoints = ShowPoints;
      mEnableTooltips = EnableTooltips;
      // Computed from the flags just assigned plus the fix-raster, error-marker and chart fields
      // as they stand, since those are not parameters.
      mOptions = GetOptions();
      mRefTrackId = 0;
      mRefPointsId = 0;
      // Only the name is normalised here; the headers below are stored exactly as passed.
      mName = DataChecker.CreateValidName(Name);
      mPointRaster = PointRaster;
      mStartChainage = StartChainage;
      mEndChainage = EndChainage;
      mTrackPosition = TrackCalcPosition;
      mInterpolationMethod = CalculationMethod;
      mToleranceDHMin = ToleranceDHMin;
      mToleranceDHMax = ToleranceDHMax;
      mToleranceDQMin = ToleranceDQMin;
      mToleranceDQMax = ToleranceDQMax;
      mToleranceDCantMin = ToleranceDCantMin;
      mToleranceDCantMax = ToleranceDCantMax;
      mToleranceDGaugeMin = ToleranceDGaugeMin;
      mToleranceDGaugeMax = ToleranceDGaugeMax;
      mToleranceWarnDHMin = ToleranceWarnDHMin;
      mToleranceWarnDHMax = ToleranceWarnDHMax;
      mToleranceWarnDQMin = ToleranceWarnDQMin;
      mToleranceWarnDQMax = ToleranceWarnDQMax;
      mToleranceWarnDCantMin = ToleranceWarnDCantMin;
      mToleranceWarnDCantMax = ToleranceWarnDCantMax;
      mToleranceWarnDGaugeMin = ToleranceWarnDGaugeMin;
      mToleranceWarnDGaugeMax = ToleranceWarnDGaugeMax;
      mRasterDHMin = RasterDHMin;
      mRasterDHMax = RasterDHMax;
      mRasterDQMin = RasterDQMin;
      mRasterDQMax = RasterDQMax;
      mRasterDCantMin = RasterDCantMin;
      mRasterDCantMax = RasterDCantMax;
      mRasterDGaugeMin = RasterDGaugeMin;
      mRasterDGaugeMax = RasterDGaugeMax;
      mHeaderProject = HeaderProject;
      mHeaderTrack = HeaderTrack;
      mHeaderSection = HeaderSection;
      DbCommand cmd = databaseContext.DbManager.Open(true);
      try
      {
         // The value order must match GetColumns. NULL in the MonId slot lets SQLite assign the
         // key; text goes through the four parameters, doubles use NumberFormat, the two enums
         // become integers, and the reference ids are the zeros set above.
         cmd.CommandText = "INSERT INTO " + TableName + "(" + GetColumns() + ") VALUES (NULL,@Name," +
               mPointRaster.ToString(databaseContext.NumberFormat) + "," + mStartChainage.ToString(databaseContext.NumberFormat) + "," +
               mEndChainage.ToString(databaseContext.NumberFormat) + "," + mToleranceDQMin.ToString(databaseContext.NumberFormat) + "," +
               mToleranceDQMax.ToString(databaseContext.NumberFormat) + "," + mToleranceDHMin.ToString(databaseContext.NumberFormat) + "," +
               mToleranceDHMax.ToString(databaseContext.NumberFormat) + "," + mToleranceDCantMin.ToString(databaseContext.NumberFormat) + "," +
               mToleranceDCantMax.ToString(databaseContext.NumberFormat) + "," + mToleranceDGaugeMin.ToString(databaseContext.NumberFormat) + "," +
               mToleranceDGaugeMax.ToString(databaseContext.NumberFormat) + "," + mToleranceWarnDQMin.ToString(databaseContext.NumberFormat) + "," +
               mToleranceWarnDQMax.ToString(databaseContext.NumberFormat) + "," + mToleranceWarnDHMin.ToString(databaseContext.NumberFormat) + "," +
               mToleranceWarnDHMax.ToString(databaseContext.NumberFormat) + "," + mToleranceWarnDCantMin.ToString(databaseContext.NumberFormat) + "," +
               mToleranceWarnDCantMax.ToString(databaseContext.NumberFormat) + "," + mToleranceWarnDGaugeMin.ToString(databaseContext.NumberFormat) + "," +
               mToleranceWarnDGaugeMax.ToString(databaseContext.NumberFormat) + "," + mRasterDQMin.ToString(databaseContext.NumberFormat) + "," +
               mRasterDQMax.ToString(databaseContext.NumberFormat) + "," + mRasterDHMin.ToString(databaseContext.NumberFormat) + "," +
               mRasterDHMax.ToString(databaseContext.NumberFormat) + "," + mRasterDCantMin.ToString(databaseContext.NumberFormat) + "," +
               mRasterDCantMax.ToString(databaseContext.NumberFormat) + "," + mRasterDGaugeMin.ToString(databaseContext.NumberFormat) + "," +
               mRasterDGaugeMax.ToString(databaseContext.NumberFormat) + ",@HeaderProject,@HeaderTrack,@HeaderSection," +
               Convert.ToInt32(mTrackPosition).ToString() + "," + mRefTrackId.ToString() + "," + mRefPointsId.ToString() + "," +
               Convert.ToInt32(mInterpolationMethod).ToString() + "," + mColorScheme.ToString() + "," + mOptions.ToString() + ")";
         cmd.Parameters.Add(new SQLiteParameter("@Name", mName));
         cmd.Parameters.Add(new SQLiteParameter("@HeaderProject", mHeaderProject));
         cmd.Parameters.Add(new SQLiteParameter("@HeaderTrack", mHeaderTrack));
         cmd.Parameters.Add(new SQLiteParameter("@HeaderSection", mHeaderSection));
         // When the insert affects no row, mMonId keeps its earlier value. Otherwise
         // last_insert_rowid, run on the same connection, returns the key SQLite has just
         // assigned.
         if ((cmd.ExecuteNonQuery() != 0))
         {
            cmd.CommandText = "Select last_insert_rowid()";
            mMonId = Convert.ToInt32(cmd.ExecuteScalar());
         }
      }
      finally
      {
         cmd?.Dispose();
      }
      databaseContext.DbManager.Close();
   }

   /// <summary>
   /// Runs a query on every get and returns a new list of new SqlMonitorTrack objects for the
   /// mon_tracks rows carrying this MonId, so adding or removing list items does not change stored
   /// tracks. The column order comes from SqlMonitorTrack.Columns and has to match its FromReader.
   /// </summary>
   public override List<MonitorTrack> Tracks
   {
      get
      {
         List<MonitorTrack> tracks = new List<MonitorTrack>();
         DbCommand cmd = databaseContext.DbManager.Open(true);
         try
         {
            // With mMonId 0, before insert or after Delete, the query asks for rows whose MonId is
            // 0.
            cmd.CommandText = "SELECT " + SqlMonitorTrack.Columns() + " FROM mon_tracks WHERE MonId=" + mMonId;
            using (DbDataReader reader = cmd.ExecuteReader())
            {
               while (reader.Read())
               {
                  tracks.Add(SqlMonitorTrack.FromReader(reader, databaseContext, isReadOnly));
               }
            }
         }
         catch (Exception)
         {
            // On any failure the manager is flagged for rollback and closed before the exception
            // is rethrown; the finally block still disposes the command.
            databaseContext.DbManager.RollBack = true;
            databaseContext.DbManager.Close();
            throw;
         }
         finally
         {
            cmd?.Dispose();
         }
         databaseContext.DbManager.Close();
         // Empty when no tracks match; the getter returns a list, not null, whenever it returns at
         // all.
         return tracks;
      }

   }


   #region  Private properties

   /// <summary>
   /// The only writer of the Options column; every flag setter goes through here with a freshly
   /// packed mask.
   /// </summary>
   private int Options
   {
      get
      {
         return mOptions;
      }

      set
      {
         // An unchanged mask issues no UPDATE.
         int dummy = mOptions;
         if (dummy != value)
         {
            mOptions = value;
            DbCommand cmd = databaseContext.DbManager.Open(true);
            try
            {
               cmd.CommandText = "UPDATE " + TableName + " SET Options=" + mOptions.ToString() + " WHERE MonId=" + mMonId;
               cmd.ExecuteNonQuery();
            }
            finally
            {
               cmd?.Dispose();
            }
            databaseContext.DbManager.Close();
         }

      }

   }
   #endregion

   #region  Private methods
   /// <summary>
   /// Decodes bits 0 to 15 into the sixteen flag fields. Example: Options 4101 = 4096 + 4 + 1 makes
   /// mEnableToleranceDLateral, mEnableToleranceDCant and mEnableChartDLateral true, so the public
   /// EnableChartDLateral reads false.
   /// </summary>
   private void Init(int Options)
   {
      mEnableToleranceDLateral = GetValue(Options, 0);
      mEnableToleranceDHeight = GetValue(Options, 1);
      mEnableToleranceDCant = GetValue(Options, 2);
      mEnableToleranceDGauge = GetValue(Options, 3);
      mEnableToleranceWarnDLateral = GetValue(Options, 4);
      mEnableToleranceWarnDHeight = GetValue(Options, 5);
      mEnableToleranceWarnDCant = GetValue(Options, 6);
      mEnableToleranceWarnDGauge = GetValue(Options, 7);
      mShowPoints = GetValue(Options, 8);
      mEnableTooltips = GetValue(Options, 9);
      mEnableFixRasterY = GetValue(Options, 10);
      mEnableErrorMarkers = GetValue(Options, 11);
      mEnableChartDLateral = GetValue(Options, 12);
      mEnableChartDHeight = GetValue(Options, 13);
      mEnableChartDCant = GetValue(Options, 14);
      mEnableChartDGauge = GetValue(Options, 15);
      // The raw value is kept as is, including any bits above 15, which no flag reads.
      mOptions = Options;
   }

   /// <summary>
   /// Rebuilds the mask from scratch, starting at 0 and applying each field to its bit, so the
   /// result lies between 0 and 65535 and any stored bits above 15 are dropped. The bit positions
   /// here must stay in step with Init(int).
   /// </summary>
   private int GetOptions()
   {
      int Options = 0;
      KeyValuePair<bool, int>[] kvp =
      {
                  new KeyValuePair<bool, int>(mEnableToleranceDLateral, 0),
                  new KeyValuePair<bool, int>(mEnableToleranceDHeight, 1),
                  new KeyValuePair<bool, int>(mEnableToleranceDCant, 2),
                  new KeyValuePair<bool, int>(mEnableToleranceDGauge, 3),
                  new KeyValuePair<bool, int>(mEnableToleranceWarnDLateral, 4),
                  new KeyValuePair<bool, int>(mEnableToleranceWarnDHeight, 5),
                  new KeyValuePair<bool, int>(mEnableToleranceWarnDCant, 6),
                  new KeyValuePair<bool, int>(mEnableToleranceWarnDGauge, 7),
                  new KeyValuePair<bool, int>(mShowPoints, 8),
                  new KeyValuePair<bool, int>(mEnableTooltips, 9),
                  new KeyValuePair<bool, int>(mEnableFixRasterY, 10),
                  new KeyValuePair<bool, int>(mEnableErrorMarkers, 11),
                  new KeyValuePair<bool, int>(mEnableChartDLateral, 12),
                  new KeyValuePair<bool, int>(mEnableChartDHeight, 13),
                  new KeyValuePair<bool, int>(mEnableChartDCant, 14),
                  new KeyValuePair<bool, int>(mEnableChartDGauge, 15)
               };
      // Because Options starts at 0, the clearing branch of SetValue changes nothing here; only
      // true fields contribute their bit.
      foreach (KeyValuePair<bool, int> kvpair in kvp)
         SetValue(ref Options, kvpair.Key, kvpair.Value);
      return Options;
   }

   /// <summary>
   /// Tests one bit. Math.Pow(2, Value) cast to int equals 1 &lt;&lt; Value for positions 0 to 15;
   /// for example, Value 9 gives 512.
   /// </summary>
   private bool GetValue(int Options, int Value)
   {
      return (Options & (int)(Math.Pow(2d, (double)Value))) != 0;
   }

   /// <summary>
   /// Setting ORs in 2 to the power BitPosition, and clearing ANDs with the complement of that bit.
   /// Example: Options 5 with BitPosition 2 and Value false gives 1.
   /// </summary>
   private void SetValue(ref int Options, bool Value, int BitPosition)
   {
      if (Value)
      {
         Options |= (int)(Math.Pow(2d, (double)BitPosition));
      }
      else
      {
         Options &= ~(1 << BitPosition);
      }

   }

   #endregion



   #region IEquatable

   /// <summary>
   /// Equality is by MonId only, and only against another SqlMonitorTrackJob, so two instances
   /// without a row (MonId 0) compare equal.
   /// </summary>
   public override bool Equals(object obj)
   {
      if (obj is SqlMonitorTrackJob other)
      {
         return other.Id == mMonId;
      }

      return false;
   }

   /// <summary>
   /// Same rule for the typed overload: a MonitorTrackJob of any other class is not equal, whatever
   /// its values.
   /// </summary>
   public bool Equals(AlneLor.Data.Monitoring.MonitorTrackJob obj)
   {
      if (obj is SqlMonitorTrackJob other)
      {
         return other.Id == mMonId;
      }

      return false;
   }

   /// <summary>
   /// The hash is the MonId, so it changes when InitNew assigns an id or Delete resets it to 0; an
   /// instance held in a hash-based collection across either call is no longer found under its old
   /// bucket.
   /// </summary>
   public override int GetHashCode()
   {
      return mMonId;
   }

   #endregion

   /// <summary>
   /// Acts only when the job has a row. It removes a hidden reference point list first, then the
   /// job row, the reference track row and every track row with this MonId, and finally sets mMonId
   /// to 0, so a second Delete does nothing.
   /// </summary>
   public override void Delete()
   {
      int monId = mMonId;
      if (monId > 0)
      {
         // Read through the property, so the list is loaded by id if it is not cached yet; a list
         // whose IsHidden is false is left in place.
         AlneLor.Data.Common.RefPointList refPoints = ReferencePoints;
         if (refPoints != null && refPoints.IsHidden)
            refPoints.Delete();

         DbCommand cmd = databaseContext.DbManager.Open(true);
         try
         {
            // One command object serves every DELETE here; only its text is replaced between
            // executions.
            cmd.CommandText = "DELETE FROM " + TableName + " WHERE MonId=" + mMonId.ToString() + InUseFunction;
            cmd.ExecuteNonQuery();
            // The reference track is removed from mon_tracks by its TrkId, since the job row
            // points to it through RefTrackId.
            if (mRefTrackId > 0)
            {
               cmd.CommandText = "DELETE FROM mon_tracks WHERE TrkId=" + mRefTrackId.ToString() + InUseFunction;
               cmd.ExecuteNonQuery();
            }

            cmd.CommandText = "DELETE FROM mon_tracks WHERE MonId=" + mMonId.ToString() + InUseFunction;
            cmd.ExecuteNonQuery();
         }
         finally
         {
            cmd?.Dispose();
         }
         databaseContext.DbManager.Close();
         // Only the key is reset: the cached reference objects and all other fields keep their
         // values in memory.
         mMonId = 0;
      }
   }

   /// <summary>
   /// Read-only view of mMonId; 0 means the instance has no row.
   /// </summary>
   public int Id
   {
      get
      {
         return mMonId;
      }
   }

   #region Factories
   // gets an instance of a monitoring-job by the given unique id.
   // returns Nothing (null) if the specified monitoring-job does not exist in the catalog

   public static SqlMonitorTrackJob LoadById(int monJob_Id, DatabaseContext parms, bool readOnly)
   {
      // Stays null when the id is 0 or below, in which case the database is not opened, and when
      // no row matches; only the first row read is used.
      SqlMonitorTrackJob result = null;
      if (monJob_Id > 0)
      {
         var cmd = parms.DbManager.Open(true);
         try
         {
            cmd.CommandText = "SELECT " + SqlMonitorTrackJob.GetColumns() + " FROM " + TableName + " WHERE MonId=" + monJob_Id;
            try
            {
               using (DbDataReader reader = cmd.ExecuteReader())
               {
                  if (reader.Read())
                  {
                     // FromReader builds the instance from the current row using the GetColumns
                     // ordinals.
                     result = SqlMonitorTrackJob.FromReader(reader, parms, readOnly);
                  }
               }
            }
            catch (Exception)
            {
               // A failure while reading flags the manager for rollback and closes it before
               // rethrowing; the outer finally still disposes the command.
               parms.DbManager.RollBack = true;
               parms.DbManager.Close();
               throw;
            }
         }
         finally
         {
            cmd?.Dispose();
         }
         parms.DbManager.Close();
      }

      return result;
   }

   /// <summary>
   /// The single source of column order. LoadById selects in this order, FromReader reads these
   /// ordinals (0 MonId through 37 Options), and InitNew inserts its values in the same sequence,
   /// so a column that is added or moved must change all three.
   /// </summary>
   public static string GetColumns()
   {
      return "MonId,Name,PointRaster,StartChainage,EndChainage,ToleranceDQMin,ToleranceDQMax,ToleranceDHMin,ToleranceDHMax,ToleranceDCantMin,ToleranceDCantMax,ToleranceDGaugeMin," +
             "ToleranceDGaugeMax,ToleranceWarnDQMin,ToleranceWarnDQMax,ToleranceWarnDHMin,ToleranceWarnDHMax,ToleranceWarnDCantMin,ToleranceWarnDCantMax,ToleranceWarnDGaugeMin," +
             "ToleranceWarnDGaugeMax,RasterDQMin,RasterDQMax,RasterDHMin,RasterDHMax,RasterDCantMin,RasterDCantMax,RasterDGaugeMin,RasterDGaugeMax,HeaderProject,HeaderTrack," +
             "HeaderSection,TrackPosition,RefTrackId,RefPointsId,InterpolationMethod,ColorScheme,Options";
   }

   /// <summary>
   /// Maps ordinals onto the full constructor: 0 MonId, 1 Name, 2 to 28 the doubles from
   /// PointRaster to RasterDGaugeMax, 29 to 31 the headers, 32 and 35 the enums, 33 and 34 the
   /// reference ids, 36 ColorScheme and 37 Options. A null reader gives null. GetString throws if a
   /// text column holds NULL, and Enum.ToObject accepts integers that have no named member.
   /// </summary>
   public static SqlMonitorTrackJob FromReader(DbDataReader reader, DatabaseContext parms, bool readOnly)
   {
      if (reader != null)
         return new SqlMonitorTrackJob(reader.GetInt32(0), reader.GetString(1), reader.GetDouble(2), reader.GetDouble(3), reader.GetDouble(4), reader.GetDouble(5),
             reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8), reader.GetDouble(9), reader.GetDouble(10), reader.GetDouble(11), reader.GetDouble(12), reader.GetDouble(13),
             reader.GetDouble(14), reader.GetDouble(15), reader.GetDouble(16), reader.GetDouble(17), reader.GetDouble(18), reader.GetDouble(19), reader.GetDouble(20), reader.GetDouble(21),
             reader.GetDouble(22), reader.GetDouble(23), reader.GetDouble(24), reader.GetDouble(25), reader.GetDouble(26), reader.GetDouble(27), reader.GetDouble(28), reader.GetString(29),
             reader.GetString(30), reader.GetString(31), (TrackPosition)Enum.ToObject(typeof(TrackPosition), reader.GetInt32(32)), reader.GetInt32(33), reader.GetInt32(34),
             (TrafoGridInterpolationMethod)Enum.ToObject(typeof(TrafoGridInterpolationMethod), reader.GetInt32(35)), reader.GetInt32(36), reader.GetInt32(37), parms, readOnly);
      else
         return null;
   }

   #endregion
}
