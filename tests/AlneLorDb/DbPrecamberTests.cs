/*
 * Stores one precamber element row and reads it back through DbPrecamber's element list, checking
 * its values and its calculation method.
 */
using AlneLor;
using AlneLor.Data.Common;
using Xunit;

namespace Tests.AlneLorDb
{
    public class DbPrecamberTests
    {
        // An element stored for the interval comes back with the values in the columns its element writes.
        [Fact]
        public void AStoredElementIsReadBackWithItsValues()
        {
            using (var db = new TestDatabase("CREATE TABLE precamberElement (pe_id INTEGER PRIMARY KEY, ci_id INTEGER, PE_STA REAL, integ_sta REAL, " +
                                             "integ_length REAL, MIDSPAN REAL, MethodOfVCC_Interval INTEGER, flags INTEGER)",
                                             "INSERT INTO precamberElement VALUES (4, 2, 250.0, 1250.0, 40.0, 0.015, 0, 0)"))
            {
                // Interval id 2 matches the row's ci_id, which ties the element to this interval.
                var interval = new DbPrecamber(2, "P1", 0, false, db.Context);
                PrecamberElement element = Assert.Single(interval.Elements);
                Assert.Equal(new[] { 250.0, 1250.0, 40.0, 0.015 },
                             new[] { element.Chainage, element.GlobalChainage, element.Length, element.Midspan });
                // The row's MethodOfVCC_Interval column holds 0, and it reads back as Parabola.
                Assert.Equal(PrecamberCalcMethod.Parabola, element.CalcMethod);
            }
        }
    }
}
