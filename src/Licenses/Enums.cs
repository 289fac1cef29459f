namespace Licenses
{
	/// <summary>
	/// Codes and levels of the CrypKey licensing that LicenseCrypKey compares with the library's results.
	/// </summary>
	public static class Enums
	{
		/// <summary>CrypKey results: OK is the library's success code; the others are distinct failures.</summary>
		public enum SecErr
		{
			OK = 0,
			SAVE_SITEKEY_ERR = -1,
			NOTHING_TO_TRANSFER = -2,
			RIS_MATCH_ERR = -3,
			TI_CPY_ERR = -4,
			TI_REM_ERR = -5,
			TI_REG_FILES_ERR = -6
		}

		/// <summary>Option levels: error, no option, and the top bit that the first (legacy) option holds.</summary>
		public enum OptLevel : long
		{
			OPT_ERR = -1,
			OPT_NONE = 0,
			OPT_LEGACY = 0x80000000L
		}

		/// <summary>Restriction of a license; the values of LicenseBase.SecResType.</summary>
		public enum LicenseType
		{
			RESTR_NONE = 0,
			RESTR_TIME = 1
		}
	}

	/// <summary>
	/// Option indices: the first option is the legacy one (top bit), each later option takes the next bit down.
	/// </summary>
	public enum SaOption
	{
		OPT_LEGACY = 0,
		OPT_VSA_BASE = 0
	}
}
