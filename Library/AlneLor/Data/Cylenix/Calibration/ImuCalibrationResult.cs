/*
 * Holds roll, pitch and heading for side 1 and side 2, with an int time per side, plus serial,
 * comment and timestamp. Concrete classes set everything through the abstract Init. The copy
 * overload reads the other result's properties and calls that Init, and IsClone compares all
 * eleven values.
 */
#nullable enable

using System;
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class ImuCalibrationResult
{
    public abstract string Serial { get; set; }

    public abstract string Comment { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract double RollSide1 { get; set; }

    public abstract double RollSide2 { get; set; }

    public abstract double PitchSide1 { get; set; }

    public abstract double PitchSide2 { get; set; }

    public abstract double HeadingSide1 { get; set; }

    public abstract double HeadingSide2 { get; set; }

    public abstract int TimeSide1 { get; set; }

    public abstract int TimeSide2 { get; set; }

    /// <summary>
    /// Parameters are grouped per side: roll, pitch, heading, time for side 1, then the same for
    /// side 2. The properties are grouped by quantity instead, so callers must follow this
    /// grouping.
    /// </summary>
    public abstract void Init(string serial, string comment, DateTime timestamp, double rollSide1, double pitchSide1, double headingSide1,
        int timeSide1, double rollSide2, double pitchSide2, double headingSide2, int timeSide2);

    public void Init(ImuCalibrationResult calibResult)
    {
        // A copy takes the same assignment path through the concrete Init as a freshly built
        // result.
        Init(calibResult.Serial, calibResult.Comment, calibResult.Timestamp, calibResult.RollSide1, calibResult.PitchSide1,
            calibResult.HeadingSide1, calibResult.TimeSide1, calibResult.RollSide2, calibResult.PitchSide2,
            calibResult.HeadingSide2, calibResult.TimeSide2);
    }

    public bool IsClone(ImuCalibrationResult result)
    {
        // Null gives false. Serial, Comment and Timestamp must match exactly, the six angle
        // doubles go through Constants.Values.IsEqual, and the two int times are compared with ==.
        return result != null && Serial.Equals(result.Serial) && Comment.Equals(result.Comment) &&
               Timestamp.Equals(result.Timestamp) && Constants.Values.IsEqual(PitchSide1, result.PitchSide1) &&
               Constants.Values.IsEqual(PitchSide2, result.PitchSide2) && Constants.Values.IsEqual(RollSide1, result.RollSide1) &&
               Constants.Values.IsEqual(RollSide2, result.RollSide2) && Constants.Values.IsEqual(HeadingSide1, result.HeadingSide1) &&
               Constants.Values.IsEqual(HeadingSide2, result.HeadingSide2) && TimeSide1 == result.TimeSide1 &&
               TimeSide2 == result.TimeSide2;
    }
}
