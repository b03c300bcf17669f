/*
 * One entry of a trolley calibration's angle table, holding a data value and an angle. It can be
 * initialised from another entry and printed as text.
 */
#nullable enable

using System.Globalization;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class TrolleyAngleRecord
{
    public abstract double Data { get; }

    public abstract double Angle { get; }

    public abstract void Delete();

    public abstract void Init(TrolleyCalibration calib, double data, double angle);

    public void Init(TrolleyCalibration calib, TrolleyAngleRecord record)
    {
        Init(calib, record.Data, record.Angle);
    }

    public override string ToString()
    {
        // Both values share one format string from StringTable and use the invariant number
        // format, so the text does not change with the current culture's decimal separator.
        string text = StringTable.pao(128356);
        NumberFormatInfo invariantInfo = NumberFormatInfo.InvariantInfo;
        return string.Format(StringTable.pao(128353), Data.ToString(text, invariantInfo), Angle.ToString(text, invariantInfo));
    }
}
