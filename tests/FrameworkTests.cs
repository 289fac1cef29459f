/*
 * Checks the shared matching rules behind logical licenses: expiry, generations, tiers,
 * enhancement levels and host strings passed to TestHost.Start, the preferred license and top
 * version, release masks and change events. Each test builds its own store and initializes
 * licenses before or after installing, or runs LogicalLicenseEvaluator directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LogicalLicenses;
using Agilent.SA.LogicalLicenses.Vsa;
using Agilent.SA.PhysicalLicenseInterfaces;
using Xunit;

namespace Security.Tests
{
	public class FrameworkTests
	{
		[Theory]
		[InlineData(typeof(DTMB), "N6156A-1FP")]
		[InlineData(typeof(CMMB), "N6158A-1FP")]
		[InlineData(typeof(MmrLogicalLicense), "N9091A-1FP")]
		[InlineData(typeof(FSP), "N9062A-1FP")]
		[InlineData(typeof(FixWimax), "N9074A-1FP")]
		[InlineData(typeof(WimaxOfdma), "N9075A-1FP")]
		public void DefaultPropertyLicensesAreLicensedByTheirProduct(Type type, string feature)
		{
			var store = TestHost.Start();
			// Initialize runs on an empty store, so the install after it must switch this same
			// object on; Activator needs each type's public parameterless constructor.
			var license = (LogicalLicenseBase)Activator.CreateInstance(type);
			license.Initialize();
			Assert.False(license.State);
			store.Install(feature, "1.000");
			Assert.True(license.State);
			Assert.Equal(true, license.Property.Value);
		}

		[Fact]
		public void ExpiredAndOtherProductLicensesGrantNothing()
		{
			var store = TestHost.Start();
			// A validUntil of yesterday reads as Expired in LicenseStore; N6157A is another
			// product.
			store.Install("N6156A-1FP", "1.000", 0, DateTime.Now.AddDays(-1));
			store.Install("N6157A-1FP", "1.000");
			Assert.False(TestHost.Initialized<DTMB>(store).State);
			var wlan = TestHost.Initialized<WLAN>(store, "N9077A-3FP");
			store.Install("N9077A-2FP", "1.000", 0, DateTime.Now.AddDays(-1));
			Assert.False(wlan.State);
			Assert.Equal(WLANType.None, wlan.Property.Value);
		}

		[Fact]
		public void BaseFeatureRequiredAndPreferredLicenseGrantsMost()
		{
			var store = TestHost.Start();
			Assert.False(TestHost.Initialized<GSM>(store, "N9071A-3FP").State);
			store.Install("N9073A-1FP", "3.000");
			PhysicalLicenseKey tier2 = store.Install("N9073A-2FP", "1.000");
			// The evaluator also sees N9071A-3FP. Tier 2 at 1.000 is preferred, while the highest
			// version, 3.000, comes from tier 1.
			var evaluator = new LogicalLicenseEvaluator<WCDMAType, WCDMAProperty>(new WCDMAProperty("WCDMA"));
			LogLicEvalResult result = evaluator.EvaluateLicenses(store.GetPhysicalLicenseKeys());
			Assert.Equal(tier2, result.PreferredLicense);
			Assert.Equal("3.000", result.MaxVersion.VersionText);
		}

		[Fact]
		public void ReleaseMasksFollowTheInitialRelease()
		{
			Assert.Equal(WCDMAType.EnhYam | WCDMAType.EnhHsdpaTau | WCDMAType.EnhY21Am,
				InitialReleaseAttribute.GetCustomerFeatureMask<WCDMAType>(FwRev.XA13));
			Assert.Equal(WCDMAType.Wcdma | WCDMAType.EnhY23Am_Revised,
				InitialReleaseAttribute.GetBetaFeatureMask<WCDMAType>(null) & (WCDMAType.Wcdma | WCDMAType.EnhY23Am_Revised));
		}

		[Fact]
		public void ChangesReevaluateAndNotifyOnce()
		{
			var store = TestHost.Start();
			// Subscribing after Initialize skips the first install, and the N6157A install must
			// raise nothing, so exactly three events remain. The last removal switches the license
			// off, hence item State.
			var license = TestHost.Initialized<DTMB>(store, "N6156A-1FP");
			var events = new List<LogicalLicenseChangedEventArgs>();
			license.LogicalLicenseChanged += (sender, args) => events.Add(args);
			store.Install("N6157A-1FP", "1.000");
			PhysicalLicenseKey key = store.Install("N6156A-2FP", "2.000");
			Assert.Equal("2.000", license.Version);
			store.Remove(key);
			// A new key equal in feature and version finds the entry, as SortedDictionary looks
			// keys up by comparison.
			store.Remove(new PhysicalLicenseKey("N6156A-1FP", "1.000"));
			Assert.False(license.State);
			Assert.Equal(new[] { LogicalLicenseEventType.Added, LogicalLicenseEventType.Removed, LogicalLicenseEventType.Removed },
				events.Select(args => args.EventType).ToArray());
			Assert.Equal(LogicalLicenseInfoItem.State, events[2].Item);
		}

		[Fact]
		public void IqAnalyzerIgnoresEssentialFirmwareLicenses()
		{
			var store = TestHost.Start();
			Assert.False(TestHost.Initialized<IQAnalyzer>(store, "N9030A-EFW").State);
			Assert.True(TestHost.Initialized<IQAnalyzer>(store, "N9060A-1FP").State);
		}

		[Fact]
		public void EtcNeedsAnN6160AInstrument()
		{
			// EFW counts for Etc only with the matching base id and a store started with "N6160A".
			Assert.False(TestHost.Initialized<Etc>(TestHost.Start(), "N9030A-EFW").State);
			Assert.True(TestHost.Initialized<Etc>(TestHost.Start("N6160A"), "N6160A-EFW").State);
		}

		[Fact]
		public void HardwareOptionLicensesNeedTheirInstrumentOption()
		{
			var store = TestHost.Start();
			store.Install("N9030A-LSN", "1.000");
			store.Install("N9020A-TDS", "1.000");
			Assert.True(TestHost.Initialized<LISNLogicalLicense>(store).State);
			Assert.False(TestHost.Initialized<TDSLogicalLicense>(store).State);
		}

		[Fact]
		public void CWlanCountsOnlyTierXOf9077A()
		{
			Assert.True(TestHost.Initialized<CWlan>(TestHost.Start(), "N9077A-XFP").State);
			Assert.False(TestHost.Initialized<CWlan>(TestHost.Start(), "N9077A-2FP", "N9077B-XFP").State);
		}

		[Fact]
		public void RevenueLicensesNeedTheirOptionLevel()
		{
			var store = TestHost.Start();
			// Level 3 suffices for AmpCor but not Harmonics; int.MaxValue is the unlimited level.
			store.Install("N9060A-1FP", "1.000", 3);
			Assert.True(TestHost.Initialized<AmpCorLogicalLicense>(store).State);
			Assert.False(TestHost.Initialized<HarmonicsLogicalLicense>(store).State);
			store.Install("N9030A-EFW", "1.000", int.MaxValue);
			Assert.True(TestHost.Initialized<ZeroSpanDelayCompLogicalLicense>(store).State);
		}

		[Fact]
		public void AmpCorIsLicensedByAus()
		{
			var store = TestHost.Start();
			// "AUS-N9060A" fails the feature grammar, so it resolves to BaseId "AUS" with no
			// generation, tier or option, and AmpCor must still accept it.
			store.Install("AUS-N9060A", "1.000", 3);
			Assert.True(TestHost.Initialized<AmpCorLogicalLicense>(store).State);
		}

		[Fact]
		public void NamedRegisterCountsByLevel()
		{
			var store = TestHost.Start();
			// Each install raises the same license's counts: level 7 fills one state count, level
			// 9 one trace count, and unlimited tier 3 fills all of them.
			store.Install("N9060A-1FP", "1.000", 7);
			var license = TestHost.Initialized<NamedRegistersLogicalLicense>(store);
			Assert.Equal("states 0/0/16, traces 0/0/0", license.Property.Value.ToString());
			store.Install("N9060A-2FP", "1.000", 9);
			Assert.Equal("states 0/0/16, traces 0/0/16", license.Property.Value.ToString());
			store.Install("N9060A-3FP", "1.000", int.MaxValue);
			Assert.Equal("states 128/16/16, traces 16/16/16", license.Property.Value.ToString());
		}

		[Fact]
		public void Vsa89601UsesSpectrumAnalyzerLicensesOfSupportedFamilies()
		{
			Assert.True(TestHost.Initialized<VSA89601>(TestHost.Start(), "N9060A-1FP").State);
			Assert.False(TestHost.Initialized<VSA89601>(TestHost.Start(), "U9060A-1FP").State);
			Assert.False(TestHost.Initialized<VSA89601>(TestHost.Start("M9290A"), "N9060A-1FP").State);
		}

		[Fact]
		public void SequencerCapabilitiesByTierAndProductFamily()
		{
			var store = TestHost.Start();
			store.Install("N9065B-3FP", "1.000");
			Assert.True(TestHost.Initialized<SeqAnZigBeeLogicalLicense>(store).State);
			Assert.False(TestHost.Initialized<SeqAnZWaveLogicalLicense>(store).State);
			// "2030.0101" reads as 1 January 2030, after the 30 June 2022 content date of
			// GetSystemFwRev; the same feature still fails on a store started with "E4440A".
			store.Install("N9065D-1FP", "2030.0101");
			Assert.True(TestHost.Initialized<SeqAnSwitchMimoLogicalLicense>(store).State);
			Assert.False(TestHost.Initialized<SeqAnSwitchMimoLogicalLicense>(TestHost.Start("E4440A"), "N9065D-1FP").State);
		}
	}
}
