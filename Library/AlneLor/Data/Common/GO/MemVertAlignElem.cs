namespace AlneLor.Data.Common.GO
{
    /// <summary>
    /// A vertical alignment element of the survey controller: intersection point and radius.
    /// </summary>
    public class MemVertAlignElem
    {
        public double Chainage { get; set; } = 1e8;

        public double Elevation { get; set; } = 1e8;

        public double Radius { get; set; } = 1e8;

        public VertAlignRoundingMethod RoundingMethod { get; set; }
    }
}
