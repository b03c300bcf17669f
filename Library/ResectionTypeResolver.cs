/*
 * Resolves a resection type by returning the given value unchanged.
 */
using AlneLor;

internal static class ResectionTypeResolver
{
    public static ResectionType ResolveResectionType(ResectionType resectionType, ChainageHolder chainage)
    {
        return resectionType;
    }
}
