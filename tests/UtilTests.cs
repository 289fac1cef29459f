using System;
using Agilent.Vsa.Util;
using Xunit;

namespace Security.Tests
{
	public class UtilTests
	{
		[Fact]
		public void MathConversions()
		{
			Assert.Equal(0.01, MathUtil.DBmToWatts(10.0), 9);
		}
	}
}
