/*
 * Wraps one license session whose concrete kind is chosen by NewLicense: a FLEXlm-backed license
 * when embedding is requested or the vendor daemon file exists and that object initializes,
 * otherwise a LicenseCrypKey. The constructor takes a mutex named after the current process id and
 * holds it until Close, so other threads of the same process that build a license wait for it.
 * Initialize must store a LicParm before members that read _parm are used. Messages and prompts go
 * out through the events; an unhandled prompt falls back to a fixed default answer.
 */
using System;
using Agilent.Vsa.Util;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;

namespace Agilent.Vsa.Licensing
{
	internal class LicenseBase : IDisposable
	{
#region Members
		internal event ErrorHandler OnError;
		internal event WarningHandler OnWarning;
		internal event ConfirmHandler OnConfirm;
		internal event ConfirmAuthorizeHandler OnConfirmAuthorize;
		internal event ChooseLicenseHandler OnChooseLicense;

		internal delegate void ErrorHandler(object sender, string message, bool bExit);
		internal delegate void WarningHandler(object sender, string message);
		internal delegate void ConfirmHandler(object sender, string message, string title, ref bool cancel);
		internal delegate void ConfirmAuthorizeHandler(object sender, string message, ref bool cancel);
		internal delegate void ChooseLicenseHandler(object sender, string message, ref int iChoice, string[] sChoices, ref bool cancel);

		internal enum SecResType
		{
			RESTR_NONE =0, 
			RESTR_TIME, 
			RESTR_RUNS, 
			RESTR_UNLICENSED,
			RESTR_XFEROUT,
			RESTR_DEINST
		};

		public class LicException : System.ApplicationException
		{
			public LicException(string msg, Exception e) : base(msg, e) 	{}
		};

		protected string _sPath="";
		protected string _sPathOld="";
		protected string _sFileName="";
		protected bool _bAuthorized;
		protected LicParm _parm;
		protected string _sEducationText;

		private Mutex _m;

		private const string FLEXLM_DAEMON_NAME="agilevsa2.exe";
		private const int WARNING_DAYS = 30;
		private const int WARNING_RUNS = 12;
#endregion
		internal LicenseBase()
		{
			_sPath="";
			_bAuthorized=false;
			_sEducationText="Educational Version";
			// The process id in the name keeps the mutex per-process, so only construction inside
			// this process waits here; Mutex ownership is per-thread, so the same thread can
			// acquire it again without blocking.
			string mutexName = string.Format("VxaLicense_{0}", Process.GetCurrentProcess().Id);
			_m = new Mutex(false, mutexName);
			_m.WaitOne();
		}

		~LicenseBase()
		{
			// Passing false skips Close, so the mutex is only released through Dispose or an
			// explicit Close.
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}

		}

		public void Dispose()  // Implement IDisposable.
		{
			Dispose(true); 
			GC.SuppressFinalize(this); 
		}

		internal static LicenseBase NewLicense()
		{
			return NewLicense(false);
		}

		internal static LicenseBase NewLicense(bool bEmbed)
		{
			//If the embedded License is required or if flexlm is installed...
			if (bEmbed || 
				File.Exists(AppUtil.WinDir+"\\Vsa\\licenses\\vendors\\"+FLEXLM_DAEMON_NAME))
			{
				LicenseFLEXlm flexLicense;

				flexLicense=new LicenseFLEXlm();

				// If the FLEXlm library was not found or failed its key check, IsInitialized is
				// false and control falls through to the LicenseCrypKey fallback.
				if (flexLicense.IsInitialized)
					return flexLicense;
			}

			return new LicenseCrypKey();
		}

		protected void Exit(string message)
		{
			Error(message, true);
		}

		protected void Error(string message)
		{
			Error(message, false);
		}

		protected void Error(string message, bool bExit)
		{
			// With no subscriber the message is dropped and bExit has no effect, since nothing
			// here exits.
			if (OnError == null) return;

			OnError(this, message, bExit);
		}

		protected void Warning(string message)
		{
			if (OnWarning == null) return;

			OnWarning(this, message);
		}
		
		protected bool IsConfirm(string message)
		{
			return IsConfirm(message, "");
		}

		protected bool IsConfirm(string message, string title)
		{
			// With no subscriber the prompt counts as accepted.
			if (OnConfirm == null)
				return true;

			bool cancel=false;

			OnConfirm(this, message, title, ref cancel);

			return !cancel;
		}

		protected bool IsChooseLicense(string message, ref int iChoice, string[] sChoices)
		{
			// With no subscriber the choice counts as accepted and iChoice keeps the caller's
			// value.
			if (OnChooseLicense == null)
				return true;

			bool cancel=false;

			OnChooseLicense(this, message, ref iChoice, sChoices, ref cancel);

			return !cancel;
		}
		
		protected bool IsConfirmAuthorize(string message)
		{
			// Unlike the other prompts, no subscriber means authorization is declined.
			if (OnConfirmAuthorize == null)
				return false;

			bool cancel=false;

			OnConfirmAuthorize(this, message, ref cancel);

			return !cancel;
		}


		protected string CommonAppDataPath
		{
			get
			{
				string s=Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				
				if (s==null)
					return "";

				return s.Trim();
			}
		}

		internal string EducationText
		{
			get {return _sEducationText;}
		}

		internal string WindowTitle
		{
			get
			{
				// Returns an empty title before Initialize has stored a LicParm.
				if (_parm==null)
					return "";

				if (OptionOn(_parm.OptionEducation))
					return EducationText;

				int restrAllowed, restrUsed;
				DateTime dt;
				SecResType restrictType;
				RestrictionInfo(out restrictType, out dt, out restrAllowed, out restrUsed);

				// Only a time-limited license whose allowance fits inside the trial length is
				// labelled trial; with TrialDays 30, an allowance of 30 gives "Trial License" and
				// 365 gives "".
				if (restrictType==SecResType.RESTR_TIME && restrAllowed<=_parm.TrialDays)
					return "Trial License";

				return "";
			}
		}

		internal string TraceGridText
		{
			get
			{
				// Reads _parm without a null check, so Initialize must have run first.
				if (OptionOn(_parm.OptionEducation))
					return EducationText+"\r\nNot for Commercial Use";

				int restrAllowed, restrUsed;
				DateTime dt;
				SecResType restrictType;
				RestrictionInfo(out restrictType, out dt, out restrAllowed, out restrUsed);

				if (restrictType==SecResType.RESTR_TIME && restrAllowed<=_parm.TrialDays)
					return "Trial License\r\n"+(restrAllowed-restrUsed).ToString() + " Days Left";

				return "";
			}
		}

		internal virtual string InitializeTextExtra
		{
			get {return "";}
		}

		internal string InitializeText
		{
			get
			{
				int restrAllowed, restrUsed;
				DateTime dt;
				SecResType restrictType;
				RestrictionInfo(out restrictType, out dt, out restrAllowed, out restrUsed);

				int iLevel=Level;

				string sUnit="";
				string sLicType="trial";

				// Traced example: a time restriction of 30 days with 25 used gives 5 left, under
				// WARNING_DAYS, producing "There are 5 days left on your 30 day trial license."
				if (restrictType==SecResType.RESTR_TIME)
				{
					if (restrAllowed-restrUsed<WARNING_DAYS)
						sUnit="day";

					// Allowances longer than the trial length are reported as a paid limited-time
					// license rather than a trial.
					if (restrAllowed>_parm.TrialDays)
						sLicType="limited-time";
				}
				else if (restrictType==SecResType.RESTR_RUNS)
				{
					if (restrAllowed-restrUsed<WARNING_RUNS)
						sUnit="run";
				}

				// No message unless fewer than 30 days or 12 runs remain; other restriction types
				// never produce one.
				if (sUnit.Length<=0)
					return "";

				// Singular grammar only when exactly one unit remains, giving "There is 1 day
				// left".
				string sAre = ((restrAllowed-restrUsed) == 1) ? " is " : " are ";
				string sS = ((restrAllowed-restrUsed) == 1) ? " " : "s ";

				string sText="There"+sAre+(restrAllowed-restrUsed).ToString()+" "+sUnit+sS+"left on your "+restrAllowed.ToString()+" "+sUnit+" "+sLicType+" license.";

				if (InitializeTextExtra.Length>0)
					sText+="\r\n\r\n"+InitializeTextExtra;

				return sText;
			}
		}

		internal bool IsAnySoftwareEnable
		{
			get
			{
				bool bOpt=false;

				// True when the software option, the education option, or any direct child of the
				// software option is on.
				for (int i=0; i<OptionCount; i++)
				{
					int iParent=_parm.OptionParent(i);

					if ((i==_parm.OptionSoftware) || (i==_parm.OptionEducation))
					{
						if (OptionOn(i))
							bOpt=true;
					}

					if (iParent==_parm.OptionSoftware)
					{
						if (OptionOn(i))
							bOpt=true;
					}
				}

				return bOpt;

			}
		}

		internal string RestrictName(SecResType restrictType)
		{
			switch (restrictType)
			{
				case SecResType.RESTR_NONE:
					return "Unlimited";
				case SecResType.RESTR_TIME:
					return "Days";
				case SecResType.RESTR_RUNS:
					return "Runs";
				case SecResType.RESTR_UNLICENSED:
					return "No License";
				case SecResType.RESTR_XFEROUT:
					return "Transferred Out";
				case SecResType.RESTR_DEINST:
					return "De-installed";
				default:
					return "Invalid site code";
			}
		}

		internal LicParm Parm
		{
			get {return _parm;}
		}

		internal virtual string Path
		{
			get
			{
				return _sPath;
			}
		}

		internal virtual string FileName
		{
			get
			{
				return _sFileName;
			}
		}
		
		internal virtual void InitializeLicenseFile(string sFileName)
		{

		}

		internal virtual string DefaultFileName
		{
			get
			{
				return _parm.LicFileName;
			}
		}

		internal virtual bool Authorized
		{
			get {return _bAuthorized;}
		}

		internal virtual string LastError
		{
			get {return "";}
		}

		internal virtual int Level
		{
			get {return 0;}
		}

		internal virtual string LevelName(int level)
		{
			return _parm.LevelName(level);
		}

		internal virtual int OptionCount
		{
			get {return _parm.OptionCount;}
		}

		internal virtual bool OptionOn(int iOpt)
		{
			return false;
		}

		internal virtual string OptionCode(int iOpt)
		{
			return _parm.OptionCode(iOpt);
		}

		internal virtual string OptionName(int iOpt)
		{
			return _parm.OptionName(iOpt);
		}

		internal virtual string OptionFeature(int iOpt)
		{
			return _parm.OptionFeature(iOpt);
		}

		internal virtual bool OptionVisible(int iOpt)
		{
			return _parm.OptionVisible(iOpt);
		}

		/// <summary>
		/// Climbs the parent chain; at the software option it falls back to Authorized, and a
		/// negative parent ends the search as off.
		/// </summary>
		internal bool OptionAnyOn(int iOpt)
		{
			if (OptionOn(iOpt))
				return true;

			if (iOpt==_parm.OptionSoftware)
			{
				return Authorized;
			}

			int iParent=_parm.OptionParent(iOpt);

			if (iParent<0)
				return false;

			return OptionAnyOn(iParent);
		}

		/// <summary>
		/// The base answer is unlicensed with zero counts, so the text properties show no trial or
		/// remaining-units message unless a subclass overrides this.
		/// </summary>
		internal virtual void RestrictionInfo(out SecResType restrictType, out DateTime dtStart, out int nAllow, out int nUsed)
		{
			restrictType=SecResType.RESTR_UNLICENSED;
			dtStart=DateTime.Now;
			nAllow=nUsed=0;
		}

		internal virtual void Initialize(LicParm parm, ISynchronizeInvoke synchronizingObject)
		{
			// A null parm throws instead of leaving _parm null, which later members dereference.
			if (parm==null)
				throw new LicException("LicParm is null", null);

			_parm=parm;

		}

		internal virtual ISynchronizeInvoke SynchronizingObject
		{
			set{}
		}


		internal virtual bool InitializeLicense()
		{
			return false;
		}

		internal virtual bool InitializeLicenseFromBuffer(int nPid, int hModule, string sBuf)
		{
			return false;
		}

		internal virtual bool ChkAuthorize()
		{
			return ChkAuthorize(true);
		}

		internal virtual bool ChkAuthorize(bool bPromptUser)
		{
			return false;
		}

		internal virtual void Close()
		{
			_sPath="";

			// ReleaseMutex must run on the thread that acquired the mutex in the constructor.
			if (_m != null)
			{
				_m.ReleaseMutex();
			}
			// Clearing the field makes a second Close skip the release.
			_m = null;
		}
	}
}
