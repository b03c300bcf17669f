/*
 * Works out a total-station setup from observations to points with known coordinates, along one of
 * two paths. The first is a Helmert fit that finds the station position, orientation and optional
 * scale. The second orients the instrument at a station whose coordinates are given. The public
 * CalculateStation overloads store the height-weighting mode in static fields and send each
 * stationing mode to Helmert or to OrientationAtKnownStation. Both paths turn observations with V
 * above π to the other face, reduce distances with ProjectionCorrections, get the station
 * elevation from CalcStandpunkthoehe, and merge height, distance and direction summaries into the
 * result's residue list by point number. The caller's measurement objects are changed in place
 * during a run, and Hz, V and SD are written back from saved copies just before FillUpResidues
 * adds empty residues for measurements that have none.
 */
using System;
using System.Collections.Generic;

namespace TortaDex.StationSetup
{
    public static class  Calculation
    {
        #region private var
        /// <summary>
        /// Exponent passed as WeightExp to CalcStandpunkthoehe and
        /// CalculateStandarddevisionOfElevation. In the latter, a value of 2 makes each weight
        /// 1/(SD·sin V)², the inverse square of the horizontal distance.
        /// </summary>
        private const double WeightExpElev = 2;
        /// <summary>
        /// Radius used by ProjectionCorrections. Both the height term MedianElevation/R and the
        /// grid term y²/(2R²) divide by it.
        /// </summary>
        private const double RadiusOfEarth = 6.38e+06;
        /// <summary>
        /// Selects GetDHWeight (false) or GetDHWeight_2 (true) inside CalcStandpunkthoehe. Because
        /// it is static and every public CalculateStation overload sets it first, it always
        /// reflects the overload called most recently.
        /// </summary>
        private static bool useExtentedWeightCalculation;
        /// <summary>
        /// Stored by the overloads that take c and n, and read only when
        /// useExtentedWeightCalculation is true, as the last argument to GetDHWeight_2. The other
        /// overloads leave an earlier stored value in place.
        /// </summary>
        private static int c = 1;
        /// <summary>
        /// Handled like c: it starts at 2, is overwritten by the extended overloads and is passed
        /// to GetDHWeight_2 as its n argument.
        /// </summary>
        private static double n = 2;

        /// <summary>
        /// Per-point vertical angle check built by CalculateCorrectionsOfVerticalAngle. CorrV is
        /// the angle implied by the station and target coordinates, NativeV is the observed V, and
        /// dV = CorrV − NativeV is what reaches Residues.dV.
        /// </summary>
        private struct CorrectionOfVerticalAngle
        {
            public string PointNo;
            public double CorrV;
            public double NativeV;
            public double dV;
        };

        /// <summary>
        /// Working values for one measurement in CalcStandpunkthoehe. average is the station
        /// elevation that target implies plus the instrument height, weight is its height weight,
        /// residual is its difference from the weighted mean scaled by 1000, and
        /// weight_mal_Residue_quad = weight·residual² feeds the variance sum.
        /// </summary>
        private struct ElevationCalculationParameters
        {
            public double average;
            public double residual;
            public double weight;
            public double av_mal_weight;
            public double weight_mal_Residue_quad;
        }

        /// <summary>
        /// Parameter set shared by both workflows. TransformPointHelmert reads the centroid pairs
        /// rEastOld/rNorthOld and rEastNew/rNorthNew and the coefficients rA and rO. rM1 and rPhi1
        /// carry the scale and orientation copied into the result.
        /// InitialiseTransformationParameters fills in an identity state first.
        /// </summary>
        private struct TRANSPAR{
            public double rEastOld;
            public double rEastNew;
            public double rNorthOld;
            public double rNorthNew;
            public double rHeightOld;
            public double rHeightNew;
            public double rA;
            public double rO;
            public double rA1;
            public double rO1;
            public double rM1;
            public double rM2;
            public double rPhi1;
            public double rPhi2;
            public double rEast0;
            public double rNorth0;
            public double rHeightPhi1;
            public double rHeightPhi2;
            public double rHeightEast;
            public double rHeightNorth;
        }
        #endregion

        #region public struct

        /// <summary>
        /// One row of the height summary from Hoehenabriss. H_gegeben is the target's known
        /// elevation, DeltaH_gemessen is the height difference derived from SD and V, H_berechnet
        /// is the station elevation this target implies, and dH is its deviation from the adopted
        /// station elevation.
        /// </summary>
        public struct ErgebnisHoehenabriss
        {
            public string Punktnummer;
            public double SD;
            public double V;
            public double DeltaH_gemessen;
            public double H_gegeben;
            public double H_berechnet;
            public double dH;
        }

        /// <summary>
        /// One row of the direction summary from Richtungsabriss. Only Verbesserung is copied into
        /// the residues, by AssociateDirectionSummaryResultsToCalculationResult.
        /// </summary>
        public struct ErgebnisRichtungsAbriss
        {
            public string Punktnummer;

            /// <summary>
            /// The observed Hz, before the orientation is added.
            /// </summary>
            public double RichtungGemessen;

            /// <summary>
            /// Signed difference t_ik − t_iOK, in radians; it becomes Residues.dHz.
            /// </summary>
            public double Verbesserung;

            /// <summary>
            /// Verbesserung multiplied by the horizontal distance SD·sin V, which gives the lateral
            /// offset at the target.
            /// </summary>
            public double dQuer;

            /// <summary>
            /// Grid bearing from the station coordinates to the target coordinates, from Riwi2.
            /// </summary>
            public double t_ik;

            /// <summary>
            /// Observed Hz plus the orientation, passed through AnpassungWinkel.
            /// </summary>
            public double t_iOK;
        }

        #region private struct
        /// <summary>
        /// One row of the distance summary from Streckenabriss. dS = HD_berechnet − HD_gemessen is
        /// copied into Residues.dSd.
        /// </summary>
        private struct ErgebnisStreckenAbriss
        {
            public string Punktnummer;
            public double SD;
            public double V;
            public double HD_gemessen;
            public double HD_berechnet;
            public double dS;
        }
        #endregion
        #endregion

        #region public static methods
        /// <summary>
        /// Calculates the station point with orientation following the indicaded parameters (Overload with extended standard deviation calculation mode)
        /// </summary>
        /// <param name="StationName">
        /// Name of the station</param>
        /// <param name="MeasurementList">
        /// List of well known points (Needs coordinates)</param>
        /// <param name="ReferenceCoordinates">
        /// Coordinates of the station (only used for "Fixing control points" orientation mode)
        /// </param>
        /// <param name="HeightOfInstrument">
        /// Instrument height of the total station</param>
        /// <param name="refCoef">
        /// Value of refraction coefficient
        /// </param>
        /// <param name="Mode">
        /// Stationing mode
        /// </param>
        /// <param name="Parameters">
        /// List of optional and extended stationing parameters</param>
        /// <param name="c">
        /// Speed of light (default: 300.000 km/s) at extended standard deviation calculation mode only</param>
        /// <param name="n">
        /// Refraction index (default: 2 for daylight) at extended standard deviation calculation mode only</param>
        /// <returns>
        /// Returns the decleared stationing result with all residue lists</returns>
        public static StationResult CalculateStation(string StationName, MeasurementList MeasurementList, Point ReferenceCoordinates, double HeightOfInstrument, double refCoef, StationingMode Mode, StationingParameters Parameters, int c, double n)
        {
            // The flag and the static c and n are set before dispatch because CalcStandpunkthoehe
            // reads them deep inside both workflows rather than receiving them as arguments.
            useExtentedWeightCalculation = true;
            Calculation.c = c;
            Calculation.n = n;

            switch (Mode)
            {
                // Helmert and single-point modes need no given station, so they go to the overload
                // without ReferenceCoordinates, which stores the same static values again. The
                // single-point modes end there with a not-implemented exception.
                case StationingMode.HELMERT_WITHOUT_SCALE:
                    return CalculateStation(StationName, MeasurementList, HeightOfInstrument, refCoef, Mode, Parameters, c, n);
                case StationingMode.HELMERT_WITH_SCALE:
                    return CalculateStation(StationName, MeasurementList, HeightOfInstrument, refCoef, Mode, Parameters, c, n);
                // Only the two station summary modes use ReferenceCoordinates. The scale flag
                // passed to OrientationAtKnownStation follows the mode, and heights are always
                // included.
                case StationingMode.STATION_SUMMRY_WITHOUT_SCALE:
                    return OrientationAtKnownStation(StationName, MeasurementList, ReferenceCoordinates, HeightOfInstrument, refCoef, false, true, Parameters);
                case StationingMode.STATION_SUMMRY_WITH_SCALE:
                    return OrientationAtKnownStation(StationName, MeasurementList, ReferenceCoordinates, HeightOfInstrument, refCoef, true, true, Parameters);
                case StationingMode.SINGLE_POINT_ADJUSTMENT_WITHOUT_SCALE:
                    return CalculateStation(StationName, MeasurementList, HeightOfInstrument, refCoef, Mode, Parameters, c, n);
                case StationingMode.SINGLE_POINT_ADJUSTMENT_WITH_SCALE:
                    return CalculateStation(StationName, MeasurementList, HeightOfInstrument, refCoef, Mode, Parameters, c, n);
                default:
                    // Any value outside the six handled modes ends here. Error code 1003 is shared
                    // by all four overloads.
                    throw new StationSetup_Exception("No stationing mode choosed!", 1003);
            }  
        }

        /// <summary>
        /// Calculates the station point with orientation following the indicaded parameters
        /// </summary>
        /// <param name="StationName">
        /// Name of the station</param>
        /// <param name="MeasurementList">
        /// List of well known points (Needs coordinates)</param>
        /// <param name="ReferenceCoordinates">
        /// Coordinates of the station (only used for "Fixing control points" orientation mode)
        /// </param>
        /// <param name="HeightOfInstrument">
        /// Instrument height of the total station</param>
        /// <param name="refCoef">
        /// Value of refraction coefficient
        /// </param>
        /// <param name="Mode">
        /// Stationing mode
        /// </param>
        /// <param name="Parameters">
        /// List of optional and extended stationing parameters</param>
        /// <returns>
        /// Returns the decleared stationing result with all residue lists</returns>
        public static StationResult CalculateStation(string StationName, MeasurementList MeasurementList, Point ReferenceCoordinates, double HeightOfInstrument, double refCoef, StationingMode Mode, StationingParameters Parameters)
        {
            // Switches CalcStandpunkthoehe to GetDHWeight. c and n keep whatever an earlier
            // extended call stored, but this mode never reads them.
            useExtentedWeightCalculation = false;

            // Same routing as the extended overload above, but to the non-extended overload
            // without ReferenceCoordinates, so the weighting mode stays off.
            switch (Mode)
            {
                case StationingMode.HELMERT_WITHOUT_SCALE:
                    return CalculateStation(StationName, MeasurementList, HeightOfInstrument, refCoef, Mode, Parameters);
                case StationingMode.HELMERT_WITH_SCALE:
                    return CalculateStation(StationName, MeasurementList, HeightOfInstrument, refCoef, Mode, Parameters);
                case StationingMode.STATION_SUMMRY_WITHOUT_SCALE:
                    return OrientationAtKnownStation(StationName, MeasurementList, ReferenceCoordinates, HeightOfInstrument, refCoef, false, true, Parameters);
                case StationingMode.STATION_SUMMRY_WITH_SCALE:
                    return OrientationAtKnownStation(StationName, MeasurementList, ReferenceCoordinates, HeightOfInstrument, refCoef, true, true, Parameters);
                case StationingMode.SINGLE_POINT_ADJUSTMENT_WITHOUT_SCALE:
                    return CalculateStation(StationName, MeasurementList, HeightOfInstrument, refCoef, Mode, Parameters);
                case StationingMode.SINGLE_POINT_ADJUSTMENT_WITH_SCALE:
                    return CalculateStation(StationName, MeasurementList, HeightOfInstrument, refCoef, Mode, Parameters);
                default:
                    throw new StationSetup_Exception("No stationing mode choosed!", 1003);
            }  
        }

        /// <summary>
        /// Calculates the station point with or without orientation following the indicaded parameters (Overload with extended standard deviation calculation mode)
        /// </summary>
        /// <param name="StationName">
        /// Name of the station</param>
        /// <param name="MeasurementList">
        /// List of well known points (Needs coordinates)</param>
        /// <param name="HeightOfInstrument">
        /// Instrument height of the total station</param>
        /// <param name="refCoef">
        /// Value of refraction coefficient
        /// </param>
        /// <param name="Mode">
        /// Stationing mode
        /// </param>
        /// <param name="Parameters">
        /// List of optional and extended stationing parameters</param>
        /// <param name="c">
        /// Speed of light (default: 300.000 km/s) at extended standard deviation calculation mode only</param>
        /// <param name="n">
        /// Refraction index (default: 2 for daylight) at extended standard deviation calculation mode only</param>
        /// <returns>
        /// Returns the decleared stationing result with all residue lists</returns>
        public static StationResult CalculateStation(string StationName, MeasurementList MeasurementList, double HeightOfInstrument, double refCoef, StationingMode Mode, StationingParameters Parameters, int c, double n)
        {
            // Stores the extended weighting inputs. When the call comes through the overload with
            // ReferenceCoordinates, this repeats values that overload has already stored.
            useExtentedWeightCalculation = true;
            Calculation.c = c;
            Calculation.n = n;
            switch (Mode)
            {
                case StationingMode.HELMERT_WITHOUT_SCALE:
                    return Helmert(StationName, MeasurementList, HeightOfInstrument, refCoef, false, true, Parameters);
                case StationingMode.HELMERT_WITH_SCALE:
                    return Helmert(StationName, MeasurementList, HeightOfInstrument, refCoef, true, true, Parameters);
                // Without station coordinates the station summary modes cannot run and throw 1011.
                // The single-point modes throw a plain Exception rather than a
                // StationSetup_Exception.
                case StationingMode.STATION_SUMMRY_WITHOUT_SCALE:
                    throw new StationSetup_Exception("Coordinates of station needed for using this calculation mode!", 1011);
                case StationingMode.STATION_SUMMRY_WITH_SCALE:
                    throw new StationSetup_Exception("Coordinates of station needed for using this calculation mode!", 1011);
                case StationingMode.SINGLE_POINT_ADJUSTMENT_WITHOUT_SCALE:
                    throw new Exception("The method or operation is not implemented yet.");
                case StationingMode.SINGLE_POINT_ADJUSTMENT_WITH_SCALE:
                    throw new Exception("The method or operation is not implemented yet.");
                default:
                    throw new StationSetup_Exception("No stationing mode choosed!", 1003);
            }  
        }

        /// <summary>
        /// Calculates the station point with or without orientation following the indicaded parameters
        /// </summary>
        /// <param name="StationName">
        /// Name of the station</param>
        /// <param name="MeasurementList">
        /// List of well known points (Needs coordinates)</param>
        /// <param name="HeightOfInstrument">
        /// Instrument height of the total station</param>
        /// <param name="refCoef">
        /// Value of refraction coefficient
        /// </param>
        /// <param name="Mode">
        /// Stationing mode
        /// </param>
        /// <param name="Parameters">
        /// List of optional and extended stationing parameters</param>
        /// <returns>
        /// Returns the decleared stationing result with all residue lists</returns>
        public static StationResult CalculateStation(string StationName, MeasurementList MeasurementList, double HeightOfInstrument, double refCoef, StationingMode Mode, StationingParameters Parameters)
        {
            // Routing is identical to the extended overload; the only difference is the weighting
            // mode that CalcStandpunkthoehe will read.
            useExtentedWeightCalculation = false;
            switch (Mode)
            {
                case StationingMode.HELMERT_WITHOUT_SCALE:
                    return Helmert(StationName, MeasurementList, HeightOfInstrument, refCoef, false, true, Parameters);
                case StationingMode.HELMERT_WITH_SCALE:
                    return Helmert(StationName, MeasurementList, HeightOfInstrument, refCoef, true, true, Parameters);
                case StationingMode.STATION_SUMMRY_WITHOUT_SCALE:
                    throw new StationSetup_Exception("Coordinates of station needed for using this calculation mode!", 1011);
                case StationingMode.STATION_SUMMRY_WITH_SCALE:
                    throw new StationSetup_Exception("Coordinates of station needed for using this calculation mode!", 1011);

                case StationingMode.SINGLE_POINT_ADJUSTMENT_WITHOUT_SCALE:
                    throw new Exception("The method or operation is not implemented yet.");
                case StationingMode.SINGLE_POINT_ADJUSTMENT_WITH_SCALE:
                    throw new Exception("The method or operation is not implemented yet.");
                default:
                    throw new StationSetup_Exception("No stationing mode choosed!", 1003);
            } 
        }
        #endregion

        #region private methods
        /// <summary>
        /// Fits a 2D similarity transform from a station-centred local system, with the station at
        /// (0,0), to the control coordinates. The transformed local origin is therefore the station
        /// position, rA and rO give orientation and scale, and the fit residuals give the position
        /// standard deviations. Height is derived separately through CalcStandpunkthoehe. Every
        /// caller in this class passes IncludeHeight = true.
        /// </summary>
        private static StationResult Helmert(string StationName, MeasurementList MeasurementList, double HeightOfInstrument, double refCoef, bool UseScale, bool IncludeHeight, StationingParameters Parameters)
        {
            //exception if no height should be used
            if (IncludeHeight == false)
            {
                throw new Exception("The method or operation is not implemented yet.");
            }

            //initialising the result
            StationResult Result = new StationResult();

            #region fixing signs

            // Copies of every measurement, indexed like MeasurementList. They let the in-place
            // face flip and distance reduction below be undone at the end. An exception thrown
            // before that point leaves the changed values in the caller's list.
            Measurement[] TempMeasurementlist = new Measurement[MeasurementList.Count];

            //fixing the wrong signs in V and Hz for calculation
            for (int i = 0; i < MeasurementList.Count; i++)
            {
                //if totalstation mesures with fault sign's, the signs wil be fixed and a temporary list will be used for calculation
                Measurement Original = MeasurementList[i];
                // Fields are copied one by one into new objects, so the saved values stay
                // unchanged while the originals are edited.
                Measurement Saved = new Measurement();
                Saved.Observation = new Observation();
                Saved.Point = new Point();
                Saved.Observation.Hz = Original.Observation.Hz;
                Saved.Observation.V = Original.Observation.V;
                Saved.Observation.SD = Original.Observation.SD;
                Saved.Observation.PointNo = Original.Observation.PointNo;
                Saved.Observation.Prismcorrection = Original.Observation.Prismcorrection;
                Saved.Observation.TH = Original.Observation.TH;
                Saved.Point.East = Original.Point.East;
                Saved.Point.Elevation = Original.Point.Elevation;
                Saved.Point.North = Original.Point.North;
                Saved.Point.PointNo = Original.Point.PointNo;
                Saved.Point.Type = Original.Point.Type;
                Saved.UseDirections = Original.UseDirections;
                Saved.UseDistances = Original.UseDistances;
                Saved.UseElevation = Original.UseElevation;
                TempMeasurementlist[i] = Saved;

                // An observation with V above π is turned to the other face: V becomes 2π − V, Hz
                // is turned by π and then lifted into the positive range. Example: V = 4.5 and Hz
                // = 0.5 give V ≈ 1.783 and Hz = 0.5 − π + 2π ≈ 3.642.
                if (MeasurementList[i].Observation.V > Math.PI)
                {
                    MeasurementList[i].Observation.Hz = MeasurementList[i].Observation.Hz - Math.PI;
                    MeasurementList[i].Observation.V = (2 * Math.PI) - MeasurementList[i].Observation.V;
                    if (MeasurementList[i].Observation.Hz < 0.0)
                        MeasurementList[i].Observation.Hz = MeasurementList[i].Observation.Hz + (2 * Math.PI);
                }
            }
            #endregion
            #region Check possibility
            GeneralFunktions CurrentFunktions = new GeneralFunktions();

            // GeneralFunktions decides whether there are enough observations for the position and
            // for the height. Either false stops the run with 1004 before any transformation value
            // is computed.
            if (CurrentFunktions.Residues_Helmert_Position(MeasurementList, UseScale) == false)
            {
                throw new StationSetup_Exception("Not enough observations for Helmert Transformation available!", 1004);
            }

            if (CurrentFunktions.Residues_Helmert_Elevation(MeasurementList) == false)
            {
                throw new StationSetup_Exception("Not enough observations for Helmert Transformation available!", 1004);
            }
            #endregion
            #region get transformation parameters
            // Centroids of the local (Old) and control (New) coordinates. Solving about these
            // removes the translation from the sums, and TransformPointHelmert adds it back
            // through them.
            double rEastOld = 0;
            double rNorthOld = 0;
            double rEastNew = 0;
            double rNorthNew = 0;

            double rx_m;
            double ry_m;
            double rx_a;
            double ry_a;

            // Sums over centred coordinates. rq and rNenner1 both collect Σ(x² + y²) of the local
            // points: rNenner1 is the divisor for rA and rO, and rq is used in the Wolf term.
            // rvy_vy2 is later reused as the sum of squared residuals.
            double rq = 0;
            double rvx_vy = 0;
            double rvx_vx = 0;
            double rvy_vx = 0;
            double rvx_vy2 = 0;
            double rNenner1 = 0;
            double rvy_vy2 = 0;
            int nRedundanz;
            // Number of control points, that is, measurements that have both UseDirections and
            // UseDistances set.
            int nAnzahlP = 0;

            List<Point> LokalSystem = new List<Point>();
            List<Point> GlobalSystem = new List<Point>();
            nAnzahlP = 0;

            //creating centre of gravity (transformation in the centre of gravity)

            IxmeTix.CCommon.Coo3D Koordinate = new IxmeTix.CCommon.Coo3D();
            // The local system has its origin at the station, because every target is attached
            // from (0,0,0). This is why the station is later obtained by transforming the local
            // origin.
            Koordinate.dEast = 0.0;
            Koordinate.dNorth = 0.0;
            Koordinate.dHeight = 0.0;
            foreach (Measurement Measurement in MeasurementList)
            {
                //transform all locale points to global cartesian system!
                if (double.IsNaN(HeightOfInstrument))
                {
                    // The instrument height is checked only inside the loop, so an empty list gets
                    // past it. The target-height check below applies to every measurement,
                    // including those not used as control points.
                    throw new StationSetup_Exception("Height of instrument is needed!", 1005);
                }
                if (double.IsNaN(Measurement.Observation.TH))
                {
                    throw new StationSetup_Exception("Targetheight of measured point is needed!", 1006);
                }
                // Only measurements with both directions and distances become control points.
                // Others can still feed the station elevation if UseElevation is set.
                if (Measurement.UseDirections == true && Measurement.UseDistances == true)
                {
                    IxmeTix.CCommon.Coo3D Locale = new IxmeTix.CCommon.Coo3D();
                    IxmeTix.CCommon.Coo3D Globe = new IxmeTix.CCommon.Coo3D();

                    // The horizontal distance SD·sin V is reduced by ProjectionCorrections, and
                    // Tmpsaver keeps the unreduced value so SD can be scaled by the same ratio.
                    // Example: SD = 100, V = π/2 and a median height of 500 give 100 reduced to
                    // about 99.9922, and SD becomes about 99.9922 as well.
                    double Tmp = Measurement.Observation.SD * Math.Sin(Measurement.Observation.V);
                    double Tmpsaver = Tmp;

                    Tmp = ProjectionCorrections(Parameters.UseHeightReduction, Parameters.MediumHeight, Parameters.UseGKReduktion, Parameters.DistanceToMainMeridian, Tmp);
                    
                    // East and North come from the 2D attachment with the reduced horizontal
                    // distance. The 3D attachment with the rescaled SD is used only for its
                    // height, because its East and North are overwritten right after.
                    IxmeTix.Berechnung.CCalc.polarAnhaengen2D(Koordinate, Measurement.Observation.Hz, Tmp, ref Globe);
                    // This writes the reduced SD into the caller's measurement. Streckenabriss
                    // later reads this reduced value, and the restore loop puts the original back.
                    Measurement.Observation.SD = Measurement.Observation.SD / Tmpsaver * Tmp;
                    IxmeTix.Berechnung.CCalc.polarAnhaengen3D(Koordinate, Measurement.Observation.Hz, Measurement.Observation.SD, Measurement.Observation.V, HeightOfInstrument, Measurement.Observation.TH, refCoef, ref Locale);
                    Locale.dEast = Globe.dEast;
                    Locale.dNorth = Globe.dNorth;
                    // The local and control copies share PointNo, and the pairing below relies on
                    // that. With duplicate point numbers, GetPointFromArray always pairs with the
                    // first match.
                    Point LokP = new Point();

                    LokP.PointNo = Measurement.Point.PointNo;
                    LokP.Type = Measurement.Point.Type;

                    LokP.East = Locale.dEast;
                    LokP.North = Locale.dNorth;
                    LokP.Elevation = Locale.dHeight;
                    LokalSystem.Add(LokP);
                    Point GlobP = new Point();
                    GlobP.PointNo = Measurement.Point.PointNo;
                    GlobP.Type = Measurement.Point.Type;
                    GlobP.East = Measurement.Point.East;
                    GlobP.North = Measurement.Point.North;
                    GlobP.Elevation = Measurement.Point.Elevation;

                    GlobalSystem.Add(GlobP);
                    nAnzahlP++;
                }
            }

            Point[] LocalePoints = LokalSystem.ToArray();
            Point[] GlobePoints = GlobalSystem.ToArray();
            int nokp = 0;

            // Both centroids are averaged over the same control points. With no control points
            // nokp stays 0 and the averages become NaN, but the empty sum loop then leaves
            // rNenner1 at 0 and 1008 is thrown.
            for (int i = 0; i < LocalePoints.Length; i++)
            {
                rEastOld = rEastOld + LocalePoints[i].East;
                rNorthOld = rNorthOld + LocalePoints[i].North;
                nokp++;
            }
            rEastOld = rEastOld / nokp;
            rNorthOld = rNorthOld / nokp;
            nokp = 0;
            for (int i = 0; i < GlobePoints.Length; i++)
            {
                rEastNew = rEastNew + GlobePoints[i].East;
                rNorthNew = rNorthNew + GlobePoints[i].North;
                nokp++;
            }
            rEastNew = rEastNew / nokp;
            rNorthNew = rNorthNew / nokp;
            TRANSPAR PSFLocal = InitialiseTransformationParameters();
            PSFLocal.rEastOld = rEastOld;
            PSFLocal.rNorthOld = rNorthOld;

            PSFLocal.rEastNew = rEastNew;
            PSFLocal.rNorthNew = rNorthNew;

            // Least-squares sums for the similarity transform on centred coordinates: rA = Σ(x·X +
            // y·Y)/Σ(x² + y²) and rO = Σ(y·X − x·Y)/Σ(x² + y²), with lower case local and upper
            // case control. Example: local x = −1, +1 and control X = −2, +2, with all y and Y =
            // 0, give rA = 4/2 = 2 and rO = 0, meaning scale 2 and no rotation.
            for (int i = 0; i < GlobePoints.Length; i++)
            {
                Point GlobPkt = GlobePoints[i];
                Point Kp = GetPointFromArray(GlobePoints[i].PointNo, LocalePoints);

                rx_m = Kp.East - rEastOld;
                ry_m = Kp.North - rNorthOld;
                rx_a = GlobPkt.East - rEastNew;
                ry_a = GlobPkt.North - rNorthNew;
                rq = rq + (rx_m * rx_m) + (ry_m * ry_m);
                rvx_vy = rvx_vy + (ry_m * ry_a);
                rvx_vx = rvx_vx + (rx_m * rx_a);
                rvy_vx = rvy_vx + (ry_m * rx_a);
                rvx_vy2 = rvx_vy2 + (rx_m * ry_a);
                rNenner1 = rNenner1 + (rx_m * rx_m) + (ry_m * ry_m);
            }
            // rNenner1 is zero only when all control points coincide in the local system or there
            // are none; in that case no rotation or scale can be determined.
            if (rNenner1 > 0.0)
            {
                PSFLocal.rA = (rvx_vy + rvx_vx) / rNenner1;
                PSFLocal.rO = (rvy_vx - rvx_vy2) / rNenner1;
                // The orientation is the angle of the vector (rA, rO), and the scale is its
                // length. rPhi2 and rM2 are copies of these.
                PSFLocal.rPhi1 = IxmeTix.Berechnung.CCalc.AnpassungWinkel(Math.Atan2(PSFLocal.rO, PSFLocal.rA));
                PSFLocal.rPhi2 = PSFLocal.rPhi1;
                PSFLocal.rM1 = Math.Sqrt(Math.Pow(PSFLocal.rO, 2.0) + Math.Pow(PSFLocal.rA, 2.0));
            }
            else
                throw new StationSetup_Exception("Control points are identical", 1008);

            // Redundancy is two equations per point minus four unknowns (two shifts, rotation and
            // scale), or minus three without scale. Example: three points with scale give 2, and
            // two points with scale give 0.
            nRedundanz = 2 * nAnzahlP - 4;

            if (UseScale == false)
            {
                // Dividing by the length leaves a pure rotation. In the example above, rA = 2 and
                // rO = 0 become rA = 1 with scale 1, and the redundancy rises by one.
                PSFLocal.rA = PSFLocal.rA / PSFLocal.rM1;
                PSFLocal.rO = PSFLocal.rO / PSFLocal.rM1;
                PSFLocal.rM1 = 1.0;
                nRedundanz = 2 * nAnzahlP - 3;
            }
            PSFLocal.rM2 = PSFLocal.rM1;

            // Each local control point is transformed and compared with its control coordinates.
            // dEast and dNorth are control minus transformed, and their squares add into rvy_vy2.
            // LokEast, LokNorth and LokElevation are taken from the control point Kp.
            for (int i = 0; i < GlobePoints.Length; i++)
            {
                Point Kp = GetPointFromArray(LocalePoints[i].PointNo, GlobePoints);
                Point ptCalc = TransformPointHelmert(LocalePoints[i], PSFLocal);
                 Residues Resid = new Residues();                 Resid.PktNr = ptCalc.PointNo;
                Resid.dEast = (Kp.East - ptCalc.East);                 Resid.dNorth = (Kp.North - ptCalc.North);
                Resid.NewEast = ptCalc.East;                 Resid.NewNorth = ptCalc.North;
                Resid.NewElevation = ptCalc.Elevation;                 Resid.LokEast = Kp.East;
                Resid.LokNorth = Kp.North;                 Resid.LokElevation = Kp.Elevation;
                Result.ResiduesList.Add(Resid); 
                rvy_vy2 = rvy_vy2 + Math.Pow(Resid.dEast, 2.0) + Math.Pow(Resid.dNorth, 2.0);
            }

            // With zero or negative redundancy the fit passes exactly through the points, so the
            // deviations are set to 0. MeanPointError and MeanPointError_Wolf keep their defaults
            // in this branch.
            if (nRedundanz < 1)
            {
                Result.StandardDeviationEast = 0;
                Result.StandardDeviationNorth = 0;
                Result.StandardDeviationEast_Wolf = 0;
                Result.StandardDeviationNorth_Wolf = 0;
            }
            else
            {
                // One sigma from all coordinate residuals serves for both East and North, and the
                // mean point error is that sigma times √2. The Wolf values multiply it by √(1/n +
                // d²/Σ(x² + y²)), where d² = rEastOld² + rNorthOld² is the squared distance from
                // the local centroid to the station at the local origin, so a station far outside
                // the control points gets a larger value.
                Result.StandardDeviationEast = Math.Sqrt(rvy_vy2 / nRedundanz);
                Result.StandardDeviationNorth = Math.Sqrt(rvy_vy2 / nRedundanz);
                Result.MeanPointError = Result.StandardDeviationEast * Math.Sqrt(2.0);
                double nAs = Convert.ToDouble(nAnzahlP);
                Result.StandardDeviationEast_Wolf = Result.StandardDeviationEast * Math.Sqrt(1.0 / nAs + (((rNorthOld * rNorthOld) + (rEastOld * rEastOld)) / (rq)));
                Result.StandardDeviationNorth_Wolf = Result.StandardDeviationEast_Wolf;
                Result.MeanPointError_Wolf = Math.Sqrt(Math.Pow(Result.StandardDeviationEast_Wolf, 2) + Math.Pow(Result.StandardDeviationNorth_Wolf, 2));
            }
            #endregion

            //transform station into global cartesian system
            Point KpStation = new Point(StationName, 0, 0, 0, Point.PointType.e3D);
            // The station is the local origin transformed into the control system. Its elevation
            // from this call is 0 and is replaced further down by CalcStandpunkthoehe.
            Result.StationPoint = TransformPointHelmert(KpStation, PSFLocal);

            //push calculation results into results-object
            if (UseScale == true)
                Result.Mode = StationingMode.HELMERT_WITH_SCALE;
            else
                Result.Mode = StationingMode.HELMERT_WITHOUT_SCALE;

            Result.Orientation = PSFLocal.rPhi1;
            Result.Scale = PSFLocal.rM1;
            // The result holds the caller's measurement objects, so the restore loop below also
            // restores what the caller sees.
            Result.MeasurementList = MeasurementList;//original measurments 
            // Only measurements flagged UseElevation feed the station elevation and the height
            // summary, whether or not they are control points.
            List<Measurement> MeasListElevation = new List<Measurement>();
            foreach (Measurement Meas in MeasurementList)
            {
                if (Meas.UseElevation)
                {
                    MeasListElevation.Add(Meas);
                }
            }
            Measurement[] MeasurementForElevationList = MeasListElevation.ToArray();

            double StandardDeviationElevation = double.NaN;
            double distlimit = Parameters.DistLimit;
            // CalcStandpunkthoehe returns the weighted mean station elevation and passes the Wolf
            // elevation deviation out through its out argument.
            Result.StationPoint.Elevation = CalcStandpunkthoehe(MeasurementForElevationList, HeightOfInstrument, refCoef, WeightExpElev, distlimit, out StandardDeviationElevation);
            Result.StandardDeviationElevation_Wolf = StandardDeviationElevation;

            //fill all public measue values and calculate additionally values
            Measurement[] MeasurementUsedForPositionList = GetArrayOfMeasuredItemsForPossition(MeasurementList, GlobePoints);

            //Elevationarray
            ErgebnisHoehenabriss[] methodResultElevations = new ErgebnisHoehenabriss[0];
            // Hoehenabriss has to run after the station elevation is set, because each dH is
            // measured against Result.StationPoint.Elevation.
            methodResultElevations = Hoehenabriss(MeasurementForElevationList, Result.StationPoint, HeightOfInstrument, refCoef);
            //delta elevation for this method
            Result = AssociateElevationSummaryResultsToCalculationResult(Result, methodResultElevations);

            //Calculatien correctinons of vert. angle
            CorrectionOfVerticalAngle[] listCorrOfVAngle = CalculateCorrectionsOfVerticalAngle(methodResultElevations, MeasurementForElevationList, Result.StationPoint, HeightOfInstrument, refCoef);
            // Vertical angle corrections use the same height summary rows and the adopted station
            // point. Their dV values are written into matching residues by point number.
            Result = AssociateVerticalAngleCorrectionResultsToCalculationResult(Result, listCorrOfVAngle);


            // The whole list is passed, but a measurement only counts if its point number appears
            // in the height summary, so only UseElevation points contribute.
            Result.StandardDeviationElevation = CalculateStandarddevisionOfElevation(MeasurementList, methodResultElevations, WeightExpElev);

            //Distancearray
            ErgebnisStreckenAbriss[] methodResultDistances = new ErgebnisStreckenAbriss[0];
            // Distances and directions are checked only for control points. The checks use the
            // reduced SD together with the fitted scale and orientation.
            methodResultDistances = Streckenabriss(MeasurementUsedForPositionList, Result.StationPoint, Result.Scale, Parameters);
            Result = AssociateDistanceSummaryResultsToCalculationResult(Result, methodResultDistances);
            //Directionsarray
            ErgebnisRichtungsAbriss[] methodResultDirections = new ErgebnisRichtungsAbriss[0];
            methodResultDirections = Richtungsabriss(MeasurementUsedForPositionList, Result.StationPoint, Result.Orientation);
            Result = AssociateDirectionSummaryResultsToCalculationResult(Result, methodResultDirections);

            #region return old measurments

            // The caller's Hz, V and SD are put back from the copy saved at the same index, so
            // duplicate point numbers keep their own values.
            for (int i = 0; i < Result.MeasurementList.Count; i++)
            {
                string cID = Result.MeasurementList[i].Observation.PointNo;
                for (int j = 0; j < TempMeasurementlist.Length; j++)
                {
                    if (j == i && TempMeasurementlist[j].Observation.PointNo == cID)
                    {
                        Result.MeasurementList[i].Observation.Hz = TempMeasurementlist[j].Observation.Hz;
                        Result.MeasurementList[i].Observation.V = TempMeasurementlist[j].Observation.V;
                        Result.MeasurementList[i].Observation.SD = TempMeasurementlist[j].Observation.SD;
                        break;
                    }
                }
            }



            #endregion
            // FillUpResidues runs last so that measurements that received no residue from any step
            // still get an empty entry.
            Result = FillUpResidues(Result);
            return Result;
        }
        
        /// <summary>
        /// Orients the instrument at a station with given coordinates. The orientation is a
        /// distance-weighted mean of bearing minus observed Hz, and the optional scale is a
        /// weighted ratio of grid to measured horizontal distance. Residues, the station elevation
        /// (when any measurement has UseElevation) and back-computed position residues follow, and
        /// the caller's observations are restored last.
        /// </summary>
        private static StationResult OrientationAtKnownStation(string StationName, MeasurementList MeasurementList, Point Station, double HeightOfInstrument, double refCoef, bool UseScale, bool IncludeHeight, StationingParameters Parameters)
        {
            //exception if no height should be used
            if (IncludeHeight == false)
            {
                throw new Exception("The method or operation is not implemented yet.");
            }
            // These sigma checks run before any measurement is changed, so failing them leaves the
            // caller's list untouched.
            if (double.IsNaN(Parameters.SigmaHz))
            {
                throw new StationSetup_Exception("No standarddeviation for Hz - direction declared!", 1013);
            }
            if (double.IsNaN(Parameters.SigmaCentering))
            {
                throw new StationSetup_Exception("No standarddeviation for centering accuracy declared!", 1014);
            }

            //initialising the result
            StationResult Result = new StationResult();

            #region fixing signs fixing signs

            // Same save-and-flip as in Helmert. The copies are written back by index at the end.
            Measurement[] TempMeasurementlist = new Measurement[MeasurementList.Count];

            //fixing the wrong signs in V and Hz for calculation
            for (int i = 0; i < MeasurementList.Count; i++)
            {
                //if totalstation mesures with fault sign's, the signs wil be fixed and a temporary list will be used for calculation
                Measurement Original = MeasurementList[i];
                Measurement Saved = new Measurement();
                Saved.Observation = new Observation();
                Saved.Point = new Point();
                Saved.Observation.Hz = Original.Observation.Hz;
                Saved.Observation.V = Original.Observation.V;
                Saved.Observation.SD = Original.Observation.SD;
                Saved.Observation.PointNo = Original.Observation.PointNo;
                Saved.Observation.Prismcorrection = Original.Observation.Prismcorrection;
                Saved.Observation.TH = Original.Observation.TH;
                Saved.Point.East = Original.Point.East;
                Saved.Point.Elevation = Original.Point.Elevation;
                Saved.Point.North = Original.Point.North;
                Saved.Point.PointNo = Original.Point.PointNo;
                Saved.Point.Type = Original.Point.Type;
                Saved.UseDirections = Original.UseDirections;
                Saved.UseDistances = Original.UseDistances;
                Saved.UseElevation = Original.UseElevation;
                TempMeasurementlist[i] = Saved;

                if (MeasurementList[i].Observation.V > Math.PI)
                {
                    MeasurementList[i].Observation.Hz = MeasurementList[i].Observation.Hz - Math.PI;
                    MeasurementList[i].Observation.V = (2 * Math.PI) - MeasurementList[i].Observation.V;
                    if (MeasurementList[i].Observation.Hz < 0.0)
                        MeasurementList[i].Observation.Hz = MeasurementList[i].Observation.Hz + (2 * Math.PI);
                }
            }
            #endregion
            #region check possibility of calculation
            TRANSPAR TransformationsPar = InitialiseTransformationParameters();

            //check possibility
            if (Orient_CheckOrientationPossible(MeasurementList) == false)
            {
                throw new StationSetup_Exception("Not enough observations for orientation available!", 1012);
            }

            // Only measurements with SD, Hz, East and North all present are kept. The check above
            // guarantees that at least one remains.
            Measurement[] MeasurementArray = GetArrayOfMeasuredItemsForPossition(MeasurementList);

            #endregion
            #region calculate orientation

            //calc orientation
            double rPhi;
            double rt;
            double rSIGt = 0;
            double rN = 0;
            double rn = 0;
            double rn2 = 0;
            double rVar = 0;
            double rm;
            double rDiff;
            double rVg = 0;
            double rVgm = 0;
            double rSumDirection = 0;
            double rSumScale = 0;
            int nRedundanz = 0;
            bool lNeuBerechnung = true;
            // Holds the orientation from the first direction used. Later values are taken relative
            // to it, so orientations lying on both sides of the 0/2π seam are averaged as small
            // signed differences.
            double ra_horizontweight = 0;


            IxmeTix.CCommon.Coo3D LocaleStationPoint = new IxmeTix.CCommon.Coo3D();
            LocaleStationPoint.dEast = Station.East;
            LocaleStationPoint.dNorth = Station.North;
            LocaleStationPoint.dHeight = Station.Elevation;

            // Each point with UseDirections adds its orientation difference rPhi, weighted by the
            // grid distance rm. Example: orientations 0.10 and 0.12 at 100 and 300 give reference
            // 0.10, differences 0 and 0.02, a weighted mean of 300·0.02/400 = 0.015, and an
            // orientation of 0.115.
            for (int i = 0; i < MeasurementArray.Length; i++)
            {
                if (MeasurementArray[i].UseDirections == true)
                {
                    IxmeTix.CCommon.Coo3D Locale = new IxmeTix.CCommon.Coo3D();
                    Locale.dEast = MeasurementArray[i].Point.East;
                    Locale.dNorth = MeasurementArray[i].Point.North;
                    Locale.dHeight = MeasurementArray[i].Point.Elevation;

                    rt = IxmeTix.Berechnung.CCalc.Riwi(LocaleStationPoint, Locale);
                    rm = IxmeTix.Berechnung.CCalc.Abstand2D(LocaleStationPoint, Locale);
                    if (lNeuBerechnung == true)
                    {
                        ra_horizontweight = IxmeTix.Berechnung.CCalc.AnpassungWinkel(rt - MeasurementArray[i].Observation.Hz);
                        lNeuBerechnung = false;
                    }
                    rVg = rm;
                    rPhi = IxmeTix.Berechnung.CCalc.AnpassungWinkel(IxmeTix.Berechnung.CCalc.AnpassungWinkel(rt - MeasurementArray[i].Observation.Hz) - ra_horizontweight + Math.PI) - Math.PI;
                    rVgm = rVgm + (rVg * rPhi);
                    rSIGt = rSIGt + rVg;
                    if (UseScale == true)
                    {
                        // Scale = Σ(rm/rVar·rm²)/Σrm², a mean of grid over reduced measured
                        // horizontal distance weighted by rm². Example: a single point with rm =
                        // 100 and rVar = 99.99 gives about 1.0001.
                        rVar = Math.Sin(MeasurementArray[i].Observation.V) * MeasurementArray[i].Observation.SD;
                        rVar = ProjectionCorrections(Parameters.UseHeightReduction, Parameters.MediumHeight, Parameters.UseGKReduktion, Parameters.DistanceToMainMeridian, rVar);

                        rn2 = rm * rm;
                        rN = rN + (rm / rVar * rn2);
                        rn = rn + rn2;
                    }
                }
            }
            // If no point uses directions, rSIGt and rVgm stay 0 and the orientation is built from
            // the initial 0 values.
            if (rSIGt > 0.0)
                rVgm = rVgm / rSIGt;

            TransformationsPar.rPhi1 = IxmeTix.Berechnung.CCalc.AnpassungWinkel(ra_horizontweight + rVgm);
            TransformationsPar.rPhi2 = TransformationsPar.rPhi1;

            // Without scale, or when no point contributed to rn, the scale stays 1.
            TransformationsPar.rM1 = 1.0;
            if (UseScale && rn > 0.0)
                TransformationsPar.rM1 = rN / rn;

            #endregion

            //push calculation results into astation result object
            Result.MeasurementList = MeasurementList;
            if (UseScale == true)
                Result.Mode = StationingMode.STATION_SUMMRY_WITH_SCALE;
            else
                Result.Mode = StationingMode.STATION_SUMMRY_WITHOUT_SCALE;
            Result.Orientation = TransformationsPar.rPhi1;
            Result.Scale = TransformationsPar.rM1;
            Result.StationPoint = Station;

            #region calculate standarddeviations

            // Every measurement in MeasurementArray gets a residue, including those without
            // UseDirections. dHz is its orientation minus the final one, and dSd is the grid
            // distance minus the reduced measured distance times the scale. rSIGt is reset because
            // it now sums the reduced distances that weight each dHz².
            ResiduesList ResiduesList = new ResiduesList(); rSIGt = 0;
            for (int i = 0; i < MeasurementArray.Length; i++)
            {
                Residues Resid = new Residues();
                IxmeTix.CCommon.Coo3D Locale = new IxmeTix.CCommon.Coo3D();
                Locale.dEast = MeasurementArray[i].Point.East;
                Locale.dNorth = MeasurementArray[i].Point.North;
                Locale.dHeight = MeasurementArray[i].Point.Elevation;
                rt = IxmeTix.Berechnung.CCalc.Riwi(LocaleStationPoint, Locale);
                rm = IxmeTix.Berechnung.CCalc.Abstand2D(LocaleStationPoint, Locale);

                Resid.PktNr = MeasurementArray[i].Point.PointNo;
                double horGemessen = IxmeTix.Berechnung.CCalc.AnpassungWinkel(rt - MeasurementArray[i].Observation.Hz);
                Resid.dHz = IxmeTix.Berechnung.CCalc.AnpassungWinkel(horGemessen - TransformationsPar.rPhi1 + Math.PI) - Math.PI;
                // The measurement is looked up again by point number, so with duplicate numbers
                // the first measurement's V and SD are used.
                Measurement cMeasurement = null;
                for (int m = 0; m < MeasurementArray.Length; m++)
                {
                    if (Resid.PktNr == MeasurementArray[m].Point.PointNo)
                    {
                        cMeasurement = MeasurementArray[m];
                        break;
                    }
                }
                rDiff =Math.Sin(cMeasurement.Observation.V) * cMeasurement.Observation.SD;
                rDiff = ProjectionCorrections(Parameters.UseHeightReduction, Parameters.MediumHeight, Parameters.UseGKReduktion, Parameters.DistanceToMainMeridian, rDiff);

                Resid.dSd = rm - (rDiff * TransformationsPar.rM1);
                rVg = rDiff;
                rSumDirection = rSumDirection + (Resid.dHz * Resid.dHz * rVg);
                rSIGt = rSIGt + rVg;

                if (UseScale == true)
                {
                    // Scale spread: (scale − rm/rDiff)² weighted by rm², summed for
                    // StandardDeviationScale.
                    double dScale = rm/rDiff;
                    rVar = (TransformationsPar.rM1 - (dScale)) * (TransformationsPar.rM1 - (dScale));
                    rVar = rVar * rm * rm;
                    rSumScale = rSumScale + rVar;
                }

                ResiduesList.Add(Resid);
            }
            Result.ResiduesList = ResiduesList;

            // Redundancy here is simply the number of points, and one is subtracted in the
            // divisors. With a single point both deviations keep their defaults.
            // StandardDeviationOrientation = √(Σw·dHz² / Σw / (n − 1)), and the scale deviation
            // divides by rn, the Σrm² from the orientation loop.
            nRedundanz = MeasurementArray.Length;

            if ((rSIGt > 0.0) && (nRedundanz > 1))
                Result.StandardDeviationOrientation = Math.Sqrt(rSumDirection / rSIGt / (nRedundanz - 1));
            if (UseScale == true)
            {
                if ((rSumScale > 0) && (nRedundanz > 1))
                    Result.StandardDeviationScale = Math.Sqrt(rSumScale / rn / (nRedundanz - 1));
            }

            #endregion
            #region calculate elevation of stationpoint

            // SD is reduced here for every measurement. Elevation measurements are scaled by the
            // ratio of reduced to unreduced horizontal distance, and the rest by the value
            // ProjectionCorrections returns for a distance of 1. ProjectionCorrections is linear,
            // so both forms apply the same factor. If SD·sin V is 0, the ratio S1/S2 is not a
            // number.
            List<Measurement> MeasListElevation = new List<Measurement>();
            foreach (Measurement Meas in MeasurementList)
            { 
                if (Meas.UseElevation)
                {
                    //fake 3s distance for calculation
                    double S1 = Meas.Observation.SD;
                    //convert 3D to 2D (reverse)
                    double S2 = Meas.Observation.SD * Math.Sin(Meas.Observation.V);
                    double S3 = ProjectionCorrections(Parameters.UseHeightReduction, Parameters.MediumHeight, Parameters.UseGKReduktion, Parameters.DistanceToMainMeridian, S2);
                    Meas.Observation.SD = (S1 / S2) * S3;
                    MeasListElevation.Add(Meas);
                }
                else
                {
                    Meas.Observation.SD = Meas.Observation.SD * ProjectionCorrections(Parameters.UseHeightReduction, Parameters.MediumHeight, Parameters.UseGKReduktion, Parameters.DistanceToMainMeridian, 1.0);
                }
            }

            Measurement[] MeasurementForElevationList = MeasListElevation.ToArray();
            // Without any UseElevation measurement the station keeps the given elevation, and
            // neither elevation deviation is set.
            if (MeasurementForElevationList.Length != 0)
            {
                double StandardDeviationElevation = double.NaN;

                double distlimit = Parameters.DistLimit;
                Result.StationPoint.Elevation = CalcStandpunkthoehe(MeasurementForElevationList, HeightOfInstrument, refCoef, WeightExpElev, distlimit, out StandardDeviationElevation);
                Result.StandardDeviationElevation_Wolf = StandardDeviationElevation;
            }


            if (MeasurementForElevationList.Length != 0)
            {
                //Elevationarray
                ErgebnisHoehenabriss[] methodResultElevations = new ErgebnisHoehenabriss[0];
                methodResultElevations = Hoehenabriss(MeasurementForElevationList, Result.StationPoint, HeightOfInstrument, refCoef);
                //delta elevation for this method
                Result = AssociateElevationSummaryResultsToCalculationResult(Result, methodResultElevations);

                //Calculatien correctinons of vert. angle
                CorrectionOfVerticalAngle[] listCorrOfVAngle = CalculateCorrectionsOfVerticalAngle(methodResultElevations, MeasurementForElevationList, Result.StationPoint, HeightOfInstrument, refCoef);
                Result = AssociateVerticalAngleCorrectionResultsToCalculationResult(Result, listCorrOfVAngle);

                Result.StandardDeviationElevation = CalculateStandarddevisionOfElevation(MeasurementList, methodResultElevations, WeightExpElev);

            }

            #endregion
            #region calculate residues in stationpoint
            // Runs before the restore, so the back-computation sees the flipped angles and reduced
            // distances.
            Result = CalcResiduesInStationAtKnownPoint(Result, StationName, Station, HeightOfInstrument, refCoef, UseScale);

            #region return old measurments

            // Same by-index restore as in Helmert, for the same saved copies.
            for (int i = 0; i < Result.MeasurementList.Count; i++)
            {
                string cID = Result.MeasurementList[i].Observation.PointNo;
                for (int j = 0; j < TempMeasurementlist.Length; j++)
                {
                    if (j == i && TempMeasurementlist[j].Observation.PointNo == cID)
                    {
                        Result.MeasurementList[i].Observation.Hz = TempMeasurementlist[j].Observation.Hz;
                        Result.MeasurementList[i].Observation.V = TempMeasurementlist[j].Observation.V;
                        Result.MeasurementList[i].Observation.SD = TempMeasurementlist[j].Observation.SD;
                        break;
                    }
                }
            }
            #endregion
            #endregion
            Result = FillUpResidues(Result);
            return Result;
        }

        /// <summary>
        /// Back-computes each residue's target from the given station using Hz + orientation, the
        /// current V and SD, the result's scale and the refraction coefficient. It stores known
        /// minus computed coordinates in dEast and dNorth. Each residue point number comes from the
        /// same measurement list, so GetActuallyMeasurement finds a match.
        /// </summary>
        private static StationResult CalcResiduesInStationAtKnownPoint(StationResult Result, string StationName, Point Station, double HeightOfInstrument, double refCoef, bool UseScale)
        {
            Residues[] ResiduesArray = Result.ResiduesList.ToArray();
            Measurement[] MeasurementArray = Result.MeasurementList.ToArray();

            for (int i = 0; i < ResiduesArray.Length; i++)
            {
                Measurement Measure = GetActuallyMeasurement(MeasurementArray, ResiduesArray[i].PktNr);
                double Hz = Measure.Observation.Hz + Result.Orientation;
                double V = Measure.Observation.V;
                double SD = Measure.Observation.SD;
                IxmeTix.CCommon.Coo3D Locstationspunkt = new IxmeTix.CCommon.Coo3D();
                IxmeTix.CCommon.Coo3D locPkt = new IxmeTix.CCommon.Coo3D();
                IxmeTix.CCommon.Coo3D locRueckPkt = new IxmeTix.CCommon.Coo3D();

                Locstationspunkt.dEast = Station.East;
                Locstationspunkt.dNorth = Station.North;
                Locstationspunkt.dHeight = Station.Elevation;

                locPkt.dEast = Measure.Point.East;
                locPkt.dNorth = Measure.Point.North;
                locPkt.dHeight = Measure.Point.Elevation;

                IxmeTix.Berechnung.CCalc.polarAnhaengen3D(Locstationspunkt, Hz, SD, V, HeightOfInstrument, Measure.Observation.TH, ref locRueckPkt, Result.Scale, refCoef);

                double Residue_dX = locPkt.dEast - locRueckPkt.dEast;
                double Residue_dY = locPkt.dNorth - locRueckPkt.dNorth;
                // A point lacking either directions or distances gets NaN, because one observation
                // type alone does not fix a position.
                if (Measure.UseDirections == false || Measure.UseDistances == false)
                {
                    Residue_dX = double.NaN;
                    Residue_dY = double.NaN;
                }
                ResiduesArray[i].dEast = Residue_dX;
                ResiduesArray[i].dNorth = Residue_dY;
            }
            // The edited array is copied into a new ResiduesList, which replaces the result's
            // list.
            ResiduesList res = new ResiduesList();
            for (int i = 0; i < ResiduesArray.Length; i++)
            {
                res.Add(ResiduesArray[i]);
            }
            Result.ResiduesList = res;
            return Result;
        }

        /// <summary>
        /// Linear search by Point.PointNo. It returns the first match, or null when there is none.
        /// </summary>
        private static Measurement GetActuallyMeasurement(Measurement[] Measurements, string ID)
        {
            for (int i = 0; i < Measurements.Length; i++)
            {
                if (ID == Measurements[i].Point.PointNo)
                {
                    return Measurements[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns d·(1 − H/R + y²/(2R²)), where H is MedianElevation and y is
        /// DistanceToMainMeridian. A switched-off reduction counts its value as 0; a switched-on
        /// reduction with a NaN value throws 1015 or 1016. Example: d = 100 and H = 500 give about
        /// 99.9922; d = 100 and y = 100000 give about 100.0123. Passing d = 1 returns the factor
        /// itself.
        /// </summary>
        private static double ProjectionCorrections(bool ElevationReduktion, double MedianElevation, bool GKReduktion, double DistanceToMainMeridian, double MeasuredDistance)
        {
            double Result = MeasuredDistance;

            double MedianElev = MedianElevation;
            double DistToMainMM = DistanceToMainMeridian;
            double Tmp = 0.0;
            if (ElevationReduktion == false)
            {
                MedianElev = 0;
            }
            else
            {
                if (double.IsNaN(MedianElev))
                {
                    throw new StationSetup_Exception("No median Elevation for reduction declared!", 1015);
                }
            }

            if (GKReduktion == false)
            {
                DistToMainMM = 0;
            }
            else
            {
                if (double.IsNaN(DistToMainMM))
                {
                    throw new StationSetup_Exception("No median distance to main meridian, for reduction declared!", 1016);
                }
            }

            Tmp = Result * ((-1 * (MedianElev/RadiusOfEarth)+(Math.Pow(DistToMainMM,2) / (2*Math.Pow(RadiusOfEarth,2)))));

            return Result + Tmp;
        }
        /// <summary>
        /// Weight = 1/(σ_T²·10⁶ + (σ_A/d·1000)²), combining the direction sigma with the centering
        /// sigma divided by the distance. Example: d = 100, σ_A = 0.001 and σ_T = 0.3 give 0.01 and
        /// 90000.0001, so a weight of about 1.11e-5. A distance within 1e-6 of zero gives weight 0,
        /// and a sum at or below 1e-6 is returned without inversion.
        /// </summary>
        private static double GetHzWeight(StationingParameters Parameters, double HD)
        {
            double rZentrWert = Parameters.SigmaCentering;
            double rRichtungsWert = Parameters.SigmaHz;

            #region Max
            double d = HD;        // [m]
            double sigma_A = rZentrWert;        // [m]
            double sigma_T = rRichtungsWert;      // [mgon]
            double Gewicht;

            if (Math.Abs(d) <= 1.0e-6)
            {
                Gewicht = 0.0;
            }
            else
            {
                double verg_Streck = sigma_A / d * 1000.0;
                Gewicht = sigma_T * sigma_T * 1.0e+6 + verg_Streck * verg_Streck;
                if (Gewicht > 1.0e-6)
                {
                    Gewicht = 1.0 / Gewicht;
                }
            }
            #endregion     

            return Gewicht;
        }

        /// <summary>
        /// True when at least one measurement has Hz, SD, East and North all non-NaN. This is the
        /// same test GetArrayOfMeasuredItemsForPossition applies, so that array is non-empty
        /// afterwards.
        /// </summary>
        private static bool Orient_CheckOrientationPossible(MeasurementList MeasureList)
        {
            int nAnzahl = 0;
            foreach (Measurement SingleMeasurement in MeasureList)
            {
                if (!double.IsNaN(SingleMeasurement.Observation.Hz) && !double.IsNaN(SingleMeasurement.Observation.SD) && !double.IsNaN(SingleMeasurement.Point.East) && !double.IsNaN(SingleMeasurement.Point.North))
                {
                    nAnzahl++;
                }
            }
            if (nAnzahl > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds an empty residue for each measurement whose Observation.PointNo has no residue yet.
        /// Residues from the other steps carry Point.PointNo, so a measurement counts as covered
        /// only when the two numbers agree. The local c is a found flag that hides the static field
        /// c.
        /// </summary>
        private static StationResult FillUpResidues(StationResult Result)
        {
            List<Residues> fillUpList = new List<Residues>();
            int c = 0;
            foreach (Measurement Measure in Result.MeasurementList)
            {
                c = 0;
                foreach (Residues Resid in Result.ResiduesList)
                {
                    if (Measure.Observation.PointNo == Resid.PktNr)
                    {
                        c = 1;
                        break;
                    } 
                }
                if (c < 1)
                {
                    Residues Resid = new Residues();
                    Resid.PktNr = Measure.Observation.PointNo;
                    fillUpList.Add(Resid);   
                }
            }
            if (fillUpList.Count > 0)
            {
                Residues[] fu = fillUpList.ToArray();
                for (int i = 0; i < fu.Length; i++)
                {
                    Result.ResiduesList.Add(fu[i]);
                }   
            }
            return Result;
        }

        /// <summary>
        /// Writes each direction correction into the first residue with the same point number;
        /// directions without a matching residue are dropped. The array is then copied into a new
        /// ResiduesList so the changed entries become the result's list.
        /// </summary>
        private static StationResult AssociateDirectionSummaryResultsToCalculationResult(StationResult CalculationResult, ErgebnisRichtungsAbriss[] ResultOfDirectionSummary)
        {
            Residues[] ResiduesArray = CalculationResult.ResiduesList.ToArray();

            for (int i = 0; i < ResultOfDirectionSummary.Length; i++)
            {
                for (int j = 0; j < ResiduesArray.Length; j++)
                {
                    if (ResiduesArray[j].PktNr == ResultOfDirectionSummary[i].Punktnummer)
                    {
                        ResiduesArray[j].dHz = ResultOfDirectionSummary[i].Verbesserung;
                        break;
                    }
                }
            }
            //parese resides back
            ResiduesList res = new ResiduesList();
            for (int i = 0; i < ResiduesArray.Length; i++)
            {
                res.Add(ResiduesArray[i]);
            }
            CalculationResult.ResiduesList = res;
            return CalculationResult;
        }

        /// <summary>
        /// Direction summary with one entry per measurement, in input order. t_ik is the grid
        /// bearing from station to point, t_iOK is the observed Hz plus Orientierung, and
        /// Verbesserung is their signed difference. Example: a Verbesserung of 0.0001 at a
        /// horizontal distance of 200 gives dQuer = 0.02.
        /// </summary>
        public static ErgebnisRichtungsAbriss[] Richtungsabriss(Measurement[] MeasurementList, Point Station, double Orientierung)
        {
            ErgebnisRichtungsAbriss[] Ergebnis;
            int nAnzahl = MeasurementList.Length;
            double[] gemessenRichtung = new double[nAnzahl];
            double[] gemessenHz = new double[nAnzahl];
            double[] Querkomponente = new double[nAnzahl];
            IxmeTix.CCommon.Coo3D singleStation = new IxmeTix.CCommon.Coo3D();
            singleStation.dEast = Station.East;
            singleStation.dNorth = Station.North; 
            singleStation.dHeight = Station.Elevation;


            for (int i = 0; i < nAnzahl; i++)
            {
                double t_ik = IxmeTix.Berechnung.CCalc.Riwi2(singleStation.dEast, singleStation.dNorth, MeasurementList[i].Point.East, MeasurementList[i].Point.North);
                double rQuer = Math.Sin(MeasurementList[i].Observation.V) * MeasurementList[i].Observation.SD;
                gemessenRichtung[i] = t_ik;
                gemessenHz[i] = MeasurementList[i].Observation.Hz;
                Querkomponente[i] = rQuer;
            }

            Ergebnis = new ErgebnisRichtungsAbriss[nAnzahl];

            //returning the result
            for (int i = 0; i < nAnzahl; i++)
            {
                Ergebnis[i].Punktnummer = MeasurementList[i].Point.PointNo;
                Ergebnis[i].RichtungGemessen = MeasurementList[i].Observation.Hz;
                Ergebnis[i].t_ik = gemessenRichtung[i];
                Ergebnis[i].t_iOK = IxmeTix.Berechnung.CCalc.AnpassungWinkel(MeasurementList[i].Observation.Hz + Orientierung);
                Ergebnis[i].Verbesserung = IxmeTix.Berechnung.CCalc.AnpassungWinkel(Ergebnis[i].t_ik - Ergebnis[i].t_iOK + Math.PI) - Math.PI;
                Ergebnis[i].dQuer = Ergebnis[i].Verbesserung * Querkomponente[i];
            }

            return Ergebnis;
        }

        /// <summary>
        /// Weighted RMS of the height summary. Each dH is weighted by 1/(SD·sin V)^WeightExp, taken
        /// from the first measurement with the same point number, and the result is √(Σw·dH² / Σw /
        /// (k − 1)). Example: with WeightExp 2, dH = ±0.01 at horizontal distances of 50 give w =
        /// 0.0004 and √(8e-8/0.0008/1) = 0.01. With one or no matched point it returns 0.
        /// </summary>
        private static double CalculateStandarddevisionOfElevation(MeasurementList MeasurementList, ErgebnisHoehenabriss[] ResultElevatiionSummery, double WeightExp)
        {
            double UpperTemplate = 0;
            double LowerTemplate = 0;
            double V = 0;
            double SD = 0;
            double dH = 0;
            double W = 0;

            double Result = double.NaN;

            int AmountMeasurementUsedForCalculation = 0;

            Measurement[] MeasurementsArray = MeasurementList.ToArray();

            for (int k = 0; k < ResultElevatiionSummery.Length; k++)
            {
                V = 0; SD = 0; dH = 0; W = 0;
                for (int i = 0; i < MeasurementsArray.Length; i++)
                {
                    if (MeasurementsArray[i].Point.PointNo == ResultElevatiionSummery[k].Punktnummer)
                    {
                        V = MeasurementsArray[i].Observation.V;
                        SD = MeasurementsArray[i].Observation.SD;
                        dH = ResultElevatiionSummery[k].dH;
                        W = 1.0 / (Math.Pow(Math.Sin(V) * SD, WeightExp));
                        UpperTemplate = UpperTemplate + Math.Pow(dH, 2) * W;
                        LowerTemplate = LowerTemplate + W;
                        AmountMeasurementUsedForCalculation++;
                        break;
                    }
                }
            }

            if (AmountMeasurementUsedForCalculation > 1)
            {
                Result = Math.Sqrt(UpperTemplate / LowerTemplate /(AmountMeasurementUsedForCalculation - 1));
            }
            else
            {
                Result = 0;
            } 

            return Result;
        }

        /// <summary>
        /// Works like the direction association but copies dV from the vertical angle corrections
        /// into the first residue with the same point number.
        /// </summary>
        private static StationResult AssociateVerticalAngleCorrectionResultsToCalculationResult(StationResult CalculationResult, CorrectionOfVerticalAngle[] corrOfVAngle)
        {
            Residues[] ResiduesArray = CalculationResult.ResiduesList.ToArray();

            for (int i = 0; i < corrOfVAngle.Length; i++)
            {
                for (int j = 0; j < ResiduesArray.Length; j++)
                {
                    if (ResiduesArray[j].PktNr == corrOfVAngle[i].PointNo)
                    {
                        ResiduesArray[j].dV = corrOfVAngle[i].dV;
                        break;
                    }
                }
            }
            //parese resides back
            ResiduesList res = new ResiduesList();
            for (int i = 0; i < ResiduesArray.Length; i++)
            {
                res.Add(ResiduesArray[i]);
            }
            CalculationResult.ResiduesList = res;
            return CalculationResult;

        }

        /// <summary>
        /// For each height summary row, finds the first measurement with the same point number and
        /// gets from GetVAngleFromGivenPoints the vertical angle implied by the station, SD,
        /// instrument and target heights and refraction. dV is that angle minus the observed V.
        /// Rows without a matching measurement stay at default values.
        /// </summary>
        private static CorrectionOfVerticalAngle[] CalculateCorrectionsOfVerticalAngle(ErgebnisHoehenabriss[] ResultElevationSummery, Measurement[] Measurementlist, Point Station, double InstrHeight, double RefraktionCoef)
        {
            CorrectionOfVerticalAngle[] Result = new CorrectionOfVerticalAngle[ResultElevationSummery.Length];
            IxmeTix.CCommon.Coo3D StationPoint = new IxmeTix.CCommon.Coo3D();
            IxmeTix.CCommon.Coo3D POint = new IxmeTix.CCommon.Coo3D();
            StationPoint.dEast = Station.East;
            StationPoint.dNorth = Station.North;
            StationPoint.dHeight = Station.Elevation;
            for (int i = 0; i < ResultElevationSummery.Length; i++)
            {
                POint = new IxmeTix.CCommon.Coo3D();
                for (int j = 0; j < Measurementlist.Length; j++)
                {
                    if (Measurementlist[j].Point.PointNo == ResultElevationSummery[i].Punktnummer)
                    {
                        POint.dEast = Measurementlist[j].Point.East;
                        POint.dNorth = Measurementlist[j].Point.North;
                        POint.dHeight = Measurementlist[j].Point.Elevation;
                        double cAngleV = IxmeTix.Berechnung.CCalc.GetVAngleFromGivenPoints(StationPoint, Measurementlist[j].Observation.SD, InstrHeight, Measurementlist[j].Observation.TH, RefraktionCoef, POint);
                        Result[i].PointNo = Measurementlist[j].Point.PointNo;
                        Result[i].NativeV = Measurementlist[j].Observation.V;
                        Result[i].CorrV = cAngleV;
                        Result[i].dV = Result[i].CorrV - Result[i].NativeV;
                        break;
                    }   
                }
            }
            return Result;
        }

        /// <summary>
        /// Unlike the other Associate methods, this first appends an empty residue for every height
        /// point not yet listed, so points used only for elevation get a row. It then copies each
        /// dH into the first residue with the same point number.
        /// </summary>
        private static StationResult AssociateElevationSummaryResultsToCalculationResult(StationResult CalculationResult, ErgebnisHoehenabriss[] ResultOfElevationSummary)
        {
            //fill up 
            int k = 0;

            for (int i = 0; i < ResultOfElevationSummary.Length; i++)
            { 
                k = 0;
                foreach (Residues Resid in CalculationResult.ResiduesList)
                {//sarch for residue in alread exist list
                    if (ResultOfElevationSummary[i].Punktnummer == Resid.PktNr)
                    {
                        k = 1;
                        break;
                    }
                }
                if (k < 1)
                {//add last value in residue list if not exist
                    Residues NewResidue = new Residues();
                    NewResidue.PktNr = ResultOfElevationSummary[i].Punktnummer;
                    CalculationResult.ResiduesList.Add(NewResidue);
                }
            }

            Residues[] ResiduesArray = CalculationResult.ResiduesList.ToArray();

            for (int i = 0; i < ResultOfElevationSummary.Length; i++)
            {
                for (int j = 0; j < ResiduesArray.Length; j++)
                {
                    if (ResiduesArray[j].PktNr == ResultOfElevationSummary[i].Punktnummer)
                    {
                        ResiduesArray[j].dElevation = ResultOfElevationSummary[i].dH;
                        break;
                    } 
                }
            }
            //parese resides back
            ResiduesList res = new ResiduesList();
            for (int i = 0; i < ResiduesArray.Length; i++)
            {
                res.Add(ResiduesArray[i]);
            }
            CalculationResult.ResiduesList = res;
            return CalculationResult;
        }

        /// <summary>
        /// For each target, the station elevation it implies is its known elevation minus the
        /// measured height difference, and dH is that value minus the adopted station elevation.
        /// Example: a known height of 105.00 and a measured difference of 4.98 imply 100.02, so dH
        /// = 0.02 against a station at 100.00.
        /// </summary>
        private static ErgebnisHoehenabriss[] Hoehenabriss(Measurement[] ListOfMeasurement, Point Standpunkt, double Instrumentenhoehe, double Refraktionskoeffizient)
        {
            ErgebnisHoehenabriss[] Ergebnis = new ErgebnisHoehenabriss[ListOfMeasurement.Length];

            IxmeTix.CCommon.Coo3D StandpunktDreiD = new IxmeTix.CCommon.Coo3D();
            StandpunktDreiD.dEast = Standpunkt.East;
            StandpunktDreiD.dNorth = Standpunkt.North;
            StandpunktDreiD.dHeight = Standpunkt.Elevation;

            for (int i = 0; i < ListOfMeasurement.Length; i++)
            {
                Ergebnis[i].Punktnummer = ListOfMeasurement[i].Point.PointNo;
                Ergebnis[i].SD = ListOfMeasurement[i].Observation.SD;
                Ergebnis[i].V = ListOfMeasurement[i].Observation.V;
                Ergebnis[i].H_gegeben = ListOfMeasurement[i].Point.Elevation;

                IxmeTix.CCommon.Coo3D OriginPointDreiD = new IxmeTix.CCommon.Coo3D();
                IxmeTix.CCommon.Coo3D PointDreiD = new IxmeTix.CCommon.Coo3D();
                OriginPointDreiD.dEast = 0;
                OriginPointDreiD.dNorth = 0;
                OriginPointDreiD.dHeight = 0;

                // Only dHeight of the attached point is read. Its horizontal part, and so the
                // direction argument 1, is not used further.
                IxmeTix.Berechnung.CCalc.polarAnhaengen3D(OriginPointDreiD, 1, Ergebnis[i].SD, Ergebnis[i].V, Instrumentenhoehe, ListOfMeasurement[i].Observation.TH, Refraktionskoeffizient, ref PointDreiD);

                Ergebnis[i].DeltaH_gemessen = PointDreiD.dHeight;
                Ergebnis[i].H_berechnet = Ergebnis[i].H_gegeben - Ergebnis[i].DeltaH_gemessen;
                Ergebnis[i].dH = Ergebnis[i].H_berechnet - StandpunktDreiD.dHeight;
            }
            return Ergebnis;
        }

        /// <summary>
        /// An empty distance summary throws 1010. Otherwise each dS goes into the first residue
        /// with the same point number.
        /// </summary>
        private static StationResult AssociateDistanceSummaryResultsToCalculationResult(StationResult CalculationResult, ErgebnisStreckenAbriss[] ResutlOfDistanceSummary)
        {
            if (ResutlOfDistanceSummary.Length < 1)
            {
                throw new StationSetup_Exception("Error while calculation the distance summary!", 1010);
            }
            Residues[] ResiduesArray = CalculationResult.ResiduesList.ToArray();

            for (int i = 0; i < ResutlOfDistanceSummary.Length; i++)
            {
                for (int j = 0; j < ResiduesArray.Length; j++)
                {
                    if (ResiduesArray[j].PktNr == ResutlOfDistanceSummary[i].Punktnummer)
                    {
                        ResiduesArray[j].dSd = ResutlOfDistanceSummary[i].dS;
                        break;
                    } 
                }
            }
            //parese resides back
            ResiduesList res = new ResiduesList();
            for (int i = 0; i < ResiduesArray.Length; i++)
            {
                res.Add(ResiduesArray[i]);
            }
            CalculationResult.ResiduesList = res;
            return CalculationResult;
        }

        /// <summary>
        /// The measured horizontal distance SD·sin V is multiplied by the scale and compared with
        /// the grid distance; dS = grid − measured. Example: SD = 100.02, V = π/2 and scale 0.9999
        /// give about 100.010, so a grid distance of 100.000 yields dS ≈ −0.010.
        /// </summary>
        private static ErgebnisStreckenAbriss[] Streckenabriss(Measurement[] ListOfMeasurement, Point Standpunkt, double scale, StationingParameters Parameters)
        {
            ErgebnisStreckenAbriss[] Ergebnis = new ErgebnisStreckenAbriss[ListOfMeasurement.Length];

            IxmeTix.CCommon.Coo3D StandpunktDreiD = new IxmeTix.CCommon.Coo3D();
            StandpunktDreiD.dEast = Standpunkt.East;
            StandpunktDreiD.dNorth = Standpunkt.North;
            StandpunktDreiD.dHeight = Standpunkt.Elevation;

            for (int i = 0; i < ListOfMeasurement.Length; i++)
            {
                IxmeTix.CCommon.Coo3D PunktDreiD = new IxmeTix.CCommon.Coo3D();
                PunktDreiD.dEast = ListOfMeasurement[i].Point.East;
                PunktDreiD.dNorth = ListOfMeasurement[i].Point.North;
                PunktDreiD.dHeight = ListOfMeasurement[i].Point.Elevation;

                Ergebnis[i].Punktnummer = ListOfMeasurement[i].Point.PointNo;
                Ergebnis[i].SD = ListOfMeasurement[i].Observation.SD;
                Ergebnis[i].V = ListOfMeasurement[i].Observation.V;
                Ergebnis[i].HD_gemessen = Math.Sin(Ergebnis[i].V) * Ergebnis[i].SD;
                Ergebnis[i].HD_gemessen = Ergebnis[i].HD_gemessen * scale;
                Ergebnis[i].HD_berechnet = IxmeTix.Berechnung.CCalc.Abstand2D(StandpunktDreiD, PunktDreiD);
                Ergebnis[i].dS = Ergebnis[i].HD_berechnet - Ergebnis[i].HD_gemessen;
            }
            return Ergebnis;
        }
        //filters the measurements of all used points
        private static Measurement[] GetArrayOfMeasuredItemsForPossition(MeasurementList MeasurementList, Point[] UsedPoints)
        {
            // Output follows the order of UsedPoints and takes the first measurement per point
            // number, so repeated numbers in UsedPoints yield the same measurement more than once.
            List<Measurement> MesList = new List<Measurement>();
            for (int i = 0; i < UsedPoints.Length; i++)
            {
                foreach (Measurement Measure in MeasurementList)
                {
                    if (Measure.Point.PointNo == UsedPoints[i].PointNo)
                    {
                        MesList.Add(Measure);
                        break;
                    }
                }
            }
            return MesList.ToArray();
        }

        /// <summary>
        /// Keeps measurements with SD, Hz, East and North all non-NaN, in list order. Flags such as
        /// UseDirections are not considered here.
        /// </summary>
        public static Measurement[] GetArrayOfMeasuredItemsForPossition(MeasurementList MeasurementList)
        {
            List<Measurement> MList = new List<Measurement>();
            foreach (Measurement Measure in MeasurementList)
            {
                if (!double.IsNaN(Measure.Observation.SD)
                    && !double.IsNaN(Measure.Observation.Hz)
                    && !double.IsNaN(Measure.Point.East)
                    && !double.IsNaN(Measure.Point.North))
                {
                    MList.Add(Measure);
                }
            }
            return MList.ToArray();
        }

        /// <summary>
        /// Weighted mean of the station elevation implied by each measurement, with weights from
        /// GetDHWeight or GetDHWeight_2 depending on the static mode. The Wolf elevation deviation
        /// is returned through the out parameter.
        /// </summary>
        private static double CalcStandpunkthoehe(Measurement[] MeasList, double Instrumentenhoehe, double Refraktion, double WeightExp, double distlimit, out double StandardDeviationElevation)
        {
            double Result = 0;
            double rGewichtsSumme = 0;
            // Sigma inputs for the height weight. rsig1 = 0.001 + SD·1e-6, so SD = 100 gives
            // 0.0011, and rsig2 is 0.0003 converted by GrdToRad.
            double rSigmaAtan = 1.0 / 1.0e+6;
            double rSigmaCentr = Toolbox.CConvert.AngleConversion.GrdToRad(0.0003);
            double rJ = 0.001;
            double rSig = double.NaN;
            StandardDeviationElevation = double.NaN;

            double rA = Result;
            double sumr = 0;
            if (MeasList.Length < 0)
            {
                throw new StationSetup_Exception("Not enough observations for elevation calculation available!", 1009);
            }
            ElevationCalculationParameters[] ElevationCalculationParams = new ElevationCalculationParameters[MeasList.Length];
            for (int i = 0; i < MeasList.Length; i++)
            {
                #region Elevation calc new
                double Gelevation = double.NaN;
                IxmeTix.CCommon.Coo3D stationpoint = new IxmeTix.CCommon.Coo3D();
                stationpoint.dEast = 0;
                stationpoint.dNorth = 0;
                stationpoint.dHeight = 0;

                IxmeTix.CCommon.Coo3D point = new IxmeTix.CCommon.Coo3D();
                // The target height relative to the station comes from an attachment at the origin
                // with direction 3.0, scale 1 and the refraction coefficient. Only dHeight is
                // used, and Gelevation is the target elevation minus it.
                IxmeTix.Berechnung.CCalc.polarAnhaengen3D(stationpoint, 3.0, MeasList[i].Observation.SD, MeasList[i].Observation.V, Instrumentenhoehe, MeasList[i].Observation.TH, ref point, 1.0, Refraktion);

                Gelevation = MeasList[i].Point.Elevation - point.dHeight;
                #endregion

                ElevationCalculationParams[i].average = 0;
                // average adds the instrument height back, and rMean below adds it too, so the
                // residuals do not depend on it.
                ElevationCalculationParams[i].average = Gelevation + Instrumentenhoehe;
                double rsig2 = rSigmaCentr;

                double rsig1 = rJ + (MeasList[i].Observation.SD * rSigmaAtan);
                double rGewicht = double.NaN;
                // Which weight function is used depends on the static flag set by the public
                // overload, not on any argument of this method.
                if (!useExtentedWeightCalculation) {
                    rGewicht = IxmeTix.Berechnung.CStation.GetDHWeight(rsig2, rsig1, MeasList[i].Observation.V, MeasList[i].Observation.SD, WeightExp, distlimit);
                } else {
                    rGewicht = IxmeTix.Berechnung.CStation.GetDHWeight_2(rsig2, rsig1, MeasList[i].Observation.V, MeasList[i].Observation.SD, n, c);
                }
                
                ElevationCalculationParams[i].weight = 0;
                ElevationCalculationParams[i].residual = 0;
                ElevationCalculationParams[i].av_mal_weight = 0;
                ElevationCalculationParams[i].weight = rGewicht;
                ElevationCalculationParams[i].av_mal_weight = ElevationCalculationParams[i].weight * ElevationCalculationParams[i].average;
                sumr = sumr + ElevationCalculationParams[i].average;

                rGewichtsSumme = rGewichtsSumme + rGewicht;
                rA = rA + (Gelevation * rGewicht);
            }

            // Mean with the instrument height added, so that it can be compared directly with each
            // average.
            double rMean = rA / rGewichtsSumme + Instrumentenhoehe;

            rSig = 0;
            for (int j = 0; j < ElevationCalculationParams.Length; j++)
            {
                ElevationCalculationParams[j].weight_mal_Residue_quad = 0;
                // Residuals are scaled by 1000, and the final deviation is divided by 1000 again.
                ElevationCalculationParams[j].residual = ((ElevationCalculationParams[j].average - rMean) * 1000.0);
                ElevationCalculationParams[j].weight_mal_Residue_quad = ElevationCalculationParams[j].weight * Math.Pow(ElevationCalculationParams[j].residual , 2.0);
                rSig = rSig + ElevationCalculationParams[j].weight_mal_Residue_quad;
            }

            double rSigma0 = 0;
            // sigma0 = √(Σw·r² / (n − 1)), and the deviation is sigma0/√Σw/1000. Example: two
            // weights of 1 with values 100.000 and 100.004 give residuals ±2 (after scaling),
            // sigma0 = √8 ≈ 2.828 and a deviation of 2.0/1000 = 0.002. With a single measurement
            // this is 0/0, and the deviation is NaN.
            if (ElevationCalculationParams.Length != 0)
                rSigma0 = Math.Sqrt(rSig / (ElevationCalculationParams.Length - 1));
            StandardDeviationElevation = rSigma0 / Math.Sqrt(rGewichtsSumme) / 1000;

            // The returned elevation is the weighted mean without the instrument height. An empty
            // list gives 0/0, which is NaN.
            return rA / rGewichtsSumme;
        }

        /// <summary>
        /// Applies East = E' + rA·dx + rO·dy and North = N' + rA·dy − rO·dx, with dx and dy taken
        /// from the old centroid and E' and N' the new centroid. Elevation, PointNo and Type are
        /// copied unchanged. Example: rA = 1, rO = 0 and centroids (0,0) and (10,20) map (0,0) to
        /// (10,20).
        /// </summary>
        private static Point TransformPointHelmert(Point PointInGlobSystem, TRANSPAR Transformationsparameter)
        {
            Point Result = new Point();
            Result.East = double.NaN;
            Result.North = double.NaN;
            Result.PointNo = PointInGlobSystem.PointNo;
            Result.Type = PointInGlobSystem.Type;
            Result.Elevation = PointInGlobSystem.Elevation;

            Result.East = Transformationsparameter.rEastNew + (Transformationsparameter.rA * (PointInGlobSystem.East - Transformationsparameter.rEastOld)) + (Transformationsparameter.rO * (PointInGlobSystem.North - Transformationsparameter.rNorthOld));
            Result.North = Transformationsparameter.rNorthNew + (Transformationsparameter.rA * (PointInGlobSystem.North - Transformationsparameter.rNorthOld)) - (Transformationsparameter.rO * (PointInGlobSystem.East - Transformationsparameter.rEastOld));
            return Result;
        }

        /// <summary>
        /// Identity state: rA and both scales are 1 and every other field is 0, so
        /// TransformPointHelmert leaves a point unchanged until the fields are filled.
        /// </summary>
        private static TRANSPAR InitialiseTransformationParameters()
        {
            TRANSPAR Transformationsparameter = new TRANSPAR();
            Transformationsparameter.rEastOld = 0;
            Transformationsparameter.rEastNew = 0;
            Transformationsparameter.rNorthOld = 0;
            Transformationsparameter.rNorthNew = 0;
            Transformationsparameter.rHeightOld = 0;
            Transformationsparameter.rHeightNew = 0;
            Transformationsparameter.rA = 1;
            Transformationsparameter.rO = 0;

            Transformationsparameter.rA1 = 1;
            Transformationsparameter.rO1 = 0;

            Transformationsparameter.rM1 = 1;
            Transformationsparameter.rM2 = 1;

            Transformationsparameter.rPhi1 = 0;
            Transformationsparameter.rPhi2 = 0;

            Transformationsparameter.rEast0 = 0;
            Transformationsparameter.rNorth0 = 0;
            Transformationsparameter.rHeightPhi1 = 0;
            Transformationsparameter.rHeightPhi2 = 0;
            Transformationsparameter.rHeightEast = 0;
            Transformationsparameter.rHeightNorth = 0;
            return Transformationsparameter;
        }

        /// <summary>
        /// Returns the first point with the given PointNo and throws 1007 when none matches.
        /// </summary>
        private static Point GetPointFromArray(string PointID, Point[] PointArray)
        {
            for (int i = 0; i < PointArray.Length; i++)
            {
                if (PointArray[i].PointNo == PointID)
                {
                    return PointArray[i];
                }
            }
            throw new StationSetup_Exception("The point you where looking fore is in the declared list not available!", 1007);
        }
        #endregion
    }
}
