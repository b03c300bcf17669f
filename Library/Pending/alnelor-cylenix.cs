// TEMPORARY, not project code: placeholders so that DataFactory, its SQLite provider and the
// DatabaseContext (alnelor-db) compile. Nothing here does any work: every member throws. What is left
// stands for classes the code base does not hold: CalibrationData2 and the Db*Calibration result
// records (needed by DbCalibrationData, DbTrolleyCalibration and so CylenixDataRepository) and
// DbMastField and the Vorsys info records
// (needed by SqliteJob and so SqliteVorsysData).
using System;
using System.Collections.Generic;
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.CylenixRec;

static class PendingCylenix
{
    public static Exception Error()
    {
        return new NotSupportedException("pending: alnelor-cylenix (issue 18)");
    }
}

internal class CylenixDataRepository : CylenixData
{
    public CylenixDataRepository(DatabaseContext context) { throw PendingCylenix.Error(); }
    internal List<TrolleyOrientation> TrolleyOrientations { get { throw PendingCylenix.Error(); } }
    internal List<Target> Targets { get { throw PendingCylenix.Error(); } }
    internal List<Trolley> Trolleys { get { throw PendingCylenix.Error(); } }
    internal List<Tribrach> Tribrachs { get { throw PendingCylenix.Error(); } }
    internal List<Totalstation> Totalstations { get { throw PendingCylenix.Error(); } }
    internal List<Imu> Imus { get { throw PendingCylenix.Error(); } }
    internal List<GnssAntenna> GnssAntennas { get { throw PendingCylenix.Error(); } }
    internal List<Profiler> Profilers { get { throw PendingCylenix.Error(); } }
    internal List<Weather> Weathers { get { throw PendingCylenix.Error(); } }
    public override Trolley CreateTrolley() { throw PendingCylenix.Error(); }
    public override Profiler CreateProfiler() { throw PendingCylenix.Error(); }
    public override Tribrach CreateTribrach() { throw PendingCylenix.Error(); }
    public override Totalstation CreateTotalstation() { throw PendingCylenix.Error(); }
    public override TrolleyOrientation CreateTrolleyOrientation() { throw PendingCylenix.Error(); }
    public override BackSight CreateBackSight() { throw PendingCylenix.Error(); }
    public override Target CreateTarget() { throw PendingCylenix.Error(); }
    public override Weather CreateWeather() { throw PendingCylenix.Error(); }
    public override SetupObservation CreateSetupObservation() { throw PendingCylenix.Error(); }
    public override SingleObservation CreateObservation() { throw PendingCylenix.Error(); }
    public override CalibrationData Calibration { get { throw PendingCylenix.Error(); } }
    public override Imu CreateImu() { throw PendingCylenix.Error(); }
    public override GnssAntenna CreateGnssAntenna() { throw PendingCylenix.Error(); }
    public override ProfilerMeasurement CreateProfilerMeasurement() { throw PendingCylenix.Error(); }
    public override TotalstationProfilerMeasurement CreateTotalstationProfilerMeasurement() { throw PendingCylenix.Error(); }
    public override GnssMeasurement CreateGnssMeasurement() { throw PendingCylenix.Error(); }
    public override List<Coordinate> GetCoordinateList() { throw PendingCylenix.Error(); }
    public override List<ProfilerMeasurement> GetProfilerMeasurementList() { throw PendingCylenix.Error(); }
    public override List<TotalstationProfilerMeasurement> GetTotalstationProfilerMeasurementList() { throw PendingCylenix.Error(); }
    public override List<GnssMeasurement> GetGnssMeasurementList() { throw PendingCylenix.Error(); }
    public override List<Weather> GetWeatherList() { throw PendingCylenix.Error(); }
    public override List<Target> GetTargetList() { throw PendingCylenix.Error(); }
    public override List<Tribrach> GetTribrachList() { throw PendingCylenix.Error(); }
    public override List<Totalstation> GetTotalstationList() { throw PendingCylenix.Error(); }
}

internal class DbTrolleyCalibration : TrolleyCalibration
{
    public DbTrolleyCalibration(DatabaseContext context) { throw PendingCylenix.Error(); }
    public override string Serial { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override DateTime Timestamp { get { throw PendingCylenix.Error(); } }
    public override InclinationSensorType InclinationSensor { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double InclinationCalib { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double GaugeCalib { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double GaugeScale { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double OdometerScale { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double OdometerTpm { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override bool Changed { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override Trolley Trolley { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override InclinationCalibrationResult InclinationSensorCalibrationResult { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override GaugeCalibrationResult GaugeSensorCalibrationResult { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override OdometerCalibrationResult OdometerSensorCalibrationResult { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override void Init(Trolley trolley, DateTime timestamp, InclinationSensorType incSensor, double incCalib, double gaugeScale,
        double gaugeCalib, double odometerScale, double odometerTpm, InclinationCalibrationResult inclinationSensorCalibrationResult,
        GaugeCalibrationResult gaugeSensorCalibrationResult, OdometerCalibrationResult odometerCalibrationResult, bool changed) { throw PendingCylenix.Error(); }
    public override List<TrolleyAngleRecord> GetAngleTable() { throw PendingCylenix.Error(); }
    public override void ClearAngleTable() { throw PendingCylenix.Error(); }
}

internal class CalibrationData2 : MeasurementRecord
{
    public CalibrationData2(DatabaseContext context, bool includeInactive) { throw PendingCylenix.Error(); }
    public static CalibrationData2 FindById(int id, DatabaseContext context, bool includeInactive) { throw PendingCylenix.Error(); }
    public override SensorType SensorKind { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override DateTime Timestamp { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override string Serial { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override string Comment { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double CalibNew { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double CalibOld { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double Scale { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double ReferenceValue { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double Gauge { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double RefGauge { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double CantBase { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double MeasureDistanceSide1 { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double MeasureAngleSide1 { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double InclinationSide1 { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double MeasureDistanceSide2 { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double MeasureAngleSide2 { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override double InclinationSide2 { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override int TimeSide1 { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override int TimeSide2 { get { throw PendingCylenix.Error(); } set { throw PendingCylenix.Error(); } }
    public override void Init(SensorType sensorKind, DateTime timestamp, string serial, string comment, double calibNew, double calibOld,
        double scale, double referenceValue, double gauge, double refGauge, double cantBase, double measureDistanceSide1,
        double measureAngleSide1, double inclinationSide1, double measureDistanceSide2, double measureAngleSide2,
        double inclinationSide2, int timeSide1, int timeSide2) { throw PendingCylenix.Error(); }
}

class SqliteVorsysData : AlneLor.Data.Vorsys.VorsysData
{
    public SqliteVorsysData(DatabaseContext context) { throw PendingCylenix.Error(); }
    public override List<AlneLor.Data.Vorsys.Job> Jobs { get { throw PendingCylenix.Error(); } }
    public override List<AlneLor.Data.Vorsys.Mast> TempMasts(AlneLor.Data.Common.ReferenceTrack alignment) { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Mast GetTempMasts(string name, AlneLor.Data.Common.ReferenceTrack alignment) { throw PendingCylenix.Error(); }
    public override void DeleteTempMasts() { throw PendingCylenix.Error(); }
    public override bool Delete(AlneLor.Data.Vorsys.Job job) { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Job CreateJob(string name) { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Job CreateJob(string name, string guid, bool hidden) { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Mast CreateMast() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.MastField CreateMastField() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Platform CreatePlatform() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateTempPlatformPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreatePlatformPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateConstraintPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateCodedPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateLinePoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreateContinousPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreatePoleNoChordPoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysPoint CreatePolePoint() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.VorsysProfilerPoint CreateVorsysProfilerPoint() { throw PendingCylenix.Error(); }
    public override Trolley CreateTrolley() { throw PendingCylenix.Error(); }
    public override TrolleyOrientation CreateTrolleyOrientation() { throw PendingCylenix.Error(); }
    public override BackSight CreateBackSight() { throw PendingCylenix.Error(); }
    public override AlneLor.Data.Vorsys.Gauge CreateGauge() { throw PendingCylenix.Error(); }
    public override List<AlneLor.Data.Vorsys.VorpopProject> VorpopProjects { get { throw PendingCylenix.Error(); } }
    public override AlneLor.Data.Vorsys.VorpopProject CreateVorpopProject() { throw PendingCylenix.Error(); }
    public override List<AlneLor.Data.Vorsys.Info.JobInfo> GetMeasureDataInfo() { throw PendingCylenix.Error(); }
    public override bool UpgradeImportJobData() { throw PendingCylenix.Error(); }
}
