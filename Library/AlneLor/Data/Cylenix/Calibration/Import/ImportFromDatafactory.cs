/*
 * Copies calibration data from one DataFactory into another and records, for each source object,
 * which target object stands for it. The constructor stores both factories and takes the target's
 * measurement list and trolley calibration list as destination collections. Import then works in a
 * fixed order: it copies measurement records, pairs sensor calibration results with clones that
 * must already exist in the target, and then reuses or copies trolley, profiler and total station
 * calibrations with their result references swapped for the paired target results. After Import,
 * the Mapping properties expose these pairs to callers.
 */
using System;
using System.Collections.Generic;
using AlneLor.BralaTia;


namespace AlneLor.Data.Cylenix.Calibration.Import
{
    public class ImportFromDatafactory
    {
        /// <summary>
        /// Source-to-target pair tables for the six kinds of sensor result.
        /// import_InclinationCalibrationResults clears and refills them, so after each Import they
        /// hold only the pairs from that run.
        /// </summary>
        public TupelList<InclinationCalibrationResult> MappingInclinationCalibrationResult { get { return _mappingInclinationCalibrationResult; } }
        public TupelList<ProfilerCalibrationResult> MappingProfilerCalibrationResult { get { return _mappingProfilerCalibrationResult; } }
        public TupelList<TotalstationCalibrationResult> MappingTotalstationCalibrationResult { get { return _mappingTotalstationCalibrationResult; } }
        public TupelList<OdometerCalibrationResult> MappingOdometerCalibrationResult { get { return _mappingOdometerCalibrationResult; } }
        public TupelList<GaugeCalibrationResult> MappingGaugeCalibrationResult { get { return _mappingGaugeCalibrationResult; } }
        public TupelList<ImuCalibrationResult> MappingImuCalibrationResult { get { return _mappingImuCalibrationResult; } }

        /// <summary>
        /// Source-to-target pairs for trolley, profiler and total station calibrations. Unlike the
        /// result tables, these are never cleared, so each further Import call appends more pairs.
        /// </summary>
        public TupelList<TrolleyCalibration> MappingTrolleyCalibration { get { return _mappingTrolleyCalibration; } }

        public TupelList<ProfilerCalibration> MappingProfilerCalibration { get { return _mappingProfilerCalibration; } }

        public TupelList<TotalstationCalibration> MappingTotalstationCalibration { get { return _mappingTotalstationCalibration; } }

        /// <summary>
        /// Destination lists that copies are appended to and that are searched for existing clones.
        /// _init replaces the measurement and trolley lists with lists taken from the target
        /// factory. The profiler and total station lists stay the empty lists created here, so they
        /// only ever contain copies made by this instance.
        /// </summary>
        List<TrolleyCalibration> _trolleyCalibrationsToAdd = new List<TrolleyCalibration>();
        List<ProfilerCalibration> _profilerCalibrationsToAdd = new List<ProfilerCalibration>();
        List<TotalstationCalibration> _totalstationCalibrationToAdd = new List<TotalstationCalibration>();
        List<MeasurementRecord> _calibrationDatasToAdd = new List<MeasurementRecord>();

        TupelList<InclinationCalibrationResult> _mappingInclinationCalibrationResult = new TupelList<InclinationCalibrationResult>();
        TupelList<ProfilerCalibrationResult> _mappingProfilerCalibrationResult = new TupelList<ProfilerCalibrationResult>();
        TupelList<TotalstationCalibrationResult> _mappingTotalstationCalibrationResult = new TupelList<TotalstationCalibrationResult>();
        TupelList<OdometerCalibrationResult> _mappingOdometerCalibrationResult = new TupelList<OdometerCalibrationResult>();
        TupelList<GaugeCalibrationResult> _mappingGaugeCalibrationResult = new TupelList<GaugeCalibrationResult>();
        TupelList<ImuCalibrationResult> _mappingImuCalibrationResult = new TupelList<ImuCalibrationResult>();
        TupelList<TrolleyCalibration> _mappingTrolleyCalibration = new TupelList<TrolleyCalibration>();
        TupelList<ProfilerCalibration> _mappingProfilerCalibration = new TupelList<ProfilerCalibration>();
        TupelList<TotalstationCalibration> _mappingTotalstationCalibration = new TupelList<TotalstationCalibration>();

        /// <summary>
        /// If either factory is null, the instance is still created but marked not importable, and
        /// Import then does nothing.
        /// </summary>
        public ImportFromDatafactory(DataFactory fromDatafactory, DataFactory toDatafactory)
        {
            _importable = _init(fromDatafactory, toDatafactory);
        }

        public void Import()
        {
            if(_importable)
            {
                // The order matters: the result pairs built by
                // import_InclinationCalibrationResults must exist before calibrations are copied,
                // because the copy methods look up target results in those tables. If a result
                // cannot be paired, the exception is thrown after the measurement records have
                // already been added and before any calibration is copied.
                List<MeasurementRecord> measurementSensorCalibrationsDatas = _fromDatafactory.Cylenix.Calibration.GetMeasurements();
                MapCalibrationEntries(measurementSensorCalibrationsDatas);
                import_InclinationCalibrationResults();
                List<TrolleyCalibration> trolleyCalibrationList = _fromDatafactory.Cylenix.Calibration.TrolleyCalibrationList;
                MapTrolleyCalibrations(trolleyCalibrationList);
                List<ProfilerCalibration> profilerCalibrationList = _fromDatafactory.Cylenix.Calibration.ProfilerCalibrationList;
                MapProfilerCalibrations(profilerCalibrationList);
                List<TotalstationCalibration> totalstationCalibrationList = _fromDatafactory.Cylenix.Calibration.TotalstationCalibrationList;
                MapTotalstationCalibrations(totalstationCalibrationList);
            }
        }

        private bool _init(DataFactory fromDatafactory, DataFactory toDatafactory)
        {
            bool importable = (fromDatafactory != null && toDatafactory != null);
            if(importable)
            {
                _fromDatafactory = fromDatafactory;
                _toDatafactory = toDatafactory;

                // Takes the target's own measurement and trolley calibration lists, so entries
                // already in the target are found by the clone searches and new copies are added
                // to the lists that GetMeasurements and TrolleyCalibrationList returned.
                _calibrationDatasToAdd = _toDatafactory.Cylenix.Calibration.GetMeasurements();
                _trolleyCalibrationsToAdd = _toDatafactory.Cylenix.Calibration.TrolleyCalibrationList;

            }
            return importable;
        }

        /// <summary>
        /// For each source record, an existing clone in the destination list is looked up first. If
        /// there is none, a new record is created in the target and filled from the source. A null
        /// source record yields null from both calls and is skipped.
        /// </summary>
        internal void MapCalibrationEntries(List<MeasurementRecord> originDatas)
        {
            foreach (MeasurementRecord originData in originDatas)
            {
                MeasurementRecord mappedData = _getCalibrationData(originData);
                if (mappedData == null) mappedData = CreateEntryFor(originData);
                if (mappedData != null) _calibrationDatasToAdd.Add(mappedData);
            }
        }

        /// <summary>
        /// Returns null for a null input. Otherwise the record is made through the target factory's
        /// CreateMeasurementRecord and then filled from the source with CopyFrom.
        /// </summary>
        internal MeasurementRecord CreateEntryFor(MeasurementRecord originCalibrationData)
        {
            MeasurementRecord mappedCalibrationData = null;
            if(originCalibrationData != null)
            {
                mappedCalibrationData = _toDatafactory.Cylenix.Calibration.CreateMeasurementRecord();
                mappedCalibrationData.CopyFrom(originCalibrationData);
            }
            return mappedCalibrationData;
        }

        /// <summary>
        /// Pairs every source sensor result of six kinds (inclination, gauge, odometer, IMU,
        /// profiler, total station) with a target result for which IsClone is true. No results are
        /// created here, so the target must already hold a clone of each. If one is missing, an
        /// Exception naming the serial is thrown and the remaining kinds are left unprocessed. Each
        /// table is cleared before it is filled.
        /// </summary>
        private void import_InclinationCalibrationResults()
        {
            List<InclinationCalibrationResult> originList = _fromDatafactory.Cylenix.Calibration.InclinationCalibrationResults;
            List<InclinationCalibrationResult> mappedList = _toDatafactory.Cylenix.Calibration.InclinationCalibrationResults;

            MappingInclinationCalibrationResult.Clear();

            foreach (InclinationCalibrationResult origin in originList)
            {
                // Find returns the first match, so if several target results are clones of one
                // source result, the earliest one in the target list is paired.
                InclinationCalibrationResult mapped = mappedList.Find(item => item.IsClone(origin));
                if(mapped != null)
                {
                    MappingInclinationCalibrationResult.Add(origin, mapped);
                }
                else
                {
                    throw new Exception("Can not map InclinationCalibrationResult with Serial: " + origin.Serial);
                }
            }


            // Gauge, odometer and IMU results follow the same scheme; all three tables are later
            // read by CreateTrolleyCalibrationCopy.
            List<GaugeCalibrationResult> originGaugeCalibrationResultList = _fromDatafactory.Cylenix.Calibration.GaugeCalibrationResults;
            List<GaugeCalibrationResult> mappedGaugeCalibrationResultList = _toDatafactory.Cylenix.Calibration.GaugeCalibrationResults;

            MappingGaugeCalibrationResult.Clear();

            foreach (GaugeCalibrationResult origin in originGaugeCalibrationResultList)
            {
                GaugeCalibrationResult mapped = mappedGaugeCalibrationResultList.Find(item => item.IsClone(origin));
                if (mapped != null)
                {
                    MappingGaugeCalibrationResult.Add(origin, mapped);
                }
                else
                {
                    throw new Exception("Can not map GaugeCalibrationResult with Serial: " + origin.Serial);
                }
            }



            List<OdometerCalibrationResult> originOdometerCalibrationResultList = _fromDatafactory.Cylenix.Calibration.OdometerCalibrationResults;
            List<OdometerCalibrationResult> mappedOdometerCalibrationResultList = _toDatafactory.Cylenix.Calibration.OdometerCalibrationResults;

            MappingOdometerCalibrationResult.Clear();

            foreach (OdometerCalibrationResult origin in originOdometerCalibrationResultList)
            {
                OdometerCalibrationResult mapped = mappedOdometerCalibrationResultList.Find(item => item.IsClone(origin));
                if (mapped != null)
                {
                    MappingOdometerCalibrationResult.Add(origin, mapped);
                }
                else
                {
                    throw new Exception("Can not map OdometerCalibrationResult with Serial: " + origin.Serial);
                }
            }


            List<ImuCalibrationResult> originImuCalibrationResultList = _fromDatafactory.Cylenix.Calibration.ImuCalibrationResults;
            List<ImuCalibrationResult> mappedImuCalibrationResultList = _toDatafactory.Cylenix.Calibration.ImuCalibrationResults;

            MappingImuCalibrationResult.Clear();

            foreach (ImuCalibrationResult origin in originImuCalibrationResultList)
            {
                ImuCalibrationResult mapped = mappedImuCalibrationResultList.Find(item => item.IsClone(origin));
                if (mapped != null)
                {
                    MappingImuCalibrationResult.Add(origin, mapped);
                }
                else
                {
                    throw new Exception("Can not map ImuCalibrationResult with Serial: " + origin.Serial);
                }
            }



            // The profiler result pairs are read by CreateProfilerCalibrationCopy.
            List<ProfilerCalibrationResult> originProfilerCalibrationResultList = _fromDatafactory.Cylenix.Calibration.ProfilerCalibrationResults;
            List<ProfilerCalibrationResult> mappedProfilerCalibrationResultList = _toDatafactory.Cylenix.Calibration.ProfilerCalibrationResults;

            MappingProfilerCalibrationResult.Clear();

            foreach (ProfilerCalibrationResult origin in originProfilerCalibrationResultList)
            {
                ProfilerCalibrationResult mapped = mappedProfilerCalibrationResultList.Find(item => item.IsClone(origin));
                if (mapped != null)
                {
                    MappingProfilerCalibrationResult.Add(origin, mapped);
                }
                else
                {
                    throw new Exception("Can not map ProfilerCalibrationResult with Serial: " + origin.Serial);
                }
            }



            // The total station table supplies both the V and Hz result references in
            // CreateTotalstationCalibrationCopy, so every result either one uses must be paired
            // here.
            List<TotalstationCalibrationResult> originTotalstationCalibrationResultList = _fromDatafactory.Cylenix.Calibration.TotalstationCalibrationResults;
            List<TotalstationCalibrationResult> mappedTotalstationCalibrationResultList = _toDatafactory.Cylenix.Calibration.TotalstationCalibrationResults;

            MappingTotalstationCalibrationResult.Clear();

            foreach (TotalstationCalibrationResult origin in originTotalstationCalibrationResultList)
            {
                TotalstationCalibrationResult mapped = mappedTotalstationCalibrationResultList.Find(item => item.IsClone(origin));
                if (mapped != null)
                {
                    MappingTotalstationCalibrationResult.Add(origin, mapped);
                }
                else
                {
                    throw new Exception("Can not map TotalstationCalibrationResult with Serial: " + origin.Serial);
                }
            }
        }

        /// <summary>
        /// Searches the destination measurement list for a record that IsClone reports as matching
        /// the given source record. Returns null when the argument is null or nothing matches.
        /// </summary>
        private MeasurementRecord _getCalibrationData(MeasurementRecord mappedCalibrationData)
        {
            MeasurementRecord mappedData = null;
            if (mappedCalibrationData != null)
            {
                mappedData = _calibrationDatasToAdd.Find(item => item.IsClone(mappedCalibrationData));
            }

            return mappedData;
        }

        /// <summary>
        /// Reuses a clone already in the destination list or builds a copy and appends it. The pair
        /// is recorded in either case, so MappingTrolleyCalibration gets one entry per source
        /// element, with a null partner when the source element is null.
        /// </summary>
        internal void MapTrolleyCalibrations(List<TrolleyCalibration> trolleyCalibrationList)
        {
            foreach (TrolleyCalibration trolleyCalibration in trolleyCalibrationList)
            {
                TrolleyCalibration trolleyCalibrationToAdd = _getTrolleyCalibration(trolleyCalibration);
                if (trolleyCalibrationToAdd == null)
                {
                    trolleyCalibrationToAdd = CreateTrolleyCalibrationCopy(trolleyCalibration);
                    if (trolleyCalibrationToAdd != null) _trolleyCalibrationsToAdd.Add(trolleyCalibrationToAdd);
                }
                MappingTrolleyCalibration.Add(trolleyCalibration, trolleyCalibrationToAdd);
            }
        }

        /// <summary>
        /// Builds the target calibration from scratch. A new Trolley is created in the target and
        /// initialised from the source trolley, the scalar settings and the Changed flag are passed
        /// through, and the three sensor result references are replaced by their target partners. A
        /// new Trolley is created for every copied calibration, even when several source
        /// calibrations share one trolley.
        /// </summary>
        internal TrolleyCalibration CreateTrolleyCalibrationCopy(TrolleyCalibration originCalibration)
        {
            TrolleyCalibration newCalibration = null;
            if (originCalibration != null)
            {
                Trolley trolley = _toDatafactory.Cylenix.CreateTrolley();
                trolley.Init(originCalibration.Trolley);
                newCalibration = _toDatafactory.Cylenix.Calibration.CreateTrolleyCalibration();
                // These lookups rely on the result tables having been filled earlier in the same
                // Import run.
                InclinationCalibrationResult inclinationCalibrationResult = MappingInclinationCalibrationResult.Find(originCalibration.InclinationSensorCalibrationResult);
                GaugeCalibrationResult gaugeCalibrationResult = MappingGaugeCalibrationResult.Find(originCalibration.GaugeSensorCalibrationResult);
                OdometerCalibrationResult odometerCalibrationResult = MappingOdometerCalibrationResult.Find(originCalibration.OdometerSensorCalibrationResult);
                newCalibration.Init(trolley, originCalibration.Timestamp, originCalibration.InclinationSensor, originCalibration.InclinationCalib, 
                                    originCalibration.GaugeScale, originCalibration.GaugeCalib, originCalibration.OdometerScale, originCalibration.OdometerTpm,
                                    inclinationCalibrationResult, gaugeCalibrationResult, odometerCalibrationResult, originCalibration.Changed);                
            }
            return newCalibration;
        }

        private TrolleyCalibration _getTrolleyCalibration(TrolleyCalibration mappedCalibration)
        {
            TrolleyCalibration data = null;
            if (mappedCalibration != null)
            {
                data = _trolleyCalibrationsToAdd.Find(item => item.IsClone(mappedCalibration));
            }
            return data;
        }

        /// <summary>
        /// Uses the same reuse-or-copy pattern as MapTrolleyCalibrations, but the destination list
        /// starts empty. Reuse can only happen within one source list. For example, with two source
        /// entries A and B, A is copied first, and B maps to that copy if IsClone treats the copy
        /// and B as the same.
        /// </summary>
        internal void MapProfilerCalibrations(List<ProfilerCalibration> profilerCalibrationList)
        {
            foreach (ProfilerCalibration profilerCalibration in profilerCalibrationList)
            {
                ProfilerCalibration profilerCalibrationToAdd = _getProfilerCalibration(profilerCalibration);
                if (profilerCalibrationToAdd == null)
                {
                    profilerCalibrationToAdd = CreateProfilerCalibrationCopy(profilerCalibration);
                    if (profilerCalibrationToAdd != null) _profilerCalibrationsToAdd.Add(profilerCalibrationToAdd);
                }
                MappingProfilerCalibration.Add(profilerCalibration, profilerCalibrationToAdd);
            }
        }

        /// <summary>
        /// Only the result reference needs translating; the serial, timestamp and calibration
        /// values go straight to Init.
        /// </summary>
        internal ProfilerCalibration CreateProfilerCalibrationCopy(ProfilerCalibration originCalibration)
        {
            ProfilerCalibration newCalibration = null;
            if (originCalibration != null)
            {
                newCalibration = _toDatafactory.Cylenix.Calibration.CreateProfilerCalibration();

                ProfilerCalibrationResult profilerCalibrationResult = MappingProfilerCalibrationResult.Find(originCalibration.CalibrationResult);

                newCalibration.Init(originCalibration.Serial, originCalibration.Timestamp, originCalibration.Calibration, profilerCalibrationResult);
            }
            return newCalibration;
        }

        /// <summary>
        /// Searches only the profiler copies made by this instance, not the target factory's own
        /// profiler calibrations.
        /// </summary>
        private ProfilerCalibration _getProfilerCalibration(ProfilerCalibration originCalibration)
        {
            ProfilerCalibration data = null;
            if (originCalibration != null)
            {
                data = _profilerCalibrationsToAdd.Find(item => item.IsClone(originCalibration));
            }
            return data;
        }

        /// <summary>
        /// Uses the same reuse-or-copy pattern, again with a destination list that starts empty.
        /// </summary>
        internal void MapTotalstationCalibrations(List<TotalstationCalibration> totalstationCalibrationList)
        {
            foreach (TotalstationCalibration totalstationCalibration in totalstationCalibrationList)
            {
                TotalstationCalibration totalstationCalibrationToAdd = _getTotalstationCalibration(totalstationCalibration);
                if (totalstationCalibrationToAdd == null)
                {
                    totalstationCalibrationToAdd = CreateTotalstationCalibrationCopy(totalstationCalibration);
                    if (totalstationCalibrationToAdd != null) _totalstationCalibrationToAdd.Add(totalstationCalibrationToAdd);
                }
                MappingTotalstationCalibration.Add(totalstationCalibration, totalstationCalibrationToAdd);
            }
        }

        internal TotalstationCalibration CreateTotalstationCalibrationCopy(TotalstationCalibration originCalibration)
        {
            TotalstationCalibration newCalibration = null;
            if (originCalibration != null)
            {
                newCalibration = _toDatafactory.Cylenix.Calibration.CreateTotalstationCalibration();

                // The V and Hz results are both looked up in the single total station table; each
                // lookup only yields a target result if it was paired in
                // import_InclinationCalibrationResults.
                TotalstationCalibrationResult totalstationCalibrationResultV = MappingTotalstationCalibrationResult.Find(originCalibration.CalibrationResultV);
                TotalstationCalibrationResult totalstationCalibrationResultHz = MappingTotalstationCalibrationResult.Find(originCalibration.CalibrationResultHz);

                newCalibration.Init(originCalibration.Serial, originCalibration.Timestamp, originCalibration.CalibrationHorAngle, originCalibration.CalibrationVertAngle,
                                    totalstationCalibrationResultV, totalstationCalibrationResultHz);
            }
            return newCalibration;
        }

        private TotalstationCalibration _getTotalstationCalibration(TotalstationCalibration originCalibration)
        {
            TotalstationCalibration data = null;
            if (originCalibration != null)
            {
                data = _totalstationCalibrationToAdd.Find(item => item.IsClone(originCalibration));
            }
            return data;
        }


        /// <summary>
        /// Set only when both factories are non-null. Import reads them only when _importable is
        /// true.
        /// </summary>
        private DataFactory _fromDatafactory;
        private DataFactory _toDatafactory;

        private bool _importable;
    }
}
