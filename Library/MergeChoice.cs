/// <summary>
/// Merge choice among a first, second or third option, no merge, or joining tail to head across a
/// gap or an overlap.
/// </summary>
internal enum MergeChoice
{
   First,
   Second,
   Third,
   DontMerge,
   Tail2Gap2Head,
   Tail2Overlap2Head,
}


/// <summary>
/// Mutable pair of ints with public fields.
/// </summary>
internal struct IntPair
{
   public int First;
   public int Second;
}
