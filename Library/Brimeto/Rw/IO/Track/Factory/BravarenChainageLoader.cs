/*
 * Loads a chainage line from JalneLin route data, read either from an Alignment or from a .kmb
 * file. Each element's start station is collected and resampled so that no gap exceeds one metre.
 * Each sampled station is turned into a 2D point by the route. The result is bundled with the
 * route's horizontal elements into a ChainageLine. Errors reach the caller either as the library's
 * own exception types or as InvalidDataException and NotSupportedException.
 */
using JalneLin;
using IxmeTix;
using IxmeTix.Berechnung;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.Exceptions;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.Track.Factory
{
    /// <summary>Loads chainage data from JalneLin objects</summary>
    public static class BravarenChainageLoader
    {
        /// <summary>
        /// Upper bound on the gap between sampled stations: a gap is split into ceil(gap / 1.0)
        /// equal steps, so each step is at most 1 m.
        /// </summary>
        public const double MinStationSamplingDistance = 1.0; // [m]
        /// <summary>
        /// A station that lies no more than this above the last kept station is skipped and does
        /// not become a sampling anchor.
        /// </summary>
        public const double MinPointDistance = 0.01; // 1 cm
        
        public static ChainageLine GetChainageLine(Alignment alignment)
        {
            // Uses Kilometer when it is non-null and falls back to Achse otherwise, then samples
            // it with the private overload below.
            return GetChainageLine(alignment.Kilometer ?? alignment.Achse);
        }

        /// <summary>Loads chainage from chainage file (.kmb)</summary>
        /// <exception cref="ArgumentException">if file extension is not .kmb</exception>
        /// <exception cref="NotSupportedException">if kmb file could not be loaded</exception>
        public static ChainageLine LoadChainageFromFile(string chainageFile)
        {
            // Null, empty or non-.kmb names are rejected before any file access; the extension
            // check ignores case.
            if (String.IsNullOrEmpty(chainageFile) ||
                !chainageFile.EndsWith(".kmb", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Chainage file \"" + chainageFile + "\" is not a chainage file (.kmb)");

            // Only CTrasse_Exception is wrapped as NotSupportedException. The Vienna arc, station
            // equation and InvalidDataException errors raised below propagate unchanged.
            try
            {
                CTrasse trasse = new CTrasse(chainageFile);
                if (HasElementType(trasse, HorizontalTrackElementType.ViennaArc))
                    throw new ChainageContainsViennaArcException();

                // A Begin element is rejected here. This keeps a file-loaded route from reaching
                // the Begin case in ConvertToHorizontalTrackElements.
                if (HasElementType(trasse, HorizontalTrackElementType.Begin))
                    throw new AmbiguousStationEquationException(-1, -1);
                
                // dirty hack: create fake height band dependend on chainage ...
                List<CAlignmStruct.VertAlignment> hoehenband = new List<CAlignmStruct.VertAlignment>();
                // The two entries span the route's station range from StatMinK to StatMaxK. Both
                // are built with the same zero arguments.
                hoehenband.Add(new CAlignmStruct.VertAlignment(trasse.StatMinK, 0, 0));
                hoehenband.Add(new CAlignmStruct.VertAlignment(trasse.StatMaxK, 0, 0));

                trasse.lesenHoehenband(hoehenband);

                return GetChainageLine(trasse);
            }
            catch (CTrasse.CTrasse_Exception ex)
            {
                throw new NotSupportedException("Error loading chainage from file", ex);
            }
        }

        /// <summary>
        /// Compares each element's integer art code with the enum value cast to int.
        /// </summary>
        private static bool HasElementType(CTrasse trasse, HorizontalTrackElementType type)
        {
            return trasse.K.Any(element => element.art == (int) type);
        }

        /// <exception cref="System.IO.InvalidDataException">
        /// if chainage contains less than two valid points (invalid data)</exception>
        private static ChainageLine GetChainageLine(CTrasse trasse)
        {
            // One record per route element, carrying only its station. SampleStations reads
            // nothing but the station field.
            List<CTrasse.ELEMENT_HPTPKT> hFlächenpunkte = new List<CTrasse.ELEMENT_HPTPKT>();
            foreach (var element in trasse.K) // [elements]
            {
                CTrasse.ELEMENT_HPTPKT hp = new CTrasse.ELEMENT_HPTPKT
                {
                    station = element.station,
                    stationgeom = element.station,
                    typ = unchecked((CTrasse.HAUPTPKTBEZ) (-7)) //PLACEHOLDER_POINTTYPE
                }; // fake hauptbezeihcnung -> suppress normal chainage application
                hFlächenpunkte.Add(hp);
            }

            // Throws ArgumentException when the route has fewer than two elements.
            var elementStations = SampleStations(hFlächenpunkte);

            List<Point3D> localPoints = new List<Point3D>(elementStations.Length);
            List<double> localMeasurements = new List<double>(elementStations.Length);

            foreach (double parametricLocation in elementStations) // [points]
            {

                double measurement = parametricLocation;
                CCommon.Coo3D xyh = new CCommon.Coo3D();

                // Reset to -1 before every call because berechnePunkt receives it by ref.
                double hdGgHGE = -1;
                // A return value of 0 marks a successful evaluation. Stations that fail are
                // dropped, so points and measurements stay index-aligned but may be fewer than the
                // sampled stations.
                if (trasse.berechnePunkt(measurement, xyh, ref hdGgHGE) == 0)
                {
                    // East becomes X and North becomes Y. Z is always 0, so the chainage line is
                    // planar.
                    localPoints.Add(new Point3D(xyh.dEast, xyh.dNorth, 0));
                    localMeasurements.Add(measurement);
                }
            }

            if (localPoints.Count < 2)
                throw new InvalidDataException("Loaded chainage contains less than two valid points!");

            // Slope bounds are the first and last station that evaluated successfully. Super
            // bounds stay at the array default of two zeros.
            double[] slopeBounds = { localMeasurements[0], localMeasurements[localMeasurements.Count - 1] };
            double[] superBounds = new double[2];
            
            // This is an iterator. Nothing in it runs, and none of its exceptions surface, until
            // the result is enumerated.
            IEnumerable<HorizontalTrackElement> horizontalTrackElements = ConvertToHorizontalTrackElements(trasse);

            return new ChainageLine(localPoints, localMeasurements, slopeBounds, superBounds, 
                horizontalTrackElements);
        }

        /// <summary>
        /// Returns element stations for each points which is
        /// at least <see cref="MinPointDistance"/> away from each other.
        /// </summary>
        /// <param name="ksmData">List of colconructed elements</param>
        /// <exception cref="System.ArgumentException">
        /// If given element list has less than two elements.</exception>
        internal static double[] SampleStations(List<CTrasse.ELEMENT_HPTPKT> ksmData)
        {
            // Example with stations 0, 2.5, 2.505 and 5: the gap 0 to 2.5 gives ceil(2.5) = 3
            // steps of 0.833, adding 0, 0.833 and 1.667. The 0.005 gap is skipped and the anchor
            // stays at 2.5. The gap 2.5 to 5 adds 2.5, 3.333 and 4.167. The final 5 is appended
            // after the loop.
            int nStartCount = ksmData.Count;
            if (nStartCount < 2)
                throw new ArgumentException("Calculated element locations has less than two points (" +
                    nStartCount.ToString() + ")!");

            // initialize with exact element stations from given elements
            List<double> measurements = new List<double>();
            double prevStation = ksmData[0].station;
            for (int i = 1; i < nStartCount; ++i)
            {
                double curStation = ksmData[i].station;

                double diff = curStation - prevStation;
                // Only an increase above MinPointDistance advances the anchor. Equal, tiny or
                // decreasing stations leave prevStation unchanged, and the next element is
                // measured from the same anchor.
                if (diff > MinPointDistance)
                {
                    // calc number of additional measurements
                    int additionalMeasurements = (int)Math.Ceiling(diff / MinStationSamplingDistance);

                    // calc distance of additional measurements
                    double measurementStepping = diff / additionalMeasurements;

                    // first measurement at prev location
                    measurements.Add(prevStation);

                    // additional measurements
                    for (int k = 1; k < additionalMeasurements; ++k)
                    {
                        // Computed from prevStation rather than accumulated, so rounding does not
                        // build up across steps.
                        double measurement = prevStation + k * measurementStepping;
                        measurements.Add(measurement);
                    }

                    prevStation = curStation;
                }
            }

            // last measurement
            measurements.Add(prevStation);

            return measurements.ToArray();
        }

        private static IEnumerable<HorizontalTrackElement> ConvertToHorizontalTrackElements(CTrasse trasse)
        {
            foreach (CTrasse.ELEMENT_KURVE kurve in trasse.K)
            {
                var sgElementType = kurve.art;

                // End elements add no horizontal element.
                if ((HorizontalTrackElementType)sgElementType == HorizontalTrackElementType.End)
                    continue;

                double start = kurve.station;

                switch ((HorizontalTrackElementType)sgElementType)
                {
                    case HorizontalTrackElementType.StationEquation:
                        // The element's laenge holds the new station value. It is divided by the
                        // meter conversion factor, and a direction-change element is produced at
                        // the old station.
                        double newStart = kurve.laenge / Core.Units.UnitExtensions.ConversionFactor(Core.Units.Unit.Meter);
                        yield return new HorizontalDirectionChangeElement(start, newStart);
                        break;
                    case HorizontalTrackElementType.Begin:
                        // Two begin values are treated as invalid data. The file loader rejects
                        // Begin earlier with AmbiguousStationEquationException.
                        throw new InvalidDataException("Loaded chainage contains two begin values!");
                    default:
                        // Ordinary elements run from their station over their length, e.g. station
                        // 100 and laenge 50 give an element from 100 to 150, keeping both radii.
                        double end = kurve.station + kurve.laenge;
                        yield return new HorizontalTrackElement(start, end, (HorizontalTrackElementType)sgElementType,
                            kurve.radius1, kurve.radius2);
                        break;
                }
            }
        }

        /// <summary>
        /// Raised by LoadChainageFromFile when any element is a Vienna arc.
        /// </summary>
        public class ChainageContainsViennaArcException : Exception
        {
            public ChainageContainsViennaArcException()
                : base("Chainage contains vienna arc")
            {}
        }
    }
}
