using System;

namespace Agilent.Vsa.Util
{
	/// <summary>
	/// Library of useful math functions for the VSA software.
	/// </summary>
	public class MathUtil 
	{
		private MathUtil() {}
		
		///<summary>
		/// Macros for floating point compare to 0 and value equalities
		/// </summary>
		#region Double Compares to 0.0 and Equalities
			
		public static bool IsDoubleEqual(double d1, double d2)
		{ 
			// Magnitudes below the smallest normalized double count as zero, and both values must
			// be in that band. Outside it d1 is large enough to be used as the divisor below.
			double min = 2.2250738585072e-308; // smallest normalized double
			if ( (d1 < min) && (d1 > -min) )
			{
				return ((d2 < min) && (d2 > -min));
			}
			else 
			{
				// The ratio must lie within about 4.4e-15 of 1, so 1.0 and 1.0 + 1e-15 compare
				// equal. Opposite signs give a negative ratio and compare unequal.
				d2 /= d1;
				return ((d2 < 1.0000000000000044) && (d2 > 0.9999999999999956));
			}
		}

		public static bool IsDoubleGreaterEqual(double d1, double d2)
		{ 
			return (MathUtil.IsDoubleEqual(d1, d2) || (d1 > d2));
		}

		#endregion

		/// <summary>
		/// Check object for a numeric type (e.g. int, float, double...)
		/// </summary>
		/// <param name="obj">An object</param>
		/// <returns>True if obj is a numeric type</returns>
		public static bool IsNumeric(object obj) 
		{
			// A null obj throws here. byte, sbyte and decimal are not counted as numeric.
			Type type = obj.GetType();
			return	typeof(short) == type || typeof(int) == type || typeof(long) == type ||
				typeof(ushort) == type || typeof(uint) == type || typeof(ulong) == type ||
				typeof(float) == type || typeof(double) == type;
		}

		/// <summary>
		/// Clips and rounds the input value to fit into an Integer
		/// </summary>
		/// <param name="val">A number to be converted</param>
		/// <returns>A clipped and rounded Integer</returns>
		public static int IntLimit(double val) 
		{
			return IntLimit(val, int.MinValue, int.MaxValue);
		}

		// Clips and rounds the input value to fit into an Integer
		/// <summary>
		/// Clips and rounds the input value to fit into an Integer within
		/// the input lower and upper limits
		/// </summary>
		/// <param name="val">A number to be converted</param>
		/// <param name="minVal">The lower limit</param>
		/// <param name="maxVal">The upper limit</param>
		/// <returns>A clipped and rounded Integer</returns>
		public static int IntLimit(double val, int minVal, int maxVal) 
		{
			// Clip before rounding, since casting an out-of-range double to int gives an
			// unspecified result. If minVal exceeds maxVal, maxVal wins because it is checked
			// last.
			if (val < minVal) 
				val = minVal;
			if (val > maxVal) 
				val = maxVal;
			// Math.Round rounds halves to even: 2.5 gives 2, 3.5 gives 4.
			return (int) Math.Round(val);
		}

		/// <summary>
		/// Clips the input value to fit within the input lower and upper limits
		/// </summary>
		/// <param name="val">A number to be converted</param>
		/// <param name="minVal">The lower limit</param>
		/// <param name="maxVal">The upper limit</param>
		/// <returns>A clipped</returns>
		public static double DblLimit(double val, double minVal, double maxVal) 
		{
			if (val < minVal)
				val = minVal;
			if (val > maxVal)
				val = maxVal;

			return val;
		}

			
		/// <summary>
		/// Convert voltage to dBm
		/// </summary>
		/// <param name="dVolts">The voltage</param>
		/// <returns>dBm</returns>
		public static double ToDBm(double dVolts) 
		{
			return ToDBm(dVolts, IMPEDANCE);
		}

		/// <summary>
		/// Convert voltage to dBm for the input load impedance
		/// </summary>
		/// <param name="dVolts">The voltage</param>
		/// <param name="dImpedance">The load impedance in Ohms</param>
		/// <returns>dBm</returns>
		public static double ToDBm(double dVolts, double dImpedance) 
		{
			try 
			{
				// For peak volts P(mW) = V^2 / (2R) * 1000, hence 500 / R. Example: 1 V into 50
				// Ohms gives 10 mW, i.e. 10 dBm.
				double dB = (10.0 * Math.Log10(dVolts*dVolts*500.0/dImpedance));
				if (double.IsInfinity(dB))
					throw new OverflowException();
				return dB;
			}
			catch 
			{
				// Zero volts gives -Infinity, which lands here and is reported as -1000.
				return (dVolts > 1) ? 1000 : -1000;
			}
		}

		/// <summary>
		/// Convert voltage to Watts
		/// </summary>
		/// <param name="dVolts">The voltage</param>
		/// <returns>Watts</returns>
		public static double ToWatts(double dVolts) 
		{
			return ToWatts(dVolts, IMPEDANCE);
		}

		/// <summary>
		/// Convert voltage to Watts for the input load impedance
		/// </summary>
		/// <param name="dVolts">The voltage</param>
		/// <param name="dImpedance">The load impedance in Ohms</param>
		/// <returns>Watts</returns>
		public static double ToWatts(double dVolts, double dImpedance) 
		{
			// Peak voltage: 1 V into 50 Ohms gives 0.01 W.
			return (dVolts * dVolts / (2.0 * dImpedance));
		}

		public static double ToDB(double value) 
		{
			try 
			{
				// Same as 20 * log10(|value|): 10 gives 20 dB, and zero gives -1000.
				double dB = (10.0 * Math.Log10(value * value));
				if (double.IsInfinity(dB))
					throw new OverflowException();
				return dB;
			}
			catch 
			{
				return (value > 1) ? 1000 : -1000;
			}
		}

		public static double FromDB(double value) 
		{
			// Inverse of ToDB, i.e. 10^(value/20): 20 gives 10.
			return Math.Sqrt(Math.Pow(10.0, value/10.0));
		}

		/// <summary>
		/// Convert dBm to peak voltage
		/// </summary>
		/// <param name="dBm">The dBm</param>
		/// <returns>Volts</returns>
		public static double ToVpk(double dBm) 
		{
			return ToVpk(dBm, IMPEDANCE);
		}
	 

		/// <summary>
		///  Convert dBm to peak voltage for the input load impedance
		/// </summary>
		/// <param name="dBm">The dBm</param>
		/// <param name="dImpedance">The load impedance in Ohms</param>
		/// <returns>Volts</returns>
		public static double ToVpk(double dBm, double dImpedance) 
		{
			try 
			{
				// Inverse of ToDBm: 10 dBm into 50 Ohms gives sqrt(10 * 50 / 500) = 1 V peak.
				return Math.Sqrt(Math.Pow(10.0,dBm/10.0) * dImpedance/500.0);
			}
			catch 
			{
				return (dBm > 0) ? 1e30 : 0;
			}
		}


		/// <summary>
		/// Convert Watts to dBm
		/// </summary>
		/// <param name="watts">The watts</param>
		/// <returns>dBm</returns>
		public static double WattsToDBm(double watts) 
		{
			try 
			{
				// 0.001 W gives 0 dBm; zero watts gives -1000.
				double dB = 10.0 * Math.Log10(watts*1000);
				if (double.IsInfinity(dB))
					throw new OverflowException();
				return dB;
			}
			catch 
			{
				return (watts > 1) ? 1000 : -1000;
			}
		}

		/// <summary>
		/// Convert dBm to Milliwatts
		/// </summary>
		/// <param name="dbm">The dBm</param>
		/// <returns>Watts</returns>
		public static double DBmToWatts(double dbm) 
		{
			// The result is in watts: 30 dBm gives 1 W.
			return Math.Pow(10.0, dbm/10.0) / 1000;
		}

		public static double ToDeg(double dRad) 
		{
			return dRad * 180.0 / Math.PI;
		}

		public static double ToRad(double dDeg) 
		{
			return dDeg * Math.PI / 180.0;
		}


		/// <summary>
		/// Keep radians within +-PI
		/// </summary>
		/// <param name="dRad">The radians</param>
		/// <returns></returns>
		public static double WrapRad(double dRad) 
		{
			// Only one turn is added or removed, so inputs must lie within +-3 PI to end in range.
			// Example: 4.0 gives 4.0 - 2 PI, about -2.283.
			if (dRad > Math.PI)
				dRad -= 2.0 * Math.PI;
			if (dRad < -(Math.PI))
				dRad += 2.0 * Math.PI;
			return dRad;
		}

		/// <summary>
		/// Compute a number / denominator ratio, limiting the quotient if it blocks.
		/// </summary>
		/// <param name="dNum">numerator value</param>
		/// <param name="dDen">denominator</param>
		/// <param name="dMax">upper limit on quotient</param>
		/// <returns>dNum/dDen but not exceeding the range [-dMax, dMax]</returns>
		public static double LimitRatio(double dNum, double dDen, double dMax)
		{
			// Returning here keeps 0/0 from producing NaN. A zero denominator otherwise yields an
			// infinity that the clip below turns into +-dMax.
			if (dNum == 0.0)
				return 0.0;
			double d = 0.0;
			try 
			{
				d = dNum / dDen;
			}
			catch 
			{ 
				return (dNum >= 0) ? dMax : -dMax;
			}
			if (d > dMax)
				d = dMax;
			else if (d < -dMax)
				d = -dMax;
			return d;
		}

		/// <summary>
		/// Default load for the overloads that take no impedance.
		/// </summary>
		private const double IMPEDANCE = 50.0;	// Ohms
	}
}
