/*
 * Checks value types built from literals: KmChainage splitting and ordering, FileVersion parsing
 * and comparison with the current version, and the array parser's optional values and date
 * conversion.
 */
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Import.ArrayParser;
using Xunit;

namespace Tests.AlneLorReport
{
    public class TrackSurveyTests
    {
        [Theory]
        [InlineData(12345.678, 12300, 45.678, "12.30045.68")]
        [InlineData(-150, -100, -50, "-0.100-50.00")]
        [InlineData(99.5, 0, 99.5, "0.00099.50")]
        public void KmChainageSplitsIntoHundredsAndRemainder(double combined, double major, double minor, string text)
        {
            // Worked cases: 12345.678 splits into 12300 and 45.678 with text "12.30045.68". The
            // remainder is kept below 100 with the sign of the whole, so -150 gives -100 and -50,
            // and 99.5 gives 0 and 99.5.
            var km = new KmChainage(combined);
            Assert.Equal(major, km.ChainageMajor);
            // The remainder is compared to 6 decimal places because 12345.678 - 12300 is not exact
            // in binary.
            Assert.Equal(minor, km.ChainageMinor, 6);
            Assert.Equal(text, km.Text);
            Assert.True(km.IsValid);
        }

        [Fact]
        public void KmChainageOrdersByMajorThenMinorWithNullFirst()
        {
            var a = new KmChainage(1200, 99.0);
            var b = new KmChainage(1300, 1.0);
            // 1200 + 99 comes before 1300 + 1 because the major part decides first; with equal
            // majors, a minor of 1.0 is greater than 0.5.
            Assert.Equal(-1, KmChainage.Compare(a, b));
            Assert.Equal(1, KmChainage.Compare(b, new KmChainage(1300, 0.5)));
            // A null chainage sorts before any value, and two nulls compare equal.
            Assert.Equal(-1, KmChainage.Compare(null, a));
            Assert.Equal(0, KmChainage.Compare(null, null));
            Assert.True(a < b);
            Assert.False(new KmChainage(double.NaN).IsValid);
            Assert.Equal(new KmChainage(1234.5), new KmChainage(1200, 34.5));
        }

        [Theory]
        [InlineData("030000", 3, 0, 0)]
        [InlineData("30000", 3, 0, 0)]
        [InlineData("", 1, 1, 1)]
        [InlineData("0201059", 2, 1, 5)]
        [InlineData("03xx00", -1, -1, -1)]
        [InlineData(null, -1, -1, -1)]
        public void FileVersionReadsTwoDigitsPerPart(string text, int major, int middle, int minor)
        {
            // Cases: "030000" and the five-digit "30000" both read as 3.0.0, "" gives 1.1.1, and
            // "0201059" gives 2.1.5. Non-digits or null give -1 in every part, which marks the
            // version invalid.
            var version = new FileVersion(text);
            Assert.Equal(new[] { major, middle, minor }, new[] { version.VersionMajor, version.VersionMiddle, version.VersionMinor });
            Assert.Equal(major >= 0, version.IsValid);
            // ToString returns ToVersionString for a valid version and null for an invalid one.
            Assert.Equal(major >= 0 ? version.ToVersionString() : null, version.ToString());
        }

        [Theory]
        [InlineData("040000", FileVersion.EDelta.Major)]
        [InlineData("020000", FileVersion.EDelta.Same)]
        [InlineData("030100", FileVersion.EDelta.Middle)]
        [InlineData("030001", FileVersion.EDelta.Minor)]
        [InlineData("030000", FileVersion.EDelta.Same)]
        public void FileVersionDifferenceToTheCurrentVersion(string text, FileVersion.EDelta expected)
        {
            // Against the current version, a higher major, middle or minor part each reports its
            // own delta, while both "020000" and "030000" report Same.
            Assert.Equal(expected, FileVersion.GetDifferenceToCurrentVersion(new FileVersion(text)));
        }

        [Fact]
        public void ArrayStringParserTakesDefaultsOnlyForEmptyTokens()
        {
            // ParseOptional falls back to the default only for an empty token; " " is not empty
            // and throws FormatException.
            var parser = new StringParser();
            Assert.Equal(2.5, parser.ParseOptional("", 2.5));
            Assert.Equal(1.25, parser.ParseOptional("1.25", 2.5));
            Assert.Equal(7, parser.ParseOptional("", 7));
            Assert.Equal(-3, parser.ParseOptional("-3", 7));
            Assert.True(parser.ParseOptional("", true));
            // For bools, "0" parses as false and "2" as true, whatever the default.
            Assert.False(parser.ParseOptional("0", true));
            Assert.True(parser.ParseOptional("2", false));
            Assert.Throws<System.FormatException>(() => parser.ParseOptional(" ", 2.5));
        }

        [Theory]
        [InlineData("24.03.2009 08:03", "2009-03-24T08:03")]
        [InlineData("2009-03-24T08:03", "2009-03-24T08:03")]
        [InlineData("24.03.2009", "24.03.2009")]
        public void ArrayStringParserConvertsGermanDates(string input, string expected)
        {
            // A day.month.year date with a time becomes year-month-dayThh:mm; an ISO date passes
            // through unchanged, and so does a date without a time.
            Assert.Equal(expected, new StringParser().ConvertGermanDate(input));
        }
    }
}
