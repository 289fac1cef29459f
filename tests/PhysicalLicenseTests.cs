/*
 * Exercises physical licenses: splitting feature names into parts, and the criteria that decide
 * whether one installed license meets a rule. It also covers version and firmware ordering, expiry
 * and search filters. xUnit makes a new class instance per test, so each test gets its own
 * LicenseStore. License installs a feature there and returns its info.
 */
using System;
using Agilent.SA.LicenseCommonInterfaces;
using Agilent.SA.LogicalLicenses;
using Agilent.SA.PhysicalLicenseInterfaces;
using Stubs;
using Xunit;

namespace Security.Tests
{
	public class PhysicalLicenseTests
	{
		private readonly LicenseStore m_store = new LicenseStore();

		private IPhysicalLicenseInfo License(string feature, string version = "1.000", int level = 0)
		{
			return m_store.GetPhysicalLicenseInfo(m_store.Install(feature, version, level));
		}

		/// <summary>
		/// Names split into prefix letter, numeric base, generation letter, tier digit before FP,
		/// and trailing option. N9054D-0FP-TRL gives N, 9054, D, 0 and TRL. 89601X-200 has no
		/// prefix, so its whole first part becomes the base.
		/// </summary>
		[Theory]
		[InlineData("N9073A-1FP", "N", "9073", "A", "1", "")]
		[InlineData("N9073A-TRL", "N", "9073", "A", "", "TRL")]
		[InlineData("89601X-200", "", "89601X", "", "", "200")]
		[InlineData("N9054D-0FP-TRL", "N", "9054", "D", "0", "TRL")]
		[InlineData("AUS-123", "", "AUS", "", "", "")]
		public void FeatureNamesResolve(string feature, string prefix, string baseId, string generation, string tier, string option)
		{
			var data = new PhysLicFeatureResolvedData(feature);
			Assert.Equal(new[] { prefix, baseId, generation, tier, option },
				new[] { data.Prefix, data.BaseId, data.Generation, data.Tier, data.Option });
			// UsesGeneration is true exactly when a generation letter was found.
			Assert.Equal(generation != "", data.UsesGeneration);
		}

		[Fact]
		public void TierCriteriaMatchTierGenerationAndNoTrial()
		{
			// Restricted to the pre-end-of-support generation list, so the generation D license
			// below fails despite its matching tier.
			var tier1 = new PhysLicMajorTierCriteria("9073", "1", PhysLicNamingConventions.PreEndOfSupportGenerationList);
			Assert.True(tier1.IsMatch(License("N9073A-1FP")));
			Assert.False(tier1.IsMatch(License("N9073A-2FP")));
			Assert.False(tier1.IsMatch(License("N9073D-1FP")));
			Assert.False(tier1.IsMatch(License("N9072A-1FP")));
			// A trial suffix disqualifies a license even when base and tier match.
			Assert.False(new PhysLicMajorTierCriteria("9054", "0").IsMatch(License("N9054D-0FP-TRL")));
		}

		[Fact]
		public void TrialAndBetaCriteria()
		{
			Assert.True(new PhysLicTrialCriteria("9073").IsMatch(License("N9073A-TRL")));
			Assert.False(new PhysLicTrialCriteria("9073").IsMatch(License("N9073A-BETA")));
			Assert.True(new PhysLicBetaCriteria(new[] { "9080", "6164" }, new[] { "A" }).IsMatch(License("N6164A-BETA")));
			// A generation list of B excludes an A license.
			Assert.False(new PhysLicBetaCriteria("9073", new[] { "B" }).IsMatch(License("N9073A-BETA")));
			Assert.True(new PhysLicTrialForTierCriteria("9054", "0").IsMatch(License("N9054D-0FP-TRL")));
			Assert.False(new PhysLicTrialForTierCriteria("9054", "1").IsMatch(License("N9054D-0FP-TRL")));
			Assert.True(new PhysLicBetaForTierCriteria("9054", "1").IsMatch(License("N9054D-1FP-BETA")));
		}

		[Fact]
		public void EosCriteriaCompareTheSupportEndDate()
		{
			var eos = new PhysLicenseEosCriteria("9073", FwRev.XA_VESD.FeatureContentDate);
			// A generation D license matches when its version is at least the threshold. One just
			// below fails, and so do generation A and trial licenses with a higher version.
			Assert.True(eos.IsMatch(License("N9073D-1FP", "2020.0630")));
			Assert.False(eos.IsMatch(License("N9073D-1FP", "2020.0629")));
			Assert.False(eos.IsMatch(License("N9073A-1FP", "2021.0630")));
			Assert.False(eos.IsMatch(License("N9073D-TRL", "2021.0630")));
			var eosTier = new PhysLicMajorEosTierCriteria("9085", "0");
			Assert.True(eosTier.IsMatch(License("N9085E-0FP", "2030.0101")));
			Assert.False(eosTier.IsMatch(License("N9085E-0FP", "2021.0101")));
		}

		[Fact]
		public void EnhancementLevelIsAMinimum()
		{
			var level3 = new PhysLicEnhancementLevelCriteria("9073", 3);
			Assert.True(level3.IsMatch(License("N9073A-1FP", "1.000", 4)));
			// Level 2 is below the minimum of 3, so this license fails.
			Assert.False(level3.IsMatch(License("N9073A-2FP", "1.000", 2)));
		}

		[Fact]
		public void ExpiredLicenseIsNotActive()
		{
			var key = m_store.Install("N9073A-1FP", "1.000", 0, DateTime.Now.AddDays(-1));
			Assert.Equal(PhysicalLicenseState.Expired, m_store.GetPhysicalLicenseInfo(key).State);
			// A key prints as its feature and version separated by one space.
			Assert.Equal("N9073A-1FP 1.000", key.ToString());
		}

		[Fact]
		public void FwRevOrder()
		{
			Assert.True(FwRev.XA14.CompareTo(FwRev.XA14_5) < 0);
			Assert.True(FwRev.XA18.CompareTo(FwRev.XA_VESD) < 0);
			Assert.True(FwRev.GetSystemFwRev().CompareTo(FwRev.XM_Beagle2) > 0);
			// Versions compare numerically, so 10.000 ranks above 9.000, which a plain string
			// compare would put first.
			Assert.True(new PhysicalLicenseVersion("10.000").CompareTo(new PhysicalLicenseVersion("9.000")) > 0);
		}

		[Fact]
		public void SearchFilters()
		{
			Assert.True(new PrefixListRejectFilter(new[] { "U", "V", "Y" }).Reject(new PhysLicFeatureResolvedData("U9060A-1FP")));
			Assert.False(new PrefixListRejectFilter(new[] { "U", "V", "Y" }).Reject(new PhysLicFeatureResolvedData("N9060A-1FP")));
			var efw = new EssentialFwImplicitLicFilter(EssentialFwImplicitLicFilter.RejectEfwList);
			Assert.True(efw.Reject(new PhysLicFeatureResolvedData("N9030A-EFW")));
			Assert.False(efw.Reject(new PhysLicFeatureResolvedData("N9030A-EIQ")));
		}
	}
}
