/// <summary>
/// Table and column names of the IsvProRail records (RailQualityRecord). The id column is the one the
/// record's own statements name (Id), the job key the one StoredJob selects a job's records by
/// (ISVPRORAILJOBOBJECT); the schema is not in the code base, so each other name is the constant's
/// own name without the table prefix, in lower case.
/// </summary>
internal static class DbTableStructure
{
    internal const string SISVPR = "sisvpr";
    internal const string SISVPR_ID = "Id";
    internal const string SISVPR_ISVPRJOB_FK = "ISVPRORAILJOBOBJECT";
    internal const string SISVPR_NAME = "name";
    internal const string SISVPR_CODE = "code";
    internal const string SISVPR_DOUBLE_CENTER_E = "double_center_e";
    internal const string SISVPR_DOUBLE_CENTER_N = "double_center_n";
    internal const string SISVPR_DOUBLE_CHAINAGE = "double_chainage";
    internal const string SISVPR_DOUBLE_DELTA_HEIGHT_POSITION = "double_delta_height_position";
    internal const string SISVPR_DOUBLE_DELTA_LATERAL_POSITION = "double_delta_lateral_position";
    internal const string SISVPR_DOUBLE_DESIGN_SPEED = "double_design_speed";
    internal const string SISVPR_DOUBLE_ELEVATION = "double_elevation";
    internal const string SISVPR_DOUBLE_GLOBAL_CHAINAGE = "double_global_chainage";
    internal const string SISVPR_DOUBLE_MEASURED_CANT = "double_measured_cant";
    internal const string SISVPR_DOUBLE_MEASURED_CHORD_HORIZONTAL = "double_measured_chord_horizontal";
    internal const string SISVPR_DOUBLE_MEASURED_CHORD_VERTICAL = "double_measured_chord_vertical";
    internal const string SISVPR_DOUBLE_MEASURED_GAUGE = "double_measured_gauge";
    internal const string SISVPR_DOUBLE_RADIUS_HORIZONTAL = "double_radius_horizontal";
    internal const string SISVPR_DOUBLE_RADIUS_VERTICAL = "double_radius_vertical";
    internal const string SISVPR_DOUBLE_REFERENCE_CANT = "double_reference_cant";
    internal const string SISVPR_DOUBLE_REFERENCE_CHORD_HORIZONTAL = "double_reference_chord_horizontal";
    internal const string SISVPR_DOUBLE_REFERENCE_CHORD_VERTICAL = "double_reference_chord_vertical";
    internal const string SISVPR_DOUBLE_REFERENCE_E = "double_reference_e";
    internal const string SISVPR_DOUBLE_REFERENCE_EL = "double_reference_el";
    internal const string SISVPR_DOUBLE_REFERENCE_GAUGE = "double_reference_gauge";
    internal const string SISVPR_DOUBLE_REFERENCE_N = "double_reference_n";
    internal const string SISVPR_DOUBLE_TWIST = "double_twist";
    internal const string SISVPR_INT_SIDE = "int_side";
    internal const string SISVPR_INT_STATUS = "int_status";
}
