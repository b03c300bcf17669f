/*
 * Checks RwDistanceTextBox set to feet: a value of 1 metre is shown as 3.28ft, and typed text is
 * read back in metres against a maximum of 3 metres.
 */
using Brimeto.Rw.UI.Forms;
using Veldemex.Units;
using Xunit;

namespace Tests.UiPlotPlugin
{
    [Collection("UiPlotPlugin.WinForms")]
    public class UnitBoxTests
    {
        [Fact]
        public void DistanceBoxInFeetGivesMetresAndChecksMax()
        {
            var box = new RwDistanceTextBox();
            box.SetValue(1.0, double.NaN, 3.0, new FootUnit(), 3, true);
            Assert.Equal("3.28ft", box.Text);
            Assert.Equal(1.0, box.GetMetricValue());

            double value;
            box.SelectAll();
            box.SelectedText = "5ft";
            Assert.True(box.GetAndCheckMetricValue(out value, false));
            // 5 ft is 5 × 0.3048 = 1.524 m, within the maximum.
            Assert.Equal(1.524, value, 9);

            box.SelectAll();
            box.SelectedText = "10";
            // Text without a unit is read as feet, and 10 ft is 3.048 m, above the maximum, so the
            // check fails and the value is NaN.
            Assert.False(box.GetAndCheckMetricValue(out value, false));
            Assert.True(double.IsNaN(value));
        }
    }
}
