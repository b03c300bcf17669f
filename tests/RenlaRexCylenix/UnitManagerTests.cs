using System.ComponentModel;
using Veldemex.Units;
using Xunit;

namespace Tests.RenlaRexCylenix
{
    public class UnitManagerTests
    {
        [Fact]
        public void ConvertsDistancesAndAnglesAndRoundTripsItsConfigString()
        {
            var units = new UnitManager(DistEnum.FEET, AngleEnum.DMS);
            Assert.Equal("3.28ft", units.BigDistanceUnit.GetValueAsString(1.0, 3, true));
            Assert.Equal("39.4in", units.SmallDistanceUnit.GetValueAsString(1.0, 3, true));
            Assert.Equal(1.0, units.BigDistanceUnit.GetMetricValue("3.280839895ft"), 6);
            Assert.Equal("45°27'00\"", units.AngleUnit.GetValueAsString(50.5, 4, true));
            Assert.Equal(50.5, units.AngleUnit.GetAngleInGons("45°27'00\""), 9);

            TypeConverter converter = TypeDescriptor.GetConverter(typeof(UnitManager));
            string config = converter.ConvertToString(units);
            var restored = (UnitManager)converter.ConvertFromString(config);
            Assert.Equal(units, restored);
            Assert.IsType<InchUnit>(restored.SmallDistanceUnit);
        }

        [Theory]
        [InlineData("Veldemex.Units.FootUnit?Veldemex.Units.InchUnit")]
        [InlineData("No.Such.Unit?Veldemex.Units.InchUnit?No.Such.Angle")]
        public void MalformedConfigStringIsRefusedAndFallsBackToMeterAndGon(string config)
        {
            var units = new UnitManager(DistEnum.METRIC, AngleEnum.GON);
            Assert.False(units.FromConfigString(config));
            Assert.IsType<MeterUnit>(units.BigDistanceUnit);
            Assert.IsType<GonUnit>(units.AngleUnit);
        }
    }
}
