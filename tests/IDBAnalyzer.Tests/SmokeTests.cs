using Xunit;

namespace LANTENOR.IDBAnalyzer.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Builds() { Assert.True(true); }
    }
}
