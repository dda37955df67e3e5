/*
 * Checks how Form1.FetchToken cuts the first token off a string passed by reference.
 */
using EPUBOptimizer;
using Xunit;

namespace EPUBOptimizer.Tests
{
    public class HelperRulesTests
    {
        [Fact]
        public void FetchTokenSkipsOneCharacterAfterTheDelimiter()
        {
            string s = "Tag:'text'->'rest'";
            // With ":'" found, the token is "Tag" and only the colon is cut, so the quote stays;
            // without a match the whole string is returned and the source is left empty.
            Assert.Equal("Tag", Form1.FetchToken(ref s, ":'"));
            Assert.Equal("'text'->'rest'", s);
            string none = "no delimiter";
            Assert.Equal("no delimiter", Form1.FetchToken(ref none, ";"));
            Assert.Equal("", none);
        }
    }
}
