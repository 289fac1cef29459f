using System;
using System.Globalization;

namespace Agilent.SA.LicenseCommonInterfaces
{
	/// <summary>
	/// Identifies one installed physical license: its feature and version.
	/// </summary>
	public sealed class PhysicalLicenseKey : IComparable<PhysicalLicenseKey>, IComparable, IEquatable<PhysicalLicenseKey>
	{
		public PhysicalLicenseKey(string feature, string version)
		{
			Feature = feature ?? "";
			Version = version ?? "";
		}

		public string Feature { get; private set; }

		public string Version { get; private set; }

		/// <summary>The version as a number, 0 when it is not one.</summary>
		public double VersionAsDouble
		{
			get { return new PhysicalLicenseVersion(Version).Number; }
		}

		public int CompareTo(PhysicalLicenseKey other)
		{
			if (other == null)
				return 1;
			int result = string.CompareOrdinal(Feature, other.Feature);
			return result != 0 ? result : new PhysicalLicenseVersion(Version).CompareTo(new PhysicalLicenseVersion(other.Version));
		}

		public int CompareTo(object obj)
		{
			return CompareTo(obj as PhysicalLicenseKey);
		}

		public bool Equals(PhysicalLicenseKey other)
		{
			return CompareTo(other) == 0;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as PhysicalLicenseKey);
		}

		public override int GetHashCode()
		{
			return Feature.GetHashCode() ^ VersionAsDouble.GetHashCode();
		}

		public override string ToString()
		{
			return Feature + " " + Version;
		}
	}

	/// <summary>
	/// A license version ("1.000", "2021.0630"), compared as a number.
	/// </summary>
	public sealed class PhysicalLicenseVersion : IComparable<PhysicalLicenseVersion>
	{
		public PhysicalLicenseVersion(string versionText)
		{
			VersionText = versionText ?? "";
		}

		public string VersionText { get; private set; }

		public int CompareTo(PhysicalLicenseVersion other)
		{
			if (other == null)
				return 1;
			int result = Number.CompareTo(other.Number);
			return result != 0 ? result : string.CompareOrdinal(VersionText, other.VersionText);
		}

		/// <summary>The version as a number, 0 when it is not one.</summary>
		internal double Number
		{
			get
			{
				double version;
				return double.TryParse(VersionText, NumberStyles.Float, CultureInfo.InvariantCulture, out version) ? version : 0.0;
			}
		}

		public override string ToString()
		{
			return VersionText;
		}
	}

	/// <summary>
	/// How an id added to a logical license selects physical licenses.
	/// </summary>
	public enum GroupByEnum
	{
		/// <summary>Features that start with the id.</summary>
		Feature = 0,
		/// <summary>The product family: features that start with the id.</summary>
		Family,
		/// <summary>Features that start with the model number given as id.</summary>
		Model,
		/// <summary>Not tied to any physical license: selects nothing.</summary>
		AllEntitlements
	}
}
