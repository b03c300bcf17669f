/*
 * Copies the selected jobs of measurement data from one DataFactory into another, along with the
 * base data those jobs depend on. The constructor binds the reference-track, alignment and
 * calibration importers to the factories and indexes the destination's reference tracks by hash.
 * Import runs the base-data pass first: calibrations, then ref points, then project settings. For
 * each source job that a JobInfo selects, it creates a destination job, copies the matching
 * measure lines with their points and raw IMS data, and links the reference track and refpoint
 * list by hash lookup or by import. It then copies the job-level points and the converted start
 * and stop points in timestamp order. Equipment objects are created anew in the destination, while
 * calibrations are resolved through the calibration importer's mappings.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Data.Common.Import;
using AlneLor.Data.Common.Misc;
using AlneLor.Data.Common.ProjectSettings;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Cylenix.Calibration.Import;
using AlneLor.Data.CylenixIms.Info;
using AlneLor.Data.CylenixIms.Mem;
using AlneLor.Data.CylenixIms.PointMeasurements;
using AlneLor.IO;

namespace AlneLor.Data.CylenixIms.Import
{
    /// <summary>
    /// Holds the source and destination factories for its whole lifetime. Between Import calls it
    /// also keeps two hash indexes of the destination's reference tracks and refpoint lists, which
    /// grow as new ones are imported.
    /// </summary>
    public class ImportFromDatafactory
    {
        #region private variables

        /// <summary>
        /// Factory that jobs, lines, points and settings are read from; Import also calls
        /// UpgradeImportJobData on it, so the source is changed too.
        /// </summary>
        private DataFactory sourceDataFactory;
        /// <summary>
        /// Factory that receives every created object; all create calls in this class go through
        /// it.
        /// </summary>
        private DataFactory destinationDataFactory;

        /// <summary>
        /// Bound to the destination; FindOrImportReferenceTrack uses it to add reference tracks
        /// that are not yet in the destination.
        /// </summary>
        private ImportReferenceTrackDataFactory referenceTrackImporter;
        /// <summary>
        /// Bound to the destination; it imports the source's ref points in ImportBaseData and
        /// single refpoint lists in FindOrImportRefPointList.
        /// </summary>
        private ImportAlignmentDataFactory alignmentImporter;
        /// <summary>
        /// Gets both factories; after its Import has run, its Mapping* lookups turn source
        /// calibrations into their destination counterparts.
        /// </summary>
        private AlneLor.Data.Cylenix.Calibration.Import.ImportFromDatafactory calibrationImporter;

        /// <summary>
        /// Pairs of content hash and destination reference track. Being a list rather than a
        /// dictionary, it may hold duplicate keys; lookups scan it linearly and use the first
        /// match.
        /// </summary>
        private List<KeyValuePair<string, ReferenceTrack>> referenceTrackHashes = new List<KeyValuePair<string, ReferenceTrack>>();
        /// <summary>
        /// Same scheme as the reference-track index, but for refpoint lists; it stays empty until
        /// ImportBaseData builds it.
        /// </summary>
        private List<KeyValuePair<string, RefPointList>> refPointListHashes = new List<KeyValuePair<string, RefPointList>>();

        #endregion



        #region constructor

        /// <summary>
        /// Konstruktor der Klasse AlneLor.Data.CylenixIms.Import.ImportFromDatafactory
        /// </summary>
        /// <param name="fromDf">Quell-Datenfactory</param>
        /// <param name="toDf">Ziel-Datenefactory</param>
        public ImportFromDatafactory(DataFactory fromDf, DataFactory toDf)
        {
            // The factories are stored as given; GetSourceJobInfo and GetDestinationJobInfo check
            // them for null, but the lines below use the destination directly.
            sourceDataFactory = fromDf;
            destinationDataFactory = toDf;

            // Both importers write into the destination, so anything they import lands next to the
            // copied jobs.
            this.referenceTrackImporter = new ImportReferenceTrackDataFactory(this.destinationDataFactory);
            this.alignmentImporter = new ImportAlignmentDataFactory(this.destinationDataFactory);
            // Indexes the reference tracks the destination already has, so that equal tracks from
            // the source are reused rather than imported again.
            this.BuildReferenceTrackHashes();

            // Uses the fully qualified name because this class has the same simple name.
            this.calibrationImporter = new AlneLor.Data.Cylenix.Calibration.Import.ImportFromDatafactory(fromDf, toDf);
        }

        #endregion



        #region private methods

        /// <summary>
        /// Rebuilds the reference-track index from scratch. Each destination track is hashed with
        /// ReferenceTrackHash, so two tracks with equal content get the same key, and both stay in
        /// the list.
        /// </summary>
        private void BuildReferenceTrackHashes()
        {
            // Clearing first keeps the index from holding stale entries when it is rebuilt in
            // ImportBaseData after the constructor has already filled it.
            this.referenceTrackHashes.Clear();

            foreach (ReferenceTrack referenceTrac in this.destinationDataFactory.GeoData.ReferenceTracks)
            {
                string key = ReferenceTrackHash.CalcReferenceTrackHash(referenceTrac);
                this.referenceTrackHashes.Add(new KeyValuePair<string, ReferenceTrack>(key, referenceTrac));
            }
        }

        /// <summary>
        /// Rebuilds the refpoint-list index from the destination's current RefPoints, hashing each
        /// one with RefpointListHash.
        /// </summary>
        private void BuildRefPointListHashes()
        {
            this.refPointListHashes.Clear();

            foreach (RefPointList refPointList in this.destinationDataFactory.GeoData.RefPoints)
            {
                string key = RefpointListHash.CalcRefpointListHash(refPointList);
                this.refPointListHashes.Add(new KeyValuePair<string, RefPointList>(key, refPointList));
            }
        }

        /// <summary>
        /// The order matters. Calibrations are imported first, so the mapping lookups used later
        /// for lines and points can resolve. The track index is rebuilt after that. Ref points are
        /// imported before their index is built, so FindOrImportRefPointList finds the lists just
        /// added instead of importing them again.
        /// </summary>
        private void ImportBaseData()
        {
            this.calibrationImporter.Import();
            this.BuildReferenceTrackHashes();
            // Bulk-imports every ref point of the source factory, unlike FindOrImportRefPointList,
            // which imports a single list with the flag set to true.
            this.alignmentImporter.ImportRefPoints(this.sourceDataFactory, false);
            this.BuildRefPointListHashes();
            this.ImportProjectSettings();
        }

        /// <summary>
        /// Copies the project coordinate and the IMS coordinate format from the source. When the
        /// source has no coordinate, nothing is changed, and the format is not copied either.
        /// </summary>
        private void ImportProjectSettings()
        {
            LatLonCoord projectCoordinate = this.sourceDataFactory.CylenixImsData.ProjectCoordinate;

            if (projectCoordinate != null)
            {
                this.destinationDataFactory.CylenixImsData.ProjectCoordinate = projectCoordinate;

                // The format is copied only together with the coordinate, so the two stay
                // consistent in the destination.
                ProjectImsCoordinateFormat coordinateFormat = ImsSettings.GetCoordinateFormat(this.sourceDataFactory.Settings);
                ImsSettings.SetCoordinateFormat(this.destinationDataFactory.Settings, coordinateFormat);
            }
        }

        /// <summary>
        /// Dispatches on MeasurementType to the matching Copy method. A null input, or a type no
        /// case covers, yields null, and the measure point is then created without a measurement.
        /// </summary>
        private AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement CopyPointMeasurement(AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement pointMt)
        {
            AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement result = null;

            if (pointMt != null)
            {
                switch (pointMt.MeasurementType)
                {
                    // Each Copy method casts with "as" and returns null when the runtime type does
                    // not match the enum value, so a mismatch also leads to null.
                    case ImuPointMeasurement.Profiler:

                        result = this.CopyProfilerMeasurement(pointMt);
                        break;
                    case ImuPointMeasurement.Coordinate:

                        result = this.CopyCoordinateMeasurement(pointMt);
                        break;
                    case ImuPointMeasurement.Gnss:

                        result = this.CopyGnssMeasurement(pointMt);
                        break;
                    case ImuPointMeasurement.RelativeCoordinate:

                        result = this.CopyRelativeCoordinateMeasurement(pointMt);
                        break;
                    case ImuPointMeasurement.TotalStationProfilerMeasurement:

                        result = this.CopyTotalstationProfilerMeasurement(pointMt);
                        break;
                    case ImuPointMeasurement.TotalstationSetupMeasurement:

                        result = this.CopyTotalstationSetupMeasurement(pointMt);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a destination profiler measurement. The Profiler, Target and TrolleyOrientation
        /// objects are created anew in the destination and initialised from the source. The
        /// calibration is looked up in the calibration importer's mapping instead of being copied,
        /// so the new measurement refers to the calibration object imported earlier.
        /// </summary>
        private AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement CopyProfilerMeasurement(AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement pointMt)
        {
            ProfilerPointMeasurement profilerPointMeasurement = pointMt as ProfilerPointMeasurement;

            if (profilerPointMeasurement != null)
            {
                Profiler profiler = null;

                // Missing equipment stays null and is passed to Init as null; there is no
                // placeholder object.
                if (profilerPointMeasurement.Profiler != null)
                {
                    profiler = this.destinationDataFactory.Cylenix.CreateProfiler();
                    profiler.Init(profilerPointMeasurement.Profiler);
                }

                Target target = null;

                if (profilerPointMeasurement.Target != null)
                {
                    target = this.destinationDataFactory.Cylenix.CreateTarget();
                    target.Init(profilerPointMeasurement.Target);
                }

                TrolleyOrientation trolleyOrientation = null;

                if (profilerPointMeasurement.TrolleyOri != null)
                {
                    trolleyOrientation = this.destinationDataFactory.Cylenix.CreateTrolleyOrientation();
                    trolleyOrientation.Init(profilerPointMeasurement.TrolleyOri);
                }

                ProfilerCalibration profilerCalibration = null;

                if (profilerPointMeasurement.ProfilerCalibration != null)
                {
                    // Find maps the source calibration to its destination counterpart; this relies
                    // on calibrationImporter.Import having run in ImportBaseData.
                    profilerCalibration = this.calibrationImporter.MappingProfilerCalibration.Find(profilerPointMeasurement.ProfilerCalibration);
                }

                ProfilerPointMeasurement profilerPointMeasurement2 = this.destinationDataFactory.CylenixImsData.CreateProfilerMeasurement();
                // Init takes its values by position, so this argument order has to follow Init's
                // parameter list exactly; swapping two values of the same type would not cause a
                // compile error.
                profilerPointMeasurement2.Init(profilerPointMeasurement.Chainage, profilerPointMeasurement.GlobalChainage, profilerPointMeasurement.Name, profilerPointMeasurement.Code, profilerPointMeasurement.East, profilerPointMeasurement.North, profilerPointMeasurement.Elevation, profilerPointMeasurement.RefEast, profilerPointMeasurement.RefNorth, profilerPointMeasurement.RefElevation, profilerPointMeasurement.Distance, profilerPointMeasurement.Angle, profilerPointMeasurement.DeltaLateral, profilerPointMeasurement.DeltaHeight, profilerPointMeasurement.Gauge, profilerPointMeasurement.Inclination, profilerPointMeasurement.CantMeas, profilerPointMeasurement.CantRef, profilerPointMeasurement.Timestamp, profilerPointMeasurement.ProfilerOffsetOrigin, profiler, profilerCalibration, target, trolleyOrientation);
                return profilerPointMeasurement2;
            }

            return null;
        }

        /// <summary>
        /// Same scheme as CopyProfilerMeasurement, but for a total station: it also creates the
        /// Tribrach and Weather anew, maps the total station calibration, and carries over the Hz,
        /// V, Sd, raw and orientation angles.
        /// </summary>
        private AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement CopyTotalstationProfilerMeasurement(AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement pointMt)
        {
            TotalstationProfilerPointMeasurement totalstationProfilerPointMeasurement = pointMt as TotalstationProfilerPointMeasurement;

            if (totalstationProfilerPointMeasurement != null)
            {
                Totalstation totalstation = null;

                if (totalstationProfilerPointMeasurement.Totalstation != null)
                {
                    totalstation = this.destinationDataFactory.Cylenix.CreateTotalstation();
                    totalstation.Init(totalstationProfilerPointMeasurement.Totalstation);
                }

                Tribrach tribrach = null;

                if (totalstationProfilerPointMeasurement.Tribrach != null)
                {
                    tribrach = this.destinationDataFactory.Cylenix.CreateTribrach();
                    tribrach.Init(totalstationProfilerPointMeasurement.Tribrach);
                }

                Target target = null;

                if (totalstationProfilerPointMeasurement.Target != null)
                {
                    target = this.destinationDataFactory.Cylenix.CreateTarget();
                    target.Init(totalstationProfilerPointMeasurement.Target);
                }

                TrolleyOrientation trolleyOrientation = null;

                if (totalstationProfilerPointMeasurement.TrolleyOri != null)
                {
                    trolleyOrientation = this.destinationDataFactory.Cylenix.CreateTrolleyOrientation();
                    trolleyOrientation.Init(totalstationProfilerPointMeasurement.TrolleyOri);
                }

                TotalstationCalibration totalstationCalibration = null;

                // The total station calibration comes from a separate mapping,
                // MappingTotalstationCalibration, not from the profiler mapping.
                if (totalstationProfilerPointMeasurement.TotalstationCalibration != null)
                {
                    totalstationCalibration = this.calibrationImporter.MappingTotalstationCalibration.Find(totalstationProfilerPointMeasurement.TotalstationCalibration);
                }

                Weather weather = null;

                if (totalstationProfilerPointMeasurement.Weather != null)
                {
                    weather = this.destinationDataFactory.Cylenix.CreateWeather();
                    weather.Init(totalstationProfilerPointMeasurement.Weather);
                }

                TotalstationProfilerPointMeasurement totalstationProfilerPointMeasurement2 = this.destinationDataFactory.CylenixImsData.CreateTotalstationProfilerMeasurement();
                // The order is positional here too: the angles come between the reference
                // coordinates and the deltas, and the equipment objects come last.
                totalstationProfilerPointMeasurement2.Init(totalstationProfilerPointMeasurement.Chainage, totalstationProfilerPointMeasurement.GlobalChainage, totalstationProfilerPointMeasurement.Name, totalstationProfilerPointMeasurement.Code, totalstationProfilerPointMeasurement.East, totalstationProfilerPointMeasurement.North, totalstationProfilerPointMeasurement.Elevation, totalstationProfilerPointMeasurement.RefEast, totalstationProfilerPointMeasurement.RefNorth, totalstationProfilerPointMeasurement.RefElevation, totalstationProfilerPointMeasurement.Hz, totalstationProfilerPointMeasurement.V, totalstationProfilerPointMeasurement.Sd, totalstationProfilerPointMeasurement.RawHz, totalstationProfilerPointMeasurement.RawV, totalstationProfilerPointMeasurement.OrientationHz, totalstationProfilerPointMeasurement.DeltaLateral, totalstationProfilerPointMeasurement.DeltaHeight, totalstationProfilerPointMeasurement.Gauge, totalstationProfilerPointMeasurement.Inclination, totalstationProfilerPointMeasurement.CantMeas, totalstationProfilerPointMeasurement.CantRef, totalstationProfilerPointMeasurement.Timestamp, totalstationProfilerPointMeasurement.TotalstationOffsetOrigin, totalstation, totalstationCalibration, tribrach, target, trolleyOrientation, weather);
                return totalstationProfilerPointMeasurement2;
            }

            return null;
        }

        /// <summary>
        /// Only Name and the East, North and Elevation coordinates are passed to the new coordinate
        /// measurement.
        /// </summary>
        private AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement CopyCoordinateMeasurement(AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement pointMt)
        {
            CoordinatePointMeasurement coordinatePointMeasurement = pointMt as CoordinatePointMeasurement;

            if (coordinatePointMeasurement != null)
            {
                CoordinatePointMeasurement coordinatePointMeasurement2 = this.destinationDataFactory.CylenixImsData.CreateCoordinateMeasurement();
                coordinatePointMeasurement2.Init(coordinatePointMeasurement.Name, coordinatePointMeasurement.East, coordinatePointMeasurement.North, coordinatePointMeasurement.Elevation);
                return coordinatePointMeasurement2;
            }

            return null;
        }

        /// <summary>
        /// Unlike the other branches, the whole source object is handed to Init, which reads what
        /// it needs from it.
        /// </summary>
        private AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement CopyRelativeCoordinateMeasurement(AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement pointMt)
        {
            RelativeCoordinatePointMeasurement relativeCoordinatePointMeasurement = pointMt as RelativeCoordinatePointMeasurement;

            if (relativeCoordinatePointMeasurement != null)
            {
                RelativeCoordinatePointMeasurement relativeCoordinatePointMeasurement2 = this.destinationDataFactory.CylenixImsData.CreateRelativeCoordinateMeasurement();
                relativeCoordinatePointMeasurement2.Init(relativeCoordinatePointMeasurement);
                return relativeCoordinatePointMeasurement2;
            }

            return null;
        }

        /// <summary>
        /// Only the antenna is created anew here; every other value goes to Init through the source
        /// measurement itself.
        /// </summary>
        private AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement CopyGnssMeasurement(AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement pointMt)
        {
            GnssPointMeasurement gnssPointMeasurement = pointMt as GnssPointMeasurement;

            if (gnssPointMeasurement != null)
            {
                GnssAntenna gnssAntenna = null;

                if (gnssPointMeasurement.Antenna != null)
                {
                    gnssAntenna = this.destinationDataFactory.Cylenix.CreateGnssAntenna();
                    gnssAntenna.Init(gnssPointMeasurement.Antenna);
                }

                GnssPointMeasurement gnssPointMeasurement2 = this.destinationDataFactory.CylenixImsData.CreateGnssMeasurement();
                gnssPointMeasurement2.Init(gnssPointMeasurement, gnssAntenna);
                return gnssPointMeasurement2;
            }

            return null;
        }

        /// <summary>
        /// Copies a station setup with its equipment and mapped calibration, then the backsights
        /// and measure points that belong to it.
        /// </summary>
        private AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement CopyTotalstationSetupMeasurement(AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement pointMt)
        {
            TotalstationSetupMeasurement totalstationSetupMeasurement = pointMt as TotalstationSetupMeasurement;

            if (totalstationSetupMeasurement != null)
            {
                Totalstation totalstation = null;

                if (totalstationSetupMeasurement.Totalstation != null)
                {
                    totalstation = this.destinationDataFactory.Cylenix.CreateTotalstation();
                    totalstation.Init(totalstationSetupMeasurement.Totalstation);
                }

                Tribrach tribrach = null;

                if (totalstationSetupMeasurement.Tribrach != null)
                {
                    tribrach = this.destinationDataFactory.Cylenix.CreateTribrach();
                    tribrach.Init(totalstationSetupMeasurement.Tribrach);
                }

                Weather weather = null;

                if (totalstationSetupMeasurement.Weather != null)
                {
                    weather = this.destinationDataFactory.Cylenix.CreateWeather();
                    weather.Init(totalstationSetupMeasurement.Weather);
                }

                TotalstationCalibration totalstationCalibration = null;

                if (totalstationSetupMeasurement.TotalstationCalibration != null)
                {
                    totalstationCalibration = this.calibrationImporter.MappingTotalstationCalibration.Find(totalstationSetupMeasurement.TotalstationCalibration);
                }

                // The setup is created and initialised before the loops below, because every
                // backsight and setup point is initialised with totalstationSetupMeasurement2 as
                // its parent.
                TotalstationSetupMeasurement totalstationSetupMeasurement2 = this.destinationDataFactory.CylenixImsData.CreateTotalstationSetupMeasurement();
                totalstationSetupMeasurement2.Init(totalstationSetupMeasurement.Chainage, totalstationSetupMeasurement.GlobalChainage, totalstationSetupMeasurement.Name, totalstationSetupMeasurement.Code, totalstationSetupMeasurement.East, totalstationSetupMeasurement.North, totalstationSetupMeasurement.Elevation, totalstationSetupMeasurement.DeltaLateral, totalstationSetupMeasurement.DeltaHeight, totalstationSetupMeasurement.Gauge, totalstationSetupMeasurement.Inclination, totalstationSetupMeasurement.Gradient, totalstationSetupMeasurement.CantMeas, totalstationSetupMeasurement.CantRef, totalstationSetupMeasurement.X, totalstationSetupMeasurement.Y, totalstationSetupMeasurement.Z, totalstationSetupMeasurement.RotX, totalstationSetupMeasurement.RotY, totalstationSetupMeasurement.RotZ, totalstationSetupMeasurement.SigmaX, totalstationSetupMeasurement.SigmaY, totalstationSetupMeasurement.SigmaZ, totalstationSetupMeasurement.SigmaRotX, totalstationSetupMeasurement.SigmaRotY, totalstationSetupMeasurement.SigmaRotZ, totalstationSetupMeasurement.Scale, totalstationSetupMeasurement.SigmaScale, totalstationSetupMeasurement.MeanErrorRate, totalstationSetupMeasurement.Timestamp, totalstation, totalstationCalibration, tribrach, weather);

                foreach (SetupBacksight backsight in totalstationSetupMeasurement.GetBacksights())
                {
                    // Each backsight gets a new destination object tied to the new setup; the
                    // object created here is not kept in a local.
                    this.destinationDataFactory.CylenixImsData.CreateTotalstationSetupMeasurementBacksight().Init(totalstationSetupMeasurement2, backsight);
                }

                foreach (TotalstationSetupMeasurementPoint measurePoint in totalstationSetupMeasurement.GetMeasurepoints())
                {
                    // The setup's measure points are attached the same way, one new destination
                    // point for each source point.
                    this.destinationDataFactory.CylenixImsData.CreateTotalstationSetupMeasurementPoint().Init(totalstationSetupMeasurement2, measurePoint);
                }

                return totalstationSetupMeasurement2;
            }

            return null;
        }

        /// <summary>
        /// Returns a destination reference track with the same content hash, importing the track
        /// only when none exists. The new track is added to the index, so if two jobs use the same
        /// track, the first one imports it and the second finds the imported copy.
        /// </summary>
        private ReferenceTrack FindOrImportReferenceTrack(ReferenceTrack referenceTrack)
        {
            string searchKey = ReferenceTrackHash.CalcReferenceTrackHash(referenceTrack);
            List<KeyValuePair<string, ReferenceTrack>> keyValuePairs = this.referenceTrackHashes.FindAll(top =>
            {
                return searchKey == top.Key;
            });

            // FindAll builds the full list of matches, but only the first one is used.
            if (keyValuePairs.Count > 0)
            {
                return keyValuePairs[0].Value;
            }

            ReferenceTrack result = this.referenceTrackImporter.ImportReferenceTrack(referenceTrack, false);
            this.referenceTrackHashes.Add(new KeyValuePair<string, ReferenceTrack>(searchKey, result));
            return result;
        }

        /// <summary>
        /// Same find-or-import scheme as for reference tracks. A list that the ref-point import in
        /// ImportBaseData has already brought in is found through the index instead of being
        /// imported again.
        /// </summary>
        private RefPointList FindOrImportRefPointList(RefPointList refPointList)
        {
            string searchKey = RefpointListHash.CalcRefpointListHash(refPointList);
            List<KeyValuePair<string, RefPointList>> keyValuePairs = this.refPointListHashes.FindAll(top =>
            {
                return searchKey == top.Key;
            });

            if (keyValuePairs.Count > 0)
            {
                return keyValuePairs[0].Value;
            }

            RefPointList result = this.alignmentImporter.ImportRefPoints(refPointList, true);
            this.refPointListHashes.Add(new KeyValuePair<string, RefPointList>(searchKey, result));
            return result;
        }

        /// <summary>
        /// Sums the selected measure lines over all JobInfos and skips a null MeasureLineList. For
        /// example, lists of 3, null and 2 lines give 5. Import uses the total to size its progress
        /// steps.
        /// </summary>
        private int CountMeasureLines(List<JobInfo> jobInfoList)
        {
            int count = 0;

            foreach (JobInfo jobInfo in jobInfoList)
            {
                List<MeasureLineInfo> measureLineList = jobInfo.MeasureLineList;

                if (measureLineList != null)
                {
                    count += measureLineList.Count;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns the selected points that have no counterpart in allMeasurePoints, keeping their
        /// order. Two points count as the same when their Timestamp ticks and their Name are both
        /// equal. Duplicates within selectedMeasurePoints are each checked on their own, so both
        /// can be returned.
        /// </summary>
        private List<MeasurePoint> GetMissingMeasurePoints(List<MeasurePoint> selectedMeasurePoints, List<MeasurePoint> allMeasurePoints)
        {
            List<MeasurePoint> result = new List<MeasurePoint>(selectedMeasurePoints.Count);

            foreach (MeasurePoint selectedMeasurePoint in selectedMeasurePoints)
            {
                // The lambda below captures this local.
                MeasurePoint measurePoint = selectedMeasurePoint;

                if (allMeasurePoints.Find(top =>
                {
                    // The ticks are compared exactly, so timestamps that differ by a single tick
                    // count as different points even when the names match.
                    if (top.Timestamp.Ticks == measurePoint.Timestamp.Ticks)
                    {
                        return top.Name.Equals(measurePoint.Name);
                    }

                    return false;
                }) == null)
                {
                    result.Add(measurePoint);
                }
            }

            return result;
        }

        #endregion



        #region public methods

        /// <summary>
        /// Returns an empty list when there is no source factory, so callers can loop over the
        /// result without a null check.
        /// </summary>
        public List<JobInfo> GetSourceJobInfo(bool onlyValidLines)
        {
            if (this.sourceDataFactory != null)
            {
                return this.sourceDataFactory.CylenixImsData.GetMeasureDataInfo(onlyValidLines);
            }

            return new List<JobInfo>();
        }

        /// <summary>
        /// The destination counterpart of GetSourceJobInfo, with the same empty-list fallback.
        /// </summary>
        public List<JobInfo> GetDestinationJobInfo(bool onlyValidLines)
        {
            if (this.destinationDataFactory != null)
            {
                return this.destinationDataFactory.CylenixImsData.GetMeasureDataInfo(onlyValidLines);
            }

            return new List<JobInfo>();
        }

        /// <summary>
        /// Runs the import without progress reporting.
        /// </summary>
        public bool Import(List<JobInfo> jobInfoList)
        {
            return this.Import(jobInfoList, null);
        }

        /// <summary>
        /// Imports the jobs selected by jobInfoList. A job is copied only if a JobInfo matches it,
        /// and within that job a line is copied only if one of its MeasureLineInfos matches.
        /// Progress goes from 0 to 100 in steps based on the number of selected lines.
        /// </summary>
        public bool Import(List<JobInfo> jobInfoList, Progress progress)
        {
            bool result = true;
            int lineCount = this.CountMeasureLines(jobInfoList);

            // Clamping to 1 avoids dividing by zero when nothing is selected; the loop then simply
            // adds no steps.
            if (lineCount <= 0)
            {
                lineCount = 1;
            }

            // For example, 4 selected lines give a step of 25, so progress reads 25, 50, 75, 100
            // as the lines are passed.
            double progressStep = 100.0 / lineCount;
            double progressValue = 0.0;

            if (progress != null)
            {
                // Reports 0 once before any work starts.
                progress((int)progressValue);
            }

            // Every change to the destination, including the base-data import, happens inside this
            // GroupUpdate. It is disposed when the block ends, even when an exception leaves it.
            using (new GroupUpdate(this.destinationDataFactory))
            {
                this.ImportBaseData();
                // Runs after the base data is imported and before the source jobs are read, so the
                // loop below sees the upgraded job data.
                this.sourceDataFactory.CylenixImsData.UpgradeImportJobData();

                foreach (Job job in this.sourceDataFactory.CylenixImsData.Jobs)
                {
                    Job job1 = job;
                    // The lambda captures job1. Source jobs that no JobInfo matches are skipped
                    // completely and advance progress by nothing.
                    JobInfo jobInfo = jobInfoList.Find(top =>
                    {
                        return top.MatchesJob(job1);
                    });

                    if (jobInfo != null)
                    {
                        result = true;
                        List<MeasurePoint> list = new List<MeasurePoint>();
                        // The new job keeps the source job's name and Guid.
                        Job job2 = this.destinationDataFactory.CylenixImsData.CreateJob(job1.Name, job1.Guid);
                        List<MeasureLine> measureLines = job1.MeasureLines;
                        // A JobInfo without a line list selects no lines. The job is still
                        // created, and its job-level and start/stop points are still imported
                        // below.
                        List<MeasureLineInfo> measureLineList = jobInfo.MeasureLineList ?? new List<MeasureLineInfo>();

                        // Progress advances once for every source line of a selected job, whether
                        // or not that line was selected.
                        foreach (MeasureLine measureLine in measureLines)
                        {
                            MeasureLine measurLine = measureLine;
                            MeasureLineInfo measureLineInfo = measureLineList.Find(top =>
                            {
                                return top.MatchesMeasureLine(measurLine);
                            });

                            if (measureLineInfo != null)
                            {
                                // The line's equipment is copied the same way as in the Copy
                                // methods: Trolley, TrolleyOrientation and Imu are created anew,
                                // while the trolley and IMU calibrations are mapped.
                                Trolley trolley = null;

                                if (measurLine.Trolley != null)
                                {
                                    trolley = this.destinationDataFactory.Cylenix.CreateTrolley();
                                    trolley.Init(measurLine.Trolley);
                                }

                                TrolleyOrientation trolleyOrientation = null;

                                if (measurLine.TrolleyOrientation != null)
                                {
                                    trolleyOrientation = this.destinationDataFactory.Cylenix.CreateTrolleyOrientation();
                                    trolleyOrientation.Init(measurLine.TrolleyOrientation);
                                }

                                TrolleyCalibration trolleyCalibration = null;

                                if (measurLine.TrolleyCalibration != null)
                                {
                                    trolleyCalibration = this.calibrationImporter.MappingTrolleyCalibration.Find(measurLine.TrolleyCalibration);
                                }

                                Imu imu = null;

                                if (measurLine.Imu != null)
                                {
                                    imu = this.destinationDataFactory.Cylenix.CreateImu();
                                    imu.Init(measurLine.Imu);
                                }

                                ImuCalibrationResult imuCalibrationResult = null;

                                if (measurLine.ImuCalibration != null)
                                {
                                    imuCalibrationResult = this.calibrationImporter.MappingImuCalibrationResult.Find(measurLine.ImuCalibration);
                                }

                                MeasureLine measureLine2 = this.destinationDataFactory.CylenixImsData.CreateMeasureLine();
                                measureLine2.Init(job2, measurLine.Name, measurLine.StartChainage, null, null, measurLine.StartTime, measurLine.EndTime, trolley, trolleyOrientation, trolleyCalibration, imu, imuCalibrationResult, measurLine.Timestamp, measurLine.Status, measurLine.SurveyType, false);

                                // The raw IMS data is written to the new line exactly as it is
                                // read from the source line.
                                measureLine2.WriteRawImsData(measurLine.ReadRawImsData());

                                // Each point of a copied line is recreated under measureLine2,
                                // with its own equipment and a copied measurement.
                                foreach (MeasurePoint measurePoint in measurLine.GetPointList())
                                {
                                    Trolley trolley2 = null;

                                    if (measurePoint.Trolley != null)
                                    {
                                        trolley2 = this.destinationDataFactory.Cylenix.CreateTrolley();
                                        trolley2.Init(measurePoint.Trolley);
                                    }

                                    TrolleyOrientation trolleyOrientation2 = null;

                                    if (measurePoint.TrolleyOrientation != null)
                                    {
                                        trolleyOrientation2 = this.destinationDataFactory.Cylenix.CreateTrolleyOrientation();
                                        trolleyOrientation2.Init(measurePoint.TrolleyOrientation);
                                    }

                                    TrolleyCalibration trolleyCalibration2 = null;

                                    if (measurePoint.TrolleyCalibration != null)
                                    {
                                        trolleyCalibration2 = this.calibrationImporter.MappingTrolleyCalibration.Find(measurePoint.TrolleyCalibration);
                                    }

                                    Imu imu2 = null;

                                    if (measurePoint.Imu != null)
                                    {
                                        imu2 = this.destinationDataFactory.Cylenix.CreateImu();
                                        imu2.Init(measurePoint.Imu);
                                    }

                                    ImuCalibrationResult imuCalibrationResult2 = null;

                                    if (measurePoint.ImuCalibration != null)
                                    {
                                        imuCalibrationResult2 = this.calibrationImporter.MappingImuCalibrationResult.Find(measurePoint.ImuCalibration);
                                    }

                                    AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement pointMeasurement = this.CopyPointMeasurement(measurePoint.Measurement);
                                    GnssMeasurement gnssMeasurement = null;

                                    if (measurePoint.GnssMeasurement != null)
                                    {
                                        gnssMeasurement = this.destinationDataFactory.Cylenix.CreateGnssMeasurement();
                                        gnssMeasurement.Init(measurePoint.GnssMeasurement);
                                    }
                                    // The new point is initialised with measureLine2 as its owner,
                                    // so it belongs to the line and not directly to the job.
                                    this.destinationDataFactory.CylenixImsData.CreateMeasurePoint().Init(measureLine2, measurePoint.PointType, measurePoint.Name, measurePoint.Code, measurePoint.PointId, measurePoint.East, measurePoint.North, measurePoint.Elevation, measurePoint.RefEast, measurePoint.RefNorth, measurePoint.RefElevation, measurePoint.Inclination, measurePoint.Gauge, measurePoint.OdometerRaw, pointMeasurement, gnssMeasurement, measurePoint.TrolleyAdapterPosition, trolley2, trolleyOrientation2, trolleyCalibration2, imu2, imuCalibrationResult2, measurePoint.EmbeddedTS, measurePoint.IsChordPoint, measurePoint.Timestamp);
                                    // The source point is recorded so that GetMissingMeasurePoints
                                    // treats it as already imported when the start and stop points
                                    // are filtered.
                                    list.Add(measurePoint);
                                }
                            }

                            progressValue += progressStep;

                            // The clamp is needed because the steps count lines that were not
                            // selected. For example, 2 selected lines give a step of 50, and a job
                            // with 3 lines would reach 150 without the cap.
                            if (progressValue > 100.0)
                            {
                                progressValue = 100.0;
                            }

                            if (progress != null)
                            {
                                progress((int)progressValue);
                            }
                        }

                        // The reference track and refpoint list are linked after the lines,
                        // through the indexes, so jobs that share a track or list in the source
                        // also share it in the destination.
                        if (job1.ReferenceTrack != null)
                        {
                            job2.ReferenceTrack = this.FindOrImportReferenceTrack(job1.ReferenceTrack);
                        }

                        if (job1.RefpointList != null)
                        {
                            job2.RefpointList = this.FindOrImportRefPointList(job1.RefpointList);
                        }

                        // These job-level points are imported directly further down. They are also
                        // added to list, so the start and stop filters below skip them.
                        List<MeasurePoint> measurePoints = job1.GetMeasurePoints(false, ImuPointType.All);
                        list.AddRange(measurePoints);

                        // Start points that were neither imported with a line nor among the
                        // job-level points. They are appended to list before the stop points are
                        // filtered, so a point that is both a start and a stop is converted only
                        // once.
                        List<MeasurePoint> measurePoints2 = job1.GetMeasurePoints(true, ImuPointType.Start);
                        List<MeasurePoint> list2 = this.GetMissingMeasurePoints(measurePoints2, list);
                        list.AddRange(list2);

                        List<MeasurePoint> measurePoints3 = job1.GetMeasurePoints(true, ImuPointType.Stop);
                        List<MeasurePoint> list3 = this.GetMissingMeasurePoints(measurePoints3, list);

                        // Collects the converted copies of the missing start and stop points. Only
                        // profiler and total station profiler measurements are converted; other
                        // missing start and stop points are not imported.
                        List<MeasurePoint> list4 = new List<MeasurePoint>(list2.Count + list3.Count);

                        if (list2.Count > 0 || list3.Count > 0)
                        {
                            foreach (MeasurePoint measurePoint2 in list2)
                            {
                                AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement measurement= measurePoint2.Measurement;

                                if (measurement != null && (measurement.MeasurementType == ImuPointMeasurement.Profiler || measurement.MeasurementType == ImuPointMeasurement.TotalStationProfilerMeasurement))
                                {
                                    // The wrapper is set to Topo without the chord flag, and it is
                                    // imported in place of the original start point; PointType and
                                    // IsChordPoint are assigned on the wrapper, not on
                                    // measurePoint2.
                                    MemMeasurePoint memMeasurePoint = new MemMeasurePoint(measurePoint2);
                                    memMeasurePoint.PointType = ImuPointType.Topo;
                                    memMeasurePoint.IsChordPoint = false;
                                    list4.Add(memMeasurePoint);
                                }
                            }

                            // Stop points are converted by the same rule as the start points
                            // above.
                            foreach (MeasurePoint measurePoint3 in list3)
                            {
                                AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement measurement2 = measurePoint3.Measurement;

                                if (measurement2 != null && (measurement2.MeasurementType == ImuPointMeasurement.Profiler || measurement2.MeasurementType == ImuPointMeasurement.TotalStationProfilerMeasurement))
                                {
                                    MemMeasurePoint memMeasurePoint2 = new MemMeasurePoint(measurePoint3);
                                    memMeasurePoint2.PointType = ImuPointType.Topo;
                                    memMeasurePoint2.IsChordPoint = false;
                                    list4.Add(memMeasurePoint2);
                                }
                            }
                        }

                        // The job-level points and the converted points are merged and sorted by
                        // timestamp before import. List.Sort is not stable, so points with equal
                        // timestamps may come out in any relative order.
                        List<MeasurePoint> list5 = new List<MeasurePoint>(measurePoints.Count + list4.Count);
                        list5.AddRange(measurePoints);
                        list5.AddRange(list4);
                        list5.Sort(delegate (MeasurePoint a, MeasurePoint b)
                        {
                            return a.Timestamp.CompareTo(b.Timestamp);
                        });

                        // The points are attached to the job itself, not to a line; the list of
                        // created points that comes back is not used here.
                        this.ImportMeasurePoints(job2, list5);
                    }
                }
            }

            // Reports 100 at the end in every case, even when no line was selected.
            if (progress != null)
            {
                progress(100);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Creates one destination point for each input point, in input order, with the job as
        /// owner. Equipment and measurement are copied the same way as for the line points in
        /// Import. It returns the new points, which Import ignores.
        /// </summary>
        private List<MeasurePoint> ImportMeasurePoints(Job destinationJob, List<MeasurePoint> _measurePointList)
        {
            List<MeasurePoint> list = new List<MeasurePoint>(_measurePointList.Count);

            foreach (MeasurePoint measurePoint in _measurePointList)
            {
                Trolley trolley = null;

                if (measurePoint.Trolley != null)
                {
                    trolley = this.destinationDataFactory.Cylenix.CreateTrolley();
                    trolley.Init(measurePoint.Trolley);
                }

                TrolleyOrientation trolleyOrientation = null;

                if (measurePoint.TrolleyOrientation != null)
                {
                    trolleyOrientation = this.destinationDataFactory.Cylenix.CreateTrolleyOrientation();
                    trolleyOrientation.Init(measurePoint.TrolleyOrientation);
                }

                TrolleyCalibration trolleyCalibration = null;

                // The mapping lookups depend on the calibration import that ImportBaseData ran
                // before any job was processed.
                if (measurePoint.TrolleyCalibration != null)
                {
                    trolleyCalibration = this.calibrationImporter.MappingTrolleyCalibration.Find(measurePoint.TrolleyCalibration);
                }

                Imu imu = null;

                if (measurePoint.Imu != null)
                {
                    imu = this.destinationDataFactory.Cylenix.CreateImu();
                    imu.Init(measurePoint.Imu);
                }

                ImuCalibrationResult imuCalibrationResult = null;

                if (measurePoint.ImuCalibration != null)
                {
                    imuCalibrationResult = this.calibrationImporter.MappingImuCalibrationResult.Find(measurePoint.ImuCalibration);
                }

                // The measurement is null when the source point has none or when its type is not
                // handled by CopyPointMeasurement.
                AlneLor.Data.CylenixIms.PointMeasurements.PointMeasurement pointMeasurement = this.CopyPointMeasurement(measurePoint.Measurement);
                GnssMeasurement gnssMeasurement = null;

                if (measurePoint.GnssMeasurement != null)
                {
                    gnssMeasurement = this.destinationDataFactory.Cylenix.CreateGnssMeasurement();
                    gnssMeasurement.Init(measurePoint.GnssMeasurement);
                }

                MeasurePoint measurePoint2 = this.destinationDataFactory.CylenixImsData.CreateMeasurePoint();
                // A MemMeasurePoint from the start/stop conversion passes Topo and a false chord
                // flag here, while the other point values are taken from the point it was built
                // from.
                measurePoint2.Init(destinationJob, measurePoint.PointType, measurePoint.Name, measurePoint.Code, measurePoint.PointId, measurePoint.East, measurePoint.North, measurePoint.Elevation, measurePoint.RefEast, measurePoint.RefNorth, measurePoint.RefElevation, measurePoint.Inclination, measurePoint.Gauge, measurePoint.OdometerRaw, pointMeasurement, gnssMeasurement, measurePoint.TrolleyAdapterPosition, trolley, trolleyOrientation, trolleyCalibration, imu, imuCalibrationResult, measurePoint.EmbeddedTS, measurePoint.IsChordPoint, measurePoint.Timestamp);
                list.Add(measurePoint2);
            }

            return list;
        }
    }
}
