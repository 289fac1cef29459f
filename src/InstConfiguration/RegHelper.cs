using System;
using Microsoft.Win32;

namespace Xsa.InstConfiguration
{
	/// <summary>
	/// Registry keys of the instrument and of the applications installed on it.
	/// </summary>
	public static class RegistryKeys
	{
		public const string SaConstants = @"HKEY_LOCAL_MACHINE\SOFTWARE\Agilent\SA\Constants";
		public const string ApplicationRegKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Agilent\SA\Application";
		public const string InstrumentRegKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Agilent\SA\Instrument";
		public const string HKLM_SoftAgilentVsaVector = @"HKEY_LOCAL_MACHINE\SOFTWARE\Agilent\89600\Vector";
	}

	/// <summary>
	/// Typed reads of registry values.
	/// </summary>
	public static class RegHelper
	{
		/// <summary>
		/// Reads a value; false when the key or value is missing or does not convert to T.
		/// A string that is not found is returned empty.
		/// </summary>
		public static bool TryGetKeyValue<T>(string key, string valueName, out T value)
		{
			return TryGetKeyValue(key, valueName, out value, typeof(T) == typeof(string) ? (T)(object)"" : default(T));
		}

		/// <summary>
		/// Reads a value; false and defaultValue when the key or value is missing or does not convert to T.
		/// </summary>
		public static bool TryGetKeyValue<T>(string key, string valueName, out T value, T defaultValue)
		{
			value = defaultValue;
			try
			{
				object regValue = Registry.GetValue(key, valueName, null);
				if (regValue == null)
					return false;
				value = (T)Convert.ChangeType(regValue, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception)
			{
				value = defaultValue;
				return false;
			}
		}
	}
}
