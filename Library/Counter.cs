/// <summary>
/// Holds one integer, starting at zero, that callers read and overwrite through Count; it does no
/// counting or range checks itself.
/// </summary>
internal class Counter
{
    private int m_Count;

    //---------------------------------------------------------------------
    public Counter()
    {
        Count = 0;
    }
    //---------------------------------------------------------------------
    public int Count
    {
        get
        {
            return m_Count;
        }
        set
        {
            m_Count = value;
        }
    }
    //---------------------------------------------------------------------
}
