/*
 * Builds each format license and the combined MSR license against a fresh store from TestHost. The
 * tests install physical features, some with an enhancement level as the third argument, and check
 * State, the flag value and the display text. Several tests install a feature after Initialize, so
 * a logical license is expected to follow store changes without being initialized again. Display
 * text joins its parts with semicolons.
 */
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LogicalLicenses;
using Xunit;

namespace Security.Tests
{
	/// <summary>The formats that MSR combines (W-CDMA, GSM, cdma2000, 1xEV-DO, LTE FDD/TDD, TD-SCDMA) and MSR itself.</summary>
	public class MsrFamilyTests
	{
		/// <summary>
		/// The value is compared as object, so it must be of the same enum type as Property.Value,
		/// not just carry the same bits.
		/// </summary>
		private static void AssertLicensed(LogicalLicenseBase license, object value, string displayFeature)
		{
			Assert.True(license.State);
			Assert.Equal(value, license.Property.Value);
			Assert.Equal(displayFeature, license.DisplayFeature);
		}

		[Fact]
		public void WcdmaTiersAndEnhancementLevels()
		{
			var store = TestHost.Start();
			// Tier 1 at enhancement level 5, together with tiers 2 and X, yields every HSPA and
			// enhancement flag below, but not HSPA+.
			store.Install("N9073A-1FP", "1.000", 5);
			AssertLicensed(TestHost.Initialized<WCDMA>(store, "N9073A-2FP", "N9073A-XFP"),
				WCDMAType.Wcdma | WCDMAType.Hsdpa | WCDMAType.Hsupa | WCDMAType.EnhYam | WCDMAType.EnhHsdpaTau
				| WCDMAType.EnhY21Am | WCDMAType.EnhY23Am | WCDMAType.EnhY23Am_Revised, "W-CDMA;w/ HSPA");
		}

		[Fact]
		public void GsmTiersAndEnhancementLevels()
		{
			var store = TestHost.Start();
			store.Install("N9071A-2FP", "1.000", 3);
			AssertLicensed(TestHost.Initialized<GSM>(store, "N9071A-3FP", "N9071A-XFP"),
				GSMType.GsmLogLic | GSMType.EdgeEvoLogLic | GSMType.EdgeLogLic | GSMType.EdgeEvoBaseLogLic
				| GSMType.EdgeEvoBaseLogLic2 | GSMType.EdgeEvoBaseLogLic3, "GSM/EDGE;w/ EDGE Evo");
		}

		[Fact]
		public void Cdma2kTier2()
		{
			AssertLicensed(TestHost.Initialized<Cdma2k>(TestHost.Start(), "N9072A-2FP"), CDMA2KType.Cdma2kBase, "cdma2000");
		}

		[Fact]
		public void Cdma1xevTier1()
		{
			AssertLicensed(TestHost.Initialized<Cdma1xev>(TestHost.Start(), "N9076A-1FP"), Cdma1xevType.Cdma1xev, "1xEV-DO");
		}

		[Fact]
		public void LteFddWithCevm()
		{
			AssertLicensed(TestHost.Initialized<FddLteAdvLogicalLicense>(TestHost.Start(), "N9080A-1FP", "N6164A-1FP"),
				FddLteAdvType.LteFddLogLic | FddLteAdvType.OptionMIMO2x2, "LTE FDD");
		}

		[Fact]
		public void LteTddWithFdd()
		{
			AssertLicensed(TestHost.Initialized<TddLteAdvLogicalLicense>(TestHost.Start(), "N9082A-1FP", "N6165A-1FP"),
				TddLteAdvType.LTE | TddLteAdvType.FDD, "LTE TDD");
		}

		[Fact]
		public void TdscdmaTiersAndEnhancementLevels()
		{
			var store = TestHost.Start();
			store.Install("N9079A-1FP", "1.000", 3);
			AssertLicensed(TestHost.Initialized<Tdscdma>(store, "N9079A-2FP"),
				TDSCDMAType.TDSCDMA | TDSCDMAType.HSDPA_8PSK | TDSCDMAType.HSUPA | TDSCDMAType.MIMO
				| TDSCDMAType.DC_DC_HS_RACH, "TD-SCDMA;w/ HSDPA/8PSK");
		}

		[Fact]
		public void MsrLicensedBy9083CombinesTheFormats()
		{
			var store = TestHost.Start();
			// The GSM and W-CDMA format licenses alone leave MSR unlicensed until its own feature
			// arrives.
			var msr = TestHost.Initialized<MsrLicense>(store, "N9071A-2FP", "N9073A-1FP", "N9073A-3FP");
			Assert.False(msr.State);
			store.Install("N9083A-1FP", "1.000");
			Assert.True(msr.State);
			Assert.Equal("MSR", msr.DisplayFeature);
			var state = (IMsrLicenseState)msr.Property.Value;
			Assert.True(state.IsLicensed(MsrType.Msr) && state.IsLicensed(GSMType.GsmLogLic) && state.IsLicensed(WCDMAType.Wcdma));
			// Tier 3 is installed but tier 2 is not, so HSPA+ stays off, as in the W-CDMA test
			// below. No LTE feature was installed.
			Assert.False(state.IsLicensed(WCDMAType.Hspap) || state.IsLicensed(FddLteAdvType.LteFddLogLic));
		}

		[Fact]
		public void WcdmaHspaPlusOnlyWithHsdpa()
		{
			var store = TestHost.Start();
			var wcdma = TestHost.Initialized<WCDMA>(store, "N9073A-1FP", "N9073A-3FP");
			AssertLicensed(wcdma, WCDMAType.Wcdma, "W-CDMA");
			// Tiers 1 and 3 alone give bare W-CDMA. Adding tier 2 brings HSDPA and, with tier 3
			// already present, HSPA+.
			store.Install("N9073A-2FP", "1.000");
			AssertLicensed(wcdma, WCDMAType.Wcdma | WCDMAType.Hsdpa | WCDMAType.Hspap, "W-CDMA;w/ HSPA+");
		}

		[Fact]
		public void LteFddAdvancedNeedsLteAndReplacesIt()
		{
			var store = TestHost.Start();
			var lte = TestHost.Initialized<FddLteAdvLogicalLicense>(store, "N9080A-2FP", "N6164A-1FP");
			Assert.False(lte.State);
			store.Install("N9080A-1FP", "1.000");
			// The advanced flag takes the place of LteFddLogLic rather than joining it.
			AssertLicensed(lte, FddLteAdvType.LteFddAdvLogLic | FddLteAdvType.OptionMIMO2x2, "LTE-Advanced FDD");
		}

		[Fact]
		public void LteTddAdvancedNeedsLteAndReplacesIt()
		{
			var store = TestHost.Start();
			var lte = TestHost.Initialized<TddLteAdvLogicalLicense>(store, "N9082A-2FP", "N6165A-1FP");
			Assert.False(lte.State);
			store.Install("N9082A-1FP", "1.000");
			AssertLicensed(lte, TddLteAdvType.LTE_ADV_1_2GHZ | TddLteAdvType.FDD, "LTE-Advanced TDD");
		}

		[Fact]
		public void TrialAndEosLicensesGrantTheCustomerFeatures()
		{
			const WCDMAType all = WCDMAType.Wcdma | WCDMAType.Hsdpa | WCDMAType.Hspap | WCDMAType.Hsupa | WCDMAType.EnhYam
				| WCDMAType.EnhHsdpaTau | WCDMAType.EnhY21Am | WCDMAType.EnhY23Am | WCDMAType.EnhY23Am_Revised;
			// A trial feature alone grants every customer flag, HSPA+ included.
			AssertLicensed(TestHost.Initialized<WCDMA>(TestHost.Start(), "N9073A-TRL"), all, "W-CDMA;w/ HSPA+");
			var store = TestHost.Start();
			// A generation D tier 1 feature at this version, with nothing else installed, is
			// expected to grant the same full set.
			store.Install("N9073D-1FP", "2021.0630");
			AssertLicensed(TestHost.Initialized<WCDMA>(store), all, "W-CDMA;w/ HSPA+");
		}
	}
}
