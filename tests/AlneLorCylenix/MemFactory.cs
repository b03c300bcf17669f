/*
 * Supplies a DataFactory whose equipment section is a MemCylenix, for tests that import files
 * without a project database. MemCylenix creates in-memory trolleys and profilers and hands out
 * one MemCalibration, which creates in-memory trolley calibrations. Every other create or list
 * member of both throws NotSupportedException, so a test that reaches one fails at once. The
 * factory's Create hooks do nothing, and its remaining overrides return fixed values, so its
 * content comes from the constructor. CalibrationRecordTests derives from it and then swaps the
 * equipment section for a database repository.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Cylenix.Calibration.Mem;
using AlneLor.Data.Cylenix.Mem;

namespace Tests.AlneLorCylenix
{
    /// <summary>
    /// A data factory whose equipment section makes in-memory objects, for the file importers; a geodata section can be handed in
    /// (no project database can be opened here: its schema statements are hidden).
    /// </summary>
    internal class MemFactory : DataFactory
    {
        /// <summary>
        /// A geodata section is only assigned when one is passed in; with null, the field is left
        /// as the base constructor left it.
        /// </summary>
        public MemFactory(AlneLor.Data.Common.GeoData geoData = null)
        {
            // Assigned here because the CreateCylenixData hook below is empty, so the section must
            // come from this constructor.
            m_CylenixData = new MemCylenix();
            if (geoData != null) m_GeoData = geoData;
        }
        /// <summary>
        /// Every Create hook is empty, so no section is built through them; only the fields set in
        /// the constructor carry content.
        /// </summary>
        protected override void CreateGeoData() { }
        protected override void CreateCylenixData() { }
        protected override void CreateCylenixRecData() { }
        protected override void CreateVorsysData() { }
        protected override void CreateCylenixImsData() { }
        protected override void CreateCylenixTampData() { }
        protected override void CreateQualityReportData() { }
        protected override void CreateThirdRailData() { }
        protected override void CreateSpecialData() { }
        protected override void CreateMonitoringData() { }
        protected override void CreateTransformationData() { }
        protected override void CreateStakeoutBookData() { }
        protected override void CreateTrackSurveyData() { }
        protected override void CreateSettingData() { }
        protected override void CreateProjectHistory() { }
        /// <summary>
        /// Group updates are no-ops, since nothing here records or batches changes.
        /// </summary>
        internal override void BeginGroupUpdate() { }
        internal override void EndGroupUpdate() { }
        internal override void EndGroupUpdate(bool register) { }
        /// <summary>
        /// Fixed answers: no upgrade is done, Reduce does nothing, the integrity string is empty,
        /// the version check is 0, and IsOpen reports true without any connection.
        /// </summary>
        public override bool Upgrade() => false;
        public override void Reduce() { }
        public override string CheckIntegrityString() => "";
        public override int VersionCheck => 0;
        public override bool IsOpen => true;
    }

    /// <summary>
    /// Equipment section used by MemFactory: only trolleys, profilers and the calibration section
    /// are available, and every other member throws NotSupportedException.
    /// </summary>
    internal class MemCylenix : CylenixData
    {
        /// <summary>
        /// One MemCalibration per MemCylenix, so every read of Calibration returns the same object.
        /// </summary>
        private readonly MemCalibration calibration = new MemCalibration();
        /// <summary>
        /// Each call returns a new MemTrolley; nothing is stored or listed by this section.
        /// </summary>
        public override Trolley CreateTrolley() => new MemTrolley();
        public override Profiler CreateProfiler() => new MemProfiler();
        public override CalibrationData Calibration => calibration;
        /// <summary>
        /// From here on, every create and list member throws, so a test that needs totalstations,
        /// targets, weather or measurements cannot use this section.
        /// </summary>
        public override Tribrach CreateTribrach() => throw new NotSupportedException();
        public override Totalstation CreateTotalstation() => throw new NotSupportedException();
        public override TrolleyOrientation CreateTrolleyOrientation() => throw new NotSupportedException();
        public override BackSight CreateBackSight() => throw new NotSupportedException();
        public override Target CreateTarget() => throw new NotSupportedException();
        public override Weather CreateWeather() => throw new NotSupportedException();
        public override SetupObservation CreateSetupObservation() => throw new NotSupportedException();
        public override SingleObservation CreateObservation() => throw new NotSupportedException();
        public override Imu CreateImu() => throw new NotSupportedException();
        public override GnssAntenna CreateGnssAntenna() => throw new NotSupportedException();
        public override ProfilerMeasurement CreateProfilerMeasurement() => throw new NotSupportedException();
        public override TotalstationProfilerMeasurement CreateTotalstationProfilerMeasurement() => throw new NotSupportedException();
        public override GnssMeasurement CreateGnssMeasurement() => throw new NotSupportedException();
        public override List<Coordinate> GetCoordinateList() => throw new NotSupportedException();
        public override List<ProfilerMeasurement> GetProfilerMeasurementList() => throw new NotSupportedException();
        public override List<TotalstationProfilerMeasurement> GetTotalstationProfilerMeasurementList() => throw new NotSupportedException();
        public override List<GnssMeasurement> GetGnssMeasurementList() => throw new NotSupportedException();
        public override List<Weather> GetWeatherList() => throw new NotSupportedException();
        public override List<Target> GetTargetList() => throw new NotSupportedException();
        public override List<Tribrach> GetTribrachList() => throw new NotSupportedException();
        public override List<Totalstation> GetTotalstationList() => throw new NotSupportedException();
    }

    /// <summary>
    /// Calibration section whose only working member is CreateTrolleyCalibration. Every other
    /// create, the lists and the angle-table calibration throw NotSupportedException, so
    /// calibrations made here are not reachable through TrolleyCalibrationList.
    /// </summary>
    internal class MemCalibration : CalibrationData
    {
        /// <summary>
        /// Returns a new MemTrolleyCalibration on each call, kept by whoever receives it.
        /// </summary>
        public override TrolleyCalibration CreateTrolleyCalibration() => new MemTrolleyCalibration();
        /// <summary>
        /// The internal measurement members throw as well, so no measurement record is ever made
        /// through this section.
        /// </summary>
        internal override MeasurementRecord CreateMeasurementRecord() => throw new NotSupportedException();
        internal override List<MeasurementRecord> GetMeasurements() => throw new NotSupportedException();
        public override ProfilerCalibration CreateProfilerCalibration() => throw new NotSupportedException();
        public override TotalstationCalibration CreateTotalstationCalibration() => throw new NotSupportedException();
        public override ImuCalibrationResult CreateImuCalibrationResult() => throw new NotSupportedException();
        public override InclinationCalibrationResult CreateInclinationCalibrationResult() => throw new NotSupportedException();
        public override GaugeCalibrationResult CreateGaugeCalibrationResult() => throw new NotSupportedException();
        public override TotalstationCalibrationResult CreateTotalstationCalibrationResult() => throw new NotSupportedException();
        public override ProfilerCalibrationResult CreateProfilerCalibrationResult() => throw new NotSupportedException();
        public override TrolleyAngleRecord CreateTrolleyAngleRecord() => throw new NotSupportedException();
        public override List<TrolleyCalibration> TrolleyCalibrationList => throw new NotSupportedException();
        public override List<ProfilerCalibration> ProfilerCalibrationList => throw new NotSupportedException();
        public override List<TotalstationCalibration> TotalstationCalibrationList => throw new NotSupportedException();
        public override List<InclinationCalibrationResult> InclinationCalibrationResults => throw new NotSupportedException();
        public override List<GaugeCalibrationResult> GaugeCalibrationResults => throw new NotSupportedException();
        public override List<ImuCalibrationResult> ImuCalibrationResults => throw new NotSupportedException();
        public override List<OdometerCalibrationResult> OdometerCalibrationResults => throw new NotSupportedException();
        public override List<ProfilerCalibrationResult> ProfilerCalibrationResults => throw new NotSupportedException();
        public override List<TotalstationCalibrationResult> TotalstationCalibrationResults => throw new NotSupportedException();
        public override void CreateAngleTableCalibration(double[] data, double[] angle, TrolleyCalibration calibration) => throw new NotSupportedException();
    }
}
