using System;
using System.Globalization;
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.Cylenix.Core.FileFormats
{
	/// <summary>
	/// This class hold an gc4 row
	/// </summary>
	public struct GCVRow
	{
		readonly PointType _pointType;
	    readonly string _pointName;
		readonly string _pointCode;
		readonly int _upTime;
		readonly double _chainage;
        readonly Angle _inclination;
		readonly double _gauge;

		/// <summary>
		/// Create a GCVRow with values from a CSV-Row
		/// (can be both gc4 and gc2)
		/// </summary>
		/// <param name="row"></param>
		public GCVRow(CSVRow row)
		{
			// Six fields are the gc4 layout without a point name and seven are the gc2 layout with
			// the name in column 1; any other count throws NotSupportedException.
			switch (row.Count)
			{
				case 6: // gc4
					// Every numeric field is parsed with the invariant culture, so a comma decimal
					// separator fails with FormatException instead of being read as a thousands
					// separator.
					_pointType = (PointType) Int32.Parse(row[0], CultureInfo.InvariantCulture);
					// gc4 has no name column, so a row read from gc4 always carries an empty name
					// and writes an empty name column if saved as gc2.
					_pointName = string.Empty;
					_pointCode = row[1];
					_upTime = Int32.Parse(row[2], CultureInfo.InvariantCulture);
					_chainage = Double.Parse(row[3], CultureInfo.InvariantCulture);
					// The file stores inclination in radians; it is wrapped in an Angle here and
					// written back from Angle.Rad.
					_inclination = Angle.FromRad(Double.Parse(row[4], CultureInfo.InvariantCulture));
					_gauge = Double.Parse(row[5], CultureInfo.InvariantCulture);
					break;
                case 7: // gc2 (PointName)
					_pointType = (PointType)Int32.Parse(row[0], CultureInfo.InvariantCulture);
                    _pointName = row[1];
                    _pointCode = row[2];
					_upTime = Int32.Parse(row[3], CultureInfo.InvariantCulture);
					_chainage = Double.Parse(row[4], CultureInfo.InvariantCulture);
                    _inclination = Angle.FromRad(Double.Parse(row[5], CultureInfo.InvariantCulture));
					_gauge = Double.Parse(row[6], CultureInfo.InvariantCulture);
					break;
				default:
					throw new NotSupportedException();
			}
		}

        /// <summary>
        /// Create a GCVRow with typed values
        /// </summary>
        /// <param name="pointType"></param>
        /// <param name="pointName"></param>
        /// <param name="pointCode"></param>
        /// <param name="upTime"></param>
        /// <param name="chainage"></param>
        /// <param name="inclination"></param>
        /// <param name="gauge"></param>
        public GCVRow(
            PointType pointType,
            string pointName,
            string pointCode,
            int upTime,
            double chainage,
            Angle inclination,
            double gauge)
        {
            _pointType = pointType;
            _pointName = pointName;
            _pointCode = pointCode;
            _upTime = upTime;
            _chainage = chainage;
            _inclination = inclination;
            _gauge = gauge;
        }

		/// <summary>
		/// Returns a CSVRow containing the values of this GCVRow
		/// as gc4 row
		/// </summary>
		/// <returns></returns>
		public CSVRow ToGCVRow()
		{
			// Writes the six-column gc4 layout, so the point name is dropped and a gc2 row does
			// not survive a round trip through this method.
			return new CSVRow
					{
						((int)_pointType).ToString(CultureInfo.InvariantCulture),
						_pointCode,
						_upTime.ToString(CultureInfo.InvariantCulture),
						_chainage.ToString("0.00000", CultureInfo.InvariantCulture),
						_inclination.Rad.ToString("0.00000", CultureInfo.InvariantCulture),
						_gauge.ToString("0.00000", CultureInfo.InvariantCulture)
					};
		}

        /// <summary>
        /// Returns a CSVRow containing the values of this GCVRow
        /// as gc2 row
        /// </summary>
        /// <returns></returns>
        public CSVRow ToGC2Row()
        {
            // Writes the seven-column gc2 layout with the name second, matching the order the
            // reading constructor expects for seven columns.
            return new CSVRow
                            {
                                ((int)_pointType).ToString(CultureInfo.InvariantCulture),
                                _pointName,
                                _pointCode,
                                _upTime.ToString(CultureInfo.InvariantCulture),
                                _chainage.ToString("0.00000", CultureInfo.InvariantCulture),
                                _inclination.Rad.ToString("0.00000", CultureInfo.InvariantCulture),
                                _gauge.ToString("0.00000", CultureInfo.InvariantCulture)
                            };
        }

		public PointType PointType
		{
			get { return _pointType;}
		}

        public string PointName
        {
            get { return _pointName; }
        }

		public string PointCode
		{
			get { return _pointCode;}
		}

		public int UpTime
		{
			get { return _upTime; }
		}

		public double Chainage
		{
			get { return _chainage;}
		}

        public Angle Inclination
		{
			get { return _inclination;}
		}

		public double Gauge
		{
			get { return _gauge; }
		}
	}
}
