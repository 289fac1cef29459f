using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Reflection;
using System.IO;

namespace Agilent.Vsa.Util
{
	/// <summary>
	/// Library of application utility functions.
	/// </summary>
	public class AppUtil 
	{
		/// <summary>
		/// When set, this overrides Assembly.GetEntryAssembly.
		/// </summary>
		private static System.Reflection.Assembly _entryAssembly = null;


		#region GetWindowsDirectory() and GetSystemWindowsDirectory()
		
		/// <summary>
		/// ANSI entry points; the buffer is filled with single-byte characters.
		/// </summary>
		[DllImport("kernel32", EntryPoint="GetWindowsDirectoryA",
			 CharSet=CharSet.Ansi)]
		private static extern int GetWindowsDirectory(
			StringBuilder lpBuffer,int nSize);

		[DllImport("kernel32", EntryPoint="GetSystemWindowsDirectoryA",
			 CharSet=CharSet.Ansi)]
		private static extern int GetSystemWindowsDirectory(
			StringBuilder lpBuffer,int nSize);

		#endregion

		#region AppUtil Process

		/// <summary>
		/// Must match the ANSI PROCESSENTRY32 layout field for field. szExeFile holds up to 260
		/// characters, and dwSize must be set before Process32First.
		/// </summary>
		[StructLayoutAttribute(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
		private struct PROCESSENTRY32 
		{
			public uint dwSize;
			public uint cntUsage;
			public uint th32ProcessID;
			public IntPtr th32DefaultHeapID;
			public uint th32ModuleID;
			public uint cntThreads;
			public uint th32ParentProcessID;
			public int pcPriClassBase;
			public uint dwFlags;
			
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
			public string szExeFile;
		}

		private const uint TH32CS_SNAPPROCESS  = 0x00000002;

		[DllImport("kernel32.dll")]
		private static extern int Process32First(
			IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

		[DllImport("kernel32.dll")]
		private static extern int Process32Next(
			IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr CreateToolhelp32Snapshot(
			uint dwFlags, uint th32ProcessID);

		private const int PROCESS_TERMINATE = 0x00000001;

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern IntPtr OpenProcess(
			int dwDesiredAccess, int bInheritHandle, int dwProcessId);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool CloseHandle(IntPtr hSnapshot);

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern int TerminateProcess(
			IntPtr hProcess, int uExitCode);

		#endregion

		#region Static Methods

		private AppUtil() {}

		public static System.Reflection.Assembly EntryAssembly
		{
			get 
			{
				// Set by user (typically used for ServiceBase applications or
				// COM DLL's.
				if (_entryAssembly != null) 
					return _entryAssembly;

				// Try to guess, this works for sub-processes.  May return null if
				// called from unmanaged code.
				try
				{
					return Assembly.GetEntryAssembly();
				}
				catch {};

				return null;
			}
			set 
			{
				// Typically needed for COM DLL's or ServiceBase applications.
				_entryAssembly = value;
			}
		}

		/// <summary>
		/// Return the AssemblyInfo attribute for the current application.
		/// </summary>
		/// <param name="attrName">The attribute to retrieve (no assembly prefix)</param>
		/// <returns>The attribute or null if not set.</returns>
		public static object GetAttribute(string attrName)
		{
			if (EntryAssembly == null)
				return null;

			object[] attrs = EntryAssembly.GetCustomAttributes(false);
			if (attrs == null)
				return null;

			// Matches by full type name, so only attributes in System.Reflection are found.
			attrName = "System.Reflection." + attrName;
			for (int i=0; i<attrs.Length; i++)
			{
				if (attrName == attrs[i].GetType().ToString())
				{
					return attrs[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Return the AssemblyTitle attribute for the current application.
		/// </summary>
		public static string Title
		{
			get 
			{
				AssemblyTitleAttribute assemTitle = (AssemblyTitleAttribute)
					GetAttribute("AssemblyTitleAttribute");
				if (assemTitle == null)
					return "";
				else
					return assemTitle.Title;
			}
		}

		/// <summary>
		/// Return the AssemblyCopyright attribute for the current application.
		/// </summary>
		public static string Copyright
		{
			get 
			{
				AssemblyCopyrightAttribute assemCopyright = (AssemblyCopyrightAttribute)
					GetAttribute("AssemblyCopyrightAttribute");
				if (assemCopyright == null)
					return "";
				else
					return assemCopyright.Copyright;
			}
		}

			/// <summary>
			/// Return the AssemblyConfiguration attribute for the current application.
			/// </summary>
		public static string Configuration
		{
			get 
			{
				AssemblyConfigurationAttribute assemConfiguration = (AssemblyConfigurationAttribute)
					GetAttribute("AssemblyConfigurationAttribute");
				if (assemConfiguration == null)
					return "";
				else
					return assemConfiguration.Configuration;
			}
		}

		/// <summary>
		/// Standard 'Glacier client could not be started' strings
		/// </summary>
		public static string GlacierStartupError(Exception err)
		{
			string sInstallDir;
			Xsa.InstConfiguration.RegHelper.TryGetKeyValue<string>(
				Xsa.InstConfiguration.RegistryKeys.HKLM_SoftAgilentVsaVector, 
				"InstallDir", out sInstallDir);

			bool bFound = false;
			// With no product version, the required version is 0.0.
			Version verMajorMinor = ProductVersion == "" ? new Version() : new Version(ProductVersion);
			if (sInstallDir != "" && File.Exists(Path.Combine(
				sInstallDir, @"Vector\VsaVector.exe")))
				bFound = true;
			if (!bFound)
				return string.Format("Agilent 89600 VSA not found.\n\r\n\r"
					+ "Please install Agilent 89600 VSA version {0} or newer and try again.\n\r", 
					verMajorMinor);

			string sVersion;
			Xsa.InstConfiguration.RegHelper.TryGetKeyValue<string>(
				Xsa.InstConfiguration.RegistryKeys.HKLM_SoftAgilentVsaVector, 
				"Version", out sVersion);
			// The registry Version must be in a form System.Version can parse.
			Version verVsa = new Version(sVersion);

			// Reached only when VSA is installed. The version check decides between the upgrade
			// message and the generic one.
			if (verVsa < verMajorMinor)
				return string.Format("Agilent 89600 VSA version {0} is installed on your system.\n\r"
					+ "{1} requires Agilent 89600 VSA version {2} or newer.\n\r\n\r"
					+ "Please install Agilent 89600 VSA version {3} or newer and try again.\n\r", 
					verVsa, AppUtil.ProductTitle, verMajorMinor, verMajorMinor);

			return "Could not configure Agilent 89600 VSA.";
		}

		/// <summary>
		/// Return the application title with component, sans configuration.
		/// This is typically used to identify a particular file type.
		/// </summary>
		public static string ProductTitle
		{
			get 
			{
				AssemblyTitleAttribute assemTitle = (AssemblyTitleAttribute)
					GetAttribute("AssemblyTitleAttribute");
				if (assemTitle != null)
					return assemTitle.Title;
				else
					return "";
			}
		}

		/// <summary>
		/// Return the application version without configuration
		/// </summary>
		public static string ProductVersion
		{
			get
			{
				if (EntryAssembly == null)
					return "";

				AssemblyFileVersionAttribute assemFileVersion = (AssemblyFileVersionAttribute)
					GetAttribute("AssemblyFileVersionAttribute");
				if (assemFileVersion != null)
					return assemFileVersion.Version;

				AssemblyName name = EntryAssembly.GetName();
				return name.Version.ToString();
			}
		}


		/// <summary>
		/// Return the AssemblyFileVersion attribute for the current application.
		/// </summary>
		public static string Version
		{
			get
			{
				string sConfig = Configuration;
				if (sConfig != "")
					return sConfig + " (Build " + ProductVersion + ")";
				else 
					return ProductVersion;
			}
		}

		/// <summary>
		/// Returns the path to the Windows system directory.
		/// </summary>
		public static string WinDir
		{
			get 
			{
				StringBuilder sb = new StringBuilder(255);
				int iCount;
				// use GetSystemWindowsDirectory for NT w/2000 version 5,
				// GetWindowsDirectory for everyone else
				if( Environment.OSVersion.Version.Major >= 5 )
					iCount = GetSystemWindowsDirectory( sb, sb.Capacity );
				else
					iCount = GetWindowsDirectory( sb, sb.Capacity );
				return sb.ToString();
			}
		}

		/// <summary>
		/// The folder of the entry assembly, or "" when there is none.
		/// </summary>
		public static string EntryPath
		{
			get 
			{
				Assembly asm = EntryAssembly;
				if (asm == null)
					return "";

				// Assembly.Location yields the shadowcopy location, so get the 
				// actual codebase location.
				return new Uri(
					Path.GetDirectoryName(asm.CodeBase)).LocalPath;
			}
		}

		/// <summary>
		/// Matches exe names without regard to case, including the extension. Any failure returns
		/// false.
		/// </summary>
		public static bool IsProcessRunning(string procname)
		{
			IntPtr hSnapshot = IntPtr.Zero;
			try 
			{
				hSnapshot = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);

				PROCESSENTRY32 procEntry = new PROCESSENTRY32();
				// Process32First requires dwSize to be set first.
				procEntry.dwSize = (uint) Marshal.SizeOf(typeof(PROCESSENTRY32));

				int ret = Process32First(hSnapshot, ref procEntry);
				if (ret == 0) 
					return false;
				do 
				{
					if (procEntry.szExeFile.ToLower() == procname.ToLower())
						return true;
				} while (Process32Next(hSnapshot, ref procEntry) != 0);
			}
			catch { }
			finally 
			{
				// Runs on every path, including when Process32First finds nothing.
				CloseHandle(hSnapshot); 
				hSnapshot = IntPtr.Zero;
			}

			return false;
		}

		/// <summary>
		/// Ends every process whose exe name matches, not just the first. It returns true when at
		/// least one of them could be opened for termination.
		/// </summary>
		public static bool TerminateProcess(string procname)
		{
			// set once a matching process has been terminated.
			bool fOkToProceed = false;

			IntPtr hSnapshot = IntPtr.Zero;
			try 
			{
				hSnapshot = CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS, 0);

				PROCESSENTRY32 procEntry = new PROCESSENTRY32();
				procEntry.dwSize = (uint) Marshal.SizeOf(typeof(PROCESSENTRY32));

				int ret = Process32First(hSnapshot, ref procEntry);
				if (ret == 0) 
					return false;
				do 
				{
					if (procEntry.szExeFile.ToLower() == procname.ToLower())
					{
						IntPtr hProc = OpenProcess(
									PROCESS_TERMINATE, 0, (int)procEntry.th32ProcessID);
						if (hProc != IntPtr.Zero)
						{
							// Exit code 10; the result of the call is not checked.
							TerminateProcess(hProc, 10);
							CloseHandle(hProc);
							fOkToProceed = true;
						}
					}
				} while (Process32Next(hSnapshot, ref procEntry) != 0);
			}
			catch { }
			finally 
			{
				CloseHandle(hSnapshot); 
				hSnapshot = IntPtr.Zero;
			}

			return fOkToProceed;
		}

		#endregion

	}
}
