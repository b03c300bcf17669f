/// <summary>
/// Holds one chainage value, set at construction and changeable through Chainage.
/// </summary>
internal class ChainageHolder
{
    private double m_Chainage;

    public ChainageHolder(double chainage)
    {
        Chainage = chainage;
    }

    public double Chainage
    {
        get { return m_Chainage; }
        set { m_Chainage = value; }
    }
}
