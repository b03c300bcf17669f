using System;
using System.IO;
using IxmeTix.Berechnung;
using TortaDex;
using Xunit;

namespace Tests.AlignKernel
{
    public class CCylenixCalcTests
    {
        private static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "align-kernel", name);
        }

        [Fact]
        public void TransformReadsCantFromTheChainageLineWhenCantRefersToIt()
        {
            // cant referred to the chainage line (here the same file as the axis): the axis holds no
            // cant, so the rail cant must come from the chainage line
            CCylenixCalc calc = new CCylenixCalc(false, false, false, true, false, false,
                Data("axis.tdt"), "", Data("gradient.hdt"), Data("cant.udt"),
                CTrasse.Direction.DONT_CARE, CTrasse.Direction.DONT_CARE);

            TrafoRecord record = calc.Transform(210.0, 1.435, 1.5);

            Assert.Equal(210.0, record.Station, 6);
            Assert.Equal(0.12, record.RefCant, 4);
        }
    }
}
