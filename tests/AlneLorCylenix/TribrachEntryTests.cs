using System.Collections.Generic;
using AlneLor;
using Xunit;

namespace Tests.AlneLorCylenix
{
    /// <summary>
    /// The administration's tribrach entries (TribrachEntry): a change switches the entry to the
    /// listed tribrach that has the new values.
    /// </summary>
    public class TribrachEntryTests
    {
        [Fact]
        public void AChangeAdoptsTheListedTribrachWithTheseHeights()
        {
            var list = new List<TribrachEntry>();
            // Id, type, instrument height offset 0.1, tribrach height 0.2, delta lateral, height, length, polynomial.
            list.Add(new TribrachEntry(1, TrolleyTribrach.Default, 0.1, 0.2, 0, 0, 0, 0, 0, 0, list, null));
            list.Add(new TribrachEntry(2, TrolleyTribrach.Default, 0.1, 0.2, 0, 0.05, 0, 0, 0, 0, list, null));

            // Through a property setter.
            var changed = (TribrachEntry)list[1].Clone();
            changed.DeltaHeight = 0;
            Assert.Equal(1, changed.Id);
            Assert.Equal(0.2, changed.InstrumentHeightUpper);
            Assert.Equal(0.1, changed.InstrumentHeightOffset);

            // Through Tribrach.Init, which takes the tribrach height before the offset.
            var initialised = (TribrachEntry)list[1].Clone();
            initialised.Init(TrolleyTribrach.Default, 0.2, 0.1, 0, 0, 0);
            Assert.Equal(1, initialised.Id);
            Assert.Equal(0.1, initialised.InstrumentHeightOffset);
        }
    }
}
