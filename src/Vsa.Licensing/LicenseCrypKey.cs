/*
 * Drives a native licensing DLL through P/Invoke to load, check, install, transfer and remove a
 * license, and builds the 12-digit options code shown in front of the DLL's own site code.
 * Initialize must run first: it loads the DLL and records the directory (_sPath) that license
 * files are resolved against, plus an optional legacy directory (_sPathOld). InitializeLicense
 * then opens either the trial file under the trial subdirectory or the regular file, and checks
 * authorization with a challenge that both the DLL and this class compute. Most operations reopen
 * the trial or regular file, call the DLL, and finish with CheckSiteCode, which re-encodes the
 * options code, saves it to a hidden file and deletes legacy files.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

using Agilent.Vsa.Util;
using Licenses;

namespace Agilent.Vsa.Licensing
{
	/// <summary>
	/// The native DLL holds one open license file at a time, and _sFileName and _isInitCrypKey
	/// track it. GetSiteCodeTrial, TrialKey, VerifySiteKey and the transfer methods reopen the
	/// trial or regular file as a side effect. Callers should therefore not assume that the file
	/// open before a call is the one open after it.
	/// </summary>
	internal class LicenseCrypKey: LicenseBase
	{
		/// <summary>
		/// Error message to return if the security component indicates that
		/// the security key obtained was for a previous version
		/// of any file related to the license file - this implies
		/// it is time to upgrade to the next release
		/// </summary>
		private const string SEC_ERR_LEVEL =
			"License is for a previous version of the software.";

		/*
		 * Both trial and perm floppy flags are the same
		 * The floppy flag will only be used if we support a 
		 * 16 bit environment - since all development
		 * is done on a NT machine - the only support provided is
		 * for files on a regular disk
		 */
		private const int SEC_ALLOW_FLOPPY = 0;

		/*
		 * Network check time 600 = 10 minutes in addition to the initial
		 * check for the network server.
		 */
		private const int SEC_NETWK_CHK_TIME = 600;

		/// <summary>
		/// Every DllImport below names this module. Initialize loads it by full path from one of
		/// several directories before any import is called, and IsEnabled reports whether that
		/// succeeded.
		/// </summary>
		private const string LIB_CRYPKEY = "crp32dll.dll";
		/// <summary>
		/// Process name that MyInitCrypkey terminates, if it is running, before starting a new DLL
		/// session.
		/// </summary>
		private const string NGN_FILE = "crp32002.ngn";

		/// <summary>
		/// Used when the restriction type is read back from the info byte of a decoded code.
		/// SiteCodeOptions also uses it as the bound below which a saved type is replaced by a
		/// deinstalled, transferred-out or unlicensed status.
		/// </summary>
		private const int MAX_RESTRICT = 3;

		/// <summary>
		/// Substituted for a successful authorization result whenever the open license file no
		/// longer exists on disk, so a deleted file counts as unauthorized.
		/// </summary>
		private const int AUTH_BAD_PATH = -3;
		/// <summary>
		/// InitializeLicense keeps reopening the file while authorization returns this code and the
		/// DLL itself initialized without error.
		/// </summary>
		private const int AUTH_DIFFERENT = -5;
		private const int INIT_FILE_NOT_FOUND = -1;
		/// <summary>
		/// The only InitCrypkey result that makes MyInitCrypkey end the session, wait and try
		/// again.
		/// </summary>
		private const int INIT_NGN_FILE_NOT_FOUND = -23;
		private const int MAX_AUTH_TRIES = 6;
		/// <summary>
		/// Both retry loops make at most six attempts, with a 100 ms pause before each attempt
		/// after the first, so the waiting adds up to at most 500 ms.
		/// </summary>
		private const int MAX_INIT_TRIES = 6;
		private const int TRY_DELAY_MS = 100;

		// Transfer out results
		private const int TO_CKL = -11;
		/// <summary>
		/// TransferOut turns these codes into specific messages; any other failure is explained
		/// through SecError.
		/// </summary>
		private const int TO_ADD = -7;
		private const int TO_MIS_MTCH = -5;
		private const int TO_RIS_DNE = -2;
		private const int TO_NOTHING_TO_TRANSFER = -1;

		// Register transfer results
		private const int RT_ADD = -2;
		/// <summary>
		/// RegisterTransfer answers these two codes by offering to delete the stale registration
		/// file through CleanUpRegfile. If the file was deleted, it calls the DLL again.
		/// </summary>
		private const int RT_MIS_MTCH = -3;
		private const int RT_RIS_EXISTS = -4;

		/// <summary>
		/// Tells ExplainErr2 which DLL function produced an error code, so SecError gets the text
		/// for that function.
		/// </summary>
		private enum SecErrorType
		{
			EXP_AUTH_ERR = 1,
			EXP_GET_SITECODE_ERR = 2,
			EXP_SAVE_SITEKEY_ERR = 3,
			EXP_REG_ERR = 4,
			EXP_TO_ERR = 5,
			EXP_TI_ERR = 6,
			EXP_DT_ERR = 7,
			EXP_INIT_ERR = 8,
			EXP_RTT_ERR = 9,
			EXP_KL_ERR = 10
		}
		
		/// <summary>
		/// One-shot flags: KillLicense sets _bJustKilled, and TransferOut and DirectTransfer set
		/// _bJustXferred. SiteCodeOptions clears one the next time it builds a code while
		/// unauthorized, reporting deinstalled or transferred-out once instead of unlicensed.
		/// </summary>
		private bool _bJustKilled = false;
		private bool _bJustXferred = false;
		/// <summary>
		/// True while the open file is the copy under the trial subdirectory.
		/// InitializeLicenseTrial sets it after opening, whether or not the open succeeded.
		/// </summary>
		private bool _bUsingTrialLicense = false;
		/// <summary>
		/// Set by InitializeLicenseTrial and cleared by InitializeLicenseFile. GetSiteCodeTrial and
		/// VerifySiteKey switch to the trial file only while it is set.
		/// </summary>
		private bool _bEnableTrialLicense = false;
		/// <summary>
		/// Option bits from the most recent GetAuthorization call, or OPT_NONE after a failed one.
		/// MyGetOption answers option queries from this cache, not from the DLL.
		/// </summary>
		private int _optLevelAuth = 0;
		/// <summary>
		/// Module handle from LoadLibrary. Zero means the DLL is not loaded, and most public
		/// operations then return early.
		/// </summary>
		private int _hLib = 0;
		/// <summary>
		/// True from OpenCrypKey until CloseCrypKey or Close, even when InitCrypkey failed, so
		/// InitializeLicense ends that session before opening another.
		/// </summary>
		private bool _isInitCrypKey = false;

		/// <summary>
		/// Buffer size passed to GetComputerName in ImprintHostname; the API writes the actual
		/// length back into nSize.
		/// </summary>
		private static int MAX_COMPUTERNAME_LEN = 128;

		/// <summary>
		/// Entry points of the licensing DLL. Strings marshal as ANSI, the default, and each
		/// StringBuilder is an output buffer whose capacity the caller sets before the call.
		/// </summary>
		[DllImport(LIB_CRYPKEY)] private static extern
			int InitCrypkey(string FilePath, string masterkey, string userkey, 
			int floppy, int checktime);
		[DllImport(LIB_CRYPKEY)] private static extern
			int GetSiteCode(System.Text.StringBuilder SiteCode);
		[DllImport(LIB_CRYPKEY, EntryPoint = "DirectTransfer")] private static extern
			int crpDirectTransfer(string directory);
		[DllImport(LIB_CRYPKEY, EntryPoint = "RegisterTransfer")] private static extern
			int crpRegisterTransfer(string directory);
		[DllImport(LIB_CRYPKEY, EntryPoint = "TransferOut")] private static extern
			int crpTransferOut(string directory);
		[DllImport(LIB_CRYPKEY, EntryPoint = "TransferIn")] private static extern
			int crpTransferIn(string directory);
		[DllImport(LIB_CRYPKEY, EntryPoint = "KillLicense")] private static extern
			int crpKillLicense(System.Text.StringBuilder confirmCode);

		[DllImport(LIB_CRYPKEY)] private static extern
			int GetLevel(int numDefineOpts);
		[DllImport(LIB_CRYPKEY)] private static extern
			int GetOption(int numDefineOpts, int optNum);
		[DllImport(LIB_CRYPKEY)] private static extern
			int GetNumCopies();
		[DllImport(LIB_CRYPKEY)] private static extern
			int GetNumMultiUsers();
		[DllImport(LIB_CRYPKEY)] private static extern
			int GetRestrictionInfo(ref int autoOpt, ref int startDate, ref int numAllowed, ref int numUsed);
		[DllImport(LIB_CRYPKEY)] private static extern
			short ckChallenge(short random1, short random2);
		[DllImport(LIB_CRYPKEY)] private static extern
			int CKChallenge32(int random1, int random2);
		[DllImport(LIB_CRYPKEY)] private static extern
			int GetAuthorization2(int decrement);
		[DllImport(LIB_CRYPKEY)] private static extern
			int GetAuthorization(ref int iOptLvl, int decrement);
		[DllImport(LIB_CRYPKEY)] private static extern
			int readyToTryDays(int iOptLvl, int nDays, int iVersion, int nCopies);
		[DllImport(LIB_CRYPKEY)] private static extern
			int SaveSiteKey(string sitekey);
		[DllImport(LIB_CRYPKEY)] private static extern
			int CrypkeyVersion();
		[DllImport(LIB_CRYPKEY)] private static extern
			void ExplainErr2(int iFunc, int iErr, System.Text.StringBuilder sText);
		[DllImport(LIB_CRYPKEY)] private static extern
			void EndCrypkey();

		/// <summary>
		/// kernel32 calls used to load the DLL from a chosen directory and to read the Windows
		/// directory and the computer name. The explicit A entry points match the ANSI
		/// StringBuilder marshalling.
		/// </summary>
		[DllImport("kernel32")] private static extern
			int LoadLibrary(string LibFileName);
		[DllImport("kernel32")] private static extern
			int FreeLibrary(int hLibModule);
		[DllImport("kernel32", EntryPoint = "GetWindowsDirectoryA")] private static extern
			int GetWindowsDirectory(System.Text.StringBuilder lpBuffer, int nSize);
		[DllImport("kernel32", EntryPoint = "GetSystemWindowsDirectoryA")] private static extern
			int GetSystemWindowsDirectory(System.Text.StringBuilder lpBuffer, int nSize);

		[DllImport("kernel32", EntryPoint = "GetComputerNameA")] private static extern
			int GetComputerName(System.Text.StringBuilder lpBuffer, ref int nSize);

		/// <summary>
		/// Last user-facing error text, returned by LastError. Operations overwrite it, while
		/// CheckSiteCode restores it after its own nested calls.
		/// </summary>
		private string _sError = "";
		
		internal LicenseCrypKey()
		{
			_sError = "";
			_bJustKilled = false;
			_bJustXferred = false;
			_bUsingTrialLicense = false;
		}

		#region Properties
		internal bool IsTrial
		{
			get
			{
				return _bUsingTrialLicense;
			}
		}

		internal override string LastError
		{
			get
			{
				return _sError;
			}
		}

		/// <summary>
		/// Asks the DLL to explain an error into a 256-character buffer, ignoring any exception
		/// from the call. It then cuts the text at the first NUL, drops everything up to and
		/// including the first colon, trims, lower-cases and capitalizes the first letter. Finally
		/// it turns underscores into spaces and restores the capitals on Site, Key and Code, so
		/// "AUTH: INVALID_SITE_KEY" becomes "Invalid Site Key".
		/// </summary>
		private String SecError(SecErrorType eFunc, int iErr)
		{
			System.Text.StringBuilder sText = new System.Text.StringBuilder(256);
			try 
			{
				ExplainErr2((int)eFunc , iErr , sText);
			}
			catch {}

			string sErrText = sText.ToString();
			int i = sErrText.IndexOf('\0');
			if(i >= 0) sErrText = sErrText.Substring(0 , i);
			i = sErrText.IndexOf(':');
			if(i >= 0) sErrText = sErrText.Substring(i+1,sErrText.Length - i - 1);
			sErrText = sErrText.Trim().ToLower();
			sErrText = sErrText.Substring(0 , 1).ToUpper() + sErrText.Substring(1);
			sErrText = sErrText.Replace('_' , ' ');

			sErrText = sErrText.Replace("site " , "Site ");
			sErrText = sErrText.Replace(" key" , " Key");
			sErrText = sErrText.Replace(" code" , " Code");

			return sErrText;
		}

		/// <summary>
		/// Reads the license level from the DLL. A result below OPT_ERR or above MaxLevel is masked
		/// with MaxLevel, so with a MaxLevel of 0xFF a raw 0x1234 comes back as 0x34. Unlike
		/// OptionOn, it does not check _bAuthorized.
		/// </summary>
		internal override int Level
		{
			get
			{
				int x = GetLevel(_parm.MaxOptionBits);
				if(( x < ((int)Enums.OptLevel.OPT_ERR)) || ( x > _parm.MaxLevel)) 
					x &= _parm.MaxLevel;
				return x;
			}
		}

		/// <summary>
		/// Takes a zero-based option index and returns false outside 0..MaxOptionBits-1 or while
		/// unauthorized. MyGetOption receives the one-based index and subtracts one again, so
		/// option i is tested against OptionBitLevel(i) in the cached _optLevelAuth.
		/// </summary>
		internal override bool OptionOn(int iOpt)
		{
			if((iOpt < 0) || (iOpt > _parm.MaxOptionBits - 1)) return false;
			if(!_bAuthorized) return false;
			return (MyGetOption(_parm.MaxOptionBits , iOpt+1) == 1);
		}
		/// <summary>
		/// Maps an option number to its bit in the option level. OPT_LEGACY has its own value;
		/// otherwise the bit starts at 0x40000000 and moves right once for each step above
		/// OPT_VSA_BASE + 1. So OPT_VSA_BASE + 1 gives 0x40000000 and OPT_VSA_BASE + 3 gives
		/// 0x10000000, and numbers at or below OPT_VSA_BASE + 1 also give 0x40000000.
		/// </summary>
		private int OptionBitLevel(int eOpt) // one based
		{
			if(eOpt == (int)SaOption.OPT_LEGACY)	return unchecked((int)(Enums.OptLevel.OPT_LEGACY)); // special case 1st option

			int k = 0x40000000;
			while( eOpt > (int)SaOption.OPT_VSA_BASE + 1)
			{
				k >>= 1;
				eOpt--;
			}
			return k;
		}
		/// <summary>
		/// Zero unless the base class reports the license as authorized; NumMultiUsers below asks
		/// the DLL without that check.
		/// </summary>
		internal int NumCopies
		{
			get
			{
				if(Authorized)
					return GetNumCopies();
				else
					return 0;
			}
		}

		internal int NumMultiUsers
		{
			get
			{
				return GetNumMultiUsers();
			}
		}

		/// <summary>
		/// Every early exit leaves RESTR_NONE, the current time and zero counts. A DLL that is not
		/// loaded or a failed query therefore looks the same as an unrestricted license, and
		/// callers that switch to the trial file on RESTR_NONE rely on that. On success the type is
		/// the DLL's value cast directly to SecResType.
		/// </summary>
		internal override void RestrictionInfo(out SecResType restrictType, out DateTime dtStart, out int nAllow, out int nUsed)
		{
			int iAutoOpt = 0;
			int iDateStart = 0;
			restrictType = SecResType.RESTR_NONE;
			dtStart = System.DateTime.Now;
			nAllow = nUsed = 0;
			if(!this.IsEnabled)
				return;
			
			int iRes = GetRestrictionInfo(ref iAutoOpt, ref iDateStart, ref nAllow, ref nUsed);

			if(iRes != (int)Enums.SecErr.OK)
			{
				restrictType = SecResType.RESTR_NONE;
				dtStart = System.DateTime.Now;
				nAllow = nUsed = 0;
				return;
			}

			// The DLL's start date plus a fixed offset, reinterpreted as unsigned seconds and
			// counted from 1 January 1970 in a DateTime of unspecified kind.
			uint nUnix = (uint)(iDateStart + 2085892096);

			restrictType = (SecResType)iAutoOpt;
			dtStart = (new DateTime(1970,1,1)).AddSeconds(nUnix);
		}

		#endregion

		#region refactored code
		/*
		 ***** BELOW ARE UTILITY METHODS FROM THE ***** 
		 ***** original SiteCode.cpp file ***** 
		 */
		#region method: +bool IsHexDigit(char ch)
		private bool IsHexDigit(char ch)
		{
			// Upper-casing first lets lower-case a to f pass, matching HexVal, which also
			// upper-cases letters.
			ch = char.ToUpper(ch);
			return char.IsDigit(ch) || ((ch >= 'A') && (ch <= 'F'));
		}
		#endregion

		#region method: +int HexVal(char ch)
		/// <summary>
		/// Assumes ch is already a hex digit: '7' gives 7 and 'b' gives 11. Other characters give
		/// meaningless values, so SiteCodeDecode checks with IsHexDigit before calling it.
		/// </summary>
		private int HexVal(char ch)
		{
			if(char.IsDigit(ch))
				return ch - '0';
			else
				return 10 + char.ToUpper(ch) - 'A';
		}
		#endregion

		#region method: +int HexVal(string s)
		/// <summary>
		/// Accumulates in an unchecked uint, so eight digits fill all 32 bits and "FFFFFFFF"
		/// returns -1 as an int. An empty string returns 0, and more than eight digits keep only
		/// the last eight.
		/// </summary>
		private int HexVal(string s)
		{
			unchecked
			{
				uint val = 0;

				for(int i = 0; i < s.Length; ++i)
					val = (val * 0x10) + (uint) HexVal(s[i]);

				return (int) val;
			}
		}
		#endregion

		#region method: +byte ByteRotateRight(byte bytVal, int nBits)
		/// <summary>
		/// Rotates an 8-bit value right one bit per pass, moving bit 0 into bit 7: 0x01 by 1 gives
		/// 0x80, 0x03 by 1 gives 0x81, and 0x20 by 3 gives 0x04. A count of zero or less returns
		/// the value unchanged.
		/// </summary>
		private byte ByteRotateRight(byte bytVal, int nBits)
		{
			while(--nBits >= 0)
				bytVal = ((bytVal & 1) != 0 ) ? (byte)((bytVal >> 1) | 0x80) : (byte)((bytVal >> 1) & 0x7F);
			return bytVal;
		}
		#endregion

		#region method: +byte ByteRotateLeft(byte bytVal, int nBits)
		/// <summary>
		/// Inverse of ByteRotateRight for the same count: 0x80 by 1 gives 0x01, and 0x81 by 1 gives
		/// 0x03.
		/// </summary>
		private byte ByteRotateLeft(byte bytVal, int nBits)
		{
			while (--nBits >= 0)
				bytVal = ((bytVal & 0x80) != 0) ? (byte)((bytVal << 1) + 1) : (byte)(bytVal << 1);
			return bytVal;
		}
		#endregion

		#region method: +void AddCodeDig(ref byte bytCode , int lDig)
		/// <summary>
		/// Adds modulo 16 so a cell always stays one hex digit: 0xE + 3 gives 0x1.
		/// </summary>
		private void AddCodeDig(ref byte bytCode , int lDig)
		{
			bytCode = (byte)((bytCode + lDig) % 0x10);
		}
		#endregion

		#region method: +void SubCodeDig(ref byte bytCode , int lDig)
		/// <summary>
		/// Subtracts modulo 16, undoing AddCodeDig for digits 0..15: 0x1 - 3 gives 0xE. Adding 0x10
		/// first keeps the intermediate value non-negative.
		/// </summary>
		private void SubCodeDig(ref byte bytCode , int lDig)
		{
			bytCode = (byte)((0x10 + bytCode - lDig) % 0x10);
		}
		#endregion

		#region method: +void AddCodeStr(byte[] bytCodeArr , int iOffset , string sDig)
		/// <summary>
		/// Adds each hex digit of sDig to successive cells starting at iOffset. The caller must
		/// leave room for sDig.Length cells, or the array index throws.
		/// </summary>
		private void AddCodeStr(byte[] bytCodeArr, int iOffset, string sDig)
		{
			for(int i = 0; i < sDig.Length; ++i)
				AddCodeDig(ref bytCodeArr[iOffset++], HexVal(sDig[i]));
		}
		#endregion

		#region method: +void SubCodeStr(byte[] bytCodeArr , int iOffset , string sDig)
		/// <summary>
		/// Mirror of AddCodeStr, used by SiteCodeDecode to strip the key digits that
		/// SiteCodeOptions added.
		/// </summary>
		private void SubCodeStr(byte[] bytCodeArr, int iOffset, string sDig)
		{
			for(int i = 0; i < sDig.Length; ++i)
				SubCodeDig(ref bytCodeArr[iOffset++], HexVal(sDig[i]));
		}
		#endregion

		#region method: +string StrBytes(byte[] bytCodeArr , int iOffset , int iDig)
		/// <summary>
		/// Writes one hex character per cell, taking only the last character of its hex form, so
		/// only the low nibble survives: cells {0x1A, 0x03} give "A3".
		/// </summary>
		private string StrBytes(byte[] bytCodeArr, int iOffset, int iDig)
		{
			string s = "";
			while(--iDig >= 0)
			{
				string sHex = bytCodeArr[iOffset++].ToString("X");
				s += sHex[sHex.Length - 1].ToString();
			}
			return s;
		}
		#endregion

		#region method: bool SiteCodeDecode(...)
		/// <summary>
		/// Inverse of SiteCodeOptions. After spaces are removed and letters upper-cased, the first
		/// 12 characters are the encoded options code and the rest is the DLL site code that served
		/// as key. The code must be 12 hex digits with a matching checksum; the key digits are then
		/// subtracted in the layout they were added. Cells 0 to 7 become the 32-bit option level
		/// and cells 8 and 9 the info byte. Any format or checksum failure returns false with both
		/// outputs 0.
		/// </summary>
		private bool SiteCodeDecode(string sFullSiteCode, out int iOptLvl, out int iInfo)
		{
			byte[] arrCode = new byte[12];

			int n;

			iOptLvl = iInfo = 0;

			sFullSiteCode = sFullSiteCode.Replace(" ", "").ToUpper();

			string sCheckSiteCode = StringUtil.Substring(sFullSiteCode, 0, 12);
			string sOptLevel = StringUtil.Substring(sFullSiteCode, 12);
			if(sCheckSiteCode.Length < 12) return false;
			for(int i = 0; i < sCheckSiteCode.Length; ++i)
			{
				if(!this.IsHexDigit(sCheckSiteCode[i])) return false;
				arrCode[i] = (byte)this.HexVal(sCheckSiteCode[i]);
			}
			// Checksum: a running byte sum over the first ten cells, rotated right one bit after
			// each addition. With cell 0 = 1 and the other nine cells 0, the sum is 0x80 after the
			// first cell and 0x40 after the tenth, so cells 10 and 11 must hold 4 and 0.
			n = 0;
			for(int i = 0; i < 12 - 2; ++i)
				n = this.ByteRotateRight((byte)(n + arrCode[i]), 1);
			if(n != ((arrCode[12 - 2] << 4) + arrCode[12 - 1])) return false;

			// Key layout, matching SiteCodeOptions: key digits 0-3 go to cells 0-3, 4-7 to cells
			// 4-7, 8-11 to cells 0-3 again, 12-15 to cells 4-7 again, and 16-17 to cells 8-9. The
			// checksum cells 10 and 11 are not keyed.
			int k = 0;
			SubCodeStr(arrCode, 0 , StringUtil.Substring(sOptLevel, k , 4));
			k += 4;
			
			SubCodeStr(arrCode, 4 , StringUtil.Substring(sOptLevel, k , 4));
			k += 4;
			
			SubCodeStr(arrCode, 0 , StringUtil.Substring(sOptLevel, k , 4));
			k += 4;
			
			SubCodeStr(arrCode, 4 , StringUtil.Substring(sOptLevel, k , 4));
			k += 4;

			SubCodeStr(arrCode, 8 , StringUtil.Substring(sOptLevel, k , 2));
			iOptLvl = HexVal(StrBytes(arrCode, 0, 8));
			iInfo = HexVal(StrBytes(arrCode, 8, 2));

			return true;
		}
		#endregion

		#region method: bool IsUnlimited(int iInfo)
		/// <summary>
		/// Returns false only for a time- or run-limited restriction taken from the info byte. The
		/// SaveSiteCode setter uses it so that only codes for unlimited licenses are written to
		/// disk.
		/// </summary>
		private bool IsUnlimited(int iInfo)
		{
			int eRes = ByteRotateLeft((byte) iInfo, 3) & (2 ^ MAX_RESTRICT - 1);
			SecResType restrictType = (SecResType)eRes;
			return ((restrictType != SecResType.RESTR_TIME) && (restrictType != SecResType.RESTR_RUNS));
		}
		#endregion

		#region method: string SiteCodeOptionDecode(string sFullSiteCode)
		/// <summary>
		/// Produces a readable report of a full site code: the level, one line per set option bit,
		/// and the restriction, with its count when time- or run-limited. The option scan tests bit
		/// 31 and shifts left, so option 1 is bit 31 and option 2 is bit 30. Returns an empty
		/// string when the code does not decode, and the last line's trailing CRLF is removed.
		/// </summary>
		private string SiteCodeOptionDecode(string sFullSiteCode)
		{
			int iMaxOpts = _parm.MaxOptionBits;
			int iMaskFlag = 2 ^ 32 - iMaxOpts - 1;
	
			int iTrialBits = 3;
		
			string sDecodeStatus = "" ; 
			int iSiteCodeVal;
			int iInfo;
			if(!SiteCodeDecode(sFullSiteCode, out iSiteCodeVal, out iInfo))
				return "";

			sDecodeStatus += "Level = " + (iSiteCodeVal & iMaskFlag) + "\r\n";
			for(int i = 1; i <= iMaxOpts; i++)
			{
				if((iSiteCodeVal & 0x80000000) != 0)
					sDecodeStatus += string.Format("Option {0} installed\r\n", i);
				iSiteCodeVal <<= 1;
			}
			
			int eRes = ByteRotateLeft((byte)iInfo, iTrialBits) & (2 ^ iTrialBits - 1);
			SecResType restrictType = (SecResType)eRes;
			int iCount = iInfo & (2 ^ 8 - iTrialBits - 1);
			if( (restrictType == SecResType.RESTR_TIME) || (restrictType == SecResType.RESTR_RUNS) )
				sDecodeStatus += string.Format("Restriction = {0} {1}\r\n",
										iCount, 
									RestrictName(restrictType));
			else
				sDecodeStatus += string.Format("Restriction = {0}\r\n", 
									RestrictName(restrictType));

			sDecodeStatus = sDecodeStatus.Substring(0, sDecodeStatus.Length - "\r\n".Length);
			return sDecodeStatus;
		}
		#endregion

		#region method: int MyGetAuthorization(ref int iOptLvl, int decrement)
		/// <summary>
		/// Failure forces the level to OPT_NONE, and the result is always cached in _optLevelAuth,
		/// so option checks after a failed call report every option off.
		/// </summary>
		private int MyGetAuthorization(ref int iOptLvl, int decrement)
		{
			int iRes = GetAuthorization(ref iOptLvl, decrement);
			if(iRes != (int)Enums.SecErr.OK) iOptLvl = (int)Enums.OptLevel.OPT_NONE;
			_optLevelAuth = iOptLvl;
			return iRes;
		}
		private int MyGetAuthorization2()
		{
			return MyGetAuthorization2(0);
		}
		/// <summary>
		/// Passes the cache field itself by reference, so the DLL writes the new level straight
		/// into _optLevelAuth.
		/// </summary>
		private int MyGetAuthorization2(int decrement)
		{
			return MyGetAuthorization(ref _optLevelAuth , decrement);
		}
		/// <summary>
		/// Answers from the cached level, not from the DLL, so the result is only as fresh as the
		/// last MyGetAuthorization call. optNum is one-based and is converted back for
		/// OptionBitLevel.
		/// </summary>
		private int MyGetOption(int numDefineOpts, int optNum) // one based
		{
			if((this.OptionBitLevel(optNum - 1) & _optLevelAuth) == 0)
				return 0;

			return 1;
		}
		#endregion

		#region method: string SiteCodeOptions(string sSiteCode)
		/// <summary>
		/// Uses the live authorized level when authorized, or 0 when not; the authorization call
		/// here also refreshes _optLevelAuth.
		/// </summary>
		private string SiteCodeOptions(string sSiteCode)
		{
			int iOptLvl = 0;
			if(_bAuthorized)
			{
				int iRes = MyGetAuthorization(ref iOptLvl, 0);
				if(iRes != (int)Enums.SecErr.OK)
					iOptLvl = (int)Enums.OptLevel.OPT_NONE;
			}

			return this.SiteCodeOptions(sSiteCode, iOptLvl, false);
		}
		#endregion

		#region method: bool IsOldLicense
		/// <summary>
		/// True only when _sPathOld is set and all five legacy companion files (.41s, .cod, .ent,
		/// .key, .rst) exist beside the base name of the site-code file.
		/// </summary>
		private bool IsOldLicense
		{
			get
			{
				if(_sPathOld.Length <= 0)
					return false;

				string sFileBase = System.IO.Path.Combine(
					_sPathOld, 
					System.IO.Path.GetFileNameWithoutExtension(_parm.LicFileSiteCode));

				if(!File.Exists(sFileBase + ".41s")) return false;
				if(!File.Exists(sFileBase + ".cod")) return false;
				if(!File.Exists(sFileBase + ".ent")) return false;
				if(!File.Exists(sFileBase + ".key")) return false;
				return File.Exists(sFileBase + ".rst");
			}
		}
		#endregion

		#region method: void File_Delete
		/// <summary>
		/// Clears attributes first because File.Delete refuses read-only files. Both steps ignore
		/// errors, so deletion is best-effort and a missing file is a no-op.
		/// </summary>
		private void File_Delete(string sFile)
		{
			if(!File.Exists(sFile)) return;
			try { File.SetAttributes(sFile, FileAttributes.Normal); }
			catch {}
			try { File.Delete(sFile); }
			catch {}
		}
		#endregion

		#region method: void CheckOldLicense()
		/// <summary>
		/// Deletes the legacy license files only when a regular, non-trial license is authorized,
		/// IsCrypKey7 is set, and Initialize found a legacy directory. The .ckn file is also
		/// removed, although IsOldLicense does not require it.
		/// </summary>
		private void CheckOldLicense()
		{
			if(_bUsingTrialLicense || !_parm.IsCrypKey7 || !_bAuthorized || _sPathOld.Length <= 0) return;
			
			string sFileBase = System.IO.Path.Combine(
				_sPathOld, 
				System.IO.Path.GetFileNameWithoutExtension(_parm.LicFileSiteCode));

			this.File_Delete(sFileBase + ".41s");
			this.File_Delete(sFileBase + ".cod");
			this.File_Delete(sFileBase + ".ckn");
			this.File_Delete(sFileBase + ".ent");
			this.File_Delete(sFileBase + ".key");
			this.File_Delete(sFileBase + ".rst");
		}
		#endregion

		#region property: string SaveSiteCodeOld
		/// <summary>
		/// Reads the first line of the legacy site-code file with spaces removed, or returns ""
		/// when IsOldLicense is false or the read fails. The path is concatenated, so _sPathOld
		/// must end in a backslash, as Initialize leaves it.
		/// </summary>
		private string SaveSiteCodeOld
		{
			get
			{
				if(!this.IsOldLicense) return "";
				string sFile = _sPathOld + _parm.LicFileSiteCode;
				StreamReader sReader = null;
				try
				{
					sReader = File.OpenText(sFile);
					string site_code = sReader.ReadLine();
					return site_code.Replace(" ", "");
				}
				catch {}
				finally { if(sReader != null) sReader.Close(); }
				return "";
			}
		}
		#endregion

		#region property: string SaveSiteCode
		/// <summary>
		/// Reads the saved full site code from _sPath. An unreadable or empty file gives "",
		/// because the exception from the failed read or the null line is caught.
		/// </summary>
		private string SaveSiteCode
		{
			get
			{
				string sFile = _sPath + _parm.LicFileSiteCode;
				StreamReader sReader = null;
				try
				{
					sReader = File.OpenText(sFile);
					string site_code = sReader.ReadLine();
					return site_code.Replace(" ", "");
				}
				catch {}
				finally { if(sReader != null) sReader.Close(); }
				return "";
			}

			// Stores a code only when it decodes with a valid checksum and describes an unlimited
			// license, so time- or run-limited codes never replace the saved one. Attributes are
			// reset before writing because an existing file is kept hidden, and the file is hidden
			// again afterwards. Every step ignores errors.
			set
			{
				string sSiteString = value.Replace(" ", "");
				int iOptLvl, iInfo;
				if(!this.SiteCodeDecode(sSiteString, out iOptLvl, out iInfo)) return;
				if(!this.IsUnlimited(iInfo)) return;

				string sFile = _sPath + _parm.LicFileSiteCode;
				StreamWriter sWriter = null;
				try { File.SetAttributes(sFile, FileAttributes.Normal); }
				catch {}
				try
				{
					sWriter = File.CreateText(sFile);
					sWriter.WriteLine(sSiteString);
				}
				catch {}
				finally { if(sWriter != null) sWriter.Close(); }
				try { File.SetAttributes(sFile, FileAttributes.Hidden); }
				catch {}
			}
		}
		#endregion

		#region method: string SiteCodeOptions(...)
		private string SiteCodeOptions(string sSiteCode, int iOptLvl)
		{
			return SiteCodeOptions(sSiteCode, iOptLvl, false);
		}

		/// <summary>
		/// Encodes the options code shown in front of the DLL site code. Twelve nibble cells start
		/// at zero and the DLL site code is added as the key. Then the option level is added as
		/// eight hex digits into cells 0 to 7, the info byte into cells 8 and 9, and a checksum
		/// fills cells 10 and 11. SiteCodeDecode reverses each step.
		/// </summary>
		private string SiteCodeOptions(string sSiteCode, int iOptLvl, bool useOld)
		{
			byte[] arrCode = new byte[12];
			for(int i = 0; i < arrCode.Length; ++i)
				arrCode[i] = 0;
			
			sSiteCode = sSiteCode.Replace(" ", "").ToUpper();
			// An empty DLL site code yields an empty options code.
			if(sSiteCode.Length == 0) return "";
			
			int k = 0;
			this.AddCodeStr(arrCode, 0, sSiteCode.Substring(k, 4));
			k += 4;
			this.AddCodeStr(arrCode, 4, sSiteCode.Substring(k, 4));
			k += 4;
			this.AddCodeStr(arrCode, 0, sSiteCode.Substring(k, 4));
			k += 4;
			this.AddCodeStr(arrCode, 4, sSiteCode.Substring(k, 4));
			k += 4;
			this.AddCodeStr(arrCode, 8, sSiteCode.Substring(k, 2));
			
			SecResType restrictType;
			int iLeft;
			int iUsed;
			// When unauthorized, the level and restriction come from the saved code instead of the
			// DLL, from the current or legacy file per useOld, and the counts are zero. A saved
			// type below MAX_RESTRICT becomes RESTR_DEINST or RESTR_XFEROUT when the matching
			// one-shot flag is set, clearing it, and RESTR_UNLICENSED otherwise. Other saved types
			// keep the saved level.
			if(!_bAuthorized)
			{
				int iOptLvlSaved;
				string sCodeSaved = useOld ? this.SaveSiteCodeOld : this.SaveSiteCode;
				int iInfo;
				if( !this.SiteCodeDecode(sCodeSaved, out iOptLvlSaved, out iInfo))
				{
					restrictType = SecResType.RESTR_UNLICENSED;
				}
				else
				{
					restrictType = (SecResType) ( this.ByteRotateLeft((byte)iInfo, 3)
						& (2 ^ MAX_RESTRICT - 1));
					if((int)restrictType < MAX_RESTRICT) //one bit flag is xfer
					{
						if(_bJustKilled)
						{
							_bJustKilled = false;
							restrictType = SecResType.RESTR_DEINST;
						}
						else if(_bJustXferred)
						{
							_bJustXferred = false;
							restrictType = SecResType.RESTR_XFEROUT;
						}
						else
						{
							restrictType = SecResType.RESTR_UNLICENSED;
						}
					}
					else
					{
						iOptLvl = iOptLvlSaved;
					}
				}
				iLeft = iUsed = 0;
			}
			else
			{
				DateTime dtStart;
				RestrictionInfo(out restrictType, out dtStart, out iLeft, out iUsed);
			}
	
			// Eight upper-case hex digits, so a negative level prints in two's complement:
			// 0x40000003 gives "40000003" and -1 gives "FFFFFFFF".
			string sOpts = string.Format("{0:X8}", iOptLvl);
			this.AddCodeStr(arrCode, 0, sOpts);
			
			// Info byte: the remaining count clamped to 0..31 in the low five bits, and the
			// restriction type rotated right three bits into the top bits. Type 2 with 5 left
			// gives 0x40 | 5 = 0x45, so cells 8 and 9 gain 4 and 5.
			int lDig = iLeft - iUsed;
			if(lDig < 0) lDig = 0;
			if(lDig > 31) lDig = 31;
			lDig |= ByteRotateRight((byte)restrictType, 3);
			
			this.AddCodeDig(ref arrCode[8], lDig / 0x10);
			this.AddCodeDig(ref arrCode[9], lDig % 0x10);
			
			lDig = 0;
			// The same rotated running sum that SiteCodeDecode checks; its two hex digits go into
			// the last two cells.
			for(int i = 0; i < 12 - 2; ++i)
				lDig = ByteRotateRight((byte)(lDig + arrCode[i]), 1);
			arrCode[12 - 2] = (byte)((lDig/0x10) % 0x10);
			arrCode[12 - 1] = (byte)(lDig % 0x10);
			
			string sSiteCodeOut = "";
			// Prints the low nibble of each cell as one hex character, with a space before cells 4
			// and 8, giving three groups of four such as "1A2B 3C4D 5E6F".
			for(int i = 0; i < 12; ++i)
			{
				if((i % 4 == 0) && (i > 0)) sSiteCodeOut += " ";

				string s = arrCode[i].ToString("X");
				sSiteCodeOut += s.Substring(s.Length - 1, 1);
			}

			return sSiteCodeOut;
		}
		#endregion

		#region method: void InitializeLicenseFile(string sFileName)
		// this is used for install agent
		internal override void InitializeLicenseFile(string sFileName)
		{
			_bUsingTrialLicense = false;
			_bEnableTrialLicense = false;
			this.InitializeLicense(sFileName);
		}
		#endregion

		#region property: bool IsEnabled
		internal bool IsEnabled
		{
			get
			{
				// Initialize throws instead of leaving the handle at zero, so this is false only
				// before Initialize or after Close.
				return (_hLib != 0);
			}
		}

		#endregion

		/*
		 ***** ABOVE ARE UTILITY METHODS FROM THE ***** 
		 ***** original SiteCode.cpp file ***** 
		 */
		#endregion

		#region property: bool IsAuthorized
		private bool IsAuthorized
		{
			get
			{
				// Checks without decrementing and without touching _bAuthorized, though it does
				// refresh _optLevelAuth. A successful result still counts as false when the open
				// file has been deleted.
				int decrement = 0;
				/*
				 * When using SDK_CHKTIMEDAYS the decrement value should be a 1 
				 * on the first call here the function changes the flag to 0 
				 * then calls authorize to check restrictions and to make sure that the 
				 * authorization has already been done
				 */
				int i = MyGetAuthorization2(decrement);
				// Can't find license file, return false 
				if( i == (int)Enums.SecErr.OK && !File.Exists(_sFileName))
					i = AUTH_BAD_PATH;

				return (i == (int)Enums.SecErr.OK);
			}
		}
		#endregion

		#region method: int InitializeLicenseTrial(bool isTrialLicense)
		internal int InitializeLicenseTrial(bool isTrialLicense)
		{
			// Builds the path as _sPath plus the trial subdirectory plus LicFileName, or _sPath
			// plus LicFileName; _sPath ends in a backslash or is empty. Returns the InitCrypkey
			// result, not the authorization result.
			string sFile = _sPath;
			if(isTrialLicense) sFile += "trial\\";
			sFile += _parm.LicFileName;
			_bEnableTrialLicense = true;
			int i = this.InitializeLicense(sFile);
			_bUsingTrialLicense = isTrialLicense;
			return i;
		}
		#endregion

		#region method: void DoSleep(int sleepMs)
		/// <summary>
		/// Waits in slices of at most 50 ms and pumps the Windows Forms message queue after each,
		/// so the UI keeps painting; 100 ms becomes two 50 ms slices. Event handlers can run during
		/// the wait.
		/// </summary>
		private void DoSleep(int sleepMs)
		{
			while(sleepMs > 0)
			{
				int i = sleepMs;
				if(i > 50) i = 50;
				System.Threading.Thread.Sleep(i);
				System.Windows.Forms.Application.DoEvents();
				sleepMs -= i;
			}
		}
		#endregion

		/// <summary>
		/// Ends any lingering process named NGN_FILE, then calls InitCrypkey. It retries, after
		/// EndCrypkey and a 100 ms pause, only while the result is INIT_NGN_FILE_NOT_FOUND; any
		/// other code, success or failure, ends the loop and is returned.
		/// </summary>
		private int MyInitCrypkey(string filePath, string masterkey, string userkey, 
			int floppy, int checktime)
		{
			int iRes = (int)Enums.SecErr.OK;

			// Kill crp32002.ngn in case it is still running
			if(AppUtil.IsProcessRunning(NGN_FILE))
				AppUtil.TerminateProcess(NGN_FILE);

			for(int i = 0; i < MAX_INIT_TRIES; i++)
			{
				if(i > 0)
				{
					EndCrypkey();
					DoSleep(TRY_DELAY_MS);
				}
				iRes = InitCrypkey(filePath, masterkey, userkey, floppy, checktime);
				if(iRes != INIT_NGN_FILE_NOT_FOUND)
					break;
			}
			return iRes;
		}

		private void CloseCrypKey()
		{
			EndCrypkey();
			_isInitCrypKey = false;
		}

		/// <summary>
		/// Marks the session open and records the file name even when initialization failed. The
		/// next InitializeLicense therefore closes this session first, and the file-existence
		/// checks test this file.
		/// </summary>
		private int OpenCrypKey(string sFileName)
		{
			int floppyFlag = LicenseCrypKey.SEC_ALLOW_FLOPPY;
			int netWorkCheckTimeInSeconds = LicenseCrypKey.SEC_NETWK_CHK_TIME;			

			int error = MyInitCrypkey(sFileName , _parm.MasterKey , _parm.UserKey ,
				floppyFlag , netWorkCheckTimeInSeconds);
			_isInitCrypKey = true;
			_sFileName = sFileName;

			return error;
		}

		#region method: int InitializeLicense(string sFileName)
		/// <summary>
		/// With a session already open, requesting the same file returns OK without reopening,
		/// unless a successful check found that file deleted. Otherwise each attempt closes the
		/// current session, pauses (except before the first), opens the file and checks
		/// authorization. It repeats only while the DLL opened without error and authorization
		/// returned AUTH_DIFFERENT. _sError receives the text for the final authorization code, but
		/// the return value is the open result, so callers must check authorization separately.
		/// </summary>
		private int InitializeLicense(string sFileName)
		{
			int error = 0;
			int autho = 0;
			if(_isInitCrypKey)
			{
				autho = MyGetAuthorization2();
				/*
				 * When using SDK_CHKTIMEDAYS the decrement value should be a 1 
				 * on the first call here the function changes the flag to 0 
				 * then calls authorize to check restrictions and to make sure that the 
				 * authorization has already been done
				 */
				// Can't find license file
				if( autho == (int)Enums.SecErr.OK && !File.Exists(_sFileName))
					autho = AUTH_BAD_PATH;
				else if(sFileName == _sFileName)
					return (int) Enums.SecErr.OK; //already open
			}

			// Try six (6) times to initialize the license
			for (int i = 0; i < MAX_INIT_TRIES; i++)
			{
				if(_isInitCrypKey) CloseCrypKey();
				if(i > 0) DoSleep(TRY_DELAY_MS);
				
				error = OpenCrypKey(sFileName);
				autho = MyGetAuthorization2();
				// Can't find license file
				if( autho == (int)Enums.SecErr.OK && !File.Exists(_sFileName))
					autho = AUTH_BAD_PATH;
				if(error != (int)Enums.SecErr.OK || autho != AUTH_DIFFERENT) 
					break;
			}
			_sError = SecError(SecErrorType.EXP_AUTH_ERR , autho );

			return error;
		}
		#endregion

		#region property: string SiteCode
		internal string SiteCode
		{
			get
			{
				// Without the DLL, this returns a fixed marker text instead of a code.
				if(!this.IsEnabled) return "LICENSING DISABLED";
				string s = this.GetSiteCodeTrial();
				SecResType rest;
				DateTime dtLicStart;
				int nAllow, nUsed;

				if (!_bAuthorized)
				{
					rest = SecResType.RESTR_UNLICENSED;
				}
				else
				{
					this.RestrictionInfo(out rest, out dtLicStart, out nAllow, out nUsed);
				}

				string sCodeOpts;
				// Unrestricted licenses encode the live level. Otherwise the level comes from the
				// saved code, falling back to the legacy file when the current one is missing,
				// invalid or decodes to OPT_NONE; useOld tells SiteCodeOptions which file to
				// reread.
				if((int)rest == (int)Enums.LicenseType.RESTR_NONE)
				{
					sCodeOpts = this.SiteCodeOptions(s);
				}
				else
				{
					int iOptLvlSaved;
					bool useOld = false;
					int iInfo;
					if(!this.SiteCodeDecode(this.SaveSiteCode, out iOptLvlSaved, out iInfo))
						iOptLvlSaved = (int)Enums.OptLevel.OPT_NONE;
					if((iOptLvlSaved == (int)Enums.OptLevel.OPT_NONE) && (_sPathOld.Length > 0))
					{
						if(!this.SiteCodeDecode(this.SaveSiteCodeOld, out iOptLvlSaved, out iInfo))
							iOptLvlSaved = (int)Enums.OptLevel.OPT_NONE;
						else
							useOld = true;
					}
					sCodeOpts = this.SiteCodeOptions(s, iOptLvlSaved, useOld);
				}
				// The full code is the options code, a space, then the DLL site code. It is saved
				// on every read, but the setter keeps only codes for unlimited licenses.
				s = sCodeOpts + " " + s;
				this.SaveSiteCode = s;
				return s;
			}
		}
		
		/// <summary>
		/// When the license looks unrestricted and trial use is enabled, the DLL site code is read
		/// from the trial file. The regular file is then reopened, whichever file was open before.
		/// A result shorter than the 22-character zero placeholder is replaced by the placeholder,
		/// and the text is cut at the first NUL.
		/// </summary>
		private string GetSiteCodeTrial()
		{
			SecResType rest;
			DateTime dtLicStart;
			int nAllow, nUsed;
			RestrictionInfo(out rest, out dtLicStart, out nAllow, out nUsed);
			bool bChanged = false;
			int iOutput;
			if (((int)rest == (int)Enums.LicenseType.RESTR_NONE) &&
			_bEnableTrialLicense)
			{
				iOutput = this.InitializeLicenseTrial(true);
				bChanged = true;
			}

			System.Text.StringBuilder strSiteCode = new System.Text.StringBuilder(31);
			iOutput = GetSiteCode(strSiteCode);
			string s = "0000 0000 0000 0000 00";
			if(strSiteCode.Length >= s.Length) s = strSiteCode.ToString();
			if (bChanged)
			{
				int temp = this.InitializeLicenseTrial(false);
			}
			int i = s.IndexOf('\0');
			if(i >= 0) s = s.Substring(0, i);
			return s;
		}

		/// <summary>
		/// Same construction as SiteCode, except that a level other than OPT_ERR is encoded as
		/// given. The transfer and kill methods pass the level they read before their DLL call, so
		/// the code is built from what the machine held.
		/// </summary>
		internal string SiteCodeFromOptLevel(int lastOptLevel)
		{
			string s = this.GetSiteCodeTrial();

			string sCodeOpts;
			if(lastOptLevel == (int)Enums.OptLevel.OPT_ERR)
			{
				SecResType rest;
				if(!_bAuthorized)
				{
					rest = SecResType.RESTR_UNLICENSED;
				}
				else
				{
					DateTime dtLicStart; 
					int nAllow, nUsed;
					RestrictionInfo(out rest, out dtLicStart, out nAllow, out nUsed);
				}

				if((int)rest == (int)Enums.LicenseType.RESTR_NONE)
				{
					sCodeOpts = this.SiteCodeOptions(s);
				}
				else
				{
					int iOptLvlSaved;
					bool useOld = false;
					int iInfo;
					if(!this.SiteCodeDecode(this.SaveSiteCode, out iOptLvlSaved, out iInfo))
						iOptLvlSaved = (int)Enums.OptLevel.OPT_NONE;
					if((iOptLvlSaved == (int)Enums.OptLevel.OPT_NONE) && (_sPathOld.Length > 0))
					{
						if(!this.SiteCodeDecode(this.SaveSiteCodeOld, out iOptLvlSaved, out iInfo))
							iOptLvlSaved = (int)Enums.OptLevel.OPT_NONE;
						else
							useOld = true;
					}
					sCodeOpts = this.SiteCodeOptions(s, iOptLvlSaved, useOld);
				}
			}
			else
			{
				sCodeOpts = this.SiteCodeOptions(s, lastOptLevel);
			}
			s = sCodeOpts + " " + s;
			this.SaveSiteCode = s;
			return s;
		}

		private void CheckSiteCode()
		{
			this.CheckSiteCode((int)Enums.OptLevel.OPT_ERR); 
		}

		/// <summary>
		/// Keeps _sError across the site-code rebuild and legacy cleanup, because reopening license
		/// files inside them overwrites it.
		/// </summary>
		private void CheckSiteCode(int optLevel)
		{
			string s = _sError;
			string site_code = this.SiteCodeFromOptLevel(optLevel);
			this.CheckOldLicense();
			_sError = s;
		}
		#endregion

		#region property: bool IsLevelOk
		internal bool IsLevelOk
		{
			get
			{
				// Compares the DLL's level with the level this build needs: a license at 3 with
				// CurrentAppLevel 4 fails, and callers then report SEC_ERR_LEVEL.
				return Level >= _parm.CurrentAppLevel;
			}
		}

		private int TrialOpt
		{
			get
			{
				return _parm.TrialOpt;
			}
		}
		
		private int TrialOptLevel
		{
			get
			{
				// The trial grants the trial options on top of the current application level.
				return (this.TrialOpt | _parm.CurrentAppLevel);
			}
		}
		#endregion

		#region method: bool TrialKey()
		/// <summary>
		/// Starts a trial on the trial file. The restriction is read before switching, so a failed
		/// start reopens the regular file only if that license was unrestricted. readyToTryDays
		/// gets the trial level, TrialDays, TrialLevel and one copy. On success the trial file
		/// stays open and OPT_ERR lets CheckSiteCode derive the level; on failure the level comes
		/// from the saved code. Returns true when the DLL is not loaded.
		/// </summary>
		internal bool TrialKey()
		{
			if(!this.IsEnabled)
				return true;

			int iOptLevel = this.TrialOptLevel;
			SecResType rest;
			DateTime dtLicStart;
			int nAllow, nUsed;
			RestrictionInfo(out rest, out dtLicStart, out nAllow, out nUsed);

			int iOutput = this.InitializeLicenseTrial(true);
			iOutput = readyToTryDays(
				iOptLevel,
				_parm.TrialDays,
				_parm.TrialLevel,
				1);
			bool isAuthorized = false;
			if(iOutput == (int)Enums.SecErr.OK)
			{
				isAuthorized = true;
				this._bAuthorized = true;
				iOptLevel = (int)Enums.OptLevel.OPT_ERR;
			}
			else
			{
				this._sError = this.SecError(
					SecErrorType.EXP_RTT_ERR , 
					iOutput);

				int i;
				if(!this.SiteCodeDecode(this.SaveSiteCode, out iOptLevel, out i)) 
					iOptLevel = (int)Enums.OptLevel.OPT_ERR;

				if ((int)rest == (int)Enums.LicenseType.RESTR_NONE)
				{
					iOutput = this.InitializeLicenseTrial(false);
				}
			}

			this.CheckSiteCode(iOptLevel);
			return isAuthorized;
		}
		#endregion

		#region method: bool VerifySiteKey(string sKey)
		/// <summary>
		/// Installs a site key, saving it into the trial file when trial use is enabled and the
		/// license is unrestricted. After a successful save the level is re-read. If the license is
		/// now unrestricted and level-adequate, it is moved into _sPath without prompting and the
		/// regular file is reopened. Success needs an OK result and IsLevelOk; otherwise _sError
		/// gets the reason, with a longer explanation when the key fails to save. Returns true when
		/// the DLL is not loaded.
		/// </summary>
		internal bool VerifySiteKey(string sKey)
		{
			if(!this.IsEnabled) return true;
			int iOutput;

			SecResType rest;
			DateTime dtLicStart;
			int nAllow, nUsed;
			RestrictionInfo(out rest, out dtLicStart, out nAllow, out nUsed);
			if(_bEnableTrialLicense && ((int)rest == (int)Enums.LicenseType.RESTR_NONE))
			{
				iOutput = this.InitializeLicenseTrial(true);
			}

			System.Text.StringBuilder str = new System.Text.StringBuilder(31);
			iOutput = GetSiteCode(str);

			iOutput = SaveSiteKey(sKey.Trim());
			
			this._sError = this.SecError(SecErrorType.EXP_SAVE_SITEKEY_ERR , iOutput);
			
			if(iOutput == (int) Enums.SecErr.OK)
				iOutput = MyGetAuthorization2();
			
			RestrictionInfo(out rest, out dtLicStart, out nAllow, out nUsed);
			if(_bEnableTrialLicense &&
				((int)rest == (int)Enums.LicenseType.RESTR_NONE) &&
				this.IsLevelOk &&
				this.DirectTransfer(_sPath, false))
			{
				iOutput = this.InitializeLicenseTrial(false);
			}

			bool isAuthorized = false;
			if(iOutput == (int) Enums.SecErr.OK)
			{
				if(this.IsLevelOk)
				{
					isAuthorized = true;
					this._bAuthorized = true;
				}
				else
				{
					this._sError = SEC_ERR_LEVEL;
				}
			}
			else
			{
				this._sError = "Update NOT successful: " + _sError;
				if(iOutput == (int)Enums.SecErr.SAVE_SITEKEY_ERR)
				{
					this._sError += (
"\r\n" + 
"\r\n" + 
"The current Site Code shown on this form must match the Site Code" + 
"\r\n" + 
"you submitted when requesting this Site Key." + 
"\r\n" + 
"\r\n" + 
"These two Site Codes can fail to match for several reasons, including" +
"\r\n" + 
"the following:" + 
"\r\n" + 
"\r\n" + 
"  * your temporary software license expired" + 
"\r\n" + 
"  * your disk was just reformatted" + 
"\r\n" +
"  * your system clock was adjusted backwards by several days" +
"\r\n" + 
"  * you already successfully used this Site Key to add new" + 
"\r\n" + 
"    software Licenses (this is not a problem: use Utilities, License, Status" +
"\r\n" + 
"    and Utilities, License, Options to confirm your new License Status)" + 
"\r\n" +
"  * you are now on a different computer" +
"\r\n" +
"  * you are attempting to enter a Site Key for the Agilent 89600 VSA software");
				}
			}

			this.CheckSiteCode();
			return isAuthorized;
		}
		#endregion

		#region method: bool TransferIn(string sDir)
		/// <summary>
		/// Receives a license from sDir, into the trial file when the current license is
		/// unrestricted. The restriction is read again afterwards, and a received license that is
		/// unrestricted and level-adequate is moved into _sPath without prompting before the
		/// regular file is reopened. Known failure codes get specific messages. On success the
		/// hostname marker files are removed from sDir.
		/// </summary>
		internal bool TransferIn(string sDir)
		{
			if(!IsEnabled) return true;
			int iOutput;

			SecResType rest;
			DateTime dtLicStart;
			int nAllow, nUsed;
			RestrictionInfo(out rest, out dtLicStart, out nAllow, out nUsed);

			if((int)rest == (int)Enums.LicenseType.RESTR_NONE)
				iOutput = this.InitializeLicenseTrial(true);

			iOutput = crpTransferIn(sDir);

			RestrictionInfo(out rest, out dtLicStart, out nAllow, out nUsed);

			switch(iOutput)
			{
				case (int) Enums.SecErr.NOTHING_TO_TRANSFER:
					_sError = "No license information found in the directory '" + sDir + 
						"'.\n\rYou need to perform a 'Transfer Out' operation on another machine"
						+ "\n\rthat has a valid license.";
					break;
				case (int) Enums.SecErr.RIS_MATCH_ERR:
				case (int) Enums.SecErr.TI_CPY_ERR :
				case (int) Enums.SecErr.TI_REM_ERR :
					_sError = "The registration information in the directory '" + sDir + 
						"'\n\rdoes not match the information that was generated by this machine." + 
						"\n\rMake sure you are transferring the license in from the same place" +
						"\n\rto which you saved the 'Register Transfer' information.";
					break;
				case (int) Enums.SecErr.TI_REG_FILES_ERR :
					_sError = "You must perform a 'Register Transfer' operation first and then transfer" +
						"\n\rout the license from a currently licensed computer before you can do" + 
						"\n\ra 'Transfer In' operation.";
					break;
			}

			if((iOutput == (int)Enums.SecErr.OK) &&
				((int)rest == (int)Enums.LicenseType.RESTR_NONE) &&
				this.IsLevelOk &&
				this.DirectTransfer(_sPath, false))
			{
				iOutput = this.InitializeLicenseTrial(false);
			}

			bool isAuthorized = false;
			if(iOutput == (int)Enums.SecErr.OK)
			{
				if(this.IsLevelOk)
				{
					this.CleanImprints(sDir);
					isAuthorized = true;
					_bAuthorized = true;
				}
				else
				{
					_sError = SEC_ERR_LEVEL;
				}
			}
			else
			{
				if(_sError == "") 
					_sError = SecError(SecErrorType.EXP_TI_ERR, iOutput);
			}

			this.CheckSiteCode();
			return isAuthorized;
		}
		#endregion

		#region method: bool TransferOut(string sDir)
		/// <summary>
		/// Sends a license to sDir. When the open license is restricted, the regular file is
		/// checked first: if it is authorized the user picks which license to send, otherwise the
		/// trial file is reopened. After a successful transfer, a computer-name .transfer marker is
		/// left in sDir and authorization is re-checked. If the restricted license is gone, the
		/// other file is reopened.
		/// </summary>
		internal bool TransferOut(string sDir)
		{
			if(!IsEnabled) return true;
			int iOutput;

			SecResType rest;
			DateTime dtLicStart;
			int nAllow, nUsed;
			RestrictionInfo(out rest, out dtLicStart, out nAllow, out nUsed);

			bool isAuthorized = false;
			if((int)rest != (int)Enums.LicenseType.RESTR_NONE)
			{
				iOutput = this.InitializeLicenseTrial(false);
				if(iOutput == (int)Enums.SecErr.OK)
				{
					isAuthorized = ChkAuthorize(false);
					if(!isAuthorized)
					{
						iOutput = this.InitializeLicenseTrial(true);
						ChkAuthorize(false);
					}
				}
			}

			if(isAuthorized)
			{
				if(!this.ConfirmTransferLicense(nAllow - nUsed, rest))
				{
					this._sError = "";
					return false;
				}
			}

			// Read before the transfer because afterwards the DLL reports only what is left;
			// CheckSiteCode encodes this prior level.
			int iOptLvl = this.Level;
			iOutput = crpTransferOut(sDir);

			bool isTransferred = false;
			if(iOutput == (int)Enums.SecErr.OK)
			{
				this.ImprintHostname(sDir, ".transfer");
				isTransferred = true;
				_bAuthorized = ChkAuthorize(false);
				if(!_bAuthorized && ((int)rest != (int)Enums.LicenseType.RESTR_NONE))
				{
					iOutput = this.InitializeLicenseTrial(!_bUsingTrialLicense);
					_bAuthorized = ChkAuthorize(false);
				}
			}
			else
			{
				switch(iOutput)
				{
					case TO_ADD :		//	- Put registration file
					case TO_CKL :		//	- Create new licfile
						this._sError = "Could not put license information in the directory '" + 
							sDir + "'.\n\r" +
							"\n\r" +
							"Possible reasons are:" + "\n\r" +
							"    - disk not ready" + "\n\r" +
							"    - directory not writable" + "\n\r" +
							"    - directory does not exist" + "\n\r" +
							"    - disk if full" + "\n\r" +
							"\n\r" +
							"Please fix the problem and try again.";
						break;
					case TO_MIS_MTCH :	//	- Reg. files do not match
						string sRemote ;
						// Host names come from the newest marker files in sDir, written by
						// ImprintHostname on each side of the transfer.
						string sTarget = GetTransferHost(sDir , ".transfer");
						if(sTarget == "") //not
							sTarget = "an unknown computer";
						else
							sTarget = "the computer '" + sTarget + "'";
						sRemote = GetTransferHost(sDir , ".register");
						if(sRemote == "") //not
							sRemote = "an unknown computer";
						else
							sRemote = "the computer '" + sRemote + "'";
						string sAtRemote = sRemote;
						if(sRemote == "an unknown computer")
							sAtRemote = "the target computer";
						this._sError = "There is already valid license information from another license transfer" +
							"\n\rin the directory '" + sDir + "'." +
							"\n\r\n\rThe transfer was from " + sTarget + " to " + sRemote + "." +
							"\n\r\n\rIf you destroy this information without completing the transfer, you will lose" +
							"\n\rthe license(s) permanently. You should complete the previous transfer in the" +
							"\n\rdirectory '" + sDir + "' immediately by performing a 'Transfer In'" +
							"\n\roperation on " + sAtRemote + ".";
						break;
					case TO_RIS_DNE :	//	- Reg. files don't exist
						this._sError = "No registration information found in the directory '" + sDir + 
							"'.\n\rYou must first do a 'Register Transfer' operation on the computer" +
							"\n\rthat is to receive the license from this system. If you have already" +
							"\n\rdone so, please verify that the name of the directory you provided" +
							"\n\ris correct.";
						break;
					case TO_NOTHING_TO_TRANSFER :
						_sError = "There are no licenses to transfer.";
						break;
					default :
						this._sError = SecError(SecErrorType.EXP_TO_ERR, iOutput);
						break;
				}
			}
			// Makes the next code built while unauthorized report RESTR_XFEROUT instead of
			// unlicensed.
			this._bJustXferred = true;
			this.CheckSiteCode(iOptLvl);
			return isTransferred;
		}
		#endregion

		#region method: bool RegisterTransfer(string sDir)
		/// <summary>
		/// Prepares this machine to receive a license. An unrestricted license blocks it, a time-
		/// or run-limited trial must first be killed with the user's consent, and an unauthorized
		/// machine uses the trial file. The DLL call repeats only after CleanUpRegfile has deleted
		/// a stale registration file. On success, a computer-name .register marker is written to
		/// sDir.
		/// </summary>
		internal bool RegisterTransfer(string sDir)
		{
			if(!IsEnabled) return true;
			int iOutput;

			SecResType restType = SecResType.RESTR_NONE;
			if(_bAuthorized)
			{
				DateTime dtLicStart;
				int nAllow, nUsed;
				RestrictionInfo(out restType, out dtLicStart, out nAllow, out nUsed);
				string sWhat = "";
				if(restType == SecResType.RESTR_TIME)
					sWhat = "day";
				else if(restType == SecResType.RESTR_RUNS) 
					sWhat = "run";
				else if((int)restType == (int)Enums.LicenseType.RESTR_NONE)
				{
					this._sError = "There is a valid unrestricted license already installed on this machine." +
						"\r\nTransferring in another license would result in the permanent loss of" +
						"\r\nthe current license. You must first transfer the current license off this" +
						"\r\nmachine before being allowed to transfer in another one.";
					return false;
				}

				if (sWhat != "")
				{
					// Plural suffix: 1 left reads "1 day left", and 3 left reads "3 days left".
					string q = (nAllow - nUsed == 1) ? " " : "s ";
					string sMsg = "You still have " + (nAllow - nUsed) + " " + sWhat + q + "left on your trial license." +
						"\r\nIn order to register for transferring in another license, the trial license needs" +
						"\r\nto be removed and cannot be re-installed. Do you want to proceed?";
					if (IsConfirm(sMsg, "Confirm trial license removal"))
					{
						if(!KillLicense(out sMsg)) return false;
						iOutput = MyGetAuthorization2(0);
					}
					else
					{
						this._sError = "";
						return false;
					}
				}
			}
			else
			{
				iOutput = this.InitializeLicenseTrial(true);
			}

			bool isReady = false;
			bool retry = false;
			do
			{
				iOutput = crpRegisterTransfer(sDir);
				if (iOutput == (int)Enums.SecErr.OK)
				{
					this.ImprintHostname(sDir, ".register");
					isReady = true;
					retry = false;
				}
				else
				{
					isReady = false;
					this._sError = SecError(SecErrorType.EXP_REG_ERR, iOutput);
					switch (iOutput)
					{
						case RT_ADD: //	- Put registration file
							this._sError = "Could not put registration information in the directory '" + sDir +
								"'.\r\nPossible reasons are:\r\n    - disk not ready\r\n    - directory not writable" +
								"\r\n    - directory does not exist\r\n    - disk if full" +
								"\r\nPlease fix the problem and try again.";
							retry = false;
							break;
						case RT_MIS_MTCH: //	- Reg. files do not match
							if (CleanUpRegfile(sDir))
								retry = true;
							else
							{
								this._sError = "Use a different floppy disk or specify a different directory to use for the transfer.";
								retry = false;
							}
							break;
						case RT_RIS_EXISTS: //	- Reg. files already exist
							if (CleanUpRegfile(""))
								retry = true;
							else
							{
								this._sError = "Complete the transfer that was in progress using the directory or floppy" +
									"\r\ndisk containing the registration files for that transfer. if you cannot" +
									"\r\nfind that directory or disk, you will need to repeat this registration" +
									"\r\nstep and answer 'Yes' when asked if you want to overwrite the transfer" +
									"\r\nthat was in progress.";
								retry = false;
							}
							break;
						default:
							retry = false;
							break;
					}
				}
			} while (retry);

			this.CheckSiteCode();
			return isReady;
		}
		#endregion

		#region method: void ImprintHostname(string sDir, string sType)
		/// <summary>
		/// Creates an empty marker file named after this computer plus sType, for example
		/// PC1.register, which GetTransferHost reads back on the other machine. Errors are ignored.
		/// </summary>
		private void ImprintHostname(string sDir, string sType)
		{
			System.Text.StringBuilder lpBuffer = new System.Text.StringBuilder(LicenseCrypKey.MAX_COMPUTERNAME_LEN);
			int nSize = MAX_COMPUTERNAME_LEN;
			try 
			{
				GetComputerName(lpBuffer, ref nSize);
				string sHost = lpBuffer.ToString() + sType;
				File.Create(System.IO.Path.Combine(sDir, sHost));
			}
			catch {}
		}

		/// <summary>
		/// Removes every marker file after a completed transfer in; the first error silently stops
		/// the rest.
		/// </summary>
		private void CleanImprints(string sDir)
		{
			try
			{
				foreach(string sFile in Directory.GetFiles(sDir, "*.register"))
					File.Delete(sFile);

				foreach(string sFile in Directory.GetFiles(sDir, "*.transfer"))
					File.Delete(sFile);
			}
			catch {}
		}
		#endregion

		#region method: bool CleanUpRegfile(string sDir)
		/// <summary>
		/// Offers to delete a registration file that blocks RegisterTransfer, and returns true only
		/// after deleting it. An empty sDir targets the pending .reg file under this machine's
		/// trial directory. In sDir, the ._eg file can be overwritten without loss. When a ._ey
		/// file is present, license information from a transfer out is waiting, so nothing is
		/// deleted and only a warning is shown. A failed delete throws LicException.
		/// </summary>
		private bool CleanUpRegfile(string sDir)
		{
			string sFile = "", sMsg = "";
			if(sDir == "") // indicates floppy
			{
				sFile = this.Path + "\\trial\\" + System.IO.Path.GetFileNameWithoutExtension(FileName) + ".reg";
				sMsg = "A previous 'Register Transfer' operation has been performed on this machine but" +
					"\r\nno corresponding 'Transfer In' operation was ever completed. if a 'Transfer Out'" +
					"\r\noperation has already been performed for that 'Register Transfer', the license" +
					"\r\ninformation can only be transferred in to this machine. if you choose to terminate" +
					"\r\nthe previous transfer, any license that has already been transferred out will be" +
					"\r\nlost." +
					"\r\n" +
					"\r\nDo you want to terminate the previous transfer?";
			}
			else
			{
				string sRemote = this.GetTransferHost(sDir, ".register");
				if(sRemote == "") //not
					sRemote = "an unknown computer";
				else
					sRemote = "the computer '" + sRemote + "'";

				sFile = sDir + "\\" + System.IO.Path.GetFileNameWithoutExtension(FileName) + "._ey";
				if(!File.Exists(sFile))
				{
					sFile = sDir + "\\" + System.IO.Path.GetFileNameWithoutExtension(FileName) + "._eg";
					sMsg = 
						"The information from another 'Register Transfer' operation performed on" +
						"\n\r" + sRemote + " still resides in the directory '" + sDir + " '.\n\r" +
						"No licenses will be lost if it is overwritten.\n\r" +
						"\n\r" +
						"Do you want to overwrite the previous transfer information?";
				}
				else
				{
					string sTarget = this.GetTransferHost(sDir, ".transfer");
					string sAtRemote = sRemote;
					if(sTarget == "") //not
						sTarget = "an unknown computer";
					else
						sTarget = "the computer '" + sTarget + "'";
					if(sRemote == "an unknown computer")
						sAtRemote = "the target computer";

					sFile = "";
					sMsg = 
						"There is already valid license information from another license transfer" +
						"\n\rin the directory '" + sDir + "'." +
						"\n\r\n\rThe transfer was from " + sTarget + " to " + sRemote + "." +
						"\n\r\n\rIf you destroy this information without completing the transfer, you will lose" +
						"\n\rthe license(s) permanently. You should complete the previous transfer in the" +
						"\n\rdirectory '" + sDir + "' immediately by performing a 'Transfer In'" +
						"\n\roperation on " + sAtRemote + ".";
				}
			}

			if(sFile != "")
			{
				if(IsConfirm(sMsg))
				{
					try
					{
						File.Delete(sFile);
						return true;
					}
					catch (Exception e)
					{
						throw new LicException("Could not remove '" + sFile + "'. Check permissions and/or write tab.", e);
					}
				}
			}
			else
			{
				this.Warning(sMsg);
			}
			return false;
		}
		#endregion

		#region method: string GetTransferHost(string sDir, string sType)
		/// <summary>
		/// Returns the base name of the newest file with the given suffix in sDir, which is the
		/// computer name ImprintHostname wrote. Returns "" when no such file exists or the
		/// directory cannot be read.
		/// </summary>
		private string GetTransferHost(string sDir, string sType)
		{
			FileInfo fiFile = null;
			string sMask = "*" + sType;
			try
			{
				foreach(string sFile in Directory.GetFiles(sDir, sMask))
				{
					FileInfo fiFileTemp = new FileInfo(sFile);
					if(fiFile == null)
						fiFile = fiFileTemp;
					else if(fiFileTemp.CreationTime > fiFile.CreationTime)
					{
						fiFile = fiFileTemp;
					}
				}
			}
			catch {}

			if(fiFile == null) return "";
			return System.IO.Path.GetFileNameWithoutExtension(fiFile.Name);
		}
		#endregion

		#region method: bool ConfirmTransferLicense(int nLeft, SecResType restrictType)
		/// <summary>
		/// Lets the user pick the permanent or the temporary license for a transfer. Cancelling
		/// reopens the trial file and returns false, and picking the temporary license also reopens
		/// the trial file so the transfer takes it. The unit is "run" only for RESTR_RUNS and "day"
		/// otherwise, plural only above 1: 1 left reads "1 day", 2 reads "2 days".
		/// </summary>
		private bool ConfirmTransferLicense(int nLeft, SecResType restrictType)
		{
			string sType = ((restrictType == SecResType.RESTR_RUNS) ? " run" : " day") + ((nLeft > 1) ? "s" : "");
			int iWhich = (int)Enums.LicenseType.RESTR_NONE;
			string[] s = { "Permanent" , "Temporary (" + nLeft + sType + " remaining)" };
			if(!IsChooseLicense("Choose license to transfer" , ref iWhich , s))
			{
				int iOutput = this.InitializeLicenseTrial(true);
				ChkAuthorize(false);
				return false;
			}

			if(iWhich == (int) Enums.LicenseType.RESTR_TIME)
			{
				int iOutput = this.InitializeLicenseTrial(true);
				ChkAuthorize(false);
			}

			return true;
		}
		#endregion

		#region method: bool DirectTransfer(string sDir)
		internal bool DirectTransfer(string sDir)
		{
			return DirectTransfer(sDir, true);
		}

		/// <summary>
		/// Transfers the license directly into sDir, using the same regular-file check and license
		/// choice as TransferOut. When prompting and sDir already holds a site-code file, the user
		/// must confirm overwriting it, except for a directory ending in \trial. On success,
		/// authorization is re-checked, and the other file is reopened if the restricted license is
		/// gone.
		/// </summary>
		internal bool DirectTransfer(string sDir, bool bPromptUser)
		{
			if(!IsEnabled) return true;
			int iOutput;

			SecResType restType;
			DateTime dtLicStart;
			int nAllow, nUsed;
			RestrictionInfo(out restType, out dtLicStart, out nAllow, out nUsed);

			bool tmp = false;
			if((int)restType != (int)Enums.LicenseType.RESTR_NONE)
			{
				iOutput = this.InitializeLicenseTrial(false);
				if(iOutput == (int)Enums.SecErr.OK)
				{
					tmp = this.ChkAuthorize(false);
					if(!tmp)
					{
						iOutput = this.InitializeLicenseTrial(true);
						ChkAuthorize(false);
					}
				}
			}

			string sXferFile = sDir + "\\" + _parm.LicFileSiteCode;
			if(File.Exists(sXferFile) & bPromptUser)
			{
				string sMsg = "";
				if( ((int)restType == (int)Enums.LicenseType.RESTR_NONE) && !sDir.EndsWith("\\trial"))
				{
					sMsg = 
						"There may already be a valid permanent license installed in the directory " + sDir + "." + 
						"\r\nDo you wish to over-write the license file in that directory?";
				}
				else if(!sDir.EndsWith("\\trial"))
				{
					sMsg = 
						"You are about to over-write a potentially valid permanent license in the directory " + sDir + 
						"\r\nwith a restricted license. Do you wish to over-write the license file in that directory?";
				}
				if(sMsg!="" && !IsConfirm(sMsg, "Confirm over-writing existing license"))
				{
					_sError = "";
					return false;
				}
			}
			// Level before the transfer, which CheckSiteCode encodes afterwards.
			int iOptLvl = this.Level;
			if(tmp && !this.ConfirmTransferLicense(nAllow - nUsed, restType))
			{
				this._sError = "";
				return false;
			}
			iOutput = crpDirectTransfer(sDir);

			bool isTransferred = false;
			if(iOutput == (int)Enums.SecErr.OK)
			{
				isTransferred = true;
				_bAuthorized = ChkAuthorize(false);
				if(!_bAuthorized && ((int)restType != (int)Enums.LicenseType.RESTR_NONE))
				{
					iOutput = this.InitializeLicenseTrial(!_bUsingTrialLicense);
					_bAuthorized = ChkAuthorize(false);
				}
			}
			else
			{
				this._sError = SecError(SecErrorType.EXP_DT_ERR, iOutput);
			}

			this._bJustXferred = true;
			this.CheckSiteCode(iOptLvl);
			return isTransferred;
		}
		#endregion

		#region method: bool KillLicense()
		/// <summary>
		/// Removes the license and returns the DLL's confirmation code, up to 80 characters. The
		/// prior level goes to CheckSiteCode, and _bJustKilled makes the new code report
		/// RESTR_DEINST. A kill error replaces whatever text CheckSiteCode leaves. Returns true
		/// with an empty code when the DLL is not loaded.
		/// </summary>
		internal bool KillLicense(out string sConfirmCode)
		{
			sConfirmCode = "";
			if(!IsEnabled) return true;
			int iOptLvl = this.Level;
			System.Text.StringBuilder sBuf = new System.Text.StringBuilder(81);
			int iRes = crpKillLicense(sBuf);
			sConfirmCode = sBuf.ToString();

			bool isKilled = false;
			string sError = "";
			if(iRes == (int)Enums.SecErr.OK)
			{
				isKilled = true;
				_bAuthorized = false;
			}
			else
			{
				sError = this.SecError(SecErrorType.EXP_KL_ERR, iRes);
			}
			_bJustKilled = true;
			this.CheckSiteCode(iOptLvl);
			if(sError.Length > 0) this._sError = sError;
			return isKilled;
		}
		#endregion

		#region method: bool ChkAuthorize(bool bPromptUser)
		internal override bool ChkAuthorize(bool bPromptUser)
		{
			return ChkAuthorize(false , bPromptUser);
		}

		/// <summary>
		/// _bAuthorized is cleared first, so every early return leaves it false. A failed check, a
		/// missing file or a too-low level ends here when not prompting, keeping the reason in
		/// _sError; when prompting, the user may decline. Otherwise the challenge alone decides
		/// _bAuthorized and the site code is rebuilt. bDecrement passes 1 to the DLL.
		/// </summary>
		private bool ChkAuthorize(bool bDecrement, bool bPromptUser)
		{
			int iDecrement = bDecrement ? 1 : 0;

			_bAuthorized = false;
			bool retval = _bAuthorized;

			int iOutput = MyGetAuthorization2(iDecrement);
			// Can't find license file
			if(iOutput == (int)Enums.SecErr.OK && !File.Exists(_sFileName))
				iOutput = AUTH_BAD_PATH;
			
			bool doChallenge = false;
			string sMsg = "";
			if(iOutput != (int)Enums.SecErr.OK)
			{
				doChallenge = true;
				sMsg = this.SecError(SecErrorType.EXP_AUTH_ERR, iOutput);
			}
			else
			{
				if(!this.IsLevelOk)
				{
					doChallenge = true;
					sMsg = SEC_ERR_LEVEL;
				}
			}

			if(doChallenge)
			{
				if(!bPromptUser)
				{
					_sError = sMsg;
					return retval;
				}
				if(!this.IsConfirmAuthorize("Invalid authorization." +
					"\r\n" +
					"\r\n    " + sMsg +
					"\r\n" +
					"\r\nDo you wish to obtain authorization at this time?"))
				{
					return retval;
				}
			}
			_bAuthorized = this.Challenge();
			retval = _bAuthorized;
			this.CheckSiteCode();
			return retval;
		}
		#endregion

		#region method: int Challenge32(int random1, int random2)
		/// <summary>
		/// Local half of the 32-bit challenge, built from the two random values, Company and half
		/// of Password. For i from 2 to 10 it multiplies the reduced running value by sums of
		/// quotients; intermediate products may wrap in int arithmetic. DoChallenge32 compares the
		/// result with the DLL's CKChallenge32.
		/// </summary>
		private int Challenge32(int random1, int random2)
		{
			int temp;
			int user;

			user = (int)_parm.Company;
			temp = _parm.Password / 2;

			int val = 1;
			for(int i = 2; i < 11; ++i)
			{
				val = (val % 32769) *
					((random1 / i % 32769) + (user / i % 32769));
				val = (val % 32769) *
					((random2 / i % 32769) + (temp / i % 32769));
			}

			return val;
		}
		#endregion

		#region method: bool DoChallenge32()
		/// <summary>
		/// Draws two random ints from the cryptographic generator and succeeds only when the DLL's
		/// answer equals the locally computed one.
		/// </summary>
		internal bool DoChallenge32()
		{
			byte[] rndBytes = new byte[8];
			using(System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
				rng.GetBytes(rndBytes);
			int random1 = BitConverter.ToInt32(rndBytes, 0);
			int random2 = BitConverter.ToInt32(rndBytes, 4);

			int mySig = this.Challenge32(random1, random2) ;
			int siteChlng = CKChallenge32(random1, random2) ;

			return (mySig == siteChlng);
		}
		#endregion

		#region method: bool DoChallenge16()
		/// <summary>
		/// Eleven rounds, with i from 0 to 10, fold Company and Password into a value truncated to
		/// short each round. The result is compared with the DLL's 16-bit ckChallenge for the same
		/// inputs.
		/// </summary>
		internal bool DoChallenge16()
		{
			System.Random rnd = new System.Random();
			short random1 = (short) rnd.Next(short.MinValue, short.MaxValue);
			short random2 = (short) rnd.Next(short.MinValue, short.MaxValue);

			// have not discovered reasons for breaking
			// the random number assumption, have not
			// seen it correct in random building of some
			// code, prudence can bring back small set
			random1 = 32767;
			random2 = 32767;

			short mySig = 0;

			int i;
			for (i = 0; i <= 10; i++) 
			{
				mySig = (short) (((mySig * random1) + _parm.Company) % 16381
					+ ((mySig * random2) + _parm.Password) % 16369);
			}

			short siteChlng = ckChallenge(random1 , random2);

			return ( mySig == siteChlng ) ;
		}
		#endregion

		#region method: bool Challenge()
		/// <summary>
		/// Uses the 32-bit challenge when IsCrypKey7 is set and the 16-bit one otherwise.
		/// </summary>
		internal bool Challenge()
		{
			return _parm.IsCrypKey7 ? this.DoChallenge32() : this.DoChallenge16();
		}
		#endregion

		#region property: string WinDir
		internal string WinDir
		{
			get
			{
				System.Text.StringBuilder windir = new System.Text.StringBuilder(255);
				int iRes;
				if(Environment.OSVersion.Version.Major >= 5)
					iRes = GetSystemWindowsDirectory(windir, windir.Capacity);
				else
					iRes = GetWindowsDirectory(windir, windir.Capacity);
				return windir.ToString();
			}
		}
		#endregion

		#region method: void Initialize(LicParm parm, ISynchronizeInvoke synchronizingObject)
		/// <summary>
		/// Loads the DLL from the first place that works: the folder named by the LicEnvPath
		/// environment variable, the LicPath folder under a fixed subfolder of CommonAppDataPath,
		/// the LicPath folder under the Windows directory, and finally the default DLL search path.
		/// _sPath becomes that folder with a trailing backslash, or "" for the default search, and
		/// all license file paths are built from it. Throws LicException when no copy loads.
		/// </summary>
		internal override void Initialize(LicParm parm , System.ComponentModel.ISynchronizeInvoke synchronizingObject)
		{
			base.Initialize(parm, synchronizingObject);

			int hLib = 0;
			string sPath = "";
            string lp = "";

			if(_parm.LicEnvPath.Trim() != "") 
			{
				sPath = Environment.GetEnvironmentVariable(_parm.LicEnvPath.Trim()) ;
				if ( sPath != null && sPath.Trim() != "" )
				{
					sPath = sPath.Trim() + "\\" ;
					hLib = LoadLibrary(sPath + LicenseCrypKey.LIB_CRYPKEY);
				}
			}

            // IsCrypKey7 is decided only here: it is set when the common data folder or the
            // Windows folder supplied the DLL. _sPathOld is the Windows license folder, kept only
            // when such a load succeeded and the DLL file exists at the loaded path. A load
            // through the environment variable leaves IsCrypKey7 unchanged and _sPathOld empty.
            if (hLib == 0)
			{
				lp = WinDir + "\\" + _parm.LicPath + "\\";

				_parm.IsCrypKey7 = true ; 
				if (CommonAppDataPath != "")
				{
                    sPath = CommonAppDataPath + "\\Agilent\\" + _parm.LicPath + "\\";
					hLib = LoadLibrary(sPath + LicenseCrypKey.LIB_CRYPKEY);
				}
				if (hLib == 0)
				{
					sPath = WinDir + "\\" + _parm.LicPath + "\\" ; 
					hLib = LoadLibrary(sPath+LicenseCrypKey.LIB_CRYPKEY);
				}
				_parm.IsCrypKey7 = hLib != 0;

				if(!_parm.IsCrypKey7 || !File.Exists(sPath + LicenseCrypKey.LIB_CRYPKEY))
					lp = "";
			}
			
			if (hLib == 0)
			{
				sPath = WinDir + "\\" + _parm.LicPath + "\\";
				hLib = LoadLibrary(sPath + LicenseCrypKey.LIB_CRYPKEY);
			}

			// An empty path makes LoadLibrary use the standard DLL search order.
			if (hLib == 0)
			{
				sPath = "";
				hLib = LoadLibrary(sPath+LicenseCrypKey.LIB_CRYPKEY);
			}

			if (hLib == 0)
			{
				throw new LicException("Cannot find file " + LicenseCrypKey.LIB_CRYPKEY 
					+ "\r\n" + "\r\n" + 
						"Please re-install product." , null);
			}

			_hLib = hLib;
			_sPath = sPath;
			_sPathOld = lp;
		}
		#endregion

		#region method: bool InitializeLicense()
		/// <summary>
		/// Startup check, with each check passing decrement 1. It tries the trial file without
		/// prompting, then the regular file without prompting. If the regular file opened but is
		/// not authorized, it tries the trial file again with prompting. An open error on the last
		/// file tried throws LicException; otherwise the authorization result is returned.
		/// </summary>
		internal override bool InitializeLicense() // waits for bool result
		{
			bool isAuthorized = false;

			int iOutput = this.InitializeLicenseTrial(true);

			if(iOutput == (int)Enums.SecErr.OK)
			{
				isAuthorized = ChkAuthorize(true , false);
			}
			if(!isAuthorized || iOutput != (int)Enums.SecErr.OK)
			{
				iOutput = this.InitializeLicenseTrial(false);
				if(iOutput == (int)Enums.SecErr.OK)
				{
					isAuthorized = ChkAuthorize(true , false);
				}
			}
			if(!isAuthorized && iOutput == (int)Enums.SecErr.OK)
			{
				iOutput = this.InitializeLicenseTrial(true);
				if(iOutput == (int)Enums.SecErr.OK)
				{
					isAuthorized = ChkAuthorize(true , true);
				}
			}

			if(iOutput != (int)Enums.SecErr.OK)
			{
				throw new LicException("License initialization error." +
					"\r\n" +
					"\r\n    " + this.SecError(SecErrorType.EXP_INIT_ERR , iOutput) +
					"\r\n" +
					"\r\nPlease re-install product." , null);
			}

			return isAuthorized;
		}
		#endregion

		#region property: string InitializeTextExtra
		internal override string InitializeTextExtra
		{
			get
			{
				return 
					"If you have obtained a permanent license key you must install it before" +
					"\r\nthe trial license expires or the key will be invalid.";
			}
		}
		#endregion

		#region method: void Close()
		/// <summary>
		/// Ends the DLL session and frees the module only when one is loaded. It then clears the
		/// handle and file name, so IsEnabled is false and a later initialization starts afresh.
		/// </summary>
		internal override void Close()
		{
			if(_hLib != 0)
			{
				EndCrypkey();
				_isInitCrypKey = false;
				FreeLibrary(_hLib);
			}
			_hLib = 0;
			this._sFileName = "";
			
			base.Close();
		}
		#endregion
	}
}
