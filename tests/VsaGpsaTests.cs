/*
 * Covers the spectrum, real-time, general vector, iDEN and WiMAX logical licenses. Each is built
 * through TestHost on a fresh store and read back through State, Property.Value and
 * DisplayFeature. Many tests install features after Initialize and read again, so the value is
 * expected to follow store changes. Type and Vsa only cast Property.Value to the result type of
 * the license under test.
 */
using System;
using Agilent.SA.InstrumentCode;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LogicalLicenses;
using Agilent.SA.LogicalLicenses.Gpsa;
using Agilent.SA.LogicalLicenses.Iden;
using Agilent.SA.LogicalLicenses.Vsa;
using Agilent.SA.LogicalLicenses.WimaxVsa;
using Agilent.SA.PhysicalLicenseInterfaces;
using Xunit;

namespace Security.Tests
{
	public class VsaGpsaTests
	{
		private static GPSAType Type(GPSA gpsa)
		{
			return (GPSAType)gpsa.Property.Value;
		}

		private static GpVsaLicenses Vsa(LogicalLicenseBase license)
		{
			return (GpVsaLicenses)license.Property.Value;
		}

		/// <summary>
		/// Tier 2 alone gives Lite, with a three-part display title.
		/// </summary>
		[Fact]
		public void GpsaTier2IsLiteWithTheStandardTitle()
		{
			var store = TestHost.Start();
			var gpsa = TestHost.Initialized<GPSA>(store, "N9060A-2FP");
			Assert.True(gpsa.State);
			Assert.Equal(GPSAType.Lite, gpsa.Property.Value);
			Assert.Equal("Basic;Spectrum;Analyzer", gpsa.DisplayFeature);
		}

		/// <summary>
		/// The third argument is an enhancement level, and a named level decides the type whatever
		/// the tier. Tier 1 at the trial level gives Uninstalled, and at the AUS level gives AUS.
		/// </summary>
		[Fact]
		public void GpsaNamedLevelWinsOverTheTier()
		{
			var store = TestHost.Start();
			var gpsa = TestHost.Initialized<GPSA>(store);
			store.Install("N9060A-1FP", "1.000", GpsaHelper.EnhancementLevelTrial);
			Assert.Equal(GPSAType.Uninstalled, Type(gpsa));
			Assert.Equal("Spectrum;Analyzer;Lite", gpsa.DisplayFeature);
			store.Install("N9060A-1FP", "2.000", GpsaHelper.EnhancementLevelAUS);
			Assert.Equal(GPSAType.AUS, Type(gpsa));
			Assert.Equal("Spectrum;Analyzer", gpsa.DisplayFeature);
		}

		/// <summary>
		/// Each install below adds a feature that maps to a type, and the reported type is the
		/// highest of those present. It ends at Nr5G once the trial is added.
		/// </summary>
		[Fact]
		public void GpsaUnknownLevelResolvesByFeatureAndHighestTypeWins()
		{
			var store = TestHost.Start("N9030A");
			var gpsa = TestHost.Initialized<GPSA>(store, "N9030A-B40");
			Assert.False(gpsa.State); // the instrument's own license names no type
			store.Install("N9060B-1FP", "1.000");
			Assert.Equal(GPSAType.EmiOnly, Type(gpsa));
			Assert.Equal("Spectrum;Analyzer;Lite", gpsa.DisplayFeature);
			store.Install("AUS-N9060A", "1.000");
			Assert.Equal(GPSAType.AnaOnly, Type(gpsa));
			store.Install("N9060A-1FP", "1.000");
			Assert.Equal(GPSAType.Standard, Type(gpsa));
			store.Install("N9060A-TRL", "1.000");
			Assert.Equal(GPSAType.Nr5G, Type(gpsa));
			Assert.Equal("Spectrum;Analyzer", gpsa.DisplayFeature);
		}

		/// <summary>
		/// The base license and the EFW feature are not enough, since a real-time option must be
		/// present. The value is then the Standard type that tier 1 gives on its own.
		/// </summary>
		[Fact]
		public void RtsaNeedsTheRealTimeOption()
		{
			var store = TestHost.Start("N9030A");
			var rtsa = TestHost.Initialized<RtsaLogicalLicense>(store, "N9060A-1FP", "N9030A-EFW");
			Assert.False(rtsa.State);
			store.Install("N9030A-RT2", "1.000");
			Assert.True(rtsa.State);
			Assert.Equal(GPSAType.Standard, rtsa.Property.Value);
			Assert.Equal("Real-Time;SA", rtsa.DisplayFeature);
		}

		[Fact]
		public void RtsaExpiredRtOptionFailsOtherHardwareOptionSatisfies()
		{
			var store = TestHost.Start("N9030A");
			var rtsa = TestHost.Initialized<RtsaLogicalLicense>(store, "N9060A-1FP");
			// An expired option counts as absent, and B40 then meets the need on its own.
			store.Install("N9030A-RT1", "1.000", 0, DateTime.Now.AddDays(-1));
			Assert.False(rtsa.State);
			store.Install("N9030A-B40", "1.000");
			Assert.True(rtsa.State);
		}

		[Fact]
		public void GpVsaTier1IsLite()
		{
			var store = TestHost.Start();
			var vsa = TestHost.Initialized<GpVsaLicense>(store, "N9064A-1FP");
			Assert.True(vsa.State);
			Assert.Equal(GpVsaLicenseLevel.Lite, Vsa(vsa).Level);
			// Tier 1 alone gives the Lite level, with IsHardware and IsBbiq set but IsDigDemod
			// clear.
			Assert.True(Vsa(vsa).IsHardware && Vsa(vsa).IsBbiq && !Vsa(vsa).IsDigDemod);
			Assert.Equal("Vector Signal;Analysis Lite", vsa.DisplayFeature);
		}

		[Fact]
		public void GpVsaGlacierWithoutCrypKeyIsNotAuthorized()
		{
			var vsa = TestHost.Initialized<GpVsaLicense>(TestHost.Start());
			Assert.False(vsa.State);
			Assert.Equal(GpVsaLicenses.Empty(), Vsa(vsa));
		}

		[Fact]
		public void GpVsaAddOnsAndEnhancementsNeedTier1()
		{
			var store = TestHost.Start();
			var vsa = TestHost.Initialized<GpVsaLicense>(store, "N9064A-2FP");
			// Tier 2 and tier 3 at level 2 turn on their add-ons only once tier 1 is also
			// installed.
			store.Install("N9064A-3FP", "1.000", 2);
			Assert.False(vsa.State);
			store.Install("N9064A-1FP", "1.000");
			Assert.True(vsa.State);
			Assert.True(Vsa(vsa).IsDigDemod && Vsa(vsa).IsWlan && Vsa(vsa).IsAFP && Vsa(vsa).IsBFP);
		}

		[Fact]
		public void GpVsaTrialAndGenerationDUpgradeGrantEverything()
		{
			// Each pass starts its own store, so the two licenses never meet. Either one alone
			// must grant every flag, and Version reports the installed version string.
			foreach (var license in new[] { Tuple.Create("N9064A-TRL", "1.000"), Tuple.Create("N9064D-1FP", "2021.0630") })
			{
				var store = TestHost.Start();
				store.Install(license.Item1, license.Item2);
				var vsa = new GpVsaLicense();
				vsa.Initialize();
				GpVsaLicenses value = Vsa(vsa);
				Assert.True(vsa.State);
				Assert.True(value.IsHardware && value.IsDigDemod && value.IsWlan && value.IsBbiq && value.IsAFP && value.IsBFP);
				Assert.Equal(license.Item2, vsa.Version);
			}
		}

		[Fact]
		public void GpVsa89601XOptions()
		{
			var store = TestHost.Start();
			var vsa = TestHost.Initialized<GpVsaLicense>(store);
			store.Install("89601X-200", "0.900");
			Assert.Equal(GpVsaLicenses.Empty(), Vsa(vsa)); // below the minimum version: stale
			store.Install("89601X-200", "1.000");
			Assert.False(vsa.State); // Full, but no hardware option
			store.Install("89601X-333", "1.000");
			Assert.True(vsa.State);
			Assert.Equal(GpVsaLicenseLevel.Full, Vsa(vsa).Level);
			Assert.True(Vsa(vsa).IsPlayback && Vsa(vsa).NumTraces == 6);
			Assert.Equal("Vector Signal;Analysis", vsa.DisplayFeature);
		}

		[Fact]
		public void GpVsaDoNotifyRaisesAPropertyChange()
		{
			var store = TestHost.Start();
			var key = store.Install("N9064A-1FP", "1.000");
			var vsa = new GpVsaLicense();
			vsa.Initialize();
			LogicalLicenseChangedEventArgs seen = null;
			vsa.LogicalLicenseChanged += (sender, args) => seen = args;
			// The key is never removed from the store, so the Info passed along still reports
			// State true although the event says Removed. The handler runs before DoNotify
			// returns, since seen is read right after.
			vsa.DoNotify(new PhysicalLicenseChangedEventArgs(key, PhysicalLicenseEventType.Removed));
			Assert.Equal(LogicalLicenseInfoItem.Property, seen.Item);
			Assert.Equal(LogicalLicenseEventType.Removed, seen.EventType);
			Assert.True(seen.Info.State);
			Assert.Equal("GPVSA", seen.Info.Feature);
		}

		[Fact]
		public void IdenTier2IsLite()
		{
			var store = TestHost.Start();
			var iden = TestHost.Initialized<IdenVsaLicense>(store, "N6149A-2FP");
			var value = (IdenVsaLicenses)iden.Property.Value;
			Assert.True(iden.State);
			Assert.Equal(IdenVsaLicenseLevel.Lite, value.Level);
			Assert.True(value.IsIden && value.IsHardware);
			Assert.Equal("iDEN;WiDEN Lite", iden.DisplayFeature);
		}

		[Fact]
		public void IdenPlaybackNeedsTheBase()
		{
			var store = TestHost.Start();
			// Playback and 89601X-200 give no license without an iDEN base, and the trial provides
			// one.
			var iden = TestHost.Initialized<IdenVsaLicense>(store, "89601X-G01", "89601X-200");
			Assert.False(iden.State);
			store.Install("N6149A-TRL", "1.000");
			var value = (IdenVsaLicenses)iden.Property.Value;
			Assert.True(iden.State);
			Assert.True(value.IsPlayback);
			Assert.Equal(IdenVsaLicenseLevel.Lite, value.Level); // 89601X-200 counts only for VSA-style licensing
		}

		/// <summary>
		/// Tier 2 gives Full here, whereas iDEN tier 2 gives Lite.
		/// </summary>
		[Fact]
		public void WimaxTier2IsFull()
		{
			var store = TestHost.Start();
			var wimax = TestHost.Initialized<WimaxVsaLicense>(store, "N6148A-2FP");
			Assert.True(wimax.State);
			Assert.Equal(WimaxVsaLicenseLevel.Full, ((WimaxVsaLicenses)wimax.Property.Value).Level);
			Assert.Equal("WiMAX;VSA", wimax.DisplayFeature);
		}

		/// <summary>
		/// Unlike iDEN, WiMAX is licensed by the playback feature alone, at level None.
		/// </summary>
		[Fact]
		public void WimaxPlaybackAloneIsLicensed()
		{
			var wimax = TestHost.Initialized<WimaxVsaLicense>(TestHost.Start(), "89601X-G01");
			var value = (WimaxVsaLicenses)wimax.Property.Value;
			Assert.True(wimax.State);
			Assert.True(value.IsPlayback);
			Assert.Equal(WimaxVsaLicenseLevel.None, value.Level);
		}
	}
}
