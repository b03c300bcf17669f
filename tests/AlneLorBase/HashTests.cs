using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Common.Mem;
using AlneLor.Data.Common.Misc;
using Xunit;

namespace Tests.AlneLorBase
{
    public class HashTests
    {
        /// <summary>
        /// Each element's Init takes the axis and adds the element to it in order, which the tests
        /// rely on when they use Elements[0] and Elements[1]. 1e8 marks a value that is not set.
        /// </summary>
        private static MemAlignment MakeAlignment()
        {
            var axis = new MemAxis();
            axis.Init("axis");
            new MemAxisElement().Init(axis, AxisType.STRAIGHTLINE, 0.0, 1000.0, 2000.0, 50.0, 100.0, 1e8, 1e8, 1e8, 1e8);
            new MemAxisElement().Init(axis, AxisType.CIRCULARARC, 100.0, 1070.71, 2070.71, 50.0, 80.0, 500.0, 500.0, 1e8, 1e8);
            var alignment = new MemAlignment();
            alignment.Name = "alignment";
            alignment.Axis = axis;
            return alignment;
        }

        [Fact]
        public void CloneHasTheSameHashAndAChangedValueAnother()
        {
            MemAlignment alignment = MakeAlignment();
            var clone = new MemAlignment(alignment);
            Assert.True(AlignmentHash.AlignmentsMatch(alignment, clone));

            // The clone has its own elements, so changing its radius leaves the original as it was
            // and breaks the match.
            clone.Axis.Elements[1].Radius = 501.0;
            Assert.False(AlignmentHash.AlignmentsMatch(alignment, clone));
        }

        [Fact]
        public void SplineIsOkOnlyUntilTheAlignmentChanges()
        {
            MemAlignment alignment = MakeAlignment();
            alignment.Spline = new MemSplineTrack();
            Assert.True(alignment.IsSplineOk());

            // Editing the axis after the spline was set makes the spline no longer ok.
            alignment.Axis.Elements[0].Length = 101.0;
            Assert.False(alignment.IsSplineOk());
        }
    }
}
