using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreDevices
{
    public class DevicesTests
    {
        private static GEDOCE20 Trolley()
        {
            return new GEDOCE20
            {
                CantBase = 1.5,
                ReferenceGauge = 1.435,
                TrolleyGauge = 1.44,
                GaugeValue = 1.437,
                InclinationValue = Angle.Zero,
                FixedSideMovement = Side.Right,
            };
        }

        // Prism on the centre pick-up point. x = OffsetX + (TrolleyGauge - ReferenceGauge)
        // + gauge adapter (ReferenceGauge - 1) = -1.2 + 0.005 + 0.435 = -0.76; z = 0.25.
        // Measured prism at (100, 200, 50), track heading +X (side axis -Y, up +Z): the rail
        // point is the prism minus its offset turned into the track frame: (100, 199.24, 49.75).
        [Fact]
        public void PrismOnTheTrolleyGoesToTheOriginAndTheMeasuredPrismBackToTheRail()
        {
            var trolley = Trolley();
            trolley.PickUpPointCenter.OffsetX = -1.2;
            trolley.PickUpPointCenter.OffsetZ = 0.25;
            var prism = new Prism { PickUpPoint = trolley.PickUpPointCenter };

            var toOrigin = prism.CalculateToOrigin();
            Assert.Equal(-0.76, toOrigin.X, 12);
            Assert.Equal(0, toOrigin.Y, 12);
            Assert.Equal(0.25, toOrigin.Z, 12);
            Assert.Same(trolley.PickUpPointCenter, trolley.FindPupByDevice(prism));
            var back = prism.CreateTransformationMatrixFromOrigin() * (Point3D)toOrigin;
            Assert.Equal(0, back.X, 12);
            Assert.Equal(0, back.Z, 12);

            trolley.CalculateTotalPosition(prism, new Point3D(100, 200, 50), new Vector3D(1, 0, 0));
            Assert.Equal(100, trolley.TotalPosition.X, 9);
            Assert.Equal(199.24, trolley.TotalPosition.Y, 9);
            Assert.Equal(49.75, trolley.TotalPosition.Z, 9);
        }

        // Three points on a straight section 10 m apart give the same rail point as the
        // unit heading +X ("against" with the fixed rail on the right keeps the point order).
        [Fact]
        public void AStraightSectionGivesTheSameRailPointAsItsUnitHeading()
        {
            var trolley = Trolley();
            trolley.PickUpPointCenter.OffsetX = -1.2;
            trolley.PickUpPointCenter.OffsetY = 0.1;
            var prism = new Prism { PickUpPoint = trolley.PickUpPointCenter };
            trolley.CalculateTotalPosition(prism, new Point3D(100, 200, 50), new Vector3D(1, 0, 0));
            var expected = trolley.TotalPosition;

            trolley.CalculateTotalPosition(prism, new Point3D(100, 200, 50), new Point3D(110, 200, 50), new Point3D(120, 200, 50), 0, GEDOCE20.PointDirection.AgainstMovementDirection);

            Assert.Equal(expected.X, trolley.TotalPosition.X, 9);
            Assert.Equal(expected.Y, trolley.TotalPosition.Y, 9);
            Assert.Equal(expected.Z, trolley.TotalPosition.Z, 9);
        }

        // Movable rail centre seen from the fixed inner edge: -(1.437 + (1.5 - 1.435) / 2)
        // = -1.4695 in the trolley frame; in the movement frame with the fixed rail on the right
        // the half turn about Z mirrors it to +1.4695. To and From are inverse.
        [Theory]
        [InlineData(CoordinateSystem.PerpendicularTrolley, -1.4695)]
        [InlineData(CoordinateSystem.PerpendicularMovement, 1.4695)]
        public void RailOffsetsFollowTheFixedSide(CoordinateSystem system, double expectedX)
        {
            var trolley = Trolley();
            var p = new Point3D(0.3, 0.1, 0.2);

            var from = trolley.ConvertFromOrigin(p, Abscissa.RailmovableCenter, Ordinate.TrackTop, system);
            var back = trolley.ConvertToOrigin(from, Abscissa.RailmovableCenter, Ordinate.TrackTop, system);

            Assert.Equal(expectedX, trolley.ConvertFromOrigin(new Point3D(0, 0, 0), Abscissa.RailmovableCenter, Ordinate.TrackTop, system).X, 12);
            Assert.Equal(p.X, back.X, 12);
            Assert.Equal(p.Y, back.Y, 12);
            Assert.Equal(p.Z, back.Z, 12);
        }

        [Fact]
        public void UnsetFixedSideOrOtherOrdinateIsRefused()
        {
            var trolley = Trolley();
            trolley.FixedSideMovement = Side.Unknown;
            Assert.Throws<ArgumentOutOfRangeException>(() => trolley.CreateTransformationMatrixFromOrigin(Abscissa.RailleftInner, Ordinate.TrackTop, CoordinateSystem.CantedMovement));
            Assert.Throws<ArgumentException>(() => Trolley().CreateTransformationMatrixFromOrigin(Abscissa.Trackcenter, Ordinate.Unknown, CoordinateSystem.CantedTrolley));
        }
    }
}
