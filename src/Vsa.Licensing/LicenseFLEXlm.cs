using System.Globalization;

namespace Agilent.Vsa.Licensing
{
	/// <summary>
	/// A license served by FLEXlm: an option is on while the FLEXlm feature of that option is checked out,
	/// and the license is authorized while any option is on.
	/// </summary>
	internal class LicenseFLEXlm : LicenseBase
	{
		private FLEXlm _flex;

		internal LicenseFLEXlm()
		{
			_flex = new FLEXlm();

			// NewLicense drops a license whose library is missing without closing it: release what it holds now.
			if (!IsInitialized)
				Close();
		}

		/// <summary>Whether the FLEXlm library was found and validated.</summary>
		internal bool IsInitialized
		{
			get { return _flex != null && _flex.IsInitialized; }
		}

		/// <summary>Checks out the feature of every option at the application's level, then checks authorization.</summary>
		internal override bool InitializeLicense()
		{
			if (IsInitialized && _parm != null)
			{
				// The application level as a FLEXlm version with three decimals, e.g. 2 gives
				// "2.000".
				string sVersion = _parm.CurrentAppLevel.ToString("F3", CultureInfo.InvariantCulture);

				for (int i = 0; i < _parm.OptionCount; i++)
				{
					string sFeature = _parm.OptionFeature(i);
					// Options with no FLEXlm feature are never checked out.
					if (sFeature.Length > 0)
						_flex.CheckOut(sFeature, sVersion);
				}
			}

			return ChkAuthorize(false);
		}

		internal override bool ChkAuthorize(bool bPromptUser)
		{
			// Reset first so that a feature no longer checked out revokes authorization.
			_bAuthorized = false;

			for (int i = 0; _parm != null && i < _parm.OptionCount; i++)
			{
				if (OptionOn(i))
					_bAuthorized = true;
			}

			return _bAuthorized;
		}

		internal override bool OptionOn(int iOpt)
		{
			if (!IsInitialized || _parm == null)
				return false;

			string sFeature = _parm.OptionFeature(iOpt);

			return sFeature.Length > 0 && _flex.IsCheckedOut(sFeature);
		}

		/// <summary>Checks in what is checked out and closes FLEXlm.</summary>
		internal override void Close()
		{
			// Features are checked in while _flex is still open. Dispose comes only after the
			// loop.
			for (int i = 0; IsInitialized && _parm != null && i < _parm.OptionCount; i++)
			{
				if (OptionOn(i))
					_flex.CheckIn(_parm.OptionFeature(i));
			}

			if (_flex != null)
				_flex.Dispose();
			// Once nulled, IsInitialized is false, and OptionOn and InitializeLicense do nothing.
			_flex = null;
			_bAuthorized = false;

			base.Close();
		}
	}
}
