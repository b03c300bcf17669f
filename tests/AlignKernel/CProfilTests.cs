using System;
using System.IO;
using IxmeTix;
using IxmeTix.Berechnung;
using Xunit;

namespace Tests.AlignKernel
{
    public class CProfilTests
    {
        [Fact]
        public void DirectoryLineWithoutRotationGivesAProfilePoint()
        {
            // directory range 0–100 with four fields (no rotation) on profile RP1: floor from (5, 0) to
            // (-5, 0), half circle R 5 around (0, 0) over the crown (300 to 100 gon)
            // (the reader splits paths at '\' only, so here the folder part is a name prefix)
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            File.WriteAllText(dir + "\\RP1.pdt", "RP1\n0,5,0,-5,0\n5,300,100,0,0\n999,0,0,0,0\n");
            string file = dir + "\\profiles.txt";
            File.WriteAllText(file, "tunnel\n0,0,0,0\n0,100,0,RP1\n");
            CProfil.CSollProfilverzeichnis profiles = new CProfil.CSollProfilverzeichnis();
            double dy = double.NaN, dz = double.NaN;
            string name = "";

            Assert.Equal(RETURNCODE.OK, profiles.LeseSollProfilverzeichnis(file));
            Assert.Equal(RETURNCODE.OK, profiles.BerechnePunkt(50.0, 1.0, CProfil.richtung.OBEN, 0.0, ref dy, ref dz, ref name));
            Assert.Equal(1.0, dy, 6);
            Assert.Equal(Math.Sqrt(24.0), dz, 6);
        }
    }
}
