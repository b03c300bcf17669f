/*
 * Holds one vertical alignment element as plain read/write properties over private fields. Its
 * values are a PVI chainage and elevation, a radius and rounded flag, start and end points with
 * the slopes on either side, and a circle centre. Nothing is validated or derived. Contains tests
 * a closed chainage range and returns false if the chainage or either end is NaN. If start exceeds
 * end, Contains is false for every chainage. ToString renders one fixed-width text row.
 */
namespace JalneLin.VerticalCurve
{
  public class VertAlignElement
  {
    public VertAlignElement(double chainagePVI, double elevationPVI, double radius, bool rounded, double chainageCurveStart, double elevationCurveStart,
                            double slopeLeft, double chainageCurveEnd, double elevationCurveEnd, double slopeRight, double chainageCircleCenter, double elevationCircleCenter)
    {
      // Arguments are stored exactly as given. The order of chainageCurveStart and
      // chainageCurveEnd is not checked, nor the sign of radius.
      ChainagePVI = chainagePVI;
      ElevationPVI = elevationPVI;
      Radius = radius;
      Rounded = rounded;
      ChainageCurveStart = chainageCurveStart;
      ElevationCurveStart = elevationCurveStart;
      SlopeLeft = slopeLeft;
      ChainageCurveEnd = chainageCurveEnd;
      ElevationCurveEnd = elevationCurveEnd;
      SlopeRight = slopeRight;
      ChainageCircleCenter = chainageCircleCenter;
      ElevationCircleCenter = elevationCircleCenter;
    }

    //
    // Property implementations
    //

    public double ChainagePVI
    {
      // Setters change the value in place, so a later Contains call uses the updated curve start
      // and end.
      get => chainagePVI;
      set => chainagePVI = value;
    }
    public double ElevationPVI
    {
      get => elevationPVI;
      set => elevationPVI = value;
    }
    public double Radius
    {
      get => radius;
      set => radius = value;
    }
    public bool Rounded
    {
      get => rounded;
      set => rounded = value;
    }
    public double ChainageCurveStart
    {
      get => chainageCurveStart;
      set => chainageCurveStart = value;
    }
    public double ElevationCurveStart
    {
      get => elevationCurveStart;
      set => elevationCurveStart = value;
    }
    public double SlopeLeft
    {
      get => slopeLeft;
      set => slopeLeft = value;
    }
    public double ChainageCurveEnd
    {
      get => chainageCurveEnd;
      set => chainageCurveEnd = value;
    }
    public double ElevationCurveEnd
    {
      get => elevationCurveEnd;
      set => elevationCurveEnd = value;
    }
    public double SlopeRight
    {
      get => slopeRight;
      set => slopeRight = value;
    }
    public double ChainageCircleCenter
    {
      get => chainageCircleCenter;
      set => chainageCircleCenter = value;
    }
    public double ElevationCircleCenter
    {
      get => elevationCircleCenter;
      set => elevationCircleCenter = value;
    }

    //
    // Method implementations
    //

    public bool Contains(double chainage) =>
      double.IsNaN(chainage) || double.IsNaN(ChainageCurveStart) || double.IsNaN(ChainageCurveEnd)
        ? false
        : chainage >= ChainageCurveStart && chainage <= ChainageCurveEnd;

    /// <summary>
    /// Every argument is already a string, so the F specifiers in the format string have no effect.
    /// Only the alignment widths pad each column. NumericText.FormatDoubleFixedWidth sets the
    /// decimals and width, with four decimals for all numbers including the radius. A literal "%"
    /// follows each slope, and the slope value itself is not scaled. Rounded prints as True or
    /// False, right-aligned in eight characters.
    /// </summary>
    public override string ToString() =>
      string.Format("{0,12:F4} {1,10:F4} {2,12:F2} {3, 8} {4,12:F4} {5,10:F4} {6,9:F4}{7} {8,12:F4} {9,10:F4} {10,9:F4}{11} {12,12:F4} {13,10:F4}",
                    NumericText.FormatDoubleFixedWidth(ChainagePVI, 4, 12), NumericText.FormatDoubleFixedWidth(ElevationPVI, 4, 10),
                    NumericText.FormatDoubleFixedWidth(Radius, 4, 12), Rounded.ToString().PadLeft(8, ' '),
                    NumericText.FormatDoubleFixedWidth(ChainageCurveStart, 4, 12), NumericText.FormatDoubleFixedWidth(ElevationCurveStart, 4, 10),
                    NumericText.FormatDoubleFixedWidth(SlopeLeft, 4, 9), "%",
                    NumericText.FormatDoubleFixedWidth(ChainageCurveEnd, 4, 12), NumericText.FormatDoubleFixedWidth(ElevationCurveEnd, 4, 10),
                    NumericText.FormatDoubleFixedWidth(SlopeRight, 4, 9), "%",
                    NumericText.FormatDoubleFixedWidth(ChainageCircleCenter, 4, 12), NumericText.FormatDoubleFixedWidth(ElevationCircleCenter, 4, 10));

    //
    // Privates
    //

    private double chainagePVI;
    /// <summary>
    /// Backing fields hold only what the constructor or the setters assign.
    /// </summary>
    private double elevationPVI;
    private double radius;
    private bool rounded;
    private double chainageCurveStart;
    private double elevationCurveStart;
    private double slopeLeft;
    private double chainageCurveEnd;
    private double elevationCurveEnd;
    private double slopeRight;
    private double chainageCircleCenter;
    private double elevationCircleCenter;
  }


}
