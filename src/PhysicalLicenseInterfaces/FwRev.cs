using System;
using System.Collections.Generic;

namespace Agilent.SA.PhysicalLicenseInterfaces
{
	/// <summary>
	/// A named firmware release and the date of its feature content; releases compare by that date.
	/// </summary>
	public class FwRev : IComparable<FwRev>
	{
		private static readonly List<FwRev> s_releases = new List<FwRev>();

		public static readonly FwRev XA10 = new FwRev("XA10", new DateTime(2009, 10, 1));
		public static readonly FwRev XA11 = new FwRev("XA11", new DateTime(2010, 6, 1));
		public static readonly FwRev XA13 = new FwRev("XA13", new DateTime(2011, 10, 1));
		public static readonly FwRev XA14 = new FwRev("XA14", new DateTime(2012, 10, 1));
		public static readonly FwRev XA14_5 = new FwRev("XA14_5", new DateTime(2013, 4, 1));
		public static readonly FwRev XA16 = new FwRev("XA16", new DateTime(2015, 5, 1));
		public static readonly FwRev XA18 = new FwRev("XA18", new DateTime(2017, 9, 1));
		/// <summary>End of support ("EOS 0620"): feature content of June 2020.</summary>
		public static readonly FwRev XA_VESD = new FwRev("XA_VESD", new DateTime(2020, 6, 30));
		public static readonly FwRev XM_Beagle2 = new FwRev("XM_Beagle2", new DateTime(2021, 6, 30));
		public static readonly FwRev XM_Beagle2_6 = new FwRev("XM_Beagle2_6", new DateTime(2022, 6, 30));

		private FwRev(string name, DateTime featureContentDate)
		{
			Name = name;
			FeatureContentDate = featureContentDate;
			s_releases.Add(this);
		}

		public string Name { get; private set; }

		public DateTime FeatureContentDate { get; private set; }

		/// <summary>The release this code ships in: the newest one.</summary>
		public static FwRev GetSystemFwRev()
		{
			return XM_Beagle2_6;
		}

		/// <summary>The release with this name, or null.</summary>
		public static FwRev FromName(string name)
		{
			return s_releases.Find(rev => rev.Name == name);
		}

		public int CompareTo(FwRev other)
		{
			return other == null ? 1 : FeatureContentDate.CompareTo(other.FeatureContentDate);
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
