using Agilent.SA.LogicalLicenses;
using Xunit;

namespace Security.Tests
{
	public class FrameworkTests
	{
		[Fact]
		public void DtmbLicensedBy6156()
		{
			var store = TestHost.Start();
			Assert.False(TestHost.Initialized<DTMB>(store).State);
			Assert.True(TestHost.Initialized<DTMB>(store, "N6156A-1FP").State);
		}
	}
}
