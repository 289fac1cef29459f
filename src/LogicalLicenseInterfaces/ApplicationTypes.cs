using System;

namespace Agilent.SA.LogicalLicenseInterfaces
{
	// Feature flags of the application logical licenses. A member that is a physical license tier or enhancement
	// carries [InitialRelease]: the customer / beta masks (GetCustomerFeatures, GetBetaFeatures) are built from them,
	// and end-of-support licenses grant the features released by XA_VESD. Zero members, aliases, masks and
	// display-only members carry none. Upper tiers are add-ons: they need the base feature of their application,
	// except where a tier is sold alone and therefore contains the base bit.

	/// <summary>WLAN (9077). Every feature is its own bit: WlanEvaluator clears whole dependency masks.</summary>
	[Flags]
	public enum WLANType : uint
	{
		None = 0,
		[InitialRelease("XA_VESD")] A = 1u << 0,          // tier 2, required by DependsOnABG
		[InitialRelease("XA_VESD")] B = 1u << 1,          // tier 3, required by DependsOnN
		[InitialRelease("XA_VESD")] G = 1u << 2,          // tier 4
		[InitialRelease("XA_VESD")] ABG = 1u << 3,        // tier 5, needs A and B (no A/B/G bits of its own)
		[InitialRelease("XA_VESD")] ModAC = 1u << 4,      // tier 6
		[InitialRelease("XA_VESD")] N = 1u << 5,          // tier 7
		[InitialRelease("XA_VESD")] AC = 1u << 6,         // tier 8, required by AX
		[InitialRelease("XA_VESD")] AX = 1u << 7,         // tier M, needs AC
		[InitialRelease("XA_VESD")] A11ag = 1u << 8,      // tier Y
		[InitialRelease("XA_VESD")] A11p = 1u << 9,       // tier K
		[InitialRelease("XA_VESD")] A12ag = 1u << 10,     // tier W
		[InitialRelease("XA_VESD")] A12p = 1u << 11,      // tier V
		[InitialRelease("XA_VESD")] _11mc = 1u << 12,     // tier H
		[InitialRelease("XA_VESD")] EnhY11ag = 1u << 13,  // enhancement 1, needs a base feature
		[InitialRelease("XA_VESD")] EnhY21ag = 1u << 14,  // enhancement 2, needs a base feature

		// display only: never granted by a license
		LicWLAN = 1u << 16,
		LicVuedata = 1u << 17,
		LicVuehw = 1u << 18,
		EmbeddedLicVueData = 1u << 19,
		EmbeddedLicVueHw = 1u << 20,
		EmbeddedLicWLAN = 1u << 21,
		LicWLANAdvanced = 1u << 22,
	}

	/// <summary>cdma2000 (9072).</summary>
	[Flags]
	public enum CDMA2KType
	{
		Unlicensed = 0,
		None = Unlicensed,
		[InitialRelease("XA_VESD")] Cdma2kBase = 1 << 0,  // tier 2
	}

	/// <summary>1xEV-DO (9076).</summary>
	[Flags]
	public enum Cdma1xevType
	{
		Unlicensed = 0,
		None = Unlicensed,
		[InitialRelease("XA_VESD")] Cdma1xev = 1 << 0,    // tier 1
	}

	/// <summary>W-CDMA (9073); Wcdma is the base feature.</summary>
	[Flags]
	public enum WCDMAType
	{
		None = 0,
		[InitialRelease("XA_VESD")] Wcdma = 1 << 0,           // tier 1, base feature
		[InitialRelease("XA_VESD")] Hsdpa = 1 << 1,           // tier 2, add-on to Wcdma
		[InitialRelease("XA_VESD")] Hspap = 1 << 2,           // tier 3 (HSPA+), add-on that also needs Hsdpa; shares no bit with it
		[InitialRelease("XA_VESD")] Hsupa = 1 << 3,           // tier X, add-on to Wcdma
		[InitialRelease("XA10")] EnhYam = 1 << 4,             // enhancement 1
		[InitialRelease("XA11")] EnhHsdpaTau = 1 << 5,        // enhancement 2
		[InitialRelease("XA13")] EnhY21Am = 1 << 6,           // enhancement 3
		[InitialRelease("XA14")] EnhY23Am = 1 << 7,           // enhancement 4
		[InitialRelease("XA14_5")] EnhY23Am_Revised = 1 << 8, // enhancement 5
	}

	/// <summary>LTE TDD (9082) and the bundled CEVM/BER item (6165); LTE is the base feature.</summary>
	[Flags]
	public enum TddLteAdvType
	{
		None = 0,
		[InitialRelease("XA_VESD")] LTE = 1 << 0,             // 9082 tier 1, base feature
		[InitialRelease("XA_VESD")] LTE_ADV_1_2GHZ = 1 << 1,  // 9082 tier 2, add-on to LTE (must not contain LTE)
		[InitialRelease("XA_VESD")] LTE_6GHZ = 1 << 2,        // 9082 enhancement 1
		[InitialRelease("XA_VESD")] LTE_ADV_6GHZ = 1 << 3,    // 9082 enhancement 2
		[InitialRelease("XA_VESD")] FDD = 1 << 4,             // 6165 tier 1
		[InitialRelease("XA_VESD")] FDD_3GIG = 1 << 5,        // 6165 tier 2
	}

	/// <summary>TD-SCDMA (9079); TDSCDMA is the base feature.</summary>
	[Flags]
	public enum TDSCDMAType
	{
		None = 0,
		[InitialRelease("XA_VESD")] TDSCDMA = 1 << 0,         // tier 1, base feature
		[InitialRelease("XA_VESD")] HSDPA_8PSK = 1 << 1,      // tier 2, add-on to TDSCDMA
		[InitialRelease("XA14")] HSUPA = 1 << 2,              // enhancement 1
		[InitialRelease("XA14_5")] MIMO = 1 << 3,             // enhancement 2
		[InitialRelease("XA16")] DC_DC_HS_RACH = 1 << 4,      // enhancement 3
	}

	/// <summary>GSM/EDGE (9071); GsmLogLic is the base feature.</summary>
	[Flags]
	public enum GSMType
	{
		None = 0,
		NoneEnabled = None,
		[InitialRelease("XA_VESD")] GsmLogLic = 1 << 0,       // tier 2, base feature
		[InitialRelease("XA_VESD")] EdgeEvoLogLic = 1 << 1,   // tier 3, add-on to GsmLogLic
		[InitialRelease("XA_VESD")] EdgeLogLic = 1 << 2,      // tier X, add-on to GsmLogLic
		[InitialRelease("XA11")] EdgeEvoBaseLogLic = 1 << 3,  // enhancement 1
		[InitialRelease("XA14")] EdgeEvoBaseLogLic2 = 1 << 4, // enhancement 2
		[InitialRelease("XA18")] EdgeEvoBaseLogLic3 = 1 << 5, // enhancement 3
	}

	/// <summary>LTE FDD (9080) and the CEVM/BER item (6164); LteFddLogLic is the base feature.</summary>
	[Flags]
	public enum FddLteAdvType : uint
	{
		None = 0,
		Disabled = None,
		[InitialRelease("XA_VESD")] LteFddLogLic = 1u << 0,           // base feature; cleared when LTE-Advanced is licensed
		[InitialRelease("XA_VESD")] LteFddAdvLogLic = 1u << 1,        // LTE-Advanced, add-on to LteFddLogLic
		[InitialRelease("XA_VESD")] CevmFddLogLic = 1u << 2,          // marks a 6164 license; cleared when none is present
		[InitialRelease("XA_VESD")] OptionFDDAdditionalPa = 1u << 3,  // 9080 enhancement 1
		[InitialRelease("XA_VESD")] OptionMIMOFHOS = 1u << 4,         // 9080 enhancement 2
		[InitialRelease("XA_VESD")] OptionAchieve25GHz = 1u << 5,     // 9080 tier 3 (EOS tier 3), add-on to LteFddLogLic
		[InitialRelease("XA_VESD")] OptionMIMO2x2 = CevmFddLogLic | 1u << 6,      // 6164 tier 1, needs LteFddLogLic
		[InitialRelease("XA_VESD")] OptionMIMO4x4 = CevmFddLogLic | 1u << 7,      // 6164 tier 2, needs LteFddLogLic
		[InitialRelease("XA_VESD")] OptionMIMO192 = CevmFddLogLic | 1u << 8,      // 6164 EOS / trial / beta
		[InitialRelease("XA_VESD")] OptionMIMQAnalysis = CevmFddLogLic | 1u << 9, // 6164 EOS / trial / beta

		// aliases and masks
		Option210 = LteFddLogLic,       // 9080 tier 1 (EOS tier 0)
		Option212 = LteFddAdvLogLic,    // 9080 tier 2, add-on to Option210
		OptionFDD = LteFddLogLic | LteFddAdvLogLic,
		BaseECOptionMask = LteFddLogLic | LteFddAdvLogLic | OptionFDDAdditionalPa,
		TrialableFeature = LteFddLogLic | LteFddAdvLogLic | OptionFDDAdditionalPa | OptionMIMOFHOS,
		BetaFeature = TrialableFeature,
		AllFeatures = LteFddLogLic | LteFddAdvLogLic | CevmFddLogLic | OptionFDDAdditionalPa | OptionMIMOFHOS
			| OptionAchieve25GHz | OptionMIMO2x2 | OptionMIMO4x4 | OptionMIMO192 | OptionMIMQAnalysis,
	}

	/// <summary>MSR (9083).</summary>
	[Flags]
	public enum MsrType
	{
		None = 0,
		[InitialRelease("XA_VESD")] Msr = 1 << 0,             // tier 1
	}

	/// <summary>Remote language based control (9061).</summary>
	[Flags]
	public enum RLBCType
	{
		None = 0,
		[InitialRelease("XA_VESD")] Uncorrected = 1 << 0,     // tier 1; what EOS, trial and beta licenses grant
		Corrected = Uncorrected | 1 << 1,                     // tier 2 only: not released to EOS, trial or beta licenses
		[InitialRelease("XA_VESD")] FMDeviationMeter = 1 << 2, // removed from what 9061 licenses grant (Remove8590)
	}

	/// <summary>ZigBee / Z-Wave (9084).</summary>
	[Flags]
	public enum ZigBeeType
	{
		LicNone = 0,
		[InitialRelease("XA_VESD")] LicZigBee = 1 << 0,       // tier 1
		[InitialRelease("XA_VESD")] LicZWave = 1 << 1,        // tier 2
	}

	/// <summary>Vector modulation analysis (9054).</summary>
	[Flags]
	public enum VmaType
	{
		None = 0,
		[InitialRelease("XA_VESD")] Digital = 1 << 0,         // tier 1 (generations A-C), tier 0 (D and later)
		[InitialRelease("XA_VESD")] Custom = 1 << 1,          // tier 1 (D and later), custom OFDM
	}

	/// <summary>Pulse analysis (9067); Pulse is the base feature.</summary>
	[Flags]
	public enum PulseType
	{
		None = 0,
		[InitialRelease("XA_VESD")] Pulse = 1 << 0,                     // tier 1, base feature
		[InitialRelease("XA_VESD")] VariableGatedAcquisition = 1 << 1,  // tier 2, add-on to Pulse
	}

	/// <summary>Phase noise (9068); Basic is the base feature.</summary>
	[Flags]
	public enum PhaseNoiseType
	{
		None = 0,
		[InitialRelease("XA_VESD")] Basic = 1 << 0,                             // base feature, granted through Standard
		[InitialRelease("XA_VESD")] Standard = Basic | 1 << 1,                  // tier 2, sold alone: contains Basic
		[InitialRelease("XA_VESD")] AddTune2Control = 1 << 2,                   // hardware enhancement N9068H09D
		[InitialRelease("XA_VESD")] AddTune4Control = AddTune2Control | 1 << 3, // N9068H13D, includes AddTune2Control
		[InitialRelease("XA_VESD")] AddTune8Control = AddTune4Control | 1 << 4, // N9068H26D, includes AddTune4Control
	}

	/// <summary>Noise figure (9069); the base feature is None, i.e. nothing is required.</summary>
	[Flags]
	public enum NoiseFigureType
	{
		None = 0,                                                 // base feature of the evaluator: must stay 0
		[InitialRelease("XA_VESD")] Std = 1 << 0,                 // tier 1
		[InitialRelease("XA_VESD")] Spn = Std | 1 << 1,           // tier 2, includes the Standard features
		[InitialRelease("XA_VESD")] OpNoiseFigureAdjust = 1 << 2, // enhancement (HwEnhancementLevel.FwDefined)
	}

	/// <summary>Digital cable TV (6152).</summary>
	[Flags]
	public enum DigitalCATVType
	{
		None = 0,
		[InitialRelease("XA_VESD")] Base = 1 << 0,            // tier 2
		[InitialRelease("XA_VESD")] Analysis = 1 << 1,        // tier 3
		[InitialRelease("XA_VESD")] First = 1 << 2,           // enhancement 1, needs Base
	}

	/// <summary>Sequence analyzer (9065).</summary>
	[Flags]
	public enum SequenceAnalyzerType
	{
		None = 0,
		[InitialRelease("XA_VESD")] BaseStation = 1 << 0,     // tier 1
		[InitialRelease("XA_VESD")] Signaling = 1 << 1,       // tiers 2 and U
	}

	/// <summary>Radio test (9093).</summary>
	[Flags]
	public enum RadioTestType
	{
		None = 0,
		[InitialRelease("XA_VESD")] MajorEos = 1 << 0,        // EOS tier 0; also what trials and betas grant
	}

	/// <summary>5G NR (9085).</summary>
	[Flags]
	public enum NR5GType
	{
		None = 0,
		[InitialRelease("XA_VESD")] MajorEos = 1 << 0,        // EOS tier 0; also what trials and betas grant
	}

	/// <summary>ISDB-T / ISDB-S (6155); IsdbtLogLic is the base feature.</summary>
	[Flags]
	public enum ISDBType
	{
		NoLicense = 0,
		[InitialRelease("XA_VESD")] IsdbtLogLic = 1 << 0,     // tier 2, base feature
		[InitialRelease("XA_VESD")] IsdbsLogLic = 1 << 1,     // tier 3, add-on to IsdbtLogLic
	}

	/// <summary>EMI receiver (6141); Type1 is the base feature. Zero (unnamed) means no license.</summary>
	[Flags]
	public enum EmiRecieverType
	{
		[InitialRelease("XA_VESD")] Type1 = 1 << 0,           // tier 2, base feature
		[InitialRelease("XA_VESD")] Rt = 1 << 1,              // enhancement 1, needs Type1
	}

	/// <summary>DVB-T/H/T2 (6153); TH is the base feature.</summary>
	[Flags]
	public enum DVBTType
	{
		Unlicensed = 0,
		[InitialRelease("XA_VESD")] TH = 1 << 0,              // base feature (DVB-T/H)
		DVBTBase = TH,                                        // tier 2, sold alone: is the base
		[InitialRelease("XA_VESD")] T2 = 1 << 1,              // DVB-T2, gives the T/H/T2 title
		Analysis = T2,                                        // tier 3, add-on to DVBTBase
		[InitialRelease("XA_VESD")] BMND = 1 << 2,            // enhancement 1 (multi-standard)
	}

	/// <summary>Bluetooth (9081, 6161); Bluetooth is the base feature.</summary>
	[Flags]
	public enum BluetoothType
	{
		None = 0,
		[InitialRelease("XA_VESD")] Bluetooth = 1 << 0,               // base feature, granted through LE or BR
		[InitialRelease("XA_VESD")] BluetoothLE = Bluetooth | 1 << 1, // 9081 and 6161 tier 2, sold alone: contains Bluetooth
		[InitialRelease("XA_VESD")] BluetoothBR = Bluetooth | 1 << 2, // 9081 tier 3 (BR/EDR), sold alone: contains Bluetooth
		[InitialRelease("XA_VESD")] BluetoothAutomation = 1 << 3,     // 9081 enhancement 1
		[InitialRelease("XA_VESD")] BluetoothCreation = 1 << 4,       // 9081 enhancement 2
	}

	/// <summary>Analog demodulation (9063); Digital is the base feature.</summary>
	[Flags]
	public enum AnalogDemodType
	{
		None = 0,
		[InitialRelease("XA_VESD")] Digital = 1 << 0,         // tier 2, base feature
		[InitialRelease("XA_VESD")] Custom = 1 << 1,          // tier 3 (custom OFDM), add-on to Digital
		[InitialRelease("XA_VESD")] Trigger = 1 << 2,         // enhancement 1
	}

	/// <summary>
	/// Spectrum analyzer license type (9060). Not flags: the values are ordered, the highest one of several licenses
	/// wins, and every type from AnaOnly up shows the enhanced title. Lite and Unknown (the instrument's own license)
	/// show the standard title, EmiOnly and Uninstalled the lite title.
	/// </summary>
	public enum GPSAType
	{
		Unknown = 0,     // no type determined; the instrument's own license
		Uninstalled,     // enhancement level int.MaxValue (trial or uninitialised license)
		EmiOnly,         // a 9060 license other than N9060A
		Lite,            // tier 2
		AnaOnly,         // tier 3 and the AUS license: the first enhanced type
		BaseOnly,        // tier 4
		AUS,             // tier 5
		DemodOnly,       // tier 6
		Standard,        // tier 1: the unrestricted analyzer
		Nr5G,            // tiers 7 and 8, trials and betas: top priority
	}
}
