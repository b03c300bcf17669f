using AlneLor;
using AlneLor.BralaTia;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Data.Common.Mem;
using Xunit;

namespace Tests.AlneLorBase
{
    public class GeometryTests
    {
        /// <summary>
        /// Bearings are in gon, 400 to the full circle. The cases cover zero, each quadrant and
        /// 399, just short of a full turn.
        /// </summary>
        [Theory]
        [InlineData(0.0)]
        [InlineData(50.0)]
        [InlineData(150.0)]
        [InlineData(250.0)]
        [InlineData(399.0)]
        public void MovedPointLiesAtBearingAndDistanceInGon(double riwi)
        {
            var start = new BasicPoint(1000.0, 2000.0, 10.0);
            IVelreRo moved = start.GetMovedPoint(riwi, 100.0);
            Assert.Equal(riwi, start.Riwi(moved), 9);
            Assert.Equal(100.0, start.Dist2D(moved), 9);
            // Moving a point keeps the start's elevation.
            Assert.Equal(10.0, moved.Elevation);
        }

        [Fact]
        public void EastIsAQuarterCircleAndCenterIsHalfway()
        {
            var a = new BasicPoint(0.0, 0.0, 0.0);
            var b = new BasicPoint(10.0, 0.0, 4.0);
            // East is a quarter of the 400 gon circle, so its bearing is 100.
            Assert.Equal(100.0, a.Riwi(b), 9);
            // The centre halves every coordinate, elevation included: (10, 0, 4) / 2 = (5, 0, 2).
            Assert.True(a.GetCenterPoint(b).Equal(new BasicPoint(5.0, 0.0, 2.0)));
            // Dist3D includes the elevation difference: sqrt(10² + 4²) = sqrt(116), where Dist2D
            // gives 10.
            Assert.Equal(System.Math.Sqrt(116.0), a.Dist3D(b), 9);
        }

        [Theory]
        [InlineData(-1.0, Side.LEFT)]
        [InlineData(1.0, Side.RIGHT)]
        public void LineTellsTheSideAndDistanceOfAPoint(double east, Side side)
        {
            // The line runs north; west of it is left.
            var line = new SgLine(new BasicPoint(0.0, 0.0, 0.0), new BasicPoint(0.0, 10.0, 0.0));
            var point = new BasicPoint(east, 5.0, 0.0);
            Assert.Equal(side, line.SideOfLine(point));
            Assert.Equal(1.0, line.DistanceToPoint(point), 9);
        }

        [Fact]
        public void UnsetPointIsNotDefined()
        {
            // A point built without coordinates is undefined. East and north alone make it
            // defined.
            Assert.False(new BasicPoint().IsDefined());
            Assert.True(new BasicPoint(1.0, 2.0).IsDefined());
        }

        [Fact]
        public void TupelListFindsTheCopyOfAnOriginal()
        {
            var list = new TupelList<Axis>();
            var original = new MemAxis();
            var copy = new MemAxis();
            list.Add(original, copy);
            Assert.Same(copy, list.Find(original));
            // Find goes by the added instance, so a new axis that was never added gives null.
            Assert.Null(list.Find(new MemAxis()));
            list.Clear();
            Assert.Null(list.Find(original));
        }
    }
}
