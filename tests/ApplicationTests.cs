/*
 * Checks which logical values, display names and versions application licenses derive from
 * installed feature licenses. Each test installs features into a LicenseStore, directly with
 * Install where a version or enhancement level matters, or through TestHost.Initialized. Several
 * tests then install more and expect the already initialized license object to show the change.
 */
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.LogicalLicenses;
using Stubs;
using Xunit;

namespace Security.Tests
{
	public class ApplicationTests
	{
		/// <summary>
		/// xUnit creates a new instance of the class for each test, so each test gets its own
		/// store; a test that needs a second empty store calls TestHost.Start again.
		/// </summary>
		private readonly LicenseStore m_store = TestHost.Start();

		/// <summary>
		/// Returns the license so a test can install more and check again. value is compared as an
		/// object, so it must have the property's own type: an int with the same bits would not be
		/// equal.
		/// </summary>
		private T Licensed<T>(object value, string displayFeature, params string[] features) where T : LogicalLicenseBase, new()
		{
			T license = TestHost.Initialized<T>(m_store, features);
			Assert.True(license.State);
			Assert.Equal(value, license.Property.Value);
			Assert.Equal(displayFeature, license.DisplayFeature);
			return license;
		}

		[Fact]
		public void Wlan()
		{
			var wlan = Licensed<WLAN>(WLANType.A | WLANType.B | WLANType.G | WLANType.ABG | WLANType.ModAC | WLANType.N
				| WLANType.AC | WLANType.AX | WLANType.A11ag | WLANType.A11p | WLANType.A12ag | WLANType.A12p | WLANType._11mc,
				"WLAN", "N9077A-2FP", "N9077A-3FP", "N9077A-4FP", "N9077A-5FP", "N9077A-6FP", "N9077A-7FP", "N9077A-8FP",
				"N9077A-MFP", "N9077A-YFP", "N9077A-KFP", "N9077A-WFP", "N9077A-VFP", "N9077A-HFP");
			Assert.Equal("1.000", wlan.Version);
		}

		[Fact]
		public void WlanDependencies()
		{
			// B and the rest of the 802.11a/b/g family need A; N stays
			Assert.Equal(WLANType.N, TestHost.Initialized<WLAN>(m_store, "N9077A-3FP", "N9077A-7FP").Property.Value);
			// G needs B
			Assert.Equal(WLANType.A, TestHost.Initialized<WLAN>(TestHost.Start(), "N9077A-2FP", "N9077A-4FP").Property.Value);
			// AX needs AC
			var store = TestHost.Start();
			// The store is reused on purpose: MFP alone leaves WLAN off, and the next license is
			// initialized with MFP still installed, so with 8FP it gets AC | AX.
			Assert.False(TestHost.Initialized<WLAN>(store, "N9077A-MFP").State);
			Assert.Equal(WLANType.AC | WLANType.AX, TestHost.Initialized<WLAN>(store, "N9077A-8FP").Property.Value);
			// enhancements need a base feature
			store = TestHost.Start();
			// Tier 1 at level 2 alone leaves WLAN off; its enhancement flags show up only once
			// tier 6 is installed into the same object.
			store.Install("N9077A-1FP", "1.000", 2);
			var wlan = TestHost.Initialized<WLAN>(store);
			Assert.False(wlan.State);
			store.Install("N9077A-6FP", "1.000");
			Assert.Equal(WLANType.ModAC | WLANType.EnhY11ag | WLANType.EnhY21ag, wlan.Property.Value);
		}

		[Fact]
		public void ZigBee()
		{
			Licensed<ZigBee>(ZigBeeType.LicZigBee | ZigBeeType.LicZWave, "Short Range Comms", "N9084A-1FP", "N9084A-2FP");
		}

		[Fact]
		public void Isdbt()
		{
			Licensed<ISDBT>(ISDBType.IsdbtLogLic | ISDBType.IsdbsLogLic, "ISDB-T/Tmm", "N6155A-2FP", "N6155A-3FP");
		}

		[Fact]
		public void Vma()
		{
			// Generation A and D features of one base id feed one license.
			Licensed<VMA>(VmaType.Digital | VmaType.Custom, "Vector Mod;Analysis", "N9054A-1FP", "N9054D-0FP", "N9054D-1FP");
		}

		[Fact]
		public void VmaDigitalAndCustomStandAlone()
		{
			Assert.Equal(VmaType.Custom, TestHost.Initialized<VMA>(m_store, "N9054D-1FP").Property.Value);
			Assert.Equal(VmaType.Digital, TestHost.Initialized<VMA>(TestHost.Start(), "N9054D-0FP").Property.Value);
		}

		[Fact]
		public void AnalogDemod()
		{
			m_store.Install("N9063A-2FP", "1.000", 1);
			Licensed<ADemodLogicalLicense>(AnalogDemodType.Digital | AnalogDemodType.Custom | AnalogDemodType.Trigger,
				"Analog Demod", "N9063A-3FP");
		}

		[Fact]
		public void Bluetooth()
		{
			var bluetooth = Licensed<Bluetooth>(BluetoothType.BluetoothLE, "Bluetooth", "N6161A-2FP");
			m_store.Install("N9081A-3FP", "1.000", 2);
			Assert.Equal(BluetoothType.BluetoothLE | BluetoothType.BluetoothBR | BluetoothType.BluetoothAutomation
				| BluetoothType.BluetoothCreation, bluetooth.Property.Value);
		}

		[Fact]
		public void DigitalCatv()
		{
			// Level 1 sits on tier 2 here; the next test puts it on tier 3 alone, which yields
			// only Analysis.
			m_store.Install("N6152A-2FP", "1.000", 1);
			Licensed<DigitalCATV>(DigitalCATVType.Base | DigitalCATVType.Analysis | DigitalCATVType.First,
				"Digital Cable TV", "N6152A-3FP");
		}

		[Fact]
		public void DigitalCatvFirstNeedsBase()
		{
			m_store.Install("N6152A-3FP", "1.000", 1);
			Assert.Equal(DigitalCATVType.Analysis, TestHost.Initialized<DigitalCATV>(m_store).Property.Value);
		}

		[Fact]
		public void DigitalVideo()
		{
			var video = Licensed<DigitalVideo>(DVBTType.TH, "DVB-T/H", "N6153A-2FP");
			m_store.Install("N6153A-3FP", "1.000", 1);
			Assert.Equal(DVBTType.TH | DVBTType.T2 | DVBTType.BMND, video.Property.Value);
			Assert.Equal("DVB-T/H/T2", video.DisplayFeature);
		}

		[Fact]
		public void NoiseFigure()
		{
			m_store.Install("N9069A-2FP", "1.000", 1);
			Licensed<NoiseFigure>(NoiseFigureType.Spn | NoiseFigureType.OpNoiseFigureAdjust, "Noise Figure", "N9069A-1FP");
		}

		[Fact]
		public void PhaseNoise()
		{
			var phaseNoise = Licensed<PhaseNoise>(PhaseNoiseType.Standard, "Phase Noise", "N9068A-2FP");
			// The store keys licenses by feature and version, so this 2.000 license is added
			// beside the 1.000 one; level 2 adds tune control to both the value and the display
			// name.
			m_store.Install("N9068A-2FP", "2.000", 2);
			Assert.Equal(PhaseNoiseType.Standard | PhaseNoiseType.AddTune4Control, phaseNoise.Property.Value);
			Assert.Equal("Phase Noise;w/ Tune Control", phaseNoise.DisplayFeature);
		}

		[Fact]
		public void Rlbc()
		{
			Licensed<RLBC>(RLBCType.Corrected, "Remote Language Compatibility", "N9061A-1FP", "N9061A-2FP");
		}

		[Fact]
		public void RlbcTrialHasNoFmDeviationMeter()
		{
			Assert.Equal(RLBCType.Uncorrected, TestHost.Initialized<RLBC>(m_store, "N9061A-TRL").Property.Value);
		}

		[Fact]
		public void Pulse()
		{
			Licensed<Pulse>(PulseType.Pulse | PulseType.VariableGatedAcquisition, "Pulse", "N9067A-1FP", "N9067A-2FP");
		}

		[Fact]
		public void SequenceAnalyzer()
		{
			var seqAn = Licensed<SequenceAnalyzer>(SequenceAnalyzerType.BaseStation, "Sequence Analyzer;BTS", "N9065A-1FP");
			m_store.Install("N9065A-UFP", "1.000");
			Assert.Equal(SequenceAnalyzerType.BaseStation | SequenceAnalyzerType.Signaling, seqAn.Property.Value);
			Assert.Equal("Sequence Analyzer", seqAn.DisplayFeature);
		}

		[Fact]
		public void RadioTestNeedsSupportUpToTheFirmware()
		{
			// N9093E is generation E, so its version is a support end date. 30 June 2021 is before
			// 30 June 2022, the content date of GetSystemFwRev, and the test expects the license
			// off. 30 June 2023 is after it and must turn the same object on.
			m_store.Install("N9093E-0FP", "2021.0630");
			var radioTest = TestHost.Initialized<RadioTest>(m_store);
			Assert.False(radioTest.State);
			m_store.Install("N9093E-0FP", "2023.0630");
			Assert.True(radioTest.State);
			Assert.Equal(RadioTestType.MajorEos, radioTest.Property.Value);
			Assert.Equal("Radio Test", radioTest.DisplayFeature);
			Assert.Equal("2023.0630", radioTest.Version);
		}

		[Fact]
		public void Nr5g()
		{
			// No features are passed: the EOS license above is the store's only one.
			m_store.Install("N9085E-0FP", "2023.0630");
			Licensed<NR5GLogicalLicense>(NR5GType.MajorEos, "5G NR");
		}

		[Fact]
		public void RadioTestAndNr5gTrialAndBeta()
		{
			Assert.True(TestHost.Initialized<RadioTest>(m_store, "N9093E-TRL").State);
			Assert.Equal(NR5GType.MajorEos, TestHost.Initialized<NR5GLogicalLicense>(m_store, "N9085E-BETA").Property.Value);
		}

		[Fact]
		public void EmiReceiver()
		{
			m_store.Install("N6141A-2FP", "1.000", 1);
			Licensed<EMIReceiverLogicalLicense>(EmiRecieverType.Type1 | EmiRecieverType.Rt, "EMI Receiver");
		}
	}
}
