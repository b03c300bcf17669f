/*
 * Holds one axis element's values as plain in-memory fields: its element type, start and end
 * chainage and radius, a parameter, ramp type and ramp chainages, four cant values and an error
 * status. An instance gets its values from explicit constructor arguments or from the placeholder
 * defaults of the parameterless constructor. GetFromDB can also overwrite it from a stored
 * AxisElement. clone copies it, and ToString renders it as one comma-separated line. No member
 * checks the values or relates them to each other.
 */
namespace AlneLor.Data.Common.GVP.Mem
{
  public class MemGvpAxisElement
  {
    /// <summary>
    /// The cant parameters come in the order start left, end left, start right, end right, which
    /// differs from the order the fields are declared in. clone passes its values in this same
    /// parameter order.
    /// </summary>
    public MemGvpAxisElement(AxisType elemType, double startChainage, double endChainage, double startRadius, double endRadius, double parameter, RampType rampType, double startRampChainage, double endRampChainage, double startCantLeft, double endCantLeft, double startCantRight, double endCantRight, ErrorStatus status)
    {
      this.m_ElemType = elemType;
      this.m_StartChainage = startChainage;
      this.m_EndChainage = endChainage;
      this.m_StartRadius = startRadius;
      this.m_EndRadius = endRadius;
      this.m_Parameter = parameter;
      this.m_RampType = rampType;
      this.m_StartRampChainage = startRampChainage;
      this.m_EndRampChainage = endRampChainage;
      this.m_StartCantLeft = startCantLeft;
      this.m_StartCantRight = startCantRight;
      this.m_EndCantLeft = endCantLeft;
      this.m_EndCantRight = endCantRight;
      this.m_Status = status;
    }

    /// <summary>
    /// Sets every double to 1e+08, the type to NONE, the ramp to LINEAR and the status to OK.
    /// </summary>
    public MemGvpAxisElement()
      : this(AxisType.NONE, 1e+08, 1e+08, 1e+08, 1e+08, 1e+08, RampType.LINEAR, 1e+08, 1e+08, 1e+08, 1e+08, 1e+08, 1e+08, ErrorStatus.OK)
    {
    }

    /// <summary>
    /// Overwrites all fourteen fields from the stored element's properties, so nothing from the
    /// earlier state survives. The source element is only read.
    /// </summary>
    public void GetFromDB(AxisElement axisElem)
    {
      this.m_ElemType = axisElem.ElementType;
      this.m_StartChainage = axisElem.StartChainage;
      this.m_EndChainage = axisElem.EndChainage;
      this.m_StartRadius = axisElem.StartRadius;
      this.m_EndRadius = axisElem.EndRadius;
      this.m_Parameter = axisElem.Parameter;
      this.m_RampType = axisElem.RampType;
      this.m_StartRampChainage = axisElem.StartRampChainage;
      this.m_EndRampChainage = axisElem.EndRampChainage;
      this.m_StartCantLeft = axisElem.StartCantLeft;
      this.m_StartCantRight = axisElem.StartCantRight;
      this.m_EndCantLeft = axisElem.EndCantLeft;
      this.m_EndCantRight = axisElem.EndCantRight;
      this.m_Status = axisElem.Status;
    }

    /// <summary>
    /// Every field is a value type, so the copy shares no state with this instance, and a later
    /// setter call on either one leaves the other unchanged.
    /// </summary>
    public MemGvpAxisElement clone()
    {
      return new MemGvpAxisElement(this.m_ElemType, this.m_StartChainage, this.m_EndChainage, this.m_StartRadius, this.m_EndRadius, this.m_Parameter, this.m_RampType, this.m_StartRampChainage, this.m_EndRampChainage, this.m_StartCantLeft, this.m_EndCantLeft, this.m_StartCantRight, this.m_EndCantRight, this.m_Status);
    }

    /// <summary>
    /// This and the following properties are plain field accessors with no validation: any value is
    /// stored exactly as given.
    /// </summary>
    public AxisType ElemType
    {
      get
      {
        return this.m_ElemType;
      }
      set
      {
        this.m_ElemType = value;
      }
    }

    public double StartChainage
    {
      get
      {
        return this.m_StartChainage;
      }
      set
      {
        this.m_StartChainage = value;
      }
    }

    public double EndChainage
    {
      get
      {
        return this.m_EndChainage;
      }
      set
      {
        this.m_EndChainage = value;
      }
    }

    public double StartRadius
    {
      get
      {
        return this.m_StartRadius;
      }
      set
      {
        this.m_StartRadius = value;
      }
    }

    public double EndRadius
    {
      get
      {
        return this.m_EndRadius;
      }
      set
      {
        this.m_EndRadius = value;
      }
    }

    public double Parameter
    {
      get
      {
        return this.m_Parameter;
      }
      set
      {
        this.m_Parameter = value;
      }
    }

    public RampType RampType
    {
      get
      {
        return this.m_RampType;
      }
      set
      {
        this.m_RampType = value;
      }
    }

    public double StartRampChainage
    {
      get
      {
        return this.m_StartRampChainage;
      }
      set
      {
        this.m_StartRampChainage = value;
      }
    }

    public double EndRampChainage
    {
      get
      {
        return this.m_EndRampChainage;
      }
      set
      {
        this.m_EndRampChainage = value;
      }
    }

    public double StartCantLeft
    {
      get
      {
        return this.m_StartCantLeft;
      }
      set
      {
        this.m_StartCantLeft = value;
      }
    }

    public double StartCantRight
    {
      get
      {
        return this.m_StartCantRight;
      }
      set
      {
        this.m_StartCantRight = value;
      }
    }

    public double EndCantLeft
    {
      get
      {
        return this.m_EndCantLeft;
      }
      set
      {
        this.m_EndCantLeft = value;
      }
    }

    public double EndCantRight
    {
      get
      {
        return this.m_EndCantRight;
      }
      set
      {
        this.m_EndCantRight = value;
      }
    }

    public ErrorStatus Status
    {
      get
      {
        return this.m_Status;
      }
      set
      {
        this.m_Status = value;
      }
    }

    /// <summary>
    /// Renders the fourteen values in a fixed order, each passed through System.Format.lockRight.
    /// The three enums are cast to int first, and every double has its decimal point replaced by a
    /// comma, so commas mark both the field separators and the decimals. The cants appear as start
    /// left, start right, end left, end right, unlike the constructor's order.
    /// </summary>
    public override string ToString()
    {
      return string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}", new object[14]{ System.Format.lockRight((int) this.m_ElemType, 2), System.Format.lockRight(this.m_StartChainage, 2, 10).Replace(".", ","), System.Format.lockRight(this.m_EndChainage, 2, 10).Replace(".", ","), System.Format.lockRight(this.m_StartRadius, 2, 10).Replace(".", ","), System.Format.lockRight(this.m_EndRadius, 2, 10).Replace(".", ","), System.Format.lockRight(this.Parameter, 4, 12).Replace(".", ","), System.Format.lockRight((int) this.m_RampType, 2), System.Format.lockRight(this.m_StartRampChainage, 2, 10).Replace(".", ","), System.Format.lockRight(this.m_EndRampChainage, 2, 10).Replace(".", ","), System.Format.lockRight(this.m_StartCantLeft, 4, 7).Replace(".", ","), System.Format.lockRight(this.m_StartCantRight, 4, 7).Replace(".", ","), System.Format.lockRight(this.m_EndCantLeft, 4, 7).Replace(".", ","), System.Format.lockRight(this.m_EndCantRight, 4, 7).Replace(".", ","), System.Format.lockRight((int) this.m_Status, 2) });
    }

    /// <summary>
    /// Has no initializer, so it holds the enum's zero value until a constructor body runs; both
    /// constructors overwrite it.
    /// </summary>
    private RampType m_RampType;
    private AxisType m_ElemType = AxisType.NONE;
    private double m_StartChainage = 1e+08;
    private double m_EndChainage = 1e+08;
    private double m_StartRadius = 1e+08;
    private double m_EndRadius = 1e+08;
    private double m_Parameter = 1e+08;
    private double m_StartRampChainage = 1e+08;
    private double m_EndRampChainage = 1e+08;
    private double m_StartCantLeft = 1e+08;
    private double m_StartCantRight = 1e+08;
    private double m_EndCantLeft = 1e+08;
    private double m_EndCantRight = 1e+08;
    private ErrorStatus m_Status = ErrorStatus.OK;
  }
}
