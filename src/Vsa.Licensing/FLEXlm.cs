using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.InteropServices;

namespace Agilent.Vsa.Licensing
{
	/// <summary>
	/// Wraps the licensing library, which is loaded from the first folder in FindLib's search order
	/// that holds it. The library is usable only after the key check in FindLib passes. Every
	/// wrapper returns a neutral value (0, false, "" or null) until IsInitialized is true.
	/// </summary>
	internal class FLEXlm : IDisposable
	{
		private const string LIB_FLEXLM = "AgtTrace2.ocx";
		private const string PATH_FINDLIB = "\\VsaComponents\\";

		private int _hLib;
		private bool _bValid;

		internal enum ConnectStat
		{
			OK,				// OK
			ReconnectTry,	// Now trying to reconnect to flexlm server
			Reconnect,		// just reconnect to flexlm server
			ReconnectDone	// reconnect attempts complete
		}

		#region DLL Functions ---------------------------------------------------

		private const int LM_NOCONFFILE		= -1;	// /< cannot find license file 
		private const int LM_BADFILE		= -2;	// /< cannot find valid license file data
		private const int LM_NOSERVER		= -3;	// /< cannot connect to license server
		private const int LM_MAXUSERS		= -4;	// /< no licenses available
		private const int LM_NOFEATURE		= -5;	// /< feature not in license file
		private const int LM_NOSERVICE		= -6;	// /< cannot connect to license service nodelock = demo
		private const int LM_NOSOCKET		= -7;	// /< cannot connect to license service nodelock = demo

		[DllImport("kernel32", EntryPoint="GetWindowsDirectoryA")]
		private static extern int GetWindowsDirectory(StringBuilder lpBuffer, int nSize);

		[DllImport("kernel32", EntryPoint="GetSystemWindowsDirectoryA")]
		private static extern int GetSystemWindowsDirectory(StringBuilder lpBuffer, int nSize);

		[DllImport("kernel32", EntryPoint="GetModuleFileNameA")]
		private static extern int GetModuleFileName(int hModule, StringBuilder lpBuffer, int nSize);


		[DllImport("kernel32", EntryPoint="LoadLibrary")]
		private static extern int LoadLibrary(string LibFileName);

		[DllImport("kernel32", EntryPoint="FreeLibrary")]
		private static extern int FreeLibrary(int hLibModule);

		// FlexLM
		// int WINAPI DLLEXPORT lmErrorNumber()
		[DllImport(LIB_FLEXLM , EntryPoint="#5")]
		private static extern int lmErrorNumber();

		// int WINAPI DLLEXPORT lmErrorString(char *sBuf, int nBuf)
		[DllImport(LIB_FLEXLM, EntryPoint="#6")]
		private static extern int lmErrorString(StringBuilder sBuf, int nBuf);

		// void WINAPI DLLEXPORT lmLicensePath(char *sPath)
		[DllImport(LIB_FLEXLM, EntryPoint="#7")]
		private static extern void lmLicensePath(string sPath);
		
		// void WINAPI DLLEXPORT lmCheckOut(char *sFeature, char *sVersion)
		[DllImport(LIB_FLEXLM, EntryPoint="#8")]
		private static extern void lmCheckOut(string sFeature, string sVersion);

		// void WINAPI DLLEXPORT lmCheckIn(char *sFeature)
		[DllImport(LIB_FLEXLM, EntryPoint="#9")]
		private static extern void lmCheckIn(string sFeature);

		// int WINAPI DLLEXPORT lmFeatureCount()
		[DllImport(LIB_FLEXLM, EntryPoint="#10")]
		private static extern int lmFeatureCount();

		// int WINAPI DLLEXPORT lmFeatureString(int inx, char *sBuf, int nBuf)
		[DllImport(LIB_FLEXLM, EntryPoint="#11")]
		private static extern int lmFeatureString(int inx, StringBuilder sBuf, int nBuf);

		// BOOLEAN WINAPI DLLEXPORT lmIsCheckedOut(char *sFeature)
		[DllImport(LIB_FLEXLM, EntryPoint="#12")]
		private static extern int lmIsCheckedOut(string sFeature);

		// int WINAPI DLLEXPORT lmHostId(char *sIdType, char *sBuf, int nBuf)
		[DllImport(LIB_FLEXLM, EntryPoint="#13")]
		private static extern int lmHostId(string sIdType, StringBuilder sBuf, int nBuf);

		// int WINAPI DLLEXPORT lmConfigInfo(char *sInfo, char *sBuf, int nBuf)
		[DllImport(LIB_FLEXLM, EntryPoint="#14")]
		private static extern int lmConfigInfo(string sInfo, StringBuilder sBuf, int nBuf);

		// int WINAPI DLLEXPORT lmFeatureConfig(char *sFeature, int bFirst)
		[DllImport(LIB_FLEXLM, EntryPoint="#15")]
		private static extern int lmFeatureConfig(string sFeature, int bFirst);
		
		// int WINAPI DLLEXPORT lmCheckOutConfig(char *sFeature)
		[DllImport(LIB_FLEXLM, EntryPoint="#16")]
		private static extern int lmCheckOutConfig(string sFeature);

		// void WINAPI DLLEXPORT lmClose()
		[DllImport(LIB_FLEXLM, EntryPoint="#17")]
		private static extern void lmClose();

		// int WINAPI DLLEXPORT lmKey(int nKey)
		[DllImport(LIB_FLEXLM, EntryPoint="#18")]
		private static extern int lmKey(int nKey);

		// DLLEXPORT int WINAPI lmConnectStatus(char *sFeature, int *pass, int *total_attempts, int *interval)
		[DllImport(LIB_FLEXLM, EntryPoint="#19")]
		private static extern int lmConnectStatus(string sFeature, out int pass, out int total_attempts, out int interval);

		// DLLEXPORT int WINAPI lmLicenseBuffer(int nPid, int hModule, char *sPath);
		[DllImport(LIB_FLEXLM, EntryPoint="#20")]
		private static extern int lmLicenseBuffer(int nPid, int hModule, string sPath);
		#endregion --------------------------------------------------------------

		private void AddValidPath(ref string sPaths, string sPath)
		{
			if (sPath.Length <= 0)
				return;

			if (!Directory.Exists(sPath) && !File.Exists(sPath))
				return;

			if (sPaths.Length>0)
				sPaths+=";";

			sPaths+=sPath;
		}

		internal void Initialize(string sFilePath)
		{
			// A library that was found but failed the key check is not searched for again. Any
			// other state reruns the full search.
			if ((_hLib!=0) && (!_bValid))
				return;

			FindLib(sFilePath);

			if (IsInitialized)
			{

				string sPaths="";

				// Only entries that exist on disk are joined with ';'. If neither exists, an empty
				// path list is passed.
				AddValidPath(ref sPaths, AppPath+"\\license.dat");
				AddValidPath(ref sPaths, AppPath+"\\licenses");

				lmLicensePath(sPaths);
			}
		}

		private string _sPath="";

		internal FLEXlm()
		{
			Initialize("");
		}

		~FLEXlm()
		{
			Dispose(false);
		}

		public void Reset()
		{
			if (IsInitialized)
			{
				// IsInitialized is still true after lmClose, so clearing LicPath still reaches the
				// library.
				lmClose();
				LicPath="";
			}
		}

		/// <summary>
		/// _hLib is zeroed so a second Dispose, or the finalizer after Dispose(false), does not
		/// call lmClose again.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// NOTE: lmClose() is required to terminate FLEXlm cleanly!
			if (_hLib!=0)
				lmClose();
			_hLib=0;
		}

		public void Dispose()  // Implement IDisposable.
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		internal string LicPath
		{
			set
			{
				if (IsInitialized)
					lmLicensePath(value);
			}
		}

		private string AppPath
		{
			get
			{
				try
				{
					// CodeBase is a file URI; Uri.LocalPath turns its folder back into a local
					// path. GetEntryAssembly is null when the host is unmanaged, and that
					// exception or any other falls back to ".".
					Uri currentPathUri = new Uri(Path.GetDirectoryName(Assembly.GetEntryAssembly().CodeBase));
					return currentPathUri.LocalPath;
				}
				catch {}

				return ".";

			}
		}

		private string WinPath
		{
			get
			{
				StringBuilder s=new StringBuilder(255);
				int nLen;

				if (Environment.OSVersion.Version.Major>=5)
				{
					// This is a Windows NT or XP system
					
					// Getting the System windows directory works on NT
					// but not on Windows 98.
					nLen = GetSystemWindowsDirectory(s, s.Capacity);
				}
				else
				{
					// This is a Windows 98 or older system
					nLen = GetWindowsDirectory(s, s.Capacity);
				}

				return s.ToString();
			}
		}


		private int TryLib(string sPath)
		{
			_sPath=sPath;

			// LoadLibrary returns 0 on failure, and FindLib tests exactly that. _sPath is set
			// before the result is known, so after a failed search LibPath holds the last folder
			// tried.
			_hLib=LoadLibrary(_sPath+LIB_FLEXLM);

			return _hLib;
		}

		// Compute key over 1024 bytes of the app module
		// offset += seed
		// len = 1024
		private int ProtectKey(int seed)
		{
			byte[] buffer;

			buffer=new byte[1024];

			// clear the buffer of data
			for (int i=0;i<buffer.Length;i++)
				buffer[i]=0;

			StringBuilder s=new StringBuilder(257);

			// Get current processes's module name 
			GetModuleFileName(0, s, s.Capacity);

			FileStream file;

			file=null;

			try
			{
				file=new FileStream(s.ToString(), FileMode.Open, FileAccess.Read, FileShare.Read);

				// Start 4K in, stepping back 1K at a time until the read fits in the file
				int nStart = 4096;
				while (nStart>0 && nStart+seed+1024>file.Length) nStart-=1024;
				// Worked example: file length 3000 and seed 1013. nStart drops 4096, 3072, 2048,
				// 1024, 0, and the read covers bytes 1013 to 2036. A file shorter than seed+1024
				// gives a short read and a result of 0.
				if (nStart<0) nStart=0;

				// Seek to 1st part of key-based offset
				long nPos = file.Seek(nStart+seed, SeekOrigin.Begin);

				// Read 1K 
				int nLen = file.Read(buffer, 0, buffer.Length);

				// if there is an error, no protection.
				if (nLen!=buffer.Length)
					return 0;

				// Compute a weighted sum over the data
				int nCRC=0;
				int nCRCBase=100000;

				for (int i=0; i<1024; i++)
				{
					// Weights cycle 100000, 10000, 1000, 100, 10, 1, then reset, e.g. bytes 1,2,3
					// give 100000+20000+3000 = 123000. 1024 bytes of 255 sum to about 4.84
					// billion, past Int32.MaxValue. Unchecked arithmetic wraps; checked arithmetic
					// throws and the catch returns 0.
					nCRC+=(int)buffer[i]*nCRCBase;
					if ((nCRCBase/=10)<=0) nCRCBase=100000;

				}

				return nCRC;
			}
			catch(Exception)
			{
				return 0;
			}
			finally
			{
				if (file!=null)
					file.Close();

			}
		}



		internal void FindLib(string sFilePath)
		{
			string sRelease="Release";
			string sDebug  ="Debug";

			// The search order matters: the caller's folder first, then folders relative to the
			// application, then the Windows folder, and last the system search path. The first hit
			// wins. Each candidate must end with a backslash because TryLib appends the file name
			// directly.
			_hLib=0;

			string sAppPath=AppPath;

			if ((_hLib==0)&&(sFilePath.Length>0))
			{
				// Look for application defined path
				TryLib(sFilePath+(sFilePath.EndsWith("\\") ? "" : "\\"));
			}

			if (_hLib==0)
			{
				// Look where released locations/licenses puts it.
				TryLib(sAppPath+PATH_FINDLIB);
			}

			if (_hLib==0)
			{
				// Look where released locations/licenses puts it.
				TryLib(sAppPath+"\\");
			}

			if (_hLib==0)
			{
				// Look where released locations/licenses puts it.
				TryLib(sAppPath+"\\..\\");
			}

			if (_hLib==0)
			{
				// look where framework looks for components, target/vsarel/bin/release 
				TryLib(sAppPath+"\\..\\bin\\"+sRelease+"\\");
			}

			if (_hLib==0)
			{
				// look where framework looks for components ../target/vsarel/bin/release
				TryLib(sAppPath+"\\..\\..\\bin\\"+sRelease+"\\");
			}

			if (_hLib==0)
			{
				// look where framework looks for components ../../target/vsarel/bin/release
				TryLib(sAppPath+"\\..\\..\\..\\bin\\"+sRelease+"\\");
			}

			if (_hLib==0)
			{
				// look where framework looks for components  ../../../../target/vsarel/bin/release
				TryLib(sAppPath+"\\..\\..\\..\\..\\bin\\"+sRelease+"\\");
			}

			if (_hLib==0)
			{
				// look hich is in SourceLicenses lib directory, and where they are built relative
				// to they base controls.
				TryLib(sAppPath+"\\..\\..\\..\\..\\src\\bin\\"+sRelease+"\\");
			}

			if (_hLib==0)
			{
				// look hich is in SourceLicenses controls directory, and where they are built relative
				// to they base controls.
				TryLib(sAppPath+"\\..\\..\\..\\..\\..\\src\\bin\\"+sRelease+"\\");
			}

			if (_hLib==0)
			{
				// look where framework looks for components target/vsadev/bin/release  
				TryLib(sAppPath+"\\..\\bin\\"+sDebug+"\\");
			}

			if (_hLib==0)
			{
				// look where framework looks for components ../target/vsadev/bin/release
				TryLib(sAppPath+"\\..\\..\\bin\\"+sDebug+"\\");
			}

			if (_hLib==0)
			{
				// look where framework looks for components ../../target/vsadev/bin/release
				TryLib(sAppPath+"\\..\\..\\..\\bin\\"+sDebug+"\\");
			}

			if (_hLib==0)
			{
				// look where framework looks for components  ../../../../target/vsadev/bin/release
				TryLib(sAppPath+"\\..\\..\\..\\..\\bin\\"+sDebug+"\\");
			}

			if (_hLib==0)
			{
				// look hich is in SourceLicenses lib directory, and where they are built relative
				// to they base controls.
				TryLib(sAppPath+"\\..\\..\\..\\..\\src\\bin\\"+sDebug+"\\");
			}

			if (_hLib==0)
			{
				// look hich is in SourceLicenses lib directory, and where they are built relative
				// to they base controls.
				TryLib(sAppPath+"\\..\\..\\..\\..\\..\\src\\bin\\"+sDebug+"\\");
			}

			if (_hLib==0)
			{
				// look in the windows dir VSA licenses directory
				TryLib(WinPath+"\\vsa\\licenses\\bin\\");
			}

			if (_hLib==0)
			{
				// Is it in the standard system path? 
				TryLib("");
			}


			// if we have a DLL, call it with a key to validate
			if (_hLib!=0)
			{
				// The library must answer lmKey with the checksum for seed 1013 when given the
				// checksum for seed 1956. Otherwise _bValid stays false and IsInitialized reports
				// false.
				_bValid=(lmKey(ProtectKey(1956))==ProtectKey(1013));

				int nErr=lmErrorNumber();

				// _hLib keeps its non-zero value after FreeLibrary. IsInitialized therefore still
				// reports that the library was found, and Dispose still calls lmClose.
				FreeLibrary(_hLib);
			}
		}

		internal bool IsValid
		{
			get { return _bValid; }
		}

		internal bool IsInitialized
		{
			// Did we find the library?
			get { return (_hLib!=0 && _bValid); }
		}


		internal int ErrorNumber
		{
			get
			{
				if (!IsInitialized)
					return 0;

				return lmErrorNumber();
			}
		}

		internal bool IsFatalError(int nErr)
		{
			switch (nErr)
			{
				// LM_BADFILE and LM_NOFEATURE are left out and count as non-fatal.
				case LM_NOSOCKET:
				case LM_NOSERVICE:
				case LM_MAXUSERS:
				case LM_NOSERVER:
				case LM_NOCONFFILE:
					return true;
				default:
					return false;
			}
		}


		internal string ErrorString
		{
			get
			{
				if (!IsInitialized)
					return "";

				StringBuilder s=new StringBuilder(1);

				// The first call, with size 0, only asks for the needed length, e.g. 40. Capacity
				// is then raised to 40 and the second call fills the buffer. A length of 0 or less
				// leaves capacity at 1.
				int nLen=lmErrorString(s, 0);

				if (nLen>0) s.Capacity=nLen;

				lmErrorString(s, nLen);

				return s.ToString();
			}
		}

		internal bool IsCheckedOut(string sFeature)
		{
			if (!IsInitialized)
				return false;

			return (lmIsCheckedOut(sFeature)!=0);
		}

		internal void CheckOut(string sFeature, string sVersion)
		{
			if (IsInitialized)
				lmCheckOut(sFeature, sVersion);
		}

		internal void CheckIn(string sFeature)
		{
			if (IsInitialized)
				lmCheckIn(sFeature);
		}

		internal ConnectStat ConnectStatus(string sFeature, out int pass, out int interval)
		{
			pass=interval=0;

			if (!IsInitialized)
				return ConnectStat.OK;

			int total_attempts;

			// The native result is cast to ConnectStat without a range check; only 0 to 3 match a
			// named member. total_attempts is read and discarded.
			return (ConnectStat)lmConnectStatus(sFeature, out pass, out total_attempts, out interval);
		}

		internal bool LicenseBuffer(int nPid, int hModule, string sBuf)
		{
			if (!IsInitialized)
				return false;

			return (lmLicenseBuffer(nPid, hModule, sBuf)!=0);
		}


		internal string ConfigInfo(string sInfo)
		{
			if (!IsInitialized)
				return "";

			StringBuilder s=new StringBuilder(1);

			int nLen=lmConfigInfo(sInfo, s, 0);

			if (nLen>0) s.Capacity=nLen;

			lmConfigInfo(sInfo, s, nLen);

			return s.ToString();
		}

		internal bool CheckOutConfig(string sFeature)
		{
			if (!IsInitialized)
				return false;

			return (lmCheckOutConfig(sFeature)!=0);
		}

		internal bool FeatureConfig(string sFeature, bool bFirst)
		{
			if (!IsInitialized)
				return false;

			// true is passed as 1 and false as 0.
			return lmFeatureConfig(sFeature, Convert.ToInt32(bFirst)) != 0;
		}

		internal string[] Features
		{
			get
			{
				if (!IsInitialized)
					return null;

				int nCount=lmFeatureCount();

				// An empty feature list yields null, not an empty array.
				if (nCount<=0)
					return null;

				string[] names = new string[nCount];

				for (int i=0; i<nCount; i++)
				{
					StringBuilder s=new StringBuilder(1);

					int nLen=lmFeatureString(i, s, 0);

					if (nLen>0) s.Capacity=nLen;

					lmFeatureString(i, s, nLen);

					names[i]=s.ToString();
				}

				return names;
			}
		}

		internal string[] HostIdTypes
		{
			get
			{
				return new string[] {"default",
										"disk_serial_num",
										"display",
										"ether",
										"flexid6",
										"flexid7",
										"flexid8",
										"flexid9",
										"hostname",
										"id_string",
										"internet",
										"long",
										"user",
										"vxi",
										"test"};
			}
		}

		internal string[] HostIds(string sIdType)
		{
			if (!IsInitialized)
				return null;

			StringBuilder s=new StringBuilder(1);

			int nLen=lmHostId(sIdType, s, 0);

			if (nLen>0) s.Capacity=nLen;

			lmHostId(sIdType, s, nLen);

			string sIds=s.ToString().Trim();

			try
			{
				// strip quotes off ends
				if (sIds.StartsWith("\""))
				{
					sIds=sIds.Substring(1);

					if (sIds.EndsWith("\""))
						sIds=sIds.Substring(0, sIds.Length-1);
				}
			}
			catch {return null;}

			if (sIds.Length<=0)
				return null;

			return sIds.Split(' ');
		}

		internal string	LibPath
		{
			get {return _sPath;}
		}

		internal string LibName
		{
			get {return LIB_FLEXLM;}
		}
	}
}
