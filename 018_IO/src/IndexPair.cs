internal struct IndexPair
{
    public int First;

    public int Second;
}
