using System;
using System.Globalization;

namespace Agilent.Vsa.Util
{
	/// <summary>
	/// Library of useful string functions.  Provides internationalized numeric to
	/// string format conversions.
	/// </summary>
	public class StringUtil 
	{
		private StringUtil() {}

		public const string UNIT_HZ = "Hz";
		public const string UNIT_SEC = "s";
		public const string UNIT_PCT = "%";
		public const string UNIT_SAMPLES_PER_SEC = "Sa/s";
		// Number of points, and the xScale fields ALWAYS use this for points instead of "pts".
		// (Exception: there are a few places in the code that do check "pts" for backwards
		// compatibility with legacy DLL's.)
		public const string UNIT_PNT = "points";
		// the non-US (i.e. Java-based) VSA formats dBm as "DBM" instead of "dBm".
		// We do not presently support other vector components for this reason.
		public const string UNIT_DBM = "dBm";		
		public const string UNIT_DB = "dB";		
		public const string UNIT_RAD = "rad";
		public const string UNIT_DEG = "deg";
		public const string UNIT_VOLT = "V";
		public const string UNIT_WATT = "W";
		public const string UNIT_WHZ = "W/Hz";
		public const string UNIT_PPM = "PPM";

		#region String functions

		public static bool IsBool(string sVal) 
		{
			// Compares with Boolean's own text upper-cased, "TRUE" or "FALSE", ignoring
			// surrounding blanks. A null sVal throws.
			sVal = sVal.Trim().ToUpper();
			return ((sVal ==  (true.ToString()).ToUpper()) ||
				(sVal == (false.ToString()).ToUpper()));
		}

		/// <summary>
		/// Search an array of strings for an exact match.
		/// </summary>
		/// <param name="arr">An array of strings.</param>
		/// <param name="sMatch">A string to search for.</param>
		/// <returns>The index of the matching string, or -1 if not found.</returns>
		public static int  Array_Str_Find(string[] arr, string sMatch) 
		{
			if (arr == null)
				return -1;

			for (int i = 0; i < arr.GetLength(0); i++) 
			{
				// The comparison is ordinal and case-sensitive, and a null entry matches only a
				// null sMatch.
				if (arr[i] == sMatch)
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Returns the remainder of a string from a start position, or an empty
		/// string if the start position is out of range.
		/// </summary>
		/// <param name="sVal">The input string.</param>
		/// <param name="iStart">The start position.</param>
		/// <returns>The substring.</returns>
		public static string Substring(string sVal, int iStart)
		{
			// A start past the end makes this length negative, but the overload returns "" before
			// using it.
			return Substring(sVal, iStart, sVal.Length - iStart);
		}

		/// <summary>
		/// Returns part of a string, clipping the length to the end of the string,
		/// or an empty string if the start position is out of range.
		/// </summary>
		/// <param name="sVal">The input string.</param>
		/// <param name="iStart">The start position.</param>
		/// <param name="iLen">The maximum length.</param>
		/// <returns>The substring.</returns>
		public static string Substring(string sVal, int iStart, int iLen)
		{
			if (iStart < 0 || iStart >= sVal.Length)
				return "";
			// iLen must not be negative; only lengths that run too long are clipped.
			if (iLen > sVal.Length - iStart)
				iLen = sVal.Length - iStart;
			return sVal.Substring(iStart, iLen);
		}

		/// <summary>
		/// Decomposes a path and returns the suffix (e.g. extension) if any.
		/// </summary>
		/// <param name="sPath">A path to to be decomposed.</param>
		/// <returns>The extension if one is found.</returns>
		public static string Parse_File_Suffix(string sPath) 
		{
			// Scanning stops at the first path separator, so a '.' in a directory name is never
			// taken: "dir.v2/file" gives "". A trailing '.' also gives "".
			for (int i = sPath.Length - 1; i >= 0; i--) 
			{
				char c = sPath[i];
				switch (c)
				{
					case '/':
						return "";
					case '.':
						return sPath.Substring(i + 1);
					case '\\':
						return "";
					default:
						continue;
				}
			}
			return "";
		}

		/// <summary>
		/// Convert a version string to a numeric version.  E.g. "8.9.1.0" -> 8.9,
		/// and "8.9.1.0_2003" -> 8.9.
		/// </summary>
		/// <param name="sVersion">The version string to convert.</param>
		/// <returns>The corresponding numeric version.</returns>
		public static double VersionToDbl(string sVersion) 
		{
			return VersionToDbl(sVersion, 0.0);
		}

		/// <summary>
		/// Convert a version string to a numeric version.  E.g. "8.9.1.0" -> 8.9,
		/// and "8.9.1.0_2003" -> 8.9.
		/// </summary>
		/// <param name="sVersion">The version string to convert.</param>
		/// <param name="dDefaultVer">The conversion result on error.</param>
		/// <returns>The corresponding numeric version or the input default in
		/// case of error.</returns>
		public static double VersionToDbl(string sVersion, double dDefaultVer) 
		{
			int i = sVersion.IndexOf('_');
			if (i > 0) 
				sVersion = sVersion.Substring(0, i);
			i = sVersion.IndexOf('.', sVersion.IndexOf('.') + 1);
			if (i > 0) 
				sVersion = sVersion.Substring(0, i);
        
			try 
			{ 
				// Parsing with en-US keeps '.' as the decimal point whatever the current culture.
				return double.Parse(sVersion, US_IFormatProvider());
			} 
			catch 
			{
				return dDefaultVer;
			}
		}

		/// <summary>
		///  Given a vector measurement unit (viz. Hz, s, V, W/Hz), return an array
		/// of unit-scaling factors that can be used to scale Float64 vector elements
		/// to the format defined for the input "sUnit" argument.
		/// </summary>
		/// <param name="sUnit">The unit string</param>
		/// <returns>An array of preferred doubles</returns>
		public static double[] MeasMpyScale(String sUnit) 
		{
			string[] ss = MeasMpyUnit(sUnit);
			String abb = "GMkmun";
			double[] conv = { 1.0e9, 1.0e6, 1.0e3, 0.001, 1.0e-6, 1.0e-9 };
        
			if (ss == null)
				return new double[] {1.0};

			double[] s = new double[ss.Length];
			for (int i = 0; i < ss.Length; i++) 
			{
				// Prefix and multiplier are paired by position in abb and conv. Every non-empty
				// prefix MeasMpyUnit returns must appear in abb, or IndexOf gives -1 and the
				// lookup throws. Example: "Hz" gives {1e9, 1e6, 1e3, 1.0}.
				if (ss[i] == "")
					s[i] = 1.0;
				else
					s[i] = conv[abb.IndexOf(ss[i])];
			}

			return s;
		}

		/// <summary>
		/// Given a vector measurement unit (viz. Hz, s, V, W/Hz), return an array of
		/// strings indicating preferred scaling prefixes that may be applied to a
		/// Float64 vector's elements to produce a "metric double" as used to format
		/// a VSA Measurement Data file.  Note that if sUnit is one for which metric
		/// scaling does not apply (viz., the empty string "", "dB", or any other
		/// unrecognized unit), this function returns null.  Similarly, null is returned
		/// for measurement units that are scaled by more complex factors (e.g. "dBm"
		/// and "deg").  If sUnit is not recognized as a viable VSA measurement vector
		/// unit, the null reference is returned.
		/// </summary>
		/// <param name="sUnit">The unit string.</param>
		/// <returns>An array of preferred prefixes.</returns>
		public static string[] MeasMpyUnit(string sUnit)
		{
			if (sUnit == null)
				return null;
			else
				sUnit = sUnit.ToUpper();
        
			if (sUnit == UNIT_HZ.ToUpper()
				|| sUnit == UNIT_SAMPLES_PER_SEC.ToUpper()) 
			{
				return new string[] {"G", "M", "k", ""};
			}
			else if (sUnit == UNIT_SEC.ToUpper() || sUnit == "S") 
			{
				return new string[] {"", "m", "u", "n"};
			} 
			else if (sUnit == UNIT_VOLT.ToUpper()
				|| sUnit == UNIT_WATT.ToUpper()
				|| sUnit == UNIT_WHZ.ToUpper()) 
			{
				return new string[] {"", "m", "u", "n"};
			} 
			else if (sUnit == "DB"
				|| sUnit == UNIT_PNT.ToUpper()
				|| sUnit == "PNT"
				|| sUnit == "PCT"
				|| sUnit == "%") 
			{
				return null;
			}
			else if (sUnit == UNIT_PPM.ToUpper()) 
			{
				return new string[] {""};
			}
			else if (sUnit.ToUpper().StartsWith("DB"))	// e.g. "dBm", "dBmv", etc.
			{
				return null;
			}
			else if (sUnit.Length == 0) 
			{
				return new string[] {"", "m", "u"};        
			}
			return null;
		}

		#endregion

		#region UT functions originally from VSA FormatU and AgMath libraries

		/// <summary>
		/// Digits_Res clamps every digit count to these bounds.
		/// </summary>
		const int FMT_MAX_DIGITS = 13;
		const int FMT_MIN_DIGITS = 5;

		/// <summary>
		/// Given and input value, this function estimates the number of significant
		/// digits to be used in a "fixed format" string representation to maintain
		/// presentation error to less than 1/100.  The input value may be scaled to
		/// a base value, for example, 1MHz may be scaled to 1 for microunits, and
		/// Digits_Res will then return 6 for this function.  Both implementations
		/// of this method have the same purpose.  Digits_Res is part of an abstraction
		/// that allows for defining a resolution to the representation.  Since 89600
		/// does not actually provide such a function, Digits_Res will arguably be
		/// somewhat more error prone than the non-resolution variant.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <returns>An Int, the number of significant digits.</returns>
		private static int Digits_Res(double dVal) 
		{
			return Digits_Res(dVal, 0.0);
		}

		/// <summary>
		/// An abstraction of the other implementation of this method, where the
		/// representation resolution may be explicity defined by the client.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <param name="dRes">The representation resolution.</param>
		/// <returns>An Int, the number of significant digits.</returns>
		private static int Digits_Res(double dVal, double dRes) 
		{
			// start off using 13 digits of precision; this is how we get
			// back zero as 0, instead of 0.000000000000.
			int numDigits = FMT_MAX_DIGITS;  
			// Zero takes the minimum, and a zero dRes keeps the maximum of 13 for any non-zero
			// value.
			if (dVal == 0) 
			{
				numDigits = FMT_MIN_DIGITS;
			} 
			else if (dRes != 0) 
			{
				// (in C++:) round to nearest, then explicitly convert to intger
				numDigits = (int)(Math.Round(Math.Log10(Math.Abs(dVal)) + 0.5)
					- Math.Floor(Math.Log10(Math.Abs(dRes))));
			}

			if (numDigits < FMT_MIN_DIGITS)
				numDigits = FMT_MIN_DIGITS;
			if (numDigits > FMT_MAX_DIGITS)
				numDigits = FMT_MAX_DIGITS;
			return numDigits;
		}

		/// <summary>
		/// Round a numeric number to the nearest multiple of an explicitly defined
		/// resolution.  For example if dVal = 7777.7 and dRes = 1000.0, then 8000.0
		/// is returned.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <param name="dRes">The resolution.</param>
		/// <returns>Rounded number.</returns>
		private static double Round_Res(double dVal, double dRes) 
		{
			// A zero or negative resolution means no rounding.
			if (dRes <= 0)
				return dVal;
			else
				return Math.Round(dVal/dRes)*dRes;
		}

		/// <summary>
		/// Determine if an ASCII string, sVal, contains a measurement units suffix
		/// such as "uV".
		/// </summary>
		/// <param name="sVal">The string to search.</param>
		/// <returns>The character position of a field containing known non-numeric
		/// characters, otherwise -1.</returns>
		public static int Parse_Find_Unit(string sVal) 
		{
			for (int i = 0; i < sVal.Length; i++) 
			{
            
				// Allow a scale factor
				if ((sVal[i] < '0' || sVal[i] > '9')
					&& sVal[i] != '+' 
					&& sVal[i] != '-' 
					&& sVal[i] != '.' 
					&& sVal[i] != 'E'
					&& sVal[i] != 'e'
					) 
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Convert string with metric size prefix to an appropriately scaled real
		/// number.
		/// </summary>
		/// <param name="sParm">The string containing the metric real number</param>
		/// <returns>A real number</returns>
		public static double Val_Metric(String sParm) 
		{
			return Val_Metric(sParm, true);
		}

		/// <summary>
		/// Convert string with metric size prefix to an appropriately scaled real
		/// number.
		/// </summary>
		/// <param name="sParm">The string containing the metric real number</param>
		/// <param name="suppressError">Suppresses any execption and returns zero</param>
		/// <returns>A real number</returns>
		public static double Val_Metric(String sParm, bool suppressError) 
		{
			string sVal = sParm.Trim();
			double dMpy = 1.0;
			string sMetric = "";

			// Extract suffix

			int iUnit = Parse_Find_Unit(sVal);
			if (iUnit >= 0) 
			{
				// sVal is already trimmed, so sUnit is never empty and taking its first character
				// stays in range.
				string sUnit = sVal.Substring(iUnit).Trim();
				sMetric = sUnit.Substring(0, 1);
				// The number part may keep trailing blanks, e.g. "10 " from "10 MHz". double.Parse
				// accepts them with its default styles.
				sVal = sVal.Substring(0, iUnit);
 				// A lone trailing character is taken as a prefix without checking any unit, so
 				// "3p" gives 3e-12. Otherwise the prefix is kept only if the unit after it allows
 				// it. "10 MHz" gives 1e7, but in "5 dBm" the rest "Bm" is unknown and the "d" is
 				// dropped.
 				if (sUnit != sMetric) 
				{
					string[] vUnits = MeasMpyUnit(
						sUnit.Substring(1));
					if (vUnits == null) 
						sMetric = "";
					else 
					{
						int i;
						for (i = 0; i < vUnits.Length; i++) 
						{
							if (vUnits[i] == sMetric)
								break;
						}
						if (i == vUnits.Length) 
							sMetric = "";
					}
				}
			}

			// Scale result using the metric prefix
			switch (sMetric) 
			{
				case "G":
					dMpy = 1e9;
					break;
				case "M":
					dMpy = 1e6;
					break;
				case "k":
					dMpy = 1e3;
					break;
				case "m":
					dMpy = 1e-3;
					break;
				case "u":
					dMpy = 1e-6;
					break;
				case "n":
					dMpy = 1e-9;
					break;
				case "p":
					dMpy = 1e-12;
					break;
			}
        
		return US_ValDbl(sVal, suppressError) * dMpy;   
		}

		/// <summary>
		/// Scales a value to be in measurements units within a "metric double"
		/// representation.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <param name="sMetric">The chosen scaling factor.</param>
		/// <returns>True if a scaling factor was chosen, otherwise false.</returns>
		private static bool Scale_Metric(ref double dVal, out string sMetric) 
		{
			return Scale_Metric(ref dVal, out sMetric, null);
		}

		/// <summary>
		/// Scales a value to be in measurements units within a "metric double"
		/// representation.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <param name="sMetric">The chosen scaling factor.</param>
		/// <param name="vUnits">An array of legal unit prefixes.</param>
		/// <returns>True if a scaling factor was chosen, otherwise false.</returns>
		private static bool Scale_Metric(ref double dVal, out string sMetric, string[] vUnits) 
		{
			sMetric = "";
			double dMpy = 1.0;
			double dValAbs = System.Math.Abs(dVal);
			bool bRet = true;
			// Bands are checked with MathUtil's tolerance, so a value a few ulps below 1e6 still
			// gets "M". Values with |dVal| >= 1e12 are not scaled, and false is returned.
			if (MathUtil.IsDoubleGreaterEqual(dValAbs, 1e12)) 
			{
				bRet = false;
			} 
			else if (MathUtil.IsDoubleGreaterEqual(dValAbs, 1e9)) 
			{
				dMpy = 1e9;
				sMetric = "G";
			} 
			else if (MathUtil.IsDoubleGreaterEqual(dValAbs, 1e6)) 
			{
				dMpy = 1e6;
				sMetric = "M";
			} 
			else if (MathUtil.IsDoubleGreaterEqual(dValAbs, 1e3)) 
			{
				dMpy = 1e3;
				sMetric = "k";
			} 
			else if (!MathUtil.IsDoubleGreaterEqual(dValAbs, 1.0))
			{
				if (MathUtil.IsDoubleGreaterEqual(dValAbs, 1e-3)) 
				{
					dMpy = 1e-3;
					sMetric = "m";
				} 
				else if (MathUtil.IsDoubleGreaterEqual(dValAbs, 1e-6)) 
				{
					dMpy = 1e-6;
					sMetric = "u";
				} 
				else if (MathUtil.IsDoubleGreaterEqual(dValAbs, 1e-9)) 
				{
					dMpy = 1e-9;
					sMetric = "n";
				} 
				else if (MathUtil.IsDoubleGreaterEqual(dValAbs, 1e-12)) 
				{
					dMpy = 1e-12;
					sMetric = "p";
				}
				else if (dValAbs != 0) 
				{
					bRet = false;
				}
			}	// else 0.0

			// Scale dVal
			if (vUnits == null || StringUtil.Array_Str_Find(vUnits, sMetric) >= 0) 
			{
				dVal /= dMpy;
			} 
			else 
			{
				bRet = false;
			}

			return bRet;
		}

		/// <summary>
		/// Scans the input string from the right for a string matching one within an
		/// array of possible matches.
		/// </summary>
		/// <param name="sMatch">The string in which to search.</param>
		/// <param name="arr">Array of strings to search for.</param>
		/// <returns>The right-most match if any was found,
		/// otherwise an empty string.</returns>
		public static string Str_Array_Right(string sMatch, string[] arr)
		{
			if (arr == null) 
				return "";

			// internationalize the facility:
			sMatch = sMatch.ToUpper();

			// The first entry that matches the end wins, not the longest one. With {"Hz", "MHz"},
			// "10MHz" returns "Hz". Case is ignored, but the entry is returned as stored.
			foreach (string s in arr) 
			{
				if (s != null && sMatch.EndsWith(s.ToUpper()))
					return s;
			}
			return "";
		}

		/// <summary>
		/// Determine the character used as a decimal separator in the current locale.
		/// </summary>
		/// <returns>A string containing the decimal separator, otherwise ".".</returns>
		static string Char_Decimal()
		{
			// The current culture prints 0.1 as, for example, "0.1" or "0,1", so the separator is
			// the character after the leading zero.
			string s = (0.1).ToString();
			if (s.StartsWith("0"))
				return s.Substring(1, 1);
			else
				return s.Substring(0, 1);
		}

		/// <summary>
		/// Converts a string representing a decimal number in a locale-specific format
		/// into the "US-format" number.
		/// </summary>
		/// <param name="sVal">A locale-specific decimal-number string.</param> 
		/// <returns>A string containing a US-format decimal number.</returns>
		static string US_Decimal(string sVal)
		{
			sVal = sVal.Replace(Char_Decimal(), ".");
			if (sVal.StartsWith("."))
				return "0" + sVal;
			else if (sVal.StartsWith("-."))
				return "-0." + sVal.Substring(2);
			else
				return sVal;
		}

		/// <summary>
		/// Gets a IFormatProvider standing in for the "US locale."
		/// </summary>
		static private IFormatProvider US_IFormatProvider()
		{
			// A fixed en-US culture keeps parsing and formatting independent of the current
			// culture.
			return new CultureInfo("en-US").NumberFormat;
		}

		/// <summary>
		/// Converts a string to double using the US formatting convention; i.e. "." as
		/// the decimal separator.
		/// </summary>
		/// <param name="sVal">The input string.</param>
		/// <returns>The result, otherwise 0.0</returns>
		public static double US_ValDbl(string sVal)
		{
			return US_ValDbl(sVal, true);
		}

		/// <summary>
		/// Converts a string to double using the US formatting convention; i.e. "." as
		/// the decimal separator.
		/// </summary>
		/// <param name="sVal">The input string.</param>
		/// <param name="suppressError">Suppress any exceptions and return zero</param>
		/// <returns>The result, otherwise 0.0 or rethrow</returns>
		public static double US_ValDbl(string sVal, bool suppressError)
		{
			try 
			{
				return System.Double.Parse(sVal, US_IFormatProvider());
			}
			catch 
			{
				// With suppressError, unparsable or null input gives 0, which cannot be told apart
				// from a real zero.
				if (suppressError)
					return 0;	// Original behavior
				else
					throw; 
			}
		}

		/// <summary>
		/// Converts a string to int via the "Val" function. Note that the OG semantics
		/// are:  (1) if the input value string contains "<Digits>.<Digits>" being
		/// converted to an Int then the result is the Digits.0 value rounded to the
		/// nearest Int; (2) if the input value string contains "<Digits>,<Digits>"
		/// being converted to an Int then the result is the Digits preceding the comma.
		/// </summary>
		/// <param name="sVal">The input string.</param>
		public static int ValInt(string sVal)
		{
			// Cutting at the first non-numeric character is why "1,5" gives 1 and "12.6kHz" gives
			// 13. Halves round to even ("2.5" gives 2), and results outside the int range are
			// clipped.
			int i = Parse_Find_Unit(sVal);
			if (i >= 0)
				sVal = sVal.Substring(0, i);
			return MathUtil.IntLimit(System.Math.Round(US_ValDbl(sVal)));
		}

		/// <summary>
		/// Constructs a string containing the formatted argument value, where the
		/// format is somewhat like an OG VBA Format string or using the "G" 
		/// (general) format (for example).
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <param name="sFmt">The formatting string.</param>
		/// <returns>A formatted string.</returns>
		public static string US_Format(double dVal, String sFmt) 
		{
			// sFmt is placed inside a composite format item, so it must not contain braces.
			return String.Format(US_IFormatProvider(), "{0:" + sFmt + "}", dVal);
		}

		/// <summary>
		/// Obtains a string corresponding to the nearest double, using the
		/// general ("G" format) representation.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <returns>A string.</returns>
		public static string StrVar(double dVal) 
		{
			String s = US_Format(dVal, "G").Trim();
			if (s.StartsWith("."))
				return "0" + s;
			else if (s.StartsWith("-."))
				return "-0." + s.Substring(2);
			else
				return s;
		}

		/// <summary>
		/// Obtains a string representing the nearest double, representing it in "E"
		/// (exponential) format if the number is sufficiently small, otherwise to the
		/// default 13 significant digits.
		/// </summary>
		/// <param name="dVal">The input value.</param> 
		/// <returns>A string.</returns>
		public static string Format_Double(double dVal) // Trim_Double()
		{
			return Format_Double(dVal, false);
		}

		/// <summary>
		/// Obtains a string representing the nearest double, representing it in "E"
		/// (exponential) format if the number is sufficiently small or the bExp flag
		/// is set, otherwise to the default 13 significant digits.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <param name="bExp">A bool flag indicating (if true) that "E" format should
		/// be used.  Otherwise the function will determine based on the input value's
		/// size whether to use non-exponential or exponential format.</param>
		/// <returns>A string.</returns>
		public static string Format_Double(double dVal, bool bExp) 
		{
			string s;
			if (bExp) 
				s = US_Format(dVal, "E");
			else 
				s = StrVar(dVal);

			// Remove trailing zeros
			string sEx = "";
			// Only the mantissa is trimmed and the exponent is kept as is. Example: "E" format of
			// 1234.5 gives "1.234500E+003", trimmed to "1.2345E+003".
			int i = s.IndexOf("E");
			if (i >= 0) 
			{
				sEx = s.Substring(i);
				s = s.Substring(0, i);
			}
			// Zeros are trimmed only after a '.' that follows at least one character, so "1000"
			// keeps its zeros.
			i = s.IndexOf(".");
			if (i > 0) 
			{
				while (s.EndsWith("0")) 
					s = s.Substring(0, s.Length - 1);
			}
			if (s.EndsWith(".")) 
				s = s.Substring(0, s.Length - 1);
			return s + sEx;
		}

		/// <summary>
		/// Obtains a string representing the nearest double using a scaled "fixed 
		/// format," always with a decimal point, and a leading zero for numbers
		/// less than 1.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <returns>A string.</returns>
		public static string Format_Decimal(double dVal)
		{
			return Format_Decimal(dVal, 0.0, null, 0);
		}

		/// <summary>
		/// Obtains a string representing the nearest double using a scaled "fixed 
		/// format," always with a decimal point, and a leading zero for numbers
		/// less than 1.
		/// </summary>
		/// <param name="dVal">The input value</param>
		/// <param name="sUnit">A unit such as "Hz</param>
		/// <returns>A string.</returns>
		public static string Format_Decimal(double dVal, string sUnit) 
		{
			return Format_Decimal(dVal, 0.0, sUnit, 0);
		}

		/// <summary>
		/// Obtains a string representing the nearest double using a scaled "fixed 
		/// format," always with a decimal point, and a leading zero for numbers
		/// less than 1.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <param name="nDigitsMax">A maximum number of digits to be represented.</param> 
		/// <returns>A string.</returns>
		public static string Format_Decimal(double dVal, int nDigitsMax)
		{
			return Format_Decimal(dVal, 0.0, null, nDigitsMax);
		}

		/// <summary>
		/// Obtains a string representing the nearest double using a scaled "fixed 
		/// format," always with a decimal point, and a leading zero for numbers
		/// less than 1.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <param name="dRes">The rounding resolution to be used.</param>
		/// <param name="sUnit">A unit such as "Hz".</param>
		/// <param name="nDigitsMax">A maximum number of digits to be represented.</param> 
		/// <returns>A string.</returns>
		public static string Format_Decimal(double dVal, double dRes, string sUnit, 
			int nDigitsMax)
		{
			// When sUnit is "", we default to a full metric set.
			string[] vMpy = MeasMpyUnit(sUnit);
			// A non-empty unit without metric scaling, such as "dB" or "dBm", is limited to the
			// empty prefix, so its value is never scaled. A null sUnit leaves vMpy null and allows
			// every prefix.
			if (sUnit != null && sUnit.Length > 0 && vMpy == null)
				vMpy = new string[] {""};	// e.g. "RBW" or "VBW"
			return Format_Decimal(dVal, dRes, vMpy, sUnit, nDigitsMax);
		}

		/// <summary>
		/// Obtains a string representing the nearest double using a scaled "fixed
		/// format," always with a decimal point, and a leading zero for numbers
		/// less than 1.
		/// </summary>
		/// <param name="dVal">The input value.</param>
		/// <param name="dRes">The rounding resolution to be used.</param>
		/// <param name="vMpy">A vector of allowable metric scaling factors.</param>
		/// <param name="sUnit">A unit such as "Hz".</param>
		/// <param name="nDigitsMax">A maximum number of digits to be represented.</param> 
		/// <returns>A string.</returns>
		public static string Format_Decimal(double dVal, double dRes, string[] vMpy, string sUnit, 
			int nDigitsMax)
		{
			string sMetric;
			// Digits are counted from the unrounded value; only then is the value rounded to dRes
			// and scaled.
			int numDigits = Digits_Res(dVal, dRes);
			dVal = Round_Res(dVal, dRes);
			if (nDigitsMax > 0 && numDigits > nDigitsMax)
				numDigits = nDigitsMax;
			// A value outside the prefix bands, or one whose prefix is not in vMpy, stays unscaled
			// and is printed in general format.
			if (!Scale_Metric(ref dVal, out sMetric, vMpy))
				return Format_Double(dVal) + " " + sUnit;
			double dValAbs = System.Math.Abs(dVal);
			// numDigits is the total of significant digits, and removing the integer digits leaves
			// the decimal places. Example: 2.5e6 with unit "Hz" scales to 2.5 "M" and gets 13 - 1
			// = 12 decimals. Trimming zeros then gives "2.5 MHz".
			if (dValAbs >= 100) 
				numDigits -= 3;
			else if (dValAbs >= 10) 
				numDigits -= 2;
			else 
				numDigits -= 1;
			// A small nDigitsMax can drive numDigits negative, e.g. 2 digits for 123 gives -1. The
			// count is floored at zero decimals.
			string fmt = "0." + new String('0', System.Math.Max(numDigits, 0));
			string sVal = US_Format(dVal, fmt);
			// As above, zeros go only after a '.', so integer results such as "100" stay whole.
			while (sVal.IndexOf('.') >= 0 && sVal.EndsWith("0")) 
				sVal = sVal.Remove(sVal.Length - 1, 1);
			if (sVal.EndsWith(".")) 
				sVal = sVal.Remove(sVal.Length - 1, 1);
			return sVal + " " + sMetric + sUnit;
		}

		#endregion
	}
}
