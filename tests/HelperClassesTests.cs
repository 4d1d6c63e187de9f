using System;
using System.Collections.Generic;
using TorlaTor;
using Xunit;

public class HelperClassesTests
{
    [Fact]
    public void InDateRangeComparesDaysOnly()
    {
        Assert.True(new DateTime(2020, 11, 10).InDateRange(new DateTime(2020, 11, 10, 14, 0, 0), new DateTime(2020, 11, 12, 12, 0, 0)));
        Assert.False(new DateTime(2020, 11, 13).InDateRange(new DateTime(2020, 11, 10, 14, 0, 0), new DateTime(2020, 11, 12, 12, 0, 0)));
    }
}
