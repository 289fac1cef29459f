using System;
using System.Linq;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
	/// <summary>
	/// Prunes the physical licenses that a logical license's ids select.
	/// </summary>
	public interface IPhysLicenseSearchFilter
	{
		/// <summary>True to leave the license out.</summary>
		bool Reject(IPhysLicFeatureResolvedData featureData);
	}

	/// <summary>Rejects licenses whose feature prefix is in the list.</summary>
	public class PrefixListRejectFilter : IPhysLicenseSearchFilter
	{
		private readonly string[] m_prefixes;

		public PrefixListRejectFilter(string[] prefixes)
		{
			m_prefixes = prefixes;
		}

		public bool Reject(IPhysLicFeatureResolvedData featureData)
		{
			return m_prefixes.Contains(featureData.Prefix);
		}
	}

	/// <summary>
	/// Rejects the licenses that the instrument's essential firmware carries implicitly (options EFW, EIQ).
	/// </summary>
	public class EssentialFwImplicitLicFilter : IPhysLicenseSearchFilter
	{
		public const string EssentialFwOption = "EFW";
		public const string EssentialIqOption = "EIQ";

		public static readonly string[] RejectEfwList = { EssentialFwOption };
		public static readonly string[] RejectEfwAndEiqList = { EssentialFwOption, EssentialIqOption };

		private readonly string[] m_options;

		public EssentialFwImplicitLicFilter(string[] options)
		{
			m_options = options;
		}

		public bool Reject(IPhysLicFeatureResolvedData featureData)
		{
			return featureData.UsesOption && m_options.Contains(featureData.Option);
		}
	}
}
