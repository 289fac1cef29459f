namespace Agilent.Vsa.Licensing
{
	/// <summary>
	/// The licensing parameters of one product: where its license library and files are, the CrypKey keys and
	/// challenge codes, levels and options. Keys and codes are product secrets that this code does not hold:
	/// they stay empty or zero, so no license can be authorized with them.
	/// </summary>
	internal class LicParm
	{
		/// <summary>Sub-path of the license files under the Windows or common application data folder.</summary>
		internal string LicPath { get; private protected set; } = "";
		/// <summary>Name of an environment variable that holds the library's folder; empty when there is none.</summary>
		internal string LicEnvPath { get; private protected set; } = "";
		/// <summary>The license file given to CrypKey.</summary>
		internal string LicFileName { get; private protected set; } = "";
		/// <summary>The file where the last site code is saved.</summary>
		internal string LicFileSiteCode { get; private protected set; } = "";

		internal string MasterKey { get; private protected set; } = "";
		internal string UserKey { get; private protected set; } = "";
		internal int Company { get; private protected set; }
		internal int Password { get; private protected set; }
		/// <summary>Whether the CrypKey 7 library was found (set while the library is looked for).</summary>
		internal bool IsCrypKey7 { get; set; }

		/// <summary>Number of option bits at the top of the option level.</summary>
		internal int MaxOptionBits { get; private protected set; }

		/// <summary>The level bits below the option bits.</summary>
		internal int MaxLevel
		{
			// The option bits are cut from the top of a 32-bit level. With 6 option bits,
			// uint.MaxValue >> 6 gives 67108863. With 0 bits the shift would give uint.MaxValue,
			// which casts to -1, so int.MaxValue is used instead.
			get { return MaxOptionBits <= 0 ? int.MaxValue : (int)(uint.MaxValue >> MaxOptionBits); }
		}

		/// <summary>The lowest level that this release of the software accepts.</summary>
		internal int CurrentAppLevel { get; private protected set; }
		internal int TrialOpt { get; private protected set; }
		internal int TrialDays { get; private protected set; }
		internal int TrialLevel { get; private protected set; }

		/// <summary>Index of the software option; -1: none.</summary>
		internal int OptionSoftware { get; private protected set; } = -1;
		/// <summary>Index of the education option; -1: none.</summary>
		internal int OptionEducation { get; private protected set; } = -1;

		/// <summary>The options named by this product; none are.</summary>
		internal int OptionCount
		{
			// With no options, every per-option loop in the license classes runs zero times.
			get { return 0; }
		}

		/// <summary>Index of the option that includes option iOpt; -1: none.</summary>
		internal int OptionParent(int iOpt)
		{
			return -1;
		}

		internal string OptionCode(int iOpt)
		{
			return "";
		}

		internal string OptionName(int iOpt)
		{
			return "";
		}

		/// <summary>The FLEXlm feature that grants option iOpt; empty: none.</summary>
		internal string OptionFeature(int iOpt)
		{
			return "";
		}

		internal bool OptionVisible(int iOpt)
		{
			return false;
		}

		internal string LevelName(int level)
		{
			// With no level names, the number itself is shown.
			return level.ToString();
		}
	}

	/// <summary>
	/// The 89600 VSA's licensing parameters. The evaluators read options 0 (hardware connectivity),
	/// 1 (digital demodulation) and 5 (WLAN digital demodulation).
	/// </summary>
	internal class LicParm89600 : LicParm
	{
		internal LicParm89600()
		{
			// Relative to the Windows or common application data folder.
			LicPath = "Vsa\\licenses";
			LicFileName = "vsa89600.lic";
			LicFileSiteCode = "vsa89600.sit";
			// Leaves the low 26 bits for the level.
			MaxOptionBits = 6;
		}
	}
}
