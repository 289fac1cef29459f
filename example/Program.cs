using System;
using Agilent.Vsa.Util;

namespace Example
{
	/// <summary>
	/// Does the instrument host's part: prints results of the utility library.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.WriteLine("1.5 MHz = {0} Hz", StringUtil.Val_Metric("1.5 MHz"));
			Console.WriteLine("10 dBm = {0} W", MathUtil.DBmToWatts(10.0));
			Console.WriteLine("Title: {0}, Version: {1}", AppUtil.Title, AppUtil.Version);
			return 0;
		}
	}
}
