/// <summary>
/// Classifies each geo item once, at construction, into a one-character code; Create then turns
/// that code into a point selection strategy.
/// </summary>
internal class ClearancePointStrategyFactory : Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection.DefaultPointSelectionStrategyFactory {
    private const char NoneCode = ' ';
    private const char LeftCode = 'L';
    private const char RightCode = 'R';
    private const char BothCode = 'K';
    private readonly char[] strategyCodes;
    public ClearancePointStrategyFactory(double[][] geo) : base(geo) {
        int geoCount = geo.Length;
        strategyCodes = new char[geoCount];
        for (int i = 0; i < geoCount; i++) {
            base.GetPoints(i, out var geoStart, out var geoMid, out var geoEnd);
            // A half counts when both of its points have Y at most 0.5; e.g. start Y 0.2 and mid Y
            // 0.4 make startIsHG true.
            bool startIsHG = geoStart.Y <= 0.5 && geoMid.Y <= 0.5;
            bool endIsHG = geoMid.Y <= 0.5 && geoEnd.Y <= 0.5;
            if (startIsHG && endIsHG) {
                strategyCodes[i] = 'K';
            } else if (startIsHG || endIsHG) {
                // Only one half qualifies, so the middle point's side picks the code: mid X -1.5
                // gives 'L', while X 0 gives 'R'.
                strategyCodes[i] = geoMid.X < 0d ? 'L' : 'R';
            } else {
                strategyCodes[i] = ' ';
            }
        }
    }
    public override Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection.IPointSelectionStrategy Create(int geoItem) {
        // Codes are indexed by geo item, so geoItem must lie within the array built from geo.
        switch (strategyCodes[geoItem]) {
            case ' ':
                return base.Create(geoItem);
            case 'L':
                return new MinXStrategy();
            case 'R':
                return new MaxXOnlySelection();
            case 'K':
                return new IdentitySelection();
        }
        throw new System.InvalidOperationException(string.Format("Selection strategy not defined for geo item {0} [{1}]", geoItem, strategyCodes[geoItem]));
    }
}
