using System;
using Xunit;

namespace BackEnd.Tests
{
    public class HostContractTests
    {
        [Fact]
        public void CloseReasonPassesToCoresAsZeroBasedInt()
        {
            Assert.Equal(1, (int)DMSConnector.CloseReason.CLOSE_CANNOTOPEN);
        }
    }
}
