using Agilent.SA.PhysicalLicenseInterfaces;

namespace Agilent.SA.LogicalLicenses
{
	/// <summary>
	/// Maps physical licenses that meet a criteria to the logical value they grant.
	/// </summary>
	public abstract class PhysToLogicalLicMapInfo<T>
	{
		protected PhysToLogicalLicMapInfo(bool exclusive, T defaultLogLicValue, T newlyMetValue)
		{
			Exclusive = exclusive;
			DefaultLogLicValue = defaultLogLicValue;
			NewlyMetValue = newlyMetValue;
		}

		/// <summary>A match ends the search of the remaining map infos.</summary>
		public bool Exclusive { get; private set; }

		/// <summary>The value when the license does not match.</summary>
		public T DefaultLogLicValue { get; private set; }

		/// <summary>The value a matching license grants.</summary>
		public T NewlyMetValue { get; private set; }

		public abstract bool IsMatch(IPhysicalLicenseInfo license);
	}

	public class PhysToLogicalLicMapInfoOption<T> : PhysToLogicalLicMapInfo<T>
	{
		private readonly PhysLicCriteria m_criteria;

		public PhysToLogicalLicMapInfoOption(PhysLicCriteria criteria, bool exclusive, T defaultLogLicValue, T newlyMetValue)
			: base(exclusive, defaultLogLicValue, newlyMetValue)
		{
			m_criteria = criteria;
		}

		public override bool IsMatch(IPhysicalLicenseInfo license)
		{
			return m_criteria.IsMatch(license);
		}
	}

	/// <summary>
	/// Maps an enhancement level; with an FwRev, it grants only in firmware at or after that release.
	/// </summary>
	public class PhysToLogicalLicMapInfoEnhLevel<T> : PhysToLogicalLicMapInfoOption<T>
	{
		private readonly FwRev m_fwRev;

		public PhysToLogicalLicMapInfoEnhLevel(PhysLicEnhancementLevelCriteria criteria, bool exclusive,
			T defaultLogLicValue, T newlyMetValue, FwRev fwRev = null)
			: base(criteria, exclusive, defaultLogLicValue, newlyMetValue)
		{
			m_fwRev = fwRev;
		}

		public override bool IsMatch(IPhysicalLicenseInfo license)
		{
			return (m_fwRev == null || FwRev.GetSystemFwRev().CompareTo(m_fwRev) >= 0) && base.IsMatch(license);
		}
	}
}
