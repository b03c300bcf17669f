/// <summary>
/// Holds the short string keys for records and their fields, grouped into one internal static class
/// per record kind, with the JobXmlType enum at the end. The classes hold no code and share no
/// state; each is only a table of const strings, which C# copies into every place that uses them.
/// Most groups pair a container key with an element key that extends it, such as "cant" and
/// "cantelem" or "gvpa" and "gvpae". Short keys repeat across classes with different meanings, so a
/// key only makes sense together with the class it is read through.
/// </summary>
internal static class ErrorFields
{
    /// <summary>
    /// Errors is the container key; the other keys here are codes of three letters or fewer, and
    /// Kind uses "ty", the same value as Kind in VmlPointFields, SplineFields and
    /// ReferenceTrackFields.
    /// </summary>
    public const string Errors = "errors";

    public const string Id = "id";

    public const string Company = "co";

    public const string Kind = "ty";

    public const string Code = "cd";

    public const string Line = "ln";

    public const string Message = "msg";

    public const string Date = "dt";

    /// <summary>
    /// Point is "p", the same value that ValueFields uses for Position and TrackFields uses for
    /// Point, so the class used for the lookup decides the meaning.
    /// </summary>
    public const string Point = "p";
}

/// <summary>
/// ValueFields has one container key, "gvp", and single-letter field keys; the letters are unique
/// inside this class but reused elsewhere, for example "x" is X here and East in
/// VerticalAlignValueFields.
/// </summary>
internal static class ValueFields
{
    public const string GvpValue = "gvp";

    public const string Index = "i";

    /// <summary>
    /// Count uses "n", which most other classes here use for Number.
    /// </summary>
    public const string Count = "n";

    public const string Offset = "o";

    public const string Angle = "a";

    public const string Gradient = "g";

    public const string X = "x";

    public const string Velocity = "v";

    public const string Position = "p";

    public const string Mark = "m";       
}

/// <summary>
/// The element key is the container key with "e" appended ("gvpva" and "gvpvae"), the same pattern
/// AlignmentValueFields and RailPositionValueFields follow.
/// </summary>
internal static class VerticalAlignValueFields
{
    public const string GvpVerticalAlign = "gvpva";

    public const string GvpVerticalAlignElement = "gvpvae";

    public const string Index = "i";

    /// <summary>
    /// Value is "v" here, while ValueFields uses "v" for Velocity.
    /// </summary>
    public const string Value = "v";
    public const string Start = "s";
    public const string Origin = "o";
    public const string Number = "n";
    public const string Radius = "r";
    public const string Length = "l";
    public const string Azimuth = "a";
    public const string Tangent = "t";
    /// <summary>
    /// East is "x"; inside this class "e" is Elevation, while in AlignmentValueFields "e" is Error.
    /// </summary>
    public const string East = "x";
    public const string Units = "u";
    public const string Curvature = "c";
    public const string Elevation = "e";        
}

/// <summary>
/// Start and end values come in pairs built from the prefixes "s" and "e", such as "sr" and "er" or
/// "scl" and "ecl", with a trailing "l" or "r" separating left and right cant.
/// </summary>
internal static class AlignmentValueFields
{
    public const string GvpAlign = "gvpa";

    public const string GvpAlignElement = "gvpae";

    public const string Index = "i";

    public const string AxisIndex = "ai";

    public const string Quality = "q";

    public const string Number = "n";

    /// <summary>
    /// Valid is "ok", the same value used by CantFields, AxisFields, VerticalAlignmentFields,
    /// ReferencePointFields and GaugeExtensionFields.
    /// </summary>
    public const string Valid = "ok";

    public const string StartChainage = "sc";

    public const string EndChainage = "ec";

    public const string Error = "e";

    public const string Start = "s";

    public const string Radius = "r";

    public const string StartRadius = "sr";

    /// <summary>
    /// EndRadius is "er", which RailPositionValueFields uses for ElevationRight.
    /// </summary>
    public const string EndRadius = "er";

    public const string StartCantLeft = "scl";

    public const string EndCantLeft = "ecl";

    public const string StartCantRight = "scr";

    public const string EndCantRight = "ecr";

    public const string StartPoint = "sp";

    public const string EndPoint = "ep";

    public const string Type = "t";
}

/// <summary>
/// Left and right keys mirror each other letter for letter, for example CenterLeft "cl" and
/// CenterRight "cr", LowerLeft "ll" and LowerRight "lr"; PlanLeft "pl" has no right-side key in
/// this class.
/// </summary>
internal static class RailPositionValueFields
{
    public const string GvpRailPosition = "gvprp";

    public const string GvpRailPositionElement = "gvprpe";

    public const string Index = "i";

    public const string RailIndex = "ri";

    public const string Position = "p";
    public const string Flag = "f";
    public const string Number = "n";
    public const string Left = "l";
    public const string CenterLeft = "cl";
    public const string ElevationLeft = "el";
    public const string LowerLeft = "ll";
    public const string PlanLeft = "pl";
    public const string Right = "r";
    public const string CenterRight = "cr";
    public const string ElevationRight = "er";
    public const string LowerRight = "lr";        
}

/// <summary>
/// Most keys that refer to other records end in "id"; SplineId's value "splId" is the only
/// mixed-case value in this class, so any case-sensitive comparison must use exactly that text.
/// </summary>
internal static class TrackFields
{
    public const string Track = "track";

    public const string Id = "id";

    public const string Name = "name";

    public const string AxisId = "axisid";

    public const string ChainageId = "chaiid";

    public const string GradientId = "gradid";

    public const string CantId = "cantid";

    public const string RefId = "refid";
    public const string MastId = "maid";
    public const string ProfilerId = "prid";
    public const string GaugeExtId = "gexid";
    public const string DisplayId = "dspid";
    public const string HeightRefPointId = "hprid";
    public const string VerticalAlignClass = "varcl";
    public const string CantClass = "carcl";
    public const string ImportCode = "ic";
    public const string CantVerticalAlign = "cptva";
    public const string CantCompensation = "cptca";
    public const string SignedDeviation = "sde";
    public const string Type = "typ";
    public const string HorizontalOffset = "hoff";
    public const string SplineId = "splId";
    public const string Hash = "hsh";
    public const string HeaderId = "hid";
    public const string Point = "p";
}

/// <summary>
/// Cant and CantElement form the container and element pair; Deleted "del" is also the value of
/// VerticalAlignmentFields.Deleted.
/// </summary>
internal static class CantFields
{
    public const string Cant = "cant";

    public const string CantElement = "cantelem";

    public const string Id = "id";

    public const string BlockId = "bid";

    public const string Sequence = "seq";

    public const string Name = "name";

    public const string Valid = "ok";

    /// <summary>
    /// Chainage is "chai" here and in AxisFields, VerticalAlignmentFields, ReferencePointFields and
    /// GaugeExtensionFields, but "ch" in VmlPointFields, CrossPointFields, CantSpeedFields and
    /// HorizontalPositionFields.
    /// </summary>
    public const string Chainage = "chai";

    public const string LeftCant = "lcant";

    public const string RightCant = "rcant";

    public const string Speed = "speed";

    public const string RampKind = "ramptype";

    public const string LeftOffset = "loffset";

    public const string RightOffset = "roffset";

    public const string Point = "p";

    public const string Deleted = "del";
}

/// <summary>
/// Keys here are mostly whole words; Bearing maps to "dir", BearingShift to "dirshift", and Kind to
/// "type" rather than the "ty" used elsewhere.
/// </summary>
internal static class AxisFields
{
    public const string Axis = "axis";

    public const string AxisElement = "axiselem";

    public const string Id = "id";

    public const string AxisIdentifier = "aid";

    public const string Sequence = "seq";

    public const string ParentId = "parid";

    public const string Name = "name";

    public const string Valid = "ok";

    public const string Chainage = "chai";

    public const string East = "east";

    public const string North = "north";

    public const string Bearing = "dir";

    public const string StartRadius = "srad";

    public const string EndRadius = "erad";

    public const string Length = "lenght";

    public const string NewChainage = "newchai";

    public const string BearingShift = "dirshift";

    public const string Kind = "type";

    /// <summary>
    /// ChainageId is "cid" here, unlike TrackFields.ChainageId, which is "chaiid".
    /// </summary>
    public const string ChainageId = "cid";
}

/// <summary>
/// Slope and tangent keys come in left and right pairs ("slleft" and "slright", "tanleft" and
/// "tanright"), with StraightStart and StraightEnd beside them.
/// </summary>
internal static class VerticalAlignmentFields
{
    public const string VerticalAlignment = "valig";

    public const string VerticalAlignmentElement = "valigelem";

    public const string Id = "id";

    public const string VertexId = "vid";

    public const string ParentId = "parid";

    public const string Valid = "ok";

    public const string Sequence = "seq";

    public const string Name = "name";

    public const string Chainage = "chai";

    public const string Radius = "rad";

    public const string Elevation = "elev";

    public const string ArcHeight = "arheight";

    public const string RoundingType = "rotype";

    public const string RoundingThreshold = "romth";

    public const string StraightStart = "strstart";

    public const string SlopeLeft = "slleft";

    public const string TangentLeft = "tanleft";

    public const string StraightEnd = "strend";

    public const string SlopeRight = "slright";

    public const string TangentRight = "tanright";

    public const string Deleted = "del";
}

/// <summary>
/// Code "code" and SecondaryCode "cd2" are separate keys; ErrorFields and HorizontalPositionFields
/// use "cd" for their Code.
/// </summary>
internal static class ReferencePointFields
{
    public const string ReferencePoint = "refp";

    public const string ReferencePointElement = "refpelem";

    public const string Id = "id";

    public const string RefId = "rid";

    public const string ParentId = "parid";

    public const string Filter = "filter";

    public const string Sequence = "seq";

    public const string Name = "name";

    public const string Valid = "ok";

    public const string Code = "code";

    public const string SecondaryCode = "cd2";

    public const string East = "east";

    public const string North = "north";

    public const string Elevation = "elev";

    public const string Chainage = "chai";

    public const string Point = "p";

    public const string Height = "h";
}

/// <summary>
/// LeftExtension and RightExtension use "lext" and "rext", and GaugeId "gid" is the only key here
/// ending in "id" besides Id itself.
/// </summary>
internal static class GaugeExtensionFields
{
    public const string GaugeExtension = "gaugeext";

    public const string GaugeExtensionElement = "gaugeextelem";

    public const string Name = "name";

    public const string Valid = "ok";

    public const string Id = "id";

    public const string Sequence = "seq";

    public const string GaugeId = "gid";

    public const string LeftExtension = "lext";

    public const string RightExtension = "rext";

    public const string Chainage = "chai";
}

/// <summary>
/// Version, CreationVersion and CreationRevision are three separate keys, so reading one does not
/// fill the others.
/// </summary>
internal static class SettingsFields
{
    public const string ProjectSettings = "settings";
    public const string Id = "id";
    public const string Subject = "subj";
    public const string Value = "val";
    public const string Version = "version";
    public const string Project = "proj";
    public const string CreationDate = "creationdate";
    public const string CreationVersion = "creationversion";
    public const string CreationRevision = "creationrevision";
    public const string Distance = "dist";
    public const string Angle = "angle";
    public const string Temperature = "temp";
    public const string Pressure = "press";
    public const string Meter = "meter";
    public const string Gon = "gon";
    public const string Celsius = "celsius";
    public const string Milibar = "milibar";
    /// <summary>
    /// Guid is the only all-upper-case value in this file, so a case-sensitive lookup needs "GUID"
    /// exactly.
    /// </summary>
    public const string Guid = "GUID";
}

/// <summary>
/// VmlPoint "vmlpt" and VmPoint "vmpt" differ by one letter, as do Id "id" and Jd "jd".
/// </summary>
internal static class VmlPointFields //point
{
    public const string VmlPoint = "vmlpt";

    public const string VmPoint = "vmpt";

    public const string Number = "n";

    public const string Id = "id";

    public const string Jd = "jd";

    public const string Kind = "ty";

    public const string Curvature = "c";

    public const string Station = "s";

    public const string Chainage = "ch";

    public const string Distance = "d";
}

/// <summary>
/// CrossPointFields, CantSpeedFields and HorizontalPositionFields share Number "n", Id "id",
/// PlanDistance "pd", Chainage "ch" and GlobalChainage "gc".
/// </summary>
internal static class CrossPointFields
{
    public const string CrossPoint = "cpc";

    public const string CrossPointElement = "cpce";

    public const string Number = "n";

    public const string Id = "id";

    public const string PlanDistance = "pd";

    public const string Chainage = "ch";

    public const string GlobalChainage = "gc";

    public const string Angle = "a";

    public const string Length = "l";

    public const string Point = "p";

    public const string Type = "t";

}

/// <summary>
/// InnerPoint "ip" is kept apart from Point "p"; Date "dt" matches ErrorFields.Date and
/// ReferenceTrackFields.Date.
/// </summary>
internal static class SplineFields
{
    public const string Spline = "spline";

    public const string Number = "n";

    public const string Id = "id";

    public const string RailWeb = "rw";

    public const string PlanDistance = "pd";

    public const string Date = "dt";

    public const string Kind = "ty";

    public const string InnerPoint = "ip";

    public const string Point = "p";
}

/// <summary>
/// Spline is "spl" here, while SplineFields' own container key is "spline" and TrackFields.SplineId
/// is "splId".
/// </summary>
internal static class ReferenceTrackFields
{
    public const string ReferenceTrack = "reftrack";

    public const string Id = "id";

    public const string Alignment = "al";

    public const string Spline = "spl";

    public const string Hash = "hsh";

    public const string Date = "dt";

    public const string Measure = "m";

    public const string Gradient = "g";

    public const string Comment = "cmt";

    public const string Segment = "sg";

    public const string Kind = "ty";

    public const string ReferencePoint = "rp";

    public const string Height = "h";

    public const string Point = "p"; 
}

/// <summary>
/// StartPoint "sp" has the same value as AlignmentValueFields.StartPoint, and Type "t" the same as
/// AlignmentValueFields.Type.
/// </summary>
internal static class CantSpeedFields
{
    public const string CantSpeedClass = "cspeedc";

    public const string CantSpeedClassElement = "cspeedce";

    public const string Number = "n";

    public const string Id = "id";

    public const string PlanDistance = "pd";

    public const string Chainage = "ch";

    public const string GlobalChainage = "gc";

    public const string Point = "p";

    public const string StartPoint = "sp";

    public const string Index = "i";

    public const string Type = "t";
}

/// <summary>
/// StartChainage "sc" matches AlignmentValueFields.StartChainage; HorizontalRadius "hr" and
/// ProfileRadius "pr" are the two radius keys in this class.
/// </summary>
internal static class HorizontalPositionFields
{
    public const string HorizontalPositionReference = "hposref";

    public const string HorizontalPositionReferenceElement = "hposrefel";

    public const string Number = "n";

    public const string Code = "cd";

    public const string Id = "id";

    public const string PlanDistance = "pd";

    public const string Chainage = "ch";

    public const string GlobalChainage = "gc";

    public const string StartChainage = "sc";

    public const string Point = "p";

    public const string HorizontalRadius = "hr";

    public const string ProfileRadius = "pr";
}

namespace AlneLor.Data.Cylenix.Import.JobXml
{
    /// <summary>
    /// Unknown is 0, so a default-initialized JobXmlType reads as Unknown; the other members have
    /// explicit numbers, so stored or cast integers keep their meaning even if members are
    /// reordered.
    /// </summary>
    public enum JobXmlType
    {
        Unknown = 0,

        CYLENIX_Rec = 1,

        TA_Rec = 2,

        TA_Trackbar = 3
    }
}
