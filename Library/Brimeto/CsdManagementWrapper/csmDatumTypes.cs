namespace Brimeto.CsdManagementWrapper {
/// <summary>
/// Crosses to native code as a plain int. GeodeticDatum casts it to GeodeticDatumType, so both
/// keep the same numbering.
/// </summary>
public enum csmDatumTypes {
  csmUnknownDatum = -1,
  csmWGS84Datum = 0,
  csmMolodenskyDatum = 1,
  csmMultipleRegressionDatum = 2,
  csmSevenParameterDatum = 3,
  csmGridDatum = 4,
  csmRecordWGS84Datum = 5,
  csmRtcmDatum = 6
}

}
