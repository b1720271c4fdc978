using System;
using DmsNetCommon;
using Xunit;

namespace BackEnd.Tests
{
    public class DmsNetCommonTests
    {
        [Fact]
        public void SizeAutoFormatPicksUnitAndGroupsDigits()
        {
            var size = new DisplayFormat.Size(1499500);
            Assert.Equal("2 MB", size.AutoFormat);
            Assert.Equal("2 MB (1,499,500 bytes)", size.ComplexFormat);
        }
    }
}
