/*
 * Holds the parts shared by the profile-point CSV exporters: two formatting delegates with
 * invariant-culture defaults, one CSV file per instance, separator settings passed through to that
 * file, and Save. Subclasses fill the file's headers in their constructors and add rows in Append.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core.Devices.Profilers;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;

namespace Brimeto.Rw.Cylenix.Core.Exports
{
	public abstract class ExportProfilePointsCsvBase		
	{
		#region public enums
		/// <summary>
		/// Both converters turn a value and a decimal count into the text of one cell. Subclasses
		/// may replace them in their constructors.
		/// </summary>
		public delegate String AngleConverter(Double AngleInGON, Int32 Precision);
		public delegate String DistanceConverter(Double DistanceInMeter, Int32 Precision);
		#endregion

		#region members
		/// <summary>
		/// Formats with "F" plus the precision in invariant culture, so 2.5 at precision 3 becomes
		/// "2.500" whatever the machine's locale.
		/// </summary>
		protected DistanceConverter _DistanceConverter		= new DistanceConverter((d, p) => d.ToString(String.Concat("F", p.ToString()), CultureInfo.InvariantCulture));
		protected AngleConverter _AngleConverter			= new AngleConverter((d, p) => d.ToString(String.Concat("F", p.ToString()), CultureInfo.InvariantCulture));
		/// <summary>
		/// Headers and rows gather here across Append calls and are written only by Save.
		/// </summary>
		protected CSVFile _CSVFile = new CSVFile();
		#endregion

		#region constructor/destructor
		protected ExportProfilePointsCsvBase()
		{}
		#endregion

		#region public methods
		public abstract void Append
		(
			String ID, 
			String Code, 
			string Linename, 
			Double Station, 
			GEDOCE20 Trolley, 
			CYLENIXProfiler20 Profiler,
			Prism Prism, 
			Double DistanceInMeter, 
			Angle Theta,
			Boolean UseCenterOfRailAsHeightReference
		);

		/// <summary>
		/// Separator and qualifier settings are read from and written to the CSV file, so set them
		/// before Save for them to affect the output.
		/// </summary>
		public String LineSeparator
		{ 
			get { return _CSVFile.LineSeparator; }
			set { _CSVFile.LineSeparator = value; }
		}
		public Char FieldSeparator
		{ 
			get { return _CSVFile.FieldSeparator; }
			set { _CSVFile.FieldSeparator = value; }
		}
		public Char TextQualifier
		{ 
			get { return _CSVFile.TextQualifier; }
			set { _CSVFile.TextQualifier = value; }
		}

		public void Save(String Filename)
		{
			_CSVFile.Save(Filename);
		}
		#endregion
	}
}
