/*
 * Holds four sides and a chainage order, compares two such sets field by field, and creates one
 * TrolleyOrientation from them through the data factory on first request. The setters are private,
 * so the values stay fixed after construction and the cached orientation stays in line with them.
 */
using AlneLor;

using AlneLor.Data;
using AlneLor.Data.Cylenix;

/// <summary>
/// Side and chainage order settings and the trolley orientation created from them
/// </summary>
internal class SideConfiguration
{
    /// <summary>
    /// Parameters come in the order start, left, end, right, which is also the order passed to
    /// TrolleyOrientation.Init.
    /// </summary>
    public SideConfiguration(Side startSide, Side leftSide, Side endSide, Side rightSide, ChainageOrder order, DataFactory dataFactory)
    {
        StartSide = startSide;
        EndSide = endSide;
        LeftSide = leftSide;
        RightSide = rightSide;
        Order = order;
        // Left empty so that GetTrolleyOrientation builds the orientation on first use.
        m_TrolleyOrientation = null;
        m_DataFactory = dataFactory;
    }

    public Side StartSide
    {
        get { return m_StartSide; }
        private set { m_StartSide = value; }
    }
    
    public Side EndSide
    {
        get { return m_EndSide; }
        private set { m_EndSide = value; }
    }

    public Side RightSide
    {
        get { return m_RightSide; }
        private set { m_RightSide = value; }
    }

    public Side LeftSide
    {
        get { return m_LeftSide; }
        private set { m_LeftSide = value; }
    }

    public ChainageOrder Order
    {
        get { return m_Order; }
        private set { m_Order = value; }
    }

    public bool IsSameAs(SideConfiguration branch)
    {
        // The loop body runs at most once and acts as a null check. A null branch gives false;
        // otherwise the result is true only when all five values are equal.
        while (branch != null)
        {
            if (StartSide != branch.StartSide) return false;
            if (EndSide != branch.EndSide) return false;
            if (RightSide != branch.RightSide) return false;
            if (LeftSide != branch.LeftSide) return false;
            if (Order != branch.Order) return false;
            return true;
        }
        return false;
    }

    /// <summary>
    /// create the trolley orientation once and return it on every call
    /// </summary>
    /// <returns>trolley orientation object</returns>
    public TrolleyOrientation GetTrolleyOrientation()
    {
        // Only the first call creates the orientation. Later calls return the same instance, so
        // all callers share one object.
        if (m_TrolleyOrientation == null)
        {
            m_TrolleyOrientation = m_DataFactory.Cylenix.CreateTrolleyOrientation();
            m_TrolleyOrientation.Init(StartSide, LeftSide, EndSide, RightSide, Order);
        }
        return m_TrolleyOrientation;
    }

    #region Declarations

    Side m_StartSide;
    Side m_EndSide;
    Side m_RightSide;
    Side m_LeftSide;
    ChainageOrder m_Order;
    /// <summary>
    /// Used only when the orientation is first created.
    /// </summary>
    DataFactory m_DataFactory;

    TrolleyOrientation m_TrolleyOrientation;

    #endregion Declarations
}
