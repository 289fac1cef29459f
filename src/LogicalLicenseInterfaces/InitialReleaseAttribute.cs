using System;
using System.Reflection;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenseInterfaces
{
	/// <summary>
	/// Marks a feature of a logical license enum with the firmware release (an FwRev name) that first shipped it,
	/// to customers or, with Beta, as a beta.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class InitialReleaseAttribute : Attribute
	{
		public InitialReleaseAttribute(string fwRev)
		{
			FwRev = fwRev;
		}

		public string FwRev { get; private set; }

		public bool Beta { get; set; }

		/// <summary>The features released to customers at or before fwRev (null: every released one).</summary>
		public static T GetCustomerFeatureMask<T>(FwRev fwRev) where T : struct, Enum
		{
			return GetMask<T>(fwRev, false);
		}

		/// <summary>The customer features plus the features released as betas at or before fwRev.</summary>
		public static T GetBetaFeatureMask<T>(FwRev fwRev) where T : struct, Enum
		{
			return GetMask<T>(fwRev, true);
		}

		private static T GetMask<T>(FwRev fwRev, bool includeBeta) where T : struct, Enum
		{
			long mask = 0;
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
			{
				InitialReleaseAttribute release = (InitialReleaseAttribute)GetCustomAttribute(field, typeof(InitialReleaseAttribute));
				if (release == null || (release.Beta && !includeBeta))
					continue;
				if (fwRev != null && PhysicalLicenseInterfaces.FwRev.FromName(release.FwRev).CompareTo(fwRev) > 0)
					continue;
				mask |= Convert.ToInt64(field.GetValue(null));
			}
			return (T)Enum.ToObject(typeof(T), mask);
		}
	}
}
