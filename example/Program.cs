using System;
using System.Linq;
using Agilent.SA.LogicalLicenses;
using Agilent.Vsa.Util;
using Stubs;

namespace Example
{
	/// <summary>
	/// Does the instrument host's part: registers the stand-in services, creates and initializes every logical license
	/// and prints what each one answers, then prints results of the utility library.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			InstrumentServices.Register();
			foreach (Type type in typeof(LogicalLicenseBase).Assembly.GetTypes()
				.Where(type => type.IsPublic && !type.IsAbstract && type.IsSubclassOf(typeof(LogicalLicenseBase)))
				.OrderBy(type => type.Name))
			{
				var license = (LogicalLicenseBase)Activator.CreateInstance(type);
				license.Initialize();
				Console.WriteLine("{0,-40} {1,-6} {2,-45} {3}", license.Feature, license.State ? "yes" : "no",
					license.DisplayFeature.Replace(';', ' '), license.Property.Value);
			}

			Console.WriteLine();
			Console.WriteLine("StringUtil.Val_Metric(\"1.5 MHz\") = {0}", StringUtil.Val_Metric("1.5 MHz"));
			Console.WriteLine("StringUtil.Format_Decimal(1500000, \"Hz\") = {0}", StringUtil.Format_Decimal(1500000.0, "Hz"));
			Console.WriteLine("MathUtil.DBmToWatts(10) = {0} W", MathUtil.DBmToWatts(10.0));
			Console.WriteLine("MathUtil.WrapRad(7) = {0}", MathUtil.WrapRad(7.0));
			Console.WriteLine("AppUtil.Title = {0}, AppUtil.Version = {1}", AppUtil.Title, AppUtil.Version);
			return 0;
		}
	}
}
