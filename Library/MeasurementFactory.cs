/*
 * Maps a point measurement kind and a row id to the object that loads that measurement from the
 * database, passing on the context and the cache flag. The total station profiler case passes no
 * cache flag.
 */
using System.Data.Common;

using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixIms.PointMeasurements;

using AlneLor.Geo;

internal class MeasurementFactory
{
    public static PointMeasurement CreateMeasurement( int a_id, ImuPointMeasurement a_pointMeasurement, DatabaseContext a_cylenixIms, bool a_useCache )
    {
        PointMeasurement measurement = null;

        // An id of 0 or below skips loading entirely and returns null, whatever the kind.
        if( a_id > 0 )
        {
            switch( a_pointMeasurement )
            {
                case ImuPointMeasurement.Profiler:
                    measurement = new DbProfilerPointMeasurement( ProfilerPoint.Load( a_id, a_cylenixIms, a_useCache), a_cylenixIms );
                    break;
                case ImuPointMeasurement.Coordinate:
                    measurement = new DbCoordinatePointMeasurement( PointCoordinate.FindById( a_id, a_cylenixIms, a_useCache ), a_cylenixIms );
                    break;
                case ImuPointMeasurement.Gnss:
                    measurement = new DbGnssPointMeasurement( StoredGnssMeasurement.LoadById( a_id, a_cylenixIms, a_useCache ), a_cylenixIms );
                    break;
                case ImuPointMeasurement.RelativeCoordinate:
                    measurement = DbRelativeCoordinatePointMeasurement.FindById( a_id, a_cylenixIms, a_useCache );
                    break;
                case ImuPointMeasurement.TotalStationProfilerMeasurement:
                    measurement = new TotalstationPointMeasurementProxy( TotalstationMeasurement2.Load( a_id, a_cylenixIms ), a_cylenixIms );
                    break;
                case ImuPointMeasurement.TotalstationSetupMeasurement:
                    measurement = SetupMeasurementRecord.LoadById( a_id, a_cylenixIms, a_useCache );
                    break;
                // An enum value without a case throws a MeasurementTypeException carrying the
                // kind's name instead of returning null.
                default:
                    throw new MeasurementTypeException( a_pointMeasurement.ToString() );
            }
        }

        // Null here means the id was not positive; for a positive id the result is whatever the
        // matching loader produced.
        return measurement;
    }
}
