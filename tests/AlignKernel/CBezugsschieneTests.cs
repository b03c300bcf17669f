using System;
using System.IO;
using IxmeTix.Berechnung;
using TortaDex;
using Xunit;

namespace Tests.AlignKernel
{
    public class CBezugsschieneTests
    {
        [Fact]
        public void StraightBeforeACurveTakesTheSideOfThatCurve()
        {
            // straight 0–100, left arc R -300 100–200, right arc R 300 200–300, no cant: the
            // stretch of the straight and the left arc has the left rail as reference rail
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "0 1000 2000 0 0 100 0 0\n100 1000 2100 0 1 100 -300 -300\n"
                + "200 983.4 2198.2 393.6 1 100 300 300\n300 966.9 2296.6 0 9 0 0 0\n");
            CTrasse axis = new CTrasse(file);

            CBezugsschiene rails = new CBezugsschiene(axis, false, axis, CTrasse.CALC_STATION_MODE.PUNKTGENAU);

            Assert.Equal(CTrasse.Direction.Left, rails.GetLageBezugsschienenstrang(150.0));
        }

        [Fact]
        public void AnAxisOfOneArcGivesAnEmptyStretchTable()
        {
            // one left arc 0–100 and no cant: no stretch is made, and without cant no side can be
            // found, which the class reports with its own error
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "0 1000 2000 0 1 100 -300 -300\n100 1000 2100 0 9 0 0 0\n");
            CTrasse axis = new CTrasse(file);

            CBezugsschiene rails = new CBezugsschiene(axis, false, axis, CTrasse.CALC_STATION_MODE.PUNKTGENAU);

            Assert.Throws<CylenixException>(() => rails.GetLageBezugsschienenstrang(50.0));
        }
    }
}
