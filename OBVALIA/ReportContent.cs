/*
 * Holds the report input deserialized from JSON: identification of the measured track, the speed
 * and threshold selection used to pick tolerances, flags choosing which reports to produce, and
 * the measurement records. Newtonsoft.Json fills the public setters by property name, and keys
 * absent from the JSON keep the fields' initial values.
 */
using System;

namespace OBVALIA
{
    internal class ReportContent
    {
        /// <summary>
        /// The literal text NaN in Line or TrackNumber is printed as empty in the page header.
        /// </summary>
        private string line;
        private string section;
        private string trackNumber;
        /// <summary>
        /// Integer handed to ThresholdValuesGenerator to select the tolerance set.
        /// </summary>
        private int thresholdValues;
        /// <summary>
        /// Speed in km/h; chooses the tolerance values and appears in the tolerance heading.
        /// </summary>
        private int speed;
        /// <summary>
        /// When the JSON omits these flags, the numerical and graphical reports default to on and
        /// the synthetic report to off.
        /// </summary>
        private bool reportNumerical = true;
        private bool reportGraphical = true;
        private bool reportSynthetic;
        private string outputFilePath;
        private string chordHorizontal;
        private string chordVertical;
        private DateTime date;
        private double? twistBase;

        public string Line
        {
            get { return line; }
            set { line = value; }
        }

        public string Section
        {
            get { return section; }
            set { section = value; }
        }

        public string TrackNumber
        {
            get { return trackNumber; }
            set { trackNumber = value; }
        }

        public int ThresholdValues
        {
            get { return thresholdValues; }
            set { thresholdValues = value; }
        }

        public int Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        public bool ReportNumerical
        {
            get { return reportNumerical; }
            set { reportNumerical = value; }
        }

        public bool ReportGraphical
        {
            get { return reportGraphical; }
            set { reportGraphical = value; }
        }

        public bool ReportSynthetic
        {
            get { return reportSynthetic; }
            set { reportSynthetic = value; }
        }

        public string OutputFilePath
        {
            get { return outputFilePath; }
            set { outputFilePath = value; }
        }

        public string ChordHorizontal
        {
            get { return chordHorizontal; }
            set { chordHorizontal = value; }
        }

        public string ChordVertical
        {
            get { return chordVertical; }
            set { chordVertical = value; }
        }

        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        public double? TwistBase
        {
            get { return twistBase; }
            set { twistBase = value; }
        }

        /// <summary>
        /// One table row is produced per element, in array order.
        /// </summary>
        public ReportObject[] RecordList { get; set; }
    }
}
