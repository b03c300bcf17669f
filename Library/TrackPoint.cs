using System;
using System.Text;

using AlneLor.TalvoDor.Constants;

using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Helper;

using System.Data.Common;
using System.Data.SQLite;

/// <summary>
/// Result point of a trafo job, stored in a database table.
/// </summary>
internal class TrackPoint
    : AlneLor.Data.Transformation.TrafoResultPoint, IIdentifiable
{
    private int mnId;
    private string mvrTableName = "trafo_result_point";
    private int mnTrafoJobId = -1;
    private DatabaseContext context;
    private int mnrTransactionId;
    private string mvrName;
    private string mvrCode;
    private string mvrComment;
    private string mvrChordName;
    private double mvrMeasuredCant;
    private double mvrMeasuredCantRef;
    private double mvrMeasuredDeltaHeight;
    private Side mvrMeasuredHeightRefSide;
    private Side mvrMeasuredHorRefSide;
    private double mvrMeasuredLateral;
    private double mvrMeasuredRefLateral;
    private double mvrLinePointEast;
    private double mvrLinePointNorth;
    private double mvrLinePointElevation;
    private double mvrMeasuredPointEast;
    private double mvrMeasuredPointNorth;
    private double mvrMeasuredPointElevation;
    private double mvrMeasuredPointLeftEast;
    private double mvrMeasuredPointLeftNorth;
    private double mvrMeasuredPointLeftElevation;
    private double mvrMeasuredPointRightEast;
    private double mvrMeasuredPointRightNorth;
    private double mvrMeasuredPointRightElevation;
    private double mvrRefPointEast;
    private double mvrRefPointNorth;
    private double mvrRefPointElevation;
    private double mvrRefPointLeftEast;
    private double mvrRefPointLeftNorth;
    private double mvrRefPointLeftElevation;
    private double mvrRefPointRightEast;
    private double mvrRefPointRightNorth;
    private double mvrRefPointRightElevation;
    private double mvrChainageOnAxis;
    private double mvrChainageGlobalKmLine;
    private double mvrChainageInternalKmLine;
    private RwPointType mvrPointType;
    private double mvrMeasGauge;
    private double mvrRefGauge;
    private double mvrGaugeExtensionLeft;
    private double mvrGaugeExtensionRight;
    private double mvrRailInclinationLeft;
    private double mvrRailInclinationRight;
    private double mvrDeltaLateralLeft;
    private double mvrDeltaLateralRight;
    private double mvrDeltaHeightLeft;
    private double mvrDeltaHeightRight;
    private double mvrDeltaHeightHorAlign;
    private double mvrRadiusHorAlign;
    private double mvrHorDirection;
    private double mvrSlopePercent;
    private double mvrRadiusVertAlign;
    private double mvrLateralCanted;
    private double mvrDeltaHeightCanted;
    private DateTime mvrTimestamp;

    /// <summary>
    /// Initializes the point with its database.
    /// </summary>
    /// <param name="abSql">The database.</param>
    /// <param name="abInitAndLock">Lock flag of the table.</param>
    public TrackPoint(DatabaseContext abSql, bool abInitAndLock)
    {
        // Only the database is kept here. The lock flag is passed in but not stored.
        context = abSql;
    }

    /// <summary>
    /// Initializes the point with the values of a database row.
    /// </summary>
    public TrackPoint(int abId,
        int abTrafoJobId,
        string abName,
        string abCode,
        string abComment,
        string abChordName,
        double abChainageOnAxis,
        double abChainageGlobalKmLine,
        double abChainageInternalKmLine,
        double abLinePointEast,
        double abLinePointNorth,
        double abLinePointElevation,
        double abMeasuredPointEast,
        double abMeasuredPointNorth,
        double abMeasuredPointElevation,
        double abMeasuredPointLeftEast,
        double abMeasuredPointLeftNorth,
        double abMeasuredPointLeftElevation,
        double abMeasuredPointRightEast,
        double abMeasuredPointRightNorth,
        double abMeasuredPointRightElevation,
        double abRefPointEast,
        double abRefPointNorth,
        double abRefPointElevation,
        double abRefPointLeftEast,
        double abRefPointLeftNorth,
        double abRefPointLeftElevation,
        double abRefPointRightEast,
        double abRefPointRightNorth,
        double abRefPointRightElevation,
        double abMeasuredCant,
        double abMeasuredCantRef,
        double abMeasGauge,
        double abRefGauge,
        double abGaugeExtensionLeft,
        double abGaugeExtensionRight,
        double abMeasuredLateral,
        double abMeasuredRefLateral,
        double abMeasuredDeltaHeight,
        double abDeltaLateralLeft,
        double abDeltaHeightLeft,
        double abDeltaLateralRight,
        double abDeltaHeightRight,
        double abDeltaHeightHorAlign,
        double abRadiusHorAlign,
        double abHorDirection,
        double abRadiusVertAlign,
        double abLateralCanted,
        double abDeltaHeightCanted,
        double abRailInclinationLeft,
        double abRailInclinationRight,
        double abSlopePercent,
        RwPointType abPointType,
        Side abMeasuredHeightRefSide,
        Side abMeasuredHorRefSide,
        DateTime abTimestamp,
        int abTransactionId,
        DatabaseContext abSql,
        bool abLockTable)
        : this(abSql, abLockTable)
    {
        // This constructor only fills the fields from an existing row. It never writes to the
        // database, so no setter side effects happen while loading.
        mnId = abId;
        mnTrafoJobId = abTrafoJobId;
        mvrName = abName;
        mvrCode = abCode;
        mvrComment = abComment;
        mvrChordName = abChordName;
        mvrChainageOnAxis = abChainageOnAxis;
        mvrChainageInternalKmLine = abChainageInternalKmLine;
        mvrChainageGlobalKmLine = abChainageGlobalKmLine;
        mvrLinePointEast = abLinePointEast;
        mvrLinePointNorth = abLinePointNorth;
        mvrLinePointElevation = abLinePointElevation;
        mvrMeasuredPointEast = abMeasuredPointEast;
        mvrMeasuredPointNorth = abMeasuredPointNorth;
        mvrMeasuredPointElevation = abMeasuredPointElevation;
        mvrMeasuredPointLeftEast = abMeasuredPointLeftEast;
        mvrMeasuredPointLeftNorth = abMeasuredPointLeftNorth;
        mvrMeasuredPointLeftElevation = abMeasuredPointLeftElevation;
        mvrMeasuredPointRightEast = abMeasuredPointRightEast;
        mvrMeasuredPointRightNorth = abMeasuredPointRightNorth;
        mvrMeasuredPointRightElevation = abMeasuredPointRightElevation;
        mvrRefPointEast = abRefPointEast;
        mvrRefPointNorth = abRefPointNorth;
        mvrRefPointElevation = abRefPointElevation;
        mvrRefPointLeftEast = abRefPointLeftEast;
        mvrRefPointLeftNorth = abRefPointLeftNorth;
        mvrRefPointLeftElevation = abRefPointLeftElevation;
        mvrRefPointRightEast = abRefPointRightEast;
        mvrRefPointRightNorth = abRefPointRightNorth;
        mvrRefPointRightElevation = abRefPointRightElevation;
        mvrMeasuredCant = abMeasuredCant;
        mvrMeasuredCantRef = abMeasuredCantRef;
        mvrMeasGauge = abMeasGauge;
        mvrRefGauge = abRefGauge;
        mvrGaugeExtensionLeft = abGaugeExtensionLeft;
        mvrGaugeExtensionRight = abGaugeExtensionRight;
        mvrMeasuredLateral = abMeasuredLateral;
        mvrMeasuredRefLateral = abMeasuredRefLateral;
        mvrMeasuredDeltaHeight = abMeasuredDeltaHeight;
        mvrDeltaLateralLeft = abDeltaLateralLeft;
        mvrDeltaHeightLeft = abDeltaHeightLeft;
        mvrDeltaLateralRight = abDeltaLateralRight;
        mvrDeltaHeightRight = abDeltaHeightRight;
        mvrDeltaHeightHorAlign = abDeltaHeightHorAlign;
        mvrRadiusHorAlign = abRadiusHorAlign;
        mvrHorDirection = abHorDirection;
        mvrRadiusVertAlign = abRadiusVertAlign;
        mvrLateralCanted = abLateralCanted;
        mvrDeltaHeightCanted = abDeltaHeightCanted;
        mvrRailInclinationLeft = abRailInclinationLeft;
        mvrRailInclinationRight = abRailInclinationRight;
        mvrSlopePercent = abSlopePercent;
        mvrPointType = abPointType;
        mvrMeasuredHeightRefSide = abMeasuredHeightRefSide;
        mvrMeasuredHorRefSide = abMeasuredHorRefSide;
        mvrTimestamp = abTimestamp;
        // The transaction id read from the row is kept in memory only. Init replaces it with the
        // value from prGetTransactionIdForDB.
        prSetTransactionId(abTransactionId);
    }

    /// <summary>
    /// The identifier.
    /// </summary>
    public int Id { get { return mnId; } }

    /// <summary>
    /// Compares the identifier with the one of another record.
    /// </summary>
    public override bool Equals(object abObject)
    {
        TrackPoint loRecord = abObject as TrackPoint;
        if (loRecord != null)
        {
            return loRecord.Id == mnId;
        }
        return false;
    }

    /// <summary>
    /// The hash code is the identifier.
    /// </summary>
    public override int GetHashCode()
    {
        // The hash follows mnId, which changes on insert and on Delete. A point kept in a hash set
        // or used as a dictionary key across those calls will be looked up under the wrong hash.
        return mnId;
    }

    private void prSetTransactionId(int abTransactionId)
    {
        mnrTransactionId = abTransactionId;
    }

    private int prGetTransactionIdForDB()
    {
        return 0;
    }

/// <summary>
/// Initialize new trafo result point for insert.
/// </summary>
/// <param name="abTrafoJob">The trafo job of the point.</param>
/// <param name="abName">The name of point.</param>
/// <param name="abCode">The code of point.</param>
/// <param name="abComment">The description of point.</param>
/// <param name="abChordName">The chord name.</param>
/// <param name="abMeasuredCant">The measured real cant [m].</param>
/// <param name="abMeasuredCantRef">The measured real cant  at the reference cant side [m].</param>
/// <param name="abMeasuredDeltaHeight">The measured real delta height [m].</param>
/// <param name="abMeasuredHeightRefSide">The side of measured reference height coordinate..</param>
/// <param name="abMeasuredHorRefSide">The side of measured right reference position.</param>
/// <param name="abMeasuredLateral">The measured real distance from axis [m].</param>
/// <param name="abMeasuredRefLateral">The measured real distance from axis at the fixed point [m].</param>
/// <param name="abLinePointEast">The line point east coordinate [m].</param>
/// <param name="abLinePointNorth">The line point north coordinate [m].</param>
/// <param name="abLinePointElevation">The line point height coordinate [m].</param>
/// <param name="abMeasuredPointEast">The measured point east coordinate [m].</param>
/// <param name="abMeasuredPointNorth">The measured point north coordinate [m].</param>
/// <param name="abMeasuredPointElevation">The measured point height coordinate [m].</param>
/// <param name="abMeasuredPointLeftEast">The measured point left east coordinate [m].</param>
/// <param name="abMeasuredPointLeftNorth">The measured point left north coordinate [m].</param>
/// <param name="abMeasuredPointLeftElevation">The measured point left height coordinate [m].</param>
/// <param name="abMeasuredPointRightEast">The measured point right east coordinate [m].</param>
/// <param name="abMeasuredPointRightNorth">The measured point right north coordinate [m].</param>
/// <param name="abMeasuredPointRightElevation">The measured point right height coordinate [m].</param>
/// <param name="abRefPointEast">The reference point east coordinate [m].</param>
/// <param name="abRefPointNorth">The reference point north coordinate [m].</param>
/// <param name="abRefPointElevation">The reference point height coordinate [m].</param>
/// <param name="abRefPointLeftEast">The reference point left east coordinate [m].</param>
/// <param name="abRefPointLeftNorth">The reference point left north coordinate [m].</param>
/// <param name="abRefPointLeftElevation">The reference point left height coordinate [m].</param>
/// <param name="abRefPointRightEast">The reference point right east coordinate [m].</param>
/// <param name="abRefPointRightNorth">The reference point right north coordinate [m].</param>
/// <param name="abRefPointRightElevation">The reference point right height coordinate [m].</param>
/// <param name="abChainageOnAxis">The chainage of projection point on axis [m].</param>
/// <param name="abChainageGlobalKmLine">The global chainage of projection point at line [m].</param>
/// <param name="abChainageInternalKmLine">The internal chainage of projection point at line [m].</param>
/// <param name="abPointType">The type of point.</param>
/// <param name="abMeasGauge">The measured gauge [m].</param>
/// <param name="abRefGauge">The measured track gauge at the reference point [m].</param>
/// <param name="abGaugeExtensionLeft">The measured gauge extension left [m].</param>
/// <param name="abGaugeExtensionRight">The measured gauge extension right [m].</param>
/// <param name="abRailInclinationLeft">The measured rail inclination left.</param>
/// <param name="abRailInclinationRight">The measured rail inclination right.</param>
/// <param name="abDeltaLateralLeft">The measured delta lateral left.</param>
/// <param name="abDeltaLateralRight">The measured delta lateral right.</param>
/// <param name="abDeltaHeightLeft">The measured delta height left.</param>
/// <param name="abDeltaHeightRight">The measured delta height right.</param>
/// <param name="abDeltaHeightHorAlign">The measured delta height of the horizontal alignment.</param>
/// <param name="abRadiusHorAlign">The measured radius of horizontal alignment [m]</param>
/// <param name="abHorDirection">The horizontal direction.</param>
/// <param name="abSlopePercent">The measured slope in percent.</param>
/// <param name="abRadiusVertAlign">The measured radius of vertical alignment [m]</param>
/// <param name="abLateralCanted">The measured lateral at the canted portion. This value is essential for track alignment operation.</param>
/// <param name="abDeltaHeightCanted">The measured delta height at the canted portion. This value is essential for track alignment operation.</param>
/// <param name="abTimestamp">The time of last alteration.</param>
public override void Init(AlneLor.Data.Transformation.TrafoJob abTrafoJob, string abName,
string abCode,
string abComment,
string abChordName,
double abChainageOnAxis,
double abChainageGlobalKmLine,
double abChainageInternalKmLine,
double abLinePointEast,
double abLinePointNorth,
double abLinePointElevation,
double abMeasuredPointEast,
double abMeasuredPointNorth,
double abMeasuredPointElevation,
double abMeasuredPointLeftEast,
double abMeasuredPointLeftNorth,
double abMeasuredPointLeftElevation,
double abMeasuredPointRightEast,
double abMeasuredPointRightNorth,
double abMeasuredPointRightElevation,
double abRefPointEast,
double abRefPointNorth,
double abRefPointElevation,
double abRefPointLeftEast,
double abRefPointLeftNorth,
double abRefPointLeftElevation,
double abRefPointRightEast,
double abRefPointRightNorth,
double abRefPointRightElevation,
double abMeasuredCant,
double abMeasuredCantRef,
double abMeasGauge,
double abRefGauge,
double abGaugeExtensionLeft,
double abGaugeExtensionRight,
double abMeasuredLateral,
double abMeasuredRefLateral,
double abMeasuredDeltaHeight,
double abDeltaLateralLeft,
double abDeltaHeightLeft,
double abDeltaLateralRight,
double abDeltaHeightRight,
double abDeltaHeightHorAlign,
double abRadiusHorAlign,
double abHorDirection,
double abRadiusVertAlign,
double abLateralCanted,
double abDeltaHeightCanted,
double abRailInclinationLeft,
double abRailInclinationRight,
double abSlopePercent,
AlneLor.RwPointType abPointType,
AlneLor.Side abMeasuredHeightRefSide,
AlneLor.Side abMeasuredHorRefSide,
DateTime abTimestamp)
{
prInit(abTrafoJob,
abName,
abCode,
abComment,
abChordName,
abChainageOnAxis,
abChainageGlobalKmLine,
abChainageInternalKmLine,
abLinePointEast,
abLinePointNorth,
abLinePointElevation,
abMeasuredPointEast,
abMeasuredPointNorth,
abMeasuredPointElevation,
abMeasuredPointLeftEast,
abMeasuredPointLeftNorth,
abMeasuredPointLeftElevation,
abMeasuredPointRightEast,
abMeasuredPointRightNorth,
abMeasuredPointRightElevation,
abRefPointEast,
abRefPointNorth,
abRefPointElevation,
abRefPointLeftEast,
abRefPointLeftNorth,
abRefPointLeftElevation,
abRefPointRightEast,
abRefPointRightNorth,
abRefPointRightElevation,
abMeasuredCant,
abMeasuredCantRef,
abMeasGauge,
abRefGauge,
abGaugeExtensionLeft,
abGaugeExtensionRight,
abMeasuredLateral,
abMeasuredRefLateral,
abMeasuredDeltaHeight,
abDeltaLateralLeft,
abDeltaHeightLeft,
abDeltaLateralRight,
abDeltaHeightRight,
abDeltaHeightHorAlign,
abRadiusHorAlign,
abHorDirection,
abRadiusVertAlign,
abLateralCanted,
abDeltaHeightCanted,
abRailInclinationLeft,
abRailInclinationRight,
abSlopePercent,
abPointType,
abMeasuredHeightRefSide,
abMeasuredHorRefSide,
abTimestamp);
}

/// <summary>
/// Initialize new trafo result point for insert.
/// </summary>
/// <param name="abTrafoJob">The trafo job of the point.</param>
/// <param name="abName">The name of point.</param>
/// <param name="abCode">The code of point.</param>
/// <param name="abComment">The description of point.</param>
/// <param name="abChordName">The chord name.</param>
/// <param name="abMeasuredCant">The measured real cant [m].</param>
/// <param name="abMeasuredCantRef">The measured real cant  at the reference cant side [m].</param>
/// <param name="abMeasuredDeltaHeight">The measured real delta height [m].</param>
/// <param name="abMeasuredHeightRefSide">The side of measured reference height coordinate..</param>
/// <param name="abMeasuredHorRefSide">The side of measured right reference position.</param>
/// <param name="abMeasuredLateral">The measured real distance from axis [m].</param>
/// <param name="abMeasuredRefLateral">The measured real distance from axis at the fixed point [m].</param>
/// <param name="abLinePointEast">The line point east coordinate [m].</param>
/// <param name="abLinePointNorth">The line point north coordinate [m].</param>
/// <param name="abLinePointElevation">The line point height coordinate [m].</param>
/// <param name="abMeasuredPointEast">The measured point east coordinate [m].</param>
/// <param name="abMeasuredPointNorth">The measured point north coordinate [m].</param>
/// <param name="abMeasuredPointElevation">The measured point height coordinate [m].</param>
/// <param name="abMeasuredPointLeftEast">The measured point left east coordinate [m].</param>
/// <param name="abMeasuredPointLeftNorth">The measured point left north coordinate [m].</param>
/// <param name="abMeasuredPointLeftElevation">The measured point left height coordinate [m].</param>
/// <param name="abMeasuredPointRightEast">The measured point right east coordinate [m].</param>
/// <param name="abMeasuredPointRightNorth">The measured point right north coordinate [m].</param>
/// <param name="abMeasuredPointRightElevation">The measured point right height coordinate [m].</param>
/// <param name="abRefPointEast">The reference point east coordinate [m].</param>
/// <param name="abRefPointNorth">The reference point north coordinate [m].</param>
/// <param name="abRefPointElevation">The reference point height coordinate [m].</param>
/// <param name="abRefPointLeftEast">The reference point left east coordinate [m].</param>
/// <param name="abRefPointLeftNorth">The reference point left north coordinate [m].</param>
/// <param name="abRefPointLeftElevation">The reference point left height coordinate [m].</param>
/// <param name="abRefPointRightEast">The reference point right east coordinate [m].</param>
/// <param name="abRefPointRightNorth">The reference point right north coordinate [m].</param>
/// <param name="abRefPointRightElevation">The reference point right height coordinate [m].</param>
/// <param name="abChainageOnAxis">The chainage of projection point on axis [m].</param>
/// <param name="abChainageGlobalKmLine">The global chainage of projection point at line [m].</param>
/// <param name="abChainageInternalKmLine">The internal chainage of projection point at line [m].</param>
/// <param name="abPointType">The type of point.</param>
/// <param name="abMeasGauge">The measured gauge [m].</param>
/// <param name="abRefGauge">The measured track gauge at the reference point [m].</param>
/// <param name="abGaugeExtensionLeft">The measured gauge extension left [m].</param>
/// <param name="abGaugeExtensionRight">The measured gauge extension right [m].</param>
/// <param name="abRailInclinationLeft">The measured rail inclination left.</param>
/// <param name="abRailInclinationRight">The measured rail inclination right.</param>
/// <param name="abDeltaLateralLeft">The measured delta lateral left.</param>
/// <param name="abDeltaLateralRight">The measured delta lateral right.</param>
/// <param name="abDeltaHeightLeft">The measured delta height left.</param>
/// <param name="abDeltaHeightRight">The measured delta height right.</param>
/// <param name="abDeltaHeightHorAlign">The measured delta height of the horizontal alignment.</param>
/// <param name="abRadiusHorAlign">The measured radius of horizontal alignment [m]</param>
/// <param name="abHorDirection">The horizontal direction.</param>
/// <param name="abSlopePercent">The measured slope in percent.</param>
/// <param name="abRadiusVertAlign">The measured radius of vertical alignment [m]</param>
/// <param name="abLateralCanted">The measured lateral at the canted portion. This value is essential for track alignment operation.</param>
/// <param name="abDeltaHeightCanted">The measured delta height at the canted portion. This value is essential for track alignment operation.</param>
/// <param name="abTimestamp">The time of last alteration.</param>
private void prInit(AlneLor.Data.Transformation.TrafoJob abTrafoJob, string abName,
string abCode,
string abComment,
string abChordName,
double abChainageOnAxis,
double abChainageGlobalKmLine,
double abChainageInternalKmLine,
double abLinePointEast,
double abLinePointNorth,
double abLinePointElevation,
double abMeasuredPointEast,
double abMeasuredPointNorth,
double abMeasuredPointElevation,
double abMeasuredPointLeftEast,
double abMeasuredPointLeftNorth,
double abMeasuredPointLeftElevation,
double abMeasuredPointRightEast,
double abMeasuredPointRightNorth,
double abMeasuredPointRightElevation,
double abRefPointEast,
double abRefPointNorth,
double abRefPointElevation,
double abRefPointLeftEast,
double abRefPointLeftNorth,
double abRefPointLeftElevation,
double abRefPointRightEast,
double abRefPointRightNorth,
double abRefPointRightElevation,
double abMeasuredCant,
double abMeasuredCantRef,
double abMeasGauge,
double abRefGauge,
double abGaugeExtensionLeft,
double abGaugeExtensionRight,
double abMeasuredLateral,
double abMeasuredRefLateral,
double abMeasuredDeltaHeight,
double abDeltaLateralLeft,
double abDeltaHeightLeft,
double abDeltaLateralRight,
double abDeltaHeightRight,
double abDeltaHeightHorAlign,
double abRadiusHorAlign,
double abHorDirection,
double abRadiusVertAlign,
double abLateralCanted,
double abDeltaHeightCanted,
double abRailInclinationLeft,
double abRailInclinationRight,
double abSlopePercent,
AlneLor.RwPointType abPointType,
AlneLor.Side abMeasuredHeightRefSide,
AlneLor.Side abMeasuredHorRefSide,
DateTime abTimestamp)
{
// The job id starts at 0 and stays 0 when no job is given or the job is not IIdentifiable. The -1
// set at the field is always overwritten here, so a new row never stores -1.
mnTrafoJobId = 0;
// Name and code are normalized by DataChecker before they are stored. The Name setter writes its
// value as given, while the Code setter normalizes again.
mvrName = DataChecker.CreateValidPointName(abName);
mvrCode = DataChecker.CreateValidCode(abCode);

mvrComment = abComment;
mvrChordName = abChordName;

mvrChainageOnAxis = abChainageOnAxis;
mvrChainageInternalKmLine = abChainageInternalKmLine;
mvrChainageGlobalKmLine = abChainageGlobalKmLine;

mvrLinePointEast = abLinePointEast;
mvrLinePointNorth = abLinePointNorth;
mvrLinePointElevation = abLinePointElevation;

mvrMeasuredPointEast = abMeasuredPointEast;
mvrMeasuredPointNorth = abMeasuredPointNorth;
mvrMeasuredPointElevation = abMeasuredPointElevation;

mvrMeasuredPointLeftEast = abMeasuredPointLeftEast;
mvrMeasuredPointLeftNorth = abMeasuredPointLeftNorth;
mvrMeasuredPointLeftElevation = abMeasuredPointLeftElevation;

mvrMeasuredPointRightEast = abMeasuredPointRightEast;
mvrMeasuredPointRightNorth = abMeasuredPointRightNorth;
mvrMeasuredPointRightElevation = abMeasuredPointRightElevation;

mvrRefPointEast = abRefPointEast;
mvrRefPointNorth = abRefPointNorth;
mvrRefPointElevation = abRefPointElevation;

mvrRefPointLeftEast = abRefPointLeftEast;
mvrRefPointLeftNorth = abRefPointLeftNorth;
mvrRefPointLeftElevation = abRefPointLeftElevation;

mvrRefPointRightEast = abRefPointRightEast;
mvrRefPointRightNorth = abRefPointRightNorth;
mvrRefPointRightElevation = abRefPointRightElevation;

mvrMeasuredCant = abMeasuredCant;
mvrMeasuredCantRef = abMeasuredCantRef;

mvrMeasGauge = abMeasGauge;
mvrRefGauge = abRefGauge;
mvrGaugeExtensionLeft = abGaugeExtensionLeft;
mvrGaugeExtensionRight = abGaugeExtensionRight;

mvrMeasuredLateral = abMeasuredLateral;
mvrMeasuredRefLateral = abMeasuredRefLateral;
mvrMeasuredDeltaHeight = abMeasuredDeltaHeight;

mvrDeltaLateralLeft = abDeltaLateralLeft;
mvrDeltaHeightLeft = abDeltaHeightLeft;
mvrDeltaLateralRight = abDeltaLateralRight;
mvrDeltaHeightRight = abDeltaHeightRight;
mvrDeltaHeightHorAlign = abDeltaHeightHorAlign;
mvrRadiusHorAlign = abRadiusHorAlign;
mvrHorDirection = abHorDirection;
mvrRadiusVertAlign = abRadiusVertAlign;
mvrLateralCanted = abLateralCanted;
mvrDeltaHeightCanted = abDeltaHeightCanted;
mvrRailInclinationLeft = abRailInclinationLeft;
mvrRailInclinationRight = abRailInclinationRight;
mvrSlopePercent = abSlopePercent;

mvrPointType = abPointType;
mvrMeasuredHeightRefSide = abMeasuredHeightRefSide;
mvrMeasuredHorRefSide = abMeasuredHorRefSide;

mvrTimestamp = abTimestamp;

// Every row inserted here stores 0 as its transaction id, whatever id the object held before.
mnrTransactionId = prGetTransactionIdForDB();

if (abTrafoJob != null)
{
    if (abTrafoJob is IIdentifiable loTrafoJob)
    {
        mnTrafoJobId = loTrafoJob.Id;
    }
}

// insert to database
using (var loCmd = context.DbManager.Open(true))
{
    // The column list and the VALUES list are matched by position. A column added to one list must
    // be added to the other at the same place, or values land in the wrong columns.
    loCmd.CommandText =
        $"INSERT INTO {mvrTableName} (" +
        $"trafo_job_id," +
        $"name," +
        $"code," +
        $"comment," +
        $"chord_name," +
        $"measured_cant," +
        $"measured_cant_ref," +
        $"measured_delta_height," +
        $"measured_lateral," +
        $"measured_ref_lateral," +
        $"line_point_east," +
        $"line_point_north," +
        $"line_point_elevation," +
        $"measured_point_east," +
        $"measured_point_north," +
        $"measured_point_elevation," +
        $"measured_point_left_east," +
        $"measured_point_left_north," +
        $"measured_point_left_elevation," +
        $"measured_point_right_east," +
        $"measured_point_right_north," +
        $"measured_point_right_elevation," +
        $"ref_point_east," +
        $"ref_point_north," +
        $"ref_point_elevation," +
        $"ref_point_left_east," +
        $"ref_point_left_north," +
        $"ref_point_left_elevation," +
        $"ref_point_right_east," +
        $"ref_point_right_north," +
        $"ref_point_right_elevation," +
        $"chainage_on_axis," +
        $"chainage_global_kmline," +
        $"chainage_internal_kmline," +
        $"meas_gauge," +
        $"ref_gauge," +
        $"gauge_extension_left," +
        $"gauge_extension_right," +
        $"rail_inclination_left," +
        $"rail_inclination_right," +
        $"delta_lateral_left," +
        $"delta_lateral_right," +
        $"delta_height_left," +
        $"delta_height_right," +
        $"delta_height_hor_align," +
        $"radius_hor_align," +
        $"hor_direction," +
        $"slope_percent," +
        $"radius_vert_align," +
        $"lateral_canted," +
        $"delta_height_canted," +
        $"point_type," +
        $"measured_height_ref_side," +
        $"measured_hor_ref_side," +
        $"timestamp," +
        $"transaction_id" +
        $") VALUES (" +
        $"{mnTrafoJobId}," +
        $"@name," +
        $"@code," +
        $"@comment," +
        $"@chord_name," +
        $"{mvrMeasuredCant.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredCantRef.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredDeltaHeight.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredLateral.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredRefLateral.ToString(context.NumberFormat)}," +
        $"{mvrLinePointEast.ToString(context.NumberFormat)}," +
        $"{mvrLinePointNorth.ToString(context.NumberFormat)}," +
        $"{mvrLinePointElevation.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredPointEast.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredPointNorth.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredPointElevation.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredPointLeftEast.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredPointLeftNorth.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredPointLeftElevation.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredPointRightEast.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredPointRightNorth.ToString(context.NumberFormat)}," +
        $"{mvrMeasuredPointRightElevation.ToString(context.NumberFormat)}," +
        $"{mvrRefPointEast.ToString(context.NumberFormat)}," +
        $"{mvrRefPointNorth.ToString(context.NumberFormat)}," +
        $"{mvrRefPointElevation.ToString(context.NumberFormat)}," +
        $"{mvrRefPointLeftEast.ToString(context.NumberFormat)}," +
        $"{mvrRefPointLeftNorth.ToString(context.NumberFormat)}," +
        $"{mvrRefPointLeftElevation.ToString(context.NumberFormat)}," +
        $"{mvrRefPointRightEast.ToString(context.NumberFormat)}," +
        $"{mvrRefPointRightNorth.ToString(context.NumberFormat)}," +
        $"{mvrRefPointRightElevation.ToString(context.NumberFormat)}," +
        $"{mvrChainageOnAxis.ToString(context.NumberFormat)}," +
        $"{mvrChainageGlobalKmLine.ToString(context.NumberFormat)}," +
        $"{mvrChainageInternalKmLine.ToString(context.NumberFormat)}," +
        $"{mvrMeasGauge.ToString(context.NumberFormat)}," +
        $"{mvrRefGauge.ToString(context.NumberFormat)}," +
        $"{mvrGaugeExtensionLeft.ToString(context.NumberFormat)}," +
        $"{mvrGaugeExtensionRight.ToString(context.NumberFormat)}," +
        $"{mvrRailInclinationLeft.ToString(context.NumberFormat)}," +
        $"{mvrRailInclinationRight.ToString(context.NumberFormat)}," +
        $"{mvrDeltaLateralLeft.ToString(context.NumberFormat)}," +
        $"{mvrDeltaLateralRight.ToString(context.NumberFormat)}," +
        $"{mvrDeltaHeightLeft.ToString(context.NumberFormat)}," +
        $"{mvrDeltaHeightRight.ToString(context.NumberFormat)}," +
        $"{mvrDeltaHeightHorAlign.ToString(context.NumberFormat)}," +
        $"{mvrRadiusHorAlign.ToString(context.NumberFormat)}," +
        $"{mvrHorDirection.ToString(context.NumberFormat)}," +
        $"{mvrSlopePercent.ToString(context.NumberFormat)}," +
        $"{mvrRadiusVertAlign.ToString(context.NumberFormat)}," +
        $"{mvrLateralCanted.ToString(context.NumberFormat)}," +
        $"{mvrDeltaHeightCanted.ToString(context.NumberFormat)}," +
        $"{Convert.ToInt32(mvrPointType)}," +
        $"{Convert.ToInt32(mvrMeasuredHeightRefSide)}," +
        $"{Convert.ToInt32(mvrMeasuredHorRefSide)}," +
        $"{TimestampConverter.ToLongDB(mvrTimestamp)}," +
        $"{mnrTransactionId}" +
        $");";

    // Only the four text columns are bound as parameters. Numbers are written into the SQL text
    // with the database NumberFormat, which keeps the decimal separator independent of the current
    // culture. Enums are written as integers and the timestamp as the long value from
    // TimestampConverter.
    loCmd.Parameters.Add(new SQLiteParameter("@name", mvrName));
    loCmd.Parameters.Add(new SQLiteParameter("@code", mvrCode));
    loCmd.Parameters.Add(new SQLiteParameter("@comment", mvrComment));
    loCmd.Parameters.Add(new SQLiteParameter("@chord_name", mvrChordName));

    // The id is read back only when a row was actually inserted. When nothing was inserted, mnId
    // keeps its previous value, which is 0 for a new object, and later setters then target that
    // id.
    if (loCmd.ExecuteNonQuery() != 0)
    {
        // last_insert_rowid() gives the same value on every row of the result, and ExecuteScalar
        // takes the first one. The table holds at least the row just inserted, so a value is
        // always returned.
        loCmd.CommandText = $"SELECT last_insert_rowid() FROM {mvrTableName};";
        // The rowid is a 64-bit integer, and Convert.ToInt32 throws OverflowException once it
        // exceeds int.MaxValue.
        mnId = Convert.ToInt32(loCmd.ExecuteScalar());
    }
}
// Close is called after the using block in every writer here, so each Open(true) is paired with
// one Close. Keep that pairing when adding new writers.
context.DbManager.Close();
}

/// <summary>
/// This will delete a row from table.
/// </summary>
public override void Delete()
{
// The delete removes at most one row because id is the row key. When the id is 0, no row is
// affected.
using (var loCmd = context.DbManager.Open(true))
{
// delete from database
loCmd.CommandText =
$"DELETE FROM {mvrTableName} WHERE id = {mnId} ;";
loCmd.ExecuteNonQuery();
}
context.DbManager.Close();
// The id is cleared after the delete, so later setters on this object run an UPDATE with id 0 and
// change nothing. Equals and GetHashCode also see 0 from then on.
mnId = 0;

}

/// <summary>
/// The name of point.
/// </summary>
public override string Name
{
get { return mvrName; }
set
{
// only if changed.
if (mvrName != value)
{
// The field is set before the UPDATE runs. If the command throws, the object already holds the new
// name while the row keeps the old one.
mvrName = value;

// update database
using (var loCmd = context.DbManager.Open(true))
{
loCmd.CommandText = $"UPDATE {mvrTableName} SET name = @name WHERE id = {mnId};";
loCmd.Parameters.Add(new SQLiteParameter("@name", mvrName));
loCmd.ExecuteNonQuery();
}
context.DbManager.Close();
}
}
}

/// <summary>
/// The code of point.
/// </summary>
public override string Code
{
get { return mvrCode; }
set
{
// only if changed.
if (mvrCode != value)
{
mvrCode = DataChecker.CreateValidCode(value);

// update database
using (var loCmd = context.DbManager.Open(true))
{
loCmd.CommandText = $"UPDATE {mvrTableName} SET code = @code WHERE id = {mnId};";
loCmd.Parameters.Add(new SQLiteParameter("@code", mvrCode));
loCmd.ExecuteNonQuery();
}
context.DbManager.Close();
}
}
}


/// <summary>
/// The comment.
/// </summary>
public override string Comment
{
get { return mvrComment; }
set
{
// only if changed.
if (mvrComment != value)
{
mvrComment = value;

// update database
using (var loCmd = context.DbManager.Open(true))
{
loCmd.CommandText = $"UPDATE {mvrTableName} SET comment = @comment WHERE id = {mnId};";
loCmd.Parameters.Add(new SQLiteParameter("@comment", mvrComment));
loCmd.ExecuteNonQuery();
}
context.DbManager.Close();
}
}
}

/// <summary>
/// The chord name.
/// </summary>
public override string ChordName
{
get { return mvrChordName; }
set
{
// only if changed.
if (mvrChordName != value)
{
mvrChordName = value;

// update database
using (var loCmd = context.DbManager.Open(true))
{
loCmd.CommandText = $"UPDATE {mvrTableName} SET chord_name = @chord_name WHERE id = {mnId};";
loCmd.Parameters.Add(new SQLiteParameter("@chord_name", mvrChordName));
loCmd.ExecuteNonQuery();
}
context.DbManager.Close();
}
}
}

/// <summary>
/// The measured real cant [m].
/// </summary>
public override double MeasCant
{
get { return mvrMeasuredCant; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrMeasuredCant))
     {
         mvrMeasuredCant = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_cant = {mvrMeasuredCant.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
    }
}

/// <summary>
/// The measured real cant  at the reference cant side [m].
/// </summary>

public override double RefCant
{
get { return mvrMeasuredCantRef; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrMeasuredCantRef))
     {
         mvrMeasuredCantRef = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_cant_ref = {mvrMeasuredCantRef.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
    }
}

/// <summary>
/// The measured real delta height [m].
/// </summary>
public override double DeltaHeight
{
get { return mvrMeasuredDeltaHeight; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrMeasuredDeltaHeight))
     {
         mvrMeasuredDeltaHeight = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_delta_height = {mvrMeasuredDeltaHeight.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

    }
}

/// <summary>
/// The side of measured reference height coordinate..
/// </summary>
public override AlneLor.Side HeightRefSide
{
get
{
return mvrMeasuredHeightRefSide;
}
set
{

     // only if changed.
     if (mvrMeasuredHeightRefSide != value)
     {
         mvrMeasuredHeightRefSide = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_height_ref_side = {Convert.ToInt32(mvrMeasuredHeightRefSide)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The side of measured right reference position.
/// </summary>
public override AlneLor.Side HorRefSide
{
get
{
return mvrMeasuredHorRefSide;
}
set
{

     // only if changed.
     if (mvrMeasuredHorRefSide != value)
     {
         mvrMeasuredHorRefSide = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_hor_ref_side = {Convert.ToInt32(mvrMeasuredHorRefSide)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The measured real distance from axis [m].
/// </summary>
public override double MeasLateral
{
get
{
return mvrMeasuredLateral;
}
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrMeasuredLateral))
     {
         mvrMeasuredLateral = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_lateral = {mvrMeasuredLateral.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The measured real distance from axis at the fixed point [m].
/// </summary>
public override double RefLateral
{
get
{
return mvrMeasuredRefLateral;
}

set
{

     // only if changed
     if (!Values.IsEqual(value, mvrMeasuredRefLateral))
     {
         mvrMeasuredRefLateral = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_ref_lateral = {mvrMeasuredRefLateral.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The line point east coordinate [m].
/// </summary>
public override double LinePointEast
{
get
{
return mvrLinePointEast;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrLinePointEast))
     {
         mvrLinePointEast = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET line_point_east = {mvrLinePointEast.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The line point north coordinate [m].
/// </summary>
public override double LinePointNorth
{
get
{
return mvrLinePointNorth;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrLinePointNorth))
     {
         mvrLinePointNorth = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET line_point_north = {mvrLinePointNorth.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The line point height coordinate [m].
/// </summary>
public override double LinePointElevation
{
get
{
return mvrLinePointElevation;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrLinePointElevation))
     {
         mvrLinePointElevation = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET line_point_elevation = {mvrLinePointElevation.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The measured point east coordinate [m].
/// </summary>
public override double MeasuredPointEast
{
get
{
return mvrMeasuredPointEast;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrMeasuredPointEast))
     {
         mvrMeasuredPointEast = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_point_east = {mvrMeasuredPointEast.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The measured point north coordinate [m].
/// </summary>
public override double MeasuredPointNorth
{
get
{
return mvrMeasuredPointNorth;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrMeasuredPointNorth))
     {
         mvrMeasuredPointNorth = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_point_north = {mvrMeasuredPointNorth.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The measured point height coordinate [m].
/// </summary>
public override double MeasuredPointElevation
{
get
{
return mvrMeasuredPointElevation;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrMeasuredPointElevation))
     {
         mvrMeasuredPointElevation = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_point_elevation = {mvrMeasuredPointElevation.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The measured point left east coordinate [m].
/// </summary>
public override double MeasuredPointLeftEast
{
get
{
return mvrMeasuredPointLeftEast;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrMeasuredPointLeftEast))
     {
         mvrMeasuredPointLeftEast = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_point_left_east = {mvrMeasuredPointLeftEast.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The measured point left north coordinate [m].
/// </summary>
public override double MeasuredPointLeftNorth
{
get
{
return mvrMeasuredPointLeftNorth;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrMeasuredPointLeftNorth))
     {
         mvrMeasuredPointLeftNorth = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_point_left_north = {mvrMeasuredPointLeftNorth.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }
}
}

/// <summary>
/// The measured point left height coordinate [m].
/// </summary>
public override double MeasuredPointLeftElevation
{
get
{
return mvrMeasuredPointLeftElevation;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrMeasuredPointLeftElevation))
     {
         mvrMeasuredPointLeftElevation = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_point_left_elevation = {mvrMeasuredPointLeftElevation.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured point right east coordinate [m].
/// </summary>
public override double MeasuredPointRightEast
{
get
{
return mvrMeasuredPointRightEast;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrMeasuredPointRightEast))
     {
         mvrMeasuredPointRightEast = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_point_right_east = {mvrMeasuredPointRightEast.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured point right north coordinate [m].
/// </summary>
public override double MeasuredPointRightNorth
{
get
{
return mvrMeasuredPointRightNorth;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrMeasuredPointRightNorth))
     {
         mvrMeasuredPointRightNorth = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_point_right_north = {mvrMeasuredPointRightNorth.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured point right height coordinate [m].
/// </summary>
public override double MeasuredPointRightElevation
{
get
{
return mvrMeasuredPointRightElevation;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrMeasuredPointRightElevation))
     {
         mvrMeasuredPointRightElevation = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET measured_point_right_elevation = {mvrMeasuredPointRightElevation.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The reference point east coordinate [m].
/// </summary>
public override double RefPointEast
{
get
{
return mvrRefPointEast;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefPointEast))
     {
         mvrRefPointEast = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_point_east = {mvrRefPointEast.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The reference point north coordinate [m].
/// </summary>
public override double RefPointNorth
{
get
{
return mvrRefPointNorth;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefPointNorth))
     {
         mvrRefPointNorth = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_point_north = {mvrRefPointNorth.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The reference point height coordinate [m].
/// </summary>
public override double RefPointElevation
{
get
{
return mvrRefPointElevation;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefPointElevation))
     {
         mvrRefPointElevation = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_point_elevation = {mvrRefPointElevation.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The reference point left east coordinate [m].
/// </summary>
public override double RefPointLeftEast
{
get
{
return mvrRefPointLeftEast;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefPointLeftEast))
     {
         mvrRefPointLeftEast = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_point_left_east = {mvrRefPointLeftEast.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The reference point left north coordinate [m].
/// </summary>
public override double RefPointLeftNorth
{
get
{
return mvrRefPointLeftNorth;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefPointLeftNorth))
     {
         mvrRefPointLeftNorth = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_point_left_north = {mvrRefPointLeftNorth.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The reference point left height coordinate [m].
/// </summary>
public override double RefPointLeftElevation
{
get
{
return mvrRefPointLeftElevation;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefPointLeftElevation))
     {
         mvrRefPointLeftElevation = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_point_left_elevation = {mvrRefPointLeftElevation.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The reference point right east coordinate [m].
/// </summary>
public override double RefPointRightEast
{
get
{
return mvrRefPointRightEast;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefPointRightEast))
     {
         mvrRefPointRightEast = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_point_right_east = {mvrRefPointRightEast.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The reference point right north coordinate [m].
/// </summary>
public override double RefPointRightNorth
{
get
{
return mvrRefPointRightNorth;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefPointRightNorth))
     {
         mvrRefPointRightNorth = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_point_right_north = {mvrRefPointRightNorth.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The reference point right height coordinate [m].
/// </summary>
public override double RefPointRightElevation
{
get
{
return mvrRefPointRightElevation;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefPointRightElevation))
     {
         mvrRefPointRightElevation = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_point_right_elevation = {mvrRefPointRightElevation.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The chainage of projection point on axis [m].
/// </summary>
public override double ChainageOnAxis
{
get { return mvrChainageOnAxis; }
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrChainageOnAxis))
     {
         mvrChainageOnAxis = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET chainage_on_axis = {mvrChainageOnAxis.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The global chainage of projection point at line [m].
/// </summary>
public override double ChainageGlobalKmLine
{
get
{
return mvrChainageGlobalKmLine;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrChainageGlobalKmLine))
     {
         mvrChainageGlobalKmLine = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET chainage_global_kmline = {mvrChainageGlobalKmLine.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}
/// <summary>
/// The internal chainage of projection point at line [m].
/// </summary>
public override double ChainageInternalKmLine
{
get
{
return mvrChainageInternalKmLine;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrChainageInternalKmLine))
     {
         mvrChainageInternalKmLine = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET chainage_internal_kmline = {mvrChainageInternalKmLine.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The type of point.
/// </summary>
public override AlneLor.RwPointType PointType
{
get
{
return mvrPointType;
}
set
{

     // only if changed.
     if (mvrPointType != value)
     {
         mvrPointType = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET point_type = {Convert.ToInt32(mvrPointType)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured gauge [m].
/// </summary>
public override double MeasGauge
{
get { return mvrMeasGauge; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrMeasGauge))
     {
         mvrMeasGauge = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET meas_gauge = {mvrMeasGauge.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured track gauge at the reference point [m].
/// </summary>
public override double RefGauge
{
get
{
return mvrRefGauge;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRefGauge))
     {
         mvrRefGauge = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET ref_gauge = {mvrRefGauge.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured gauge extension left [m].
/// </summary>
public override double GaugeExtensionLeft
{
get
{
return mvrGaugeExtensionLeft;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrGaugeExtensionLeft))
     {
         mvrGaugeExtensionLeft = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET gauge_extension_left = {mvrGaugeExtensionLeft.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured gauge extension right [m].
/// </summary>
public override double GaugeExtensionRight
{
get
{
return mvrGaugeExtensionRight;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrGaugeExtensionRight))
     {
         mvrGaugeExtensionRight = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET gauge_extension_right = {mvrGaugeExtensionRight.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured rail inclination left.
/// </summary>
public override double RailInclinationLeft
{
get { return mvrRailInclinationLeft; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrRailInclinationLeft))
     {
         mvrRailInclinationLeft = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET rail_inclination_left = {mvrRailInclinationLeft.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured rail inclination right.
/// </summary>
public override double RailInclinationRight
{
get
{
return mvrRailInclinationRight;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRailInclinationRight))
     {
         mvrRailInclinationRight = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET rail_inclination_right = {mvrRailInclinationRight.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}
/// <summary>
/// The measured delta lateral left.
/// </summary>
public override double DeltaLateralLeft
{
get { return mvrDeltaLateralLeft; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrDeltaLateralLeft))
     {
         mvrDeltaLateralLeft = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET delta_lateral_left = {mvrDeltaLateralLeft.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured delta lateral right.
/// </summary>
public override double DeltaLateralRight
{
get { return mvrDeltaLateralRight; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrDeltaLateralRight))
     {
         mvrDeltaLateralRight = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET delta_lateral_right = {mvrDeltaLateralRight.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured delta height left.
/// </summary>
public override double DeltaHeightLeft
{
get { return mvrDeltaHeightLeft; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrDeltaHeightLeft))
     {
         mvrDeltaHeightLeft = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET delta_height_left = {mvrDeltaHeightLeft.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured delta height right.
/// </summary>
public override double DeltaHeightRight
{
get { return mvrDeltaHeightRight; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrDeltaHeightRight))
     {
         mvrDeltaHeightRight = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET delta_height_right = {mvrDeltaHeightRight.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured delta height of the horizontal alignment.
/// </summary>
public override double DeltaHeightHorAlign
{
get
{
return mvrDeltaHeightHorAlign;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrDeltaHeightHorAlign))
     {
         mvrDeltaHeightHorAlign = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET delta_height_hor_align = {mvrDeltaHeightHorAlign.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured radius of horizontal alignment [m]
/// </summary>
public override double RadiusHorAlign
{
get
{
return mvrRadiusHorAlign;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRadiusHorAlign))
     {
         mvrRadiusHorAlign = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET radius_hor_align = {mvrRadiusHorAlign.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The horizontal direction.
/// </summary>
public override double HorDirection
{
get
{
return mvrHorDirection;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrHorDirection))
     {
         mvrHorDirection = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET hor_direction = {mvrHorDirection.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured slope in percent.
/// </summary>
public override double SlopePercent
{
get
{
return mvrSlopePercent;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrSlopePercent))
     {
         mvrSlopePercent = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET slope_percent = {mvrSlopePercent.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured radius of vertical alignment [m]
/// </summary>
public override double RadiusVertAlign
{
get
{
return mvrRadiusVertAlign;
}
set
{

     // only if changed.
     if (!Values.IsEqual(value, mvrRadiusVertAlign))
     {
         mvrRadiusVertAlign = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET radius_vert_align = {mvrRadiusVertAlign.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured lateral at the canted portion. This value is essential for track alignment operation.
/// </summary>
public override double LateralCanted
{
get { return mvrLateralCanted; }
set
{

     // only if changed
     if (!Values.IsEqual(value, mvrLateralCanted))
     {
         mvrLateralCanted = value;

         // update database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET lateral_canted = {mvrLateralCanted.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// The measured delta height at the canted portion. This value is essential for track alignment operation.
/// </summary>
public override double DeltaHeightCanted
{
get
{
return mvrDeltaHeightCanted;
}
set
{

    // only if changed.
     if (!Values.IsEqual(value, mvrDeltaHeightCanted))
     {
        mvrDeltaHeightCanted = value;

        // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET delta_height_canted = {mvrDeltaHeightCanted.ToString(context.NumberFormat)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

    }
}

/// <summary>
/// The time of last alteration.
/// </summary>
public override DateTime Timestamp
{
get
{
return mvrTimestamp;
}
set
{

     // only if changed.
     if (value != mvrTimestamp)
     {
         mvrTimestamp = value;

         // write to database
         using (var loCmd = context.DbManager.Open(true))
         {
             loCmd.CommandText = $"UPDATE {mvrTableName} " +
             $"SET timestamp = {TimestampConverter.ToLongDB(mvrTimestamp)} " +
             $"WHERE id = {mnId};";
             loCmd.ExecuteNonQuery();
         }
         context.DbManager.Close();
     }

}
}

/// <summary>
/// Loads the point with the given identifier.
/// </summary>
/// <param name="abId">The identifier of the point.</param>
/// <param name="abSql">The database.</param>
/// <param name="abLockTable">Lock flag of the table.</param>
/// <returns>The point or null if not found.</returns>
public static TrackPoint FindById(int abId, DatabaseContext abSql, bool abLockTable)
{
TrackPoint loResult = null;
// Ids of zero or below return null without a query. Inserted rows get positive rowids, and 0 marks
// a point that was never inserted or has been deleted.
if (abId > 0)
{
    using (DbCommand loCmd = abSql.DbManager.Open(true))
    {
        // The id is an int formatted into the statement text, so only digits and a sign can appear
        // there.
        loCmd.CommandText = StringTable.pao(30857) + GetTableName() + StringTable.pao(30849) + abId.ToString();
        try
        {
            using (DbDataReader loReader = loCmd.ExecuteReader())
            {
                // Only the first row is read. If several rows matched, the others would be
                // ignored.
                if (loReader.Read())
                {
                    loResult = FromReader(loReader, abSql, abLockTable);
                }
            }
        }
        catch (Exception)
        {
            // On a failed read, RollBack is set before Close so the manager can discard the open
            // work, and the exception is rethrown to the caller. On success, Close runs after the
            // using block instead.
            abSql.DbManager.RollBack = true;
            abSql.DbManager.Close();
            throw;
        }
    }
    // Close is reached only on the success path; the catch has already closed and rethrown.
    abSql.DbManager.Close();
}
return loResult;
}

/// <summary>
/// The name of the table.
/// </summary>
/// <returns>The table name.</returns>
public static string GetTableName()
{
return StringTable.pao(30887);
}

/// <summary>
/// Creates a complete result point with a database reader.
/// </summary>
/// <param name="abReader">The database reader.</param>
/// <param name="abSql">The database.</param>
/// <param name="abLockTable">Lock flag of the table.</param>
/// <returns>The point.</returns>
public static TrackPoint FromReader(System.Data.Common.DbDataReader abReader, DatabaseContext abSql, bool abLockTable)
{
if (abReader != null)
{
// The reader columns are read by position and must match the order of the selected row. That order
// differs from the INSERT column list; for example, the chainages are at positions 6 to 8 here and
// later in the insert. Text columns are read with GetString, which throws on a NULL value.
return new TrackPoint(
abReader.GetInt32(0),       // Id
abReader.GetInt32(1),       // TrafoJobId
abReader.GetString(2),      // Name
abReader.GetString(3),      // Code
abReader.GetString(4),      // Comment
abReader.GetString(5),      // ChordName
abReader.GetDouble(6),      // ChainageOnAxis
abReader.GetDouble(7),      // ChainageGlobalKmLine
abReader.GetDouble(8),      // ChainageInternalKmLine
abReader.GetDouble(9),      // LinePointEast
abReader.GetDouble(10),     // LinePointNorth
abReader.GetDouble(11),     // LinePointElevation
abReader.GetDouble(12),     // MeasPointEast
abReader.GetDouble(13),     // MeasPointNorth
abReader.GetDouble(14),     // MeasPointElevation
abReader.GetDouble(15),     // MeasPointLeftEast
abReader.GetDouble(16),     // MeasPointLeftNorth
abReader.GetDouble(17),     // MeasPointLeftElevation
abReader.GetDouble(18),     // MeasPointRightEast
abReader.GetDouble(19),     // MeasPointRightNorth
abReader.GetDouble(20),     // MeasPointRightElevation
abReader.GetDouble(21),     // RefPointEast
abReader.GetDouble(22),     // RefPointNorth
abReader.GetDouble(23),     // RefPointElevation
abReader.GetDouble(24),     // RefPointLeftEast
abReader.GetDouble(25),     // RefPointLeftNorth
abReader.GetDouble(26),     // RefPointLeftElevation
abReader.GetDouble(27),     // RefPointRightEast
abReader.GetDouble(28),     // RefPointRightNorth
abReader.GetDouble(29),     // RefPointRightElevation
abReader.GetDouble(30),     // MeasCant
abReader.GetDouble(31),     // MeasCantRef
abReader.GetDouble(32),     // MeasGauge
abReader.GetDouble(33),     // RefGauge
abReader.GetDouble(34),     // GaugeExtensionLeft
abReader.GetDouble(35),     // GaugeExtensionRight
abReader.GetDouble(36),     // MeasLateral
abReader.GetDouble(37),     // MeasRefLateral
abReader.GetDouble(38),     // MeasDeltaHeight
abReader.GetDouble(39),     // DeltaLateralLeft
abReader.GetDouble(40),     // DeltaHeightLeft
abReader.GetDouble(41),     // DeltaLateralRight
abReader.GetDouble(42),     // DeltaHeightRight
abReader.GetDouble(43),     // DeltaHeightHorAlign
abReader.GetDouble(44),     // RadiusHorAlign
abReader.GetDouble(45),     // HorDirection
abReader.GetDouble(46),     // RadiusVertAlign
abReader.GetDouble(47),     // LateralCanted
abReader.GetDouble(48),     // DeltaHeightCanted
abReader.GetDouble(49),     // RailInclinationLeft
abReader.GetDouble(50),     // RailInclinationRight
abReader.GetDouble(51),     // SlopePercent
(RwPointType)Enum.ToObject(typeof(RwPointType), abReader.GetInt32(52)),    //PointType
(Side)Enum.ToObject(typeof(Side), abReader.GetInt32(53)),                    // MeasHeightRefSide
(Side)Enum.ToObject(typeof(Side), abReader.GetInt32(54)),                    // MeasHorRefSide
TimestampConverter.ConvertTimeStamp(abReader.GetInt64(55)), // Timestamp
abReader.GetInt32(56), // TransactionId
abSql,       // Database
abLockTable);       // Lock table
}
// A null reader gives null rather than an exception, so callers must check the result.
return null;
}
}
