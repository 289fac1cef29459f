using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
	/// <summary>
	/// Decides whether a physical license is one a logical license maps; an id is a BaseId, and a null
	/// generation list means any generation.
	/// </summary>
	public abstract class PhysLicCriteria
	{
		public const string TrialOption = "TRL";
		public const string BetaOption = "BETA";

		private readonly string[] m_ids;
		private readonly string[] m_generations;

		protected PhysLicCriteria(IEnumerable<string> ids, IEnumerable<string> generations)
		{
			m_ids = ids.ToArray();
			m_generations = generations == null ? null : generations.ToArray();
		}

		public bool IsMatch(IPhysicalLicenseInfo license)
		{
			IPhysLicFeatureResolvedData data = license.FeatureData;
			return m_ids.Contains(data.BaseId)
				&& (m_generations == null || m_generations.Contains(data.Generation))
				&& IsMatch(license, data);
		}

		protected abstract bool IsMatch(IPhysicalLicenseInfo license, IPhysLicFeatureResolvedData data);

		protected static bool IsOption(IPhysLicFeatureResolvedData data, string option)
		{
			return data.UsesOption && string.Equals(data.Option, option, StringComparison.OrdinalIgnoreCase);
		}

		protected static bool IsTrialOrBeta(IPhysLicFeatureResolvedData data)
		{
			return IsOption(data, TrialOption) || IsOption(data, BetaOption);
		}

		/// <summary>An end-of-support license whose support ends on or after the date.</summary>
		protected static bool IsSupportedUntil(IPhysicalLicenseInfo license, DateTime date)
		{
			DateTime? supportEnd = PhysLicNamingConventions.GetSupportEndDate(license.Version);
			return PhysLicNamingConventions.UsesEndOfSupport(license.FeatureData) && supportEnd.HasValue && supportEnd.Value >= date;
		}
	}

	/// <summary>A permanent license of one tier.</summary>
	public class PhysLicMajorTierCriteria : PhysLicCriteria
	{
		private readonly string m_tier;

		public PhysLicMajorTierCriteria(string id, string tier, IEnumerable<string> generations = null)
			: base(new[] { id }, generations)
		{
			m_tier = tier;
		}

		protected override bool IsMatch(IPhysicalLicenseInfo license, IPhysLicFeatureResolvedData data)
		{
			return data.UsesTier && data.Tier == m_tier && !IsTrialOrBeta(data);
		}
	}

	/// <summary>A permanent end-of-support license of one tier, supported at least up to the running firmware.</summary>
	public class PhysLicMajorEosTierCriteria : PhysLicMajorTierCriteria
	{
		public PhysLicMajorEosTierCriteria(string id, string tier, IEnumerable<string> generations = null)
			: base(id, tier, generations)
		{
		}

		protected override bool IsMatch(IPhysicalLicenseInfo license, IPhysLicFeatureResolvedData data)
		{
			return base.IsMatch(license, data) && IsSupportedUntil(license, FwRev.GetSystemFwRev().FeatureContentDate);
		}
	}

	/// <summary>A license whose enhancement level is at least the given level.</summary>
	public class PhysLicEnhancementLevelCriteria : PhysLicCriteria
	{
		private readonly int m_level;

		public PhysLicEnhancementLevelCriteria(string id, int level)
			: base(new[] { id }, null)
		{
			m_level = level;
		}

		protected override bool IsMatch(IPhysicalLicenseInfo license, IPhysLicFeatureResolvedData data)
		{
			return license.EnhancementLevel >= m_level;
		}
	}

	/// <summary>
	/// An end-of-support license supported on or after the feature content date; permanent unless an option is
	/// given, of any tier unless one is given.
	/// </summary>
	public class PhysLicenseEosCriteria : PhysLicCriteria
	{
		private readonly DateTime m_featureContentDate;
		private readonly string m_tier;
		private readonly string m_option;

		public PhysLicenseEosCriteria(string id, DateTime featureContentDate, string tier = null, string option = null)
			: base(new[] { id }, null)
		{
			m_featureContentDate = featureContentDate;
			m_tier = tier;
			m_option = option;
		}

		protected override bool IsMatch(IPhysicalLicenseInfo license, IPhysLicFeatureResolvedData data)
		{
			return IsSupportedUntil(license, m_featureContentDate)
				&& (m_tier == null || data.Tier == m_tier)
				&& (m_option == null ? !IsTrialOrBeta(data) : IsOption(data, m_option));
		}
	}

	/// <summary>A trial license (option TRL, or the option given).</summary>
	public class PhysLicTrialCriteria : PhysLicCriteria
	{
		private readonly string m_option;

		public PhysLicTrialCriteria(string id, IEnumerable<string> generations = null, string option = TrialOption)
			: this(new[] { id }, generations, option)
		{
		}

		public PhysLicTrialCriteria(IEnumerable<string> ids, IEnumerable<string> generations = null, string option = TrialOption)
			: base(ids, generations)
		{
			m_option = option ?? TrialOption;
		}

		protected override bool IsMatch(IPhysicalLicenseInfo license, IPhysLicFeatureResolvedData data)
		{
			return IsOption(data, m_option);
		}
	}

	/// <summary>A beta license (option BETA, or the option given).</summary>
	public class PhysLicBetaCriteria : PhysLicTrialCriteria
	{
		public PhysLicBetaCriteria(string id, IEnumerable<string> generations = null, string option = BetaOption)
			: base(id, generations, option ?? BetaOption)
		{
		}

		public PhysLicBetaCriteria(IEnumerable<string> ids, IEnumerable<string> generations = null, string option = BetaOption)
			: base(ids, generations, option ?? BetaOption)
		{
		}
	}

	/// <summary>A trial license of one of the given tiers.</summary>
	public class PhysLicTrialForTierCriteria : PhysLicTrialCriteria
	{
		private readonly string[] m_tiers;

		public PhysLicTrialForTierCriteria(string id, string tier)
			: this(new[] { id }, new[] { tier })
		{
		}

		public PhysLicTrialForTierCriteria(IEnumerable<string> ids, IEnumerable<string> tiers, string option = TrialOption)
			: base(ids, null, option)
		{
			m_tiers = tiers.ToArray();
		}

		protected override bool IsMatch(IPhysicalLicenseInfo license, IPhysLicFeatureResolvedData data)
		{
			return base.IsMatch(license, data) && data.UsesTier && m_tiers.Contains(data.Tier);
		}
	}

	/// <summary>A beta license of one of the given tiers.</summary>
	public class PhysLicBetaForTierCriteria : PhysLicTrialForTierCriteria
	{
		public PhysLicBetaForTierCriteria(string id, string tier)
			: this(new[] { id }, new[] { tier })
		{
		}

		public PhysLicBetaForTierCriteria(IEnumerable<string> ids, IEnumerable<string> tiers)
			: base(ids, tiers, BetaOption)
		{
		}
	}
}
