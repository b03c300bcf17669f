/// <summary>
/// Plain value pair holding a low and a high integer.
/// </summary>
internal struct Bounds
{
    public int Low;

    public int High;
}
