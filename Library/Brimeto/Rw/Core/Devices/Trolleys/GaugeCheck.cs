using System;
using System.Globalization;

namespace Brimeto.Rw.Core.Devices.Trolleys {

  /// <summary>
  /// Calculates the proximity of a gauge measurement to predefined references.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class calculates jam/spread parameters for a gauge measurement and 
  /// classifies the error as ok (<see cref="GaugeCheckState.OK"/>), warning 
  /// <see cref="GaugeCheckState.Warning"/>) or error <see cref="GaugeCheckState.Error"/>).
  /// </para>
  /// <para>
  /// The parameters are, in decreasingly lesser discrepancies:
  /// - <see cref="LowerErrorLimit"/>
  /// - <see cref="LowerWarningLimit"/>
  /// - <see cref="RefGauge"/>
  /// - <see cref="UpperWarningLimit"/>
  /// - <see cref="UpperErrorLimit"/>
  /// </para>
  /// </remarks>
  public sealed class GaugeCheck {
    /// <summary>
    /// The standard error in metres for rail lower gauge calibration
    /// </summary>
    public const double LowerErrorTolerance = 0.025;

    /// <summary>
    /// The measurement accuracy of metres for rail lower gauge calibration
    /// </summary>
    public const double LowerWarningTolerance = 0.015;

    /// <summary>
    /// The measurement accuracy of metres for rail upper gauge calibration
    /// </summary>
    public const double UpperWarningTolerance = 0.03;

    /// <summary>
    /// The upper warning in metres for rail upper gauge calibration
    /// </summary>
    public const double UpperErrorTolerance = 0.065;

    /// <summary>
    /// Initialise a new instance of the <see cref="GaugeCheck"/> class.
    /// </summary>
    /// <param name="measuredGauge">The gauge measurement, in metres.</param>
    /// <param name="refGauge">The central gauge reference, in metres.</param>
    /// <exception cref="ArgumentException"></exception>
    public GaugeCheck(double measuredGauge, double refGauge) {
      // NaN or infinite input is refused because every comparison in State would otherwise give a
      // meaningless result.
      if (double.IsNaN(measuredGauge) || double.IsInfinity(measuredGauge)) 
        throw new System.ArgumentException("measuredGauge cannot be infinite or NaN: " + measuredGauge, ResourceStrings.GetString(57350));
      if (double.IsNaN(refGauge) || double.IsInfinity(refGauge)) 
        throw new System.ArgumentException("refGauge cannot be infinite or NaN: " + refGauge, ResourceStrings.GetString(57374));
      this.MeasuredGauge = measuredGauge;
      this.RefGauge = refGauge;
      // The limits are fixed when the object is built; the band is not symmetric, 15 mm below and
      // 30 mm above the reference for OK. With a reference of 1.435 the limits are 1.410, 1.420,
      // 1.465 and 1.500.
      this.LowerErrorLimit = this.RefGauge - LowerErrorTolerance;
      this.LowerWarningLimit = this.RefGauge - LowerWarningTolerance;
      this.UpperWarningLimit = this.RefGauge + UpperWarningTolerance;
      this.UpperErrorLimit = this.RefGauge + UpperErrorTolerance;
    }

    /// <summary>
    /// The Standard error in metres for rail gauge calibration
    /// </summary>
    public double LowerErrorLimit { get; }

    /// <summary>
    /// The measurement accuracy of metres for rail gauge calibration
    /// </summary>
    public double LowerWarningLimit { get; }

    /// <summary>
    /// The upper warning in metres for rail gauge calibration
    /// </summary>
    public double UpperWarningLimit { get; }

    /// <summary>
    /// The upper error in metres for rail gauge calibration
    /// </summary>
    public double UpperErrorLimit { get; }

    /// <summary>
    /// The gauge measurement, in metres.
    /// </summary>
    public double MeasuredGauge { get; }

    /// <summary>
    /// The central gauge reference, in metres.
    /// </summary>
    public double RefGauge { get; }

    /// <summary>
    /// Returns ok, warning or error state from this gauge check.
    /// </summary>
    public GaugeCheckState State {
      get {
        // The checks run from the lowest limit upward, so their order matters; each assumes the
        // ones before it failed.
        if (this.MeasuredGauge < this.LowerErrorLimit) return GaugeCheckState.Error;
        // The lower bounds are strict, so a value exactly on a lower limit falls into the better
        // state.
        if (this.MeasuredGauge < this.LowerWarningLimit) return GaugeCheckState.Warning;
        // The upper bounds are inclusive, so a value exactly on an upper limit also falls into the
        // better state. With a reference of 1.435, 1.465 is OK and 1.500 is Warning.
        if (this.MeasuredGauge <= this.UpperWarningLimit) return GaugeCheckState.OK;
        if (this.MeasuredGauge <= this.UpperErrorLimit) return GaugeCheckState.Warning;

        // Anything above the upper error limit is an error.
        return GaugeCheckState.Error;
      }
    }

    /// <summary>
    /// State of the <see cref="GaugeCheck"/>
    /// </summary>
    public enum GaugeCheckState {
      /// <summary>
      /// The gauge seems to be OK.
      /// </summary>
      OK = 1,

      /// <summary>
      /// Some values of the gauge seem to be wrong.
      /// </summary>
      Warning = 2,

      /// <summary>
      /// The gauge is unsafe or unusable for measurements.
      /// </summary>
      Error = 4
    }

    /// <summary>
    /// Returns the value of <see cref="State"/> with the <see cref="MeasuredGauge"/> and <see cref="RefGauge"/>
    /// </summary>
    /// <returns></returns>
    public override string ToString() { return string.Format(NumberFormatInfo.InvariantInfo, "{0} (measured gauge: {1}, ref: {2})", this.State, this.MeasuredGauge, this.RefGauge); }
  }
}
