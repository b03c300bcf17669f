/*
 * Describes an optional notch filter for motion detection and builds a MotionDetector from it,
 * either plain or filtered. The main constructor turns any non-notch type or NaN parameter into
 * the None form with NaN values, and it rejects non-positive notch values. ToString gives a
 * culture-independent text form.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core.IMU.MotionDetection;

namespace Brimeto.Rw.Core.IMU.Models.Config
{
    public class FrequencyFilterSettings
    {
        /// <summary>
        /// Shared instance built through the normalizing constructor, so its frequency and quality
        /// are NaN.
        /// </summary>
        public static readonly FrequencyFilterSettings None=new FrequencyFilterSettings(FilterType.None, 0, 0);

        public enum FilterType : byte
        {
            None = 0, Notch
        }

        public static FrequencyFilterSettings ForNotch(double filterFrequency, double quality)
        {
            return new FrequencyFilterSettings(FilterType.Notch, filterFrequency, quality);
        }

        /// <summary>
        /// Leaves Type None and both values 0; the setters can then assign any values without the
        /// constructor's checks.
        /// </summary>
        public FrequencyFilterSettings() { }

        public FrequencyFilterSettings(FilterType type, double filterFrequency, double quality)
        {
            // A NaN input, even with type Notch, falls back to None rather than throwing.
            if ((type!=FilterType.Notch) || double.IsNaN(filterFrequency) || double.IsNaN(quality))
            {
                Type=FilterType.None;
                FilterFrequency=double.NaN;
                Quality=double.NaN;
            }
            else
            {            
                // Reached only for Notch with non-NaN values; for example, frequency 50 with
                // quality 0 throws.
                if (filterFrequency<=0 || quality<=0)
                    throw new ArgumentOutOfRangeException();

                Type=type;
                FilterFrequency=filterFrequency;
                Quality=quality;
            }
        }

        public FilterType Type { get; set; }

        public double FilterFrequency { get; set; }

        public double Quality { get; set; }

        public MotionDetector CreateMotionDetector(int imuFreqency)
        {
            switch (Type)
            {
                case FilterType.None:
                    return new MotionDetector(imuFreqency);

                default:
                    // Covers objects filled through the setters, where Notch may carry NaN values;
                    // those get an unfiltered detector.
                    if (double.IsNaN(FilterFrequency) || double.IsNaN(Quality))
                        return new MotionDetector(imuFreqency);
                    
                    return new MotionDetector(imuFreqency, this);
            }
        }

        public override string ToString()
        {
            switch (Type)
            {
                case FilterType.None:
                    return "None";

                default:
                    // The invariant culture keeps '.' as the decimal separator, for example "Notch
                    // Filter (Frequency=50, Quality=2.5)".
                    return string.Format(NumberFormatInfo.InvariantInfo, "{0} Filter (Frequency={1}, Quality={2})", Type, FilterFrequency, Quality);
            }
        }
    }
}
