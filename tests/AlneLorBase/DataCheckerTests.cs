using AlneLor.Data.Helper;
using Xunit;

namespace Tests.AlneLorBase
{
    public class DataCheckerTests
    {
        // The Rec import cleans every name it reads with the SQL escape; a name with a space
        // keeps it, and the surrounding line breaks of the element text are trimmed away
        [Fact]
        public void SqlEscapeKeepsASpaceInANameAndTrimsTheLineBreaksAround()
        {
            Assert.Equal("P 1", DataChecker.SQLEscape("\n  P 1\n"));
        }
    }
}
